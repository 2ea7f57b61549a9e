/*
 * Heals enemy-list monsters near the caster. Update starts the spell whenever the cooldown is
 * over. StartSpell enters cooldown and plays the action, and OnSpellActionEnd adds the heal before
 * the base end handling runs.
 */
using UnityEngine;

public class SB05 : Skill
{
	public override void InitAnimationAndEffect()
	{
		m_spellAnimName = "spell_01_Flurry";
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
			// Without the animation, the heal is applied at once instead of after the animation.
			OnSpellActionEnd();
		}
	}

	public override void OnSpellActionEnd()
	{
		float rangeSqrt = Prop.Get<float>(SkillPropType.range) *
		                  Prop.Get<float>(SkillPropType.range);
		// Attack 100, percent 0.5 and a fix of 20 give 70 HP, added to each monster whose squared
		// distance is within the squared range.
		float damage = m_unit.Prop.Get<float>(UnitPropType.curAttackNum) * m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent) + m_skillCfgProp.Get<float>(SkillCfgPropType.fDamageFix);
		foreach (Monster enemy in Singleton<EnemySpawner>.Instance.LiveEnemyList)
		{
			float distSqrt = Vector3.SqrMagnitude(enemy.transform.position - m_unit.transform.position);
			
			if (distSqrt <= rangeSqrt)
			{
				float restoreHp = enemy.GetCurHp() + damage;
				enemy.SetCurHp(restoreHp);
			}
		}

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

		AddSpellEffect(m_unit.gameObject, false, "");
		EnterCD();
		OnSpellActionStart();
		
		return true;
	}

	public override void Update()
	{
		if (!IsInCD)
		{
			StartSpell();
		}
	}
}
