/*
 * Walks a monster through every remaining path node, then sidesteps along x toward a randomly
 * chosen end node and finishes at that node, running the common attack update each tick.
 */
using UnityEngine;
using System.Collections.Generic;


public class AISideAttackMove:AIMove
{
	public AISideAttackMove() {}

	public override void Init(Monster kMonster) {
		base.Init(kMonster);
		List<Vector3> akPathNodePos = new List<Vector3>();
		Vector3 kPos = new Vector3();

		PathNode pathNode = kMonster.m_currentNode;
		while(pathNode != null) {
			akPathNodePos.Add(pathNode.transform.position);
			
			kPos = pathNode.transform.position;
			pathNode = pathNode.m_next;
		}

		// Random.Range with int bounds excludes the maximum, so one of end nodes 0 through 6 is
		// picked.
		int endIndex = Random.Range(0, 7);
		PathNode endNode = Singleton<EnemySpawner>.Instance.m_endNode[endIndex];

		// Keeps the last path node's y and z and changes only x, so the detour runs straight along
		// x before the final leg to the end node.
		kPos.Set(endNode.transform.position.x, kPos.y, kPos.z);
		akPathNodePos.Add(kPos);
		akPathNodePos.Add(endNode.transform.position);

		m_kMoveComp.AddMoveWay< MoveWay >(akPathNodePos);
		m_kMoveComp.StartMove();
	}

	public override void Breath() {
		base.Breath();
		
		UpdateCommonAttack();
	}
}
