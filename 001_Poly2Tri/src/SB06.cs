/*
 * A self-destructing monster. On reaching its place it dies, and its first SelfDead event damages
 * nearby monsters and, if in range, the tower. Init attaches two UB33_self effects on bones and
 * preloads the death effect that marks damaged monsters.
 */
using System.Collections.Generic;
using UnityEngine;

public class SB06 : Skill
{
	private bool m_useSkill;
	private string m_deadeffect = "";

	public override void Init()
	{
		base.Init();
		if (m_unit)
		{
			XUtil.AddEffect(m_unit.gameObject, ResourceCache.LoadEffect("UB33_self", ""), "bone02", true);
			XUtil.AddEffect(m_unit.gameObject, ResourceCache.LoadEffect("UB33_self", ""), "bone04", true);

			m_deadeffect = m_skillCfgProp.Get<string>(SkillCfgPropType.sEffectFile);
			ResourceCache.LoadEffect(m_deadeffect, "");
		}
	}

	public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0,
	                             List<object> args = null)
	{
		Monster monster = m_unit as Monster;
		// The state check keeps OnDead from being called again on a unit already dead.
		if (type == GameEvent.ArrivePlace && monster.CurState != UnitState.Dead)
		{
			monster.OnDead();
		}
		else if (type == GameEvent.SelfDead && !m_useSkill)
		{
			m_useSkill = true;
			float dist = m_skillCfgProp.Get<float>(SkillCfgPropType.fRange);
			// Because damage is passed by ref, this value is also written back to the caller's
			// variable.
			damage = m_unit.Prop.Get<float>(UnitPropType.curAttackNum) * m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent) + m_skillCfgProp.Get<float>(SkillCfgPropType.fDamageFix);

			foreach (Monster enemy in Singleton<EnemySpawner>.Instance.LiveEnemyList)
			{
				var diff = enemy.transform.position - monster.transform.position;
				float distSqrt = diff.sqrMagnitude;
				// The check is squared: an fRange of 3 is compared with 9. Monsters outside their
				// damage zone are skipped.
				if (distSqrt <= dist * dist && enemy.IsInDamageZone())
				{
					if (enemy.SetDamage(m_unit, damage))
					{
						var dead = enemy.transform.Find("SB06_dead");
						// The named child keeps repeated hits from stacking death effects; each
						// effect is added with a dead time of 2.
						if (!dead)
						{
							GameObject deadEffect = XUtil.AddEffectWithDeadTime(enemy.gameObject,
								ResourceCache.LoadEffect(m_deadeffect, ""), "Origin Ref", 2f);
							if (deadEffect)
							{
								deadEffect.name = "SB06_dead";
							}
						}
					}
				}
			}

			{
				var tower = Singleton<Battle>.Instance.m_tower;
				var diff = tower.transform.position - monster.transform.position;
				float distSqrt = diff.sqrMagnitude;
				if (distSqrt <= dist * dist)
				{
					Battle.BeDamage(monster, m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent));
				}
			}
		}
	}

	public override void Update()
	{
	}
}
