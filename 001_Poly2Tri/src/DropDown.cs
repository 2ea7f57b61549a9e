using UnityEngine;

/// <summary>
/// 怪物死亡后下落的地板
/// </summary>
public class DropDown : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The object sinks only after its animation has stopped, then moves 0.005 per frame with
		// no end.
		if(animation.isPlaying)
			return ;
		
		transform.position -= new Vector3(0, 0.005f, 0);
	}
}
