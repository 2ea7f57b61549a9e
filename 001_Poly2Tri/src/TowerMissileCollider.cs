/*
 * Holds a tower missile's attacker, damage and area flag; Init also resets the hit counter to
 * zero.
 */
using UnityEngine;

public class TowerMissileCollider : MonoBehaviour
{
	public Unit m_attacker;
	public float m_damageNum;
	public int m_AttackNum;
	public bool m_isRangeDamage;

	public void Init(Unit attacker, float damageNum, bool isRangeDamage)
	{
		m_attacker = attacker;
		m_damageNum = damageNum;
		m_isRangeDamage = isRangeDamage;
		m_AttackNum = 0;
	}
}
