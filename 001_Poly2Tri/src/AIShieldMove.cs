/*
 * Builds a shield monster's route from its current path node onward and hands it to the move
 * component, ending at a free shield slot beside the end node of its attack column. Each tick it
 * runs the base AI, then the shield movement update.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIShieldMove:AIMove
{
	float m_fBlockWidth = 1.8f;

	public AIShieldMove() {}

	public override void Init(Monster kMonster) {
		base.Init(kMonster);

		List<Vector3> akPathNodePos = new List<Vector3>();
		Vector3 kPos = new Vector3();

		PathNode pathNode = kMonster.m_currentNode;
		while(pathNode != null) {
			// The node with no successor is skipped; the shield slot added below takes its place
			// as the final point.
			if(pathNode.m_next != null) {
				akPathNodePos.Add(pathNode.transform.position);
			}
			
			pathNode = pathNode.m_next;
		}

		int wayIndex = 0;
		int attackIndex = kMonster.PathNodeIdx;
		Singleton<EnemySpawner>.Instance.GetFreeShieldIndexInColumn(attackIndex, ref wayIndex);
		kMonster.OccupyShieldBlock(attackIndex, wayIndex);

		int rowIndex = wayIndex;

		PathNode endNode = Singleton<EnemySpawner>.Instance.m_endNode[attackIndex];
		
		// Slots stack along z. With a block width of 1.8, row 2 sits 3.6 units past the end node.
		kPos.Set(endNode.transform.position.x, endNode.transform.position.y, endNode.transform.position.z + m_fBlockWidth*rowIndex);
		
		akPathNodePos.Add(kPos);

		m_kMoveComp.AddMoveWay< MoveWay >(akPathNodePos);
		m_kMoveComp.StartMove();
	}

	public override void Breath() {
		base.Breath();

		UpdateShieldMove();
	}
}
