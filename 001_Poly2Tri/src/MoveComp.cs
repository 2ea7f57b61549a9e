/*
 * Moves a monster along queued routes in the ground plane. MoveComp owns a list of MoveWay routes,
 * each a list of waypoints. Each Breath spends the frame's time on the first route, moves on to
 * the next once that route is used up, then writes the position to the monster's transform.
 * Distance uses only x and z, and speed comes from the monster's curMoveSpeed. Between points y is
 * kept; on arrival it is taken from the waypoint. Rotation turns toward the look-at point by at
 * most 180 degrees per second. Routes are added with AddMoveWay and take effect after StartMove.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveWay
{
	//移动组件
	protected MoveComp m_kMoveComp;
	
	//路线行进点
	protected List<Vector3> m_akPathNodePos = new List<Vector3>();
	
	//临时位置
	protected Vector3 m_kTempPos = new Vector3();

	public MoveWay() {

	}

	//初始化
	public void Init(MoveComp kMoveComp, List<Vector3> akPathNodePos) {
		m_kMoveComp = kMoveComp;
		m_akPathNodePos = akPathNodePos;
	}

	public Monster kMonster {
		get{return m_kMoveComp.kMonster;}
	}

	//做移动
	public bool UpdateMove(ref float fDeltaTime) {
		while(m_akPathNodePos.Count > 0 && fDeltaTime > 0.0f) {
			Vector3 kCurrPos = m_kMoveComp.kCurrPos;
			Vector3 kTargetPos = m_akPathNodePos[0];
			
			float fDist = Vector2.Distance(new Vector2(kCurrPos.x, kCurrPos.z), new Vector2(kTargetPos.x, kTargetPos.z));
			float fMoveDur = fDist/kMonster.Prop.Get<float>(UnitPropType.curMoveSpeed);
			
			if(fDeltaTime >= fMoveDur || fMoveDur == 0.0f) {
				m_kMoveComp.kCurrPos = m_akPathNodePos[0];
				fDeltaTime -= fMoveDur;
				m_akPathNodePos.RemoveAt(0);

				// Each reached waypoint also advances the monster's current path node, stopping at
				// the node with no successor.
				if(kMonster.m_currentNode && kMonster.m_currentNode.m_next != null) {
					kMonster.m_currentNode = kMonster.m_currentNode.m_next;
				}
				if(m_akPathNodePos.Count > 0) {
					// Turns to face the next waypoint.
					m_kMoveComp.kLookAtTargetPos = m_akPathNodePos[0];
				}
			}
			else {
				// Partial step: x and z move by the share of the segment covered this frame, and
				// all remaining time is used up.
				float fPercent = fDeltaTime/fMoveDur;
				float fPosX = Mathf.Lerp(kCurrPos.x, kTargetPos.x, fPercent);
				float fPosZ = Mathf.Lerp(kCurrPos.z, kTargetPos.z, fPercent);
				
				m_kTempPos.Set(fPosX, m_kMoveComp.kCurrPos.y, fPosZ);
				m_kMoveComp.kCurrPos = m_kTempPos;
				fDeltaTime = 0.0f;
			}
		}

		//移动结束
		if(m_akPathNodePos.Count <= 0) {
			return false;
		}

		return true;
	}

	//移动到最后路径路点
	public bool IsMoveToLastPathNodePos() {
		// True when at most one waypoint remains, meaning the final leg.
		if(m_akPathNodePos.Count <= 1) {
			return true;
		}
		return false;
	}

	//到要塞的距离
	public float GetDistanceToFort() {
		return Battle.GetDistanceToFort(m_kMoveComp.kCurrPos);
	}

	//到路点的距离
	public float GetDistanceToPathNode() {
		float fDist = 0.0f;
		if(m_akPathNodePos.Count > 0) {
			Vector3 kCurrPos = m_kMoveComp.kCurrPos;
			Vector3 kTargetPos = m_akPathNodePos[0];
			fDist = Vector2.Distance(new Vector2(kCurrPos.x, kCurrPos.z), new Vector2(kTargetPos.x, kTargetPos.z));
		}

		return fDist;
	}

	//第一个要看的路径点
	public Vector3 GetFirstLookPathNode() {
		if(m_akPathNodePos.Count > 0) {
			return m_akPathNodePos[0];
		}
		// A zero vector means there is no look target; UpdateRotate skips rotation for it.
		return Vector3.zero;
	}
}

public class MoveComp 
{
	//怪
	protected Monster m_kMonster;
	
	//当前位置
	private Vector3 m_kCurrPos = new Vector3();
	//转向目标位置
	protected Vector3 m_kLookAtTargetPos = new Vector3();

	//移动方式
	List<MoveWay> m_akMoveWay = new List<MoveWay>();

	//是否暂停
	bool m_bPause = false;

	//是否移动中
	bool m_bMoving = false;

	//是否旋转中
	bool m_bRotating = false;

	public MoveComp(Monster kMonster) {
		m_kMonster = kMonster;
		// Starts from the monster's current world position.
		kCurrPos = m_kMonster.transform.position;
	}

	public T AddMoveWay< T >(List<Vector3> akPathNodePos) where T : MoveWay, new() {
		T kMoveWay = new T();
		kMoveWay.Init(this, akPathNodePos);
		m_akMoveWay.Add(kMoveWay);

		return kMoveWay;
	}

	public void StartMove() {
		// Has no effect while already moving or when no route is queued.
		if(m_bMoving == false && m_akMoveWay.Count > 0) {
			kLookAtTargetPos = m_akMoveWay[0].GetFirstLookPathNode();
			m_bMoving = true;
		}
	}
	
	public void StopMove() {
		if(m_bMoving) {
			m_bMoving = false;
			// Stopping discards all queued routes, so a later StartMove needs new AddMoveWay
			// calls.
			m_akMoveWay.Clear();
		}
	}
	
	public void PauseMove(bool bPause) {
		m_bPause = bPause;
	}
	
	public Vector3 kCurrPos {
		get{return m_kCurrPos;}
		set{m_kCurrPos = value;}
	}
	
	public Vector3 kLookAtTargetPos {
		get{return m_kLookAtTargetPos;}
		set{m_kLookAtTargetPos = value;}
	}

	public Monster kMonster {
		get{return m_kMonster;}
	}

	//旋转
	public void UpdateRotate(ref float fDeltaTime) {
		m_bRotating = false;

		if(kLookAtTargetPos != Vector3.zero && fDeltaTime > 0.0f) {
			float fCurRotY = kMonster.transform.eulerAngles.y;
			// LookAt is used only to compute the target yaw. The rotation is then replaced by a
			// clamped yaw, with x and z tilt reset to 0. With fDeltaTime of 1/30 s, one tick turns
			// at most 6 degrees.
			kMonster.transform.LookAt(kLookAtTargetPos);
			Vector3 kEulerAngles = kMonster.transform.eulerAngles;

			float fMaxDegreesDelta = 180.0f;
			float fNewRotY = Mathf.MoveTowardsAngle(fCurRotY, kEulerAngles.y, fMaxDegreesDelta*fDeltaTime);
			if(fCurRotY != fNewRotY) {
				m_bRotating = true;
			}
			
			kMonster.transform.eulerAngles = new Vector3(0.0f, fNewRotY, 0.0f);
		}
	}

	public void Breath(ref float fDeltaTime) {
		// While paused, neither position nor rotation changes.
		if(m_bPause) {
			return;
		}

		// Movement works on a copy, so rotation still receives the full fDeltaTime.
		float fTempDeltaTime = fDeltaTime;
		if(m_bMoving) {
			while(m_akMoveWay.Count > 0 && fTempDeltaTime > 0.0f) {
				// A route that returns false is empty; its leftover time flows into the next
				// route.
				if(m_akMoveWay[0].UpdateMove(ref fTempDeltaTime) == false) {
					m_akMoveWay.RemoveAt(0);
					if(m_akMoveWay.Count > 0) {
						kLookAtTargetPos = m_akMoveWay[0].GetFirstLookPathNode();
					}
				}
			}

			//移动完成
			if(m_akMoveWay.Count == 0) {
				StopMove();
			}

			m_kMonster.transform.position = kCurrPos;
		}

		UpdateRotate(ref fDeltaTime);
	}

	//是否移动中
	public bool IsMoving() {
		return m_bMoving;
	}

	//是旋转中
	public bool IsRotating() {
		return m_bRotating;
	}

	//移动到最后路径路点
	public bool IsMoveToLastPathNodePos() {
		// With no routes left, the monster counts as having reached the end.
		if(m_akMoveWay.Count == 0) {
			return true;
		}

		//最后一条路了
		if(m_akMoveWay.Count == 1) {
			return m_akMoveWay[0].IsMoveToLastPathNodePos();
		}

		return false;
	}

	//到要塞的距离
	public float GetDistanceToFort() {
		// Both distances report 0 when no route is queued.
		if(m_akMoveWay.Count == 0) {
			return 0.0f;
		}
		return m_akMoveWay[0].GetDistanceToFort();
	}

	//到路路点的距离
	public float GetDistanceToPathNode() {
		if(m_akMoveWay.Count == 0) {
			return 0.0f;
		}
		return m_akMoveWay[0].GetDistanceToPathNode();
	}
}
