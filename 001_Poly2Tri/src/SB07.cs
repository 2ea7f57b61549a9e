/*
 * A charge that triggers below 75% HP. BeDamage events and Update call OnSkillTrigger, which
 * starts the spell whenever the cooldown is over and predicted HP is under that fraction. The
 * spell plays its animation with a one-second timer, during which SpellInAction pushes the unit
 * forward. OnSpellActionEnd then gives the unit the configured buff.
 */
using System.Collections.Generic;
using UnityEngine;

// 沙场点兵：冲锋
public class SB07 : Skill
{
	private float m_spell01Time;
	private float m_monsterMaxHp;

	private float m_chargeDist = 5f;//冲锋距离
	private float m_lowHpTrigger = 0.75f;

	public override void Init()
	{
		XUtil.AddEffect(m_unit.gameObject, ResourceCache.LoadEffect("UB17_self", ""), "Origin Ref");
		base.Init();
		m_monsterMaxHp = m_unit.GetCurMaxHp();
	}

	public override void InitAnimationAndEffect()
	{
		m_spellAnimName = "spell_01_flurry";
		m_effectSelf = "UB17_spell_01_flurry";
	}

	public override void OnSpellActionStart()
	{
		if (m_unit.GetComponent<Animation>() && m_unit.GetComponent<Animation>()[m_spellAnimName])
		{
			m_unit.CurState = UnitState.Spell;
			m_spell01Time = 1f;
			m_unit.PlayUnitAnimation(m_spellAnimName, WrapMode.Once);
		}
		else
		{
			Debug.Log(m_unit.gameObject.name + ": NO [" + m_spellAnimName + "] animation");
			// Without the animation, the buff is given at once and the charge timer is not reset.
			OnSpellActionEnd();
		}
	}

	public override void SpellInAction()
	{
		m_spell01Time -= Battle.GetGameDeltaTime();

		if (m_spell01Time <= 0f)
		{
			return;
		}

		// At 5 units per second over the one-second timer, the charge covers about 5 units.
		m_unit.transform.position += m_unit.transform.forward * m_chargeDist * Battle.GetGameDeltaTime();
	}

	public override void OnSpellActionEnd()
	{
		m_unit.AddBuff(m_skillCfgProp.Get<int>(SkillCfgPropType.iBuffID), m_unit);

		base.OnSpellActionEnd();
	}

	public override bool StartSpell()
	{
		if (m_unit.CurState == UnitState.Dead)
		{
			return false;
		}
		else if (m_unit.CurState == UnitState.Spell)
		{
			return false;
		}
		else if (IsInCD)
		{
			return false;
		}
		Debug.Log("正在施放技能SB07: 冲锋");
		AddSpellEffect(m_unit.gameObject, false, "");
		EnterCD();
		OnSpellActionStart();

		return true;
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
		if (!IsInCD)
		{
			float currHP = Mathf.Max((m_unit.GetCurHp() - damage), 0);
			// With max 2000, HP 1600 and a hit of 200, the fraction is 1400/2000 = 0.7, under
			// 0.75. The fraction is never used up, so casts repeat each time the cooldown ends
			// while HP stays low.
			float percentHp = currHP / m_monsterMaxHp;
			if (m_unit != null && m_unit.CurState != UnitState.Dead && percentHp < m_lowHpTrigger)
			{
				StartSpell();
			}
		}
	}

	public override void Update()
	{
		OnSkillTrigger();
	}
}
