/*
 * Summons two lightning balls once HP first drops under a configured fraction. Update checks the
 * fraction and casts, and StartSpell refuses only while the unit is already casting.
 * OnSpellActionEnd spawns the balls with damage derived from the caster's attack. The ball
 * references are kept so that a BeDamage hit predicted to bring HP to zero destroys them.
 */
using System.Collections.Generic;
using UnityEngine;

// 苍亮召唤兽：闪电球
public class SB08 : Skill
{
	private float m_chargeDist;
	private float m_spell01Time;
	private float m_monsterMaxHp;

	private GameObject m_magicBall1;
	private GameObject m_magicBall2;
	private List<float> m_lowHpTrigger = new List<float>();

	public override void Init()
	{
		// There is only one threshold, from xData1. Max HP is captured here, so later fractions
		// use this starting value.
		m_lowHpTrigger.Add(m_skillCfgProp.Get<float>(SkillCfgPropType.xData1));
		m_monsterMaxHp = m_unit.GetCurMaxHp();
		base.Init();
	}

	public override void OnSpellActionStart()
	{
		if (m_unit.GetComponent<Animation>() && m_unit.GetComponent<Animation>()[m_spellAnimName])
		{
			m_unit.CurState = UnitState.Spell;
			m_unit.PlayUnitAnimation(m_spellAnimName, WrapMode.Once);
		}
		else
		{
			Debug.Log(m_unit.gameObject.name + ": NO [" + m_spellAnimName + "] animation");
			OnSpellActionEnd();
		}
	}

	public override void SpellInAction()
	{
		// The unit moves forward by m_chargeDist per second only while m_spell01Time, counted down
		// by game delta time, stays positive.
		m_spell01Time -= Battle.GetGameDeltaTime();

		if (m_spell01Time <= 0f)
		{
			return;
		}

		m_unit.transform.position += m_unit.transform.forward * m_chargeDist * Battle.GetGameDeltaTime();
	}

	public override void OnSpellActionEnd()
	{
		GameObject magicBallPrefab = ResourceCache.LoadEffect(m_effectSelf, "");
		if (magicBallPrefab)
		{
			// Attack 80, percent 1.5 and a fix of 10 give 130 damage for each ball.
			float dmgVal = m_unit.Prop.Get<float>(UnitPropType.curAttackNum) *
				m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent) +
				m_skillCfgProp.Get<float>(SkillCfgPropType.fDamageFix);

			//1
			Vector3 createPos = m_unit.transform.position + new Vector3(3, 0, 0);
			// The balls appear 3 units to each side on x. The fields keep only the latest pair, so
			// a new cast replaces the references.
			m_magicBall1 = Instantiate(magicBallPrefab,
			                           createPos, magicBallPrefab.transform.rotation) as GameObject;
			if (null != m_magicBall1)
			{
				BoxCollider collider = m_magicBall1.GetComponent<BoxCollider>();
				// A BoxCollider is added if the prefab lacks one, before MagicBall is attached.
				if (!collider)
				{
					collider = m_magicBall1.AddComponent<BoxCollider>();
				}

				Vector3 v = collider.center;
				v.Set(collider.center.x, collider.center.y + 1, collider.center.z);

				MagicBall magicBall = m_magicBall1.AddComponent<MagicBall>();
				magicBall.InitBall(dmgVal, 1000, 5.0f);
			}
			//2
			Vector3 createPos2 = m_unit.transform.position + new Vector3(-3, 0, 0);
			m_magicBall2 = Instantiate(magicBallPrefab,
			                           createPos2, magicBallPrefab.transform.rotation) as GameObject;
			if (null != m_magicBall2)
			{
				BoxCollider collider = m_magicBall2.GetComponent<BoxCollider>();
				if (!collider)
				{
					collider = m_magicBall2.AddComponent<BoxCollider>();
				}

				Vector3 v = collider.center;
				v.Set(collider.center.x, collider.center.y + 1, collider.center.z);

				MagicBall magicBall = m_magicBall2.AddComponent<MagicBall>();
				magicBall.InitBall(dmgVal, 1000, 5.0f);
			}
		}

		base.OnSpellActionEnd();
	}

	public override bool StartSpell()
	{
		if (m_unit.CurState != UnitState.Spell)
		{
			Debug.Log("正在施放技能SB08: 闪电球");
			EnterCD();
			OnSpellActionStart();
			return true;
		}

		return false;
	}

	public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0,
	                             List<object> args = null)
	{
		if (type == GameEvent.BeDamage)
		{
			OnSkillTrigger(damage);
		}
	}

	private void OnSkillTrigger(float damage = 0f)
	{
		//检测闪电球生命
		float currHP = Mathf.Max((m_unit.GetCurHp() - damage), 0);

		// Damage is subtracted before the check, so a hit that will bring the caster to zero
		// destroys the balls.
		if (currHP <= 0f)
		{
			if (null != m_magicBall1)
			{
				Destroy(m_magicBall1);
				m_magicBall1 = null;
			}

			if (null != m_magicBall2)
			{
				Destroy(m_magicBall2);
				m_magicBall1 = null;
			}
		}
	}

	public override void Update()
	{
		if (m_unit.CurState == UnitState.Dead)
		{
			return;
		}

		if (m_lowHpTrigger.Count > 0)
		{
			float currHP = Mathf.Max(m_unit.GetCurHp(), 0);
			float percentHp = currHP / m_monsterMaxHp;
			if (percentHp < m_lowHpTrigger[0])
			{
				// The threshold is removed before casting, so it is spent even if StartSpell
				// refuses. With a threshold of 0.5 and max 1000, HP 490 gives 0.49 and casts.
				m_lowHpTrigger.RemoveAt(0);
				StartSpell();
			}
		}
	}
}
