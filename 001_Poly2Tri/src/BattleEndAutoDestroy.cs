using UnityEngine;
/// <summary>
/// 战斗结束后自动销毁
/// </summary>
public class BattleEndAutoDestroy : MonoBehaviour {

	// Update is called once per frame
	void Update () 
	{
		// Removes this object the moment the battle reaches End.
		if (Battle.GameState.End == Battle.Instance.m_gameState)
			Destroy(gameObject);
	}
	
}
