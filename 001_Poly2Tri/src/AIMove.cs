using UnityEngine;

/// <summary>
/// A monster's way through the battle: Init makes its MoveComp, and the subclass gives it the
/// route; Breath moves it each frame with the battle's time and decides when it attacks.
/// </summary>
public class AIMove
{
	protected Monster m_kMonster;
	protected MoveComp m_kMoveComp;
	protected bool m_bArrived = false;

	public virtual void Init(Monster kMonster) {
		m_kMonster = kMonster;
		m_kMoveComp = new MoveComp(kMonster);
	}

	public virtual void Breath() {
		float fDeltaTime = Battle.GetGameDeltaTime();
		m_kMoveComp.Breath(ref fDeltaTime);
	}

	/// <summary>
	/// Once at the end of its route: the monster holds the place, attacks, and its skills hear
	/// ArrivePlace.
	/// </summary>
	protected void OnArrive() {
		if (m_bArrived) {
			return;
		}
		m_bArrived = true;
		m_kMonster.CurState = UnitState.Attack;
		m_kMonster.ArrivePlaceSkillTrigger();
	}

	/// <summary>
	/// A shield monster stops at its shield block and attacks from there.
	/// </summary>
	protected void UpdateShieldMove() {
		if (m_kMonster.CurState == UnitState.Dead) {
			return;
		}
		if (!m_kMoveComp.IsMoving()) {
			OnArrive();
		}
	}

	/// <summary>
	/// A monster attacks once its route's last leg brings the fort within its attack distance,
	/// going on to its end node while it fires.
	/// </summary>
	protected void UpdateCommonAttack() {
		if (m_kMonster.CurState == UnitState.Dead) {
			return;
		}
		if (!m_kMoveComp.IsMoving()) {
			OnArrive();
		}
		else if (m_kMonster.CurState != UnitState.Attack && m_kMoveComp.IsMoveToLastPathNodePos()
		         && m_kMoveComp.GetDistanceToFort() <= m_kMonster.Prop.Get<float>(UnitPropType.attackDist)) {
			m_kMonster.CurState = UnitState.Attack;
		}
	}
}
