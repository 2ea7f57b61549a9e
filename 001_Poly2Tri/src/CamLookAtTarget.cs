/*
 * Turns this object every frame to face m_target's current position, which must be assigned before
 * Update runs.
 */
using UnityEngine;

public class CamLookAtTarget : MonoBehaviour {
	public Transform m_target;
	
	private Vector3 _lookAtTarget;
	
	[SerializeField]
	private float _speed=0.5f;
	
	// Update is called once per frame
	void Update () {
		
		_lookAtTarget=Vector3.Lerp(_lookAtTarget,m_target.position,Time.deltaTime * _speed);
		transform.LookAt(m_target.position);
	}
}
