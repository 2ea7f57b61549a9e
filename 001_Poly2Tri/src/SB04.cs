/*
 * Acts once, on the first ArrivePlace event. The monster plays the configured effect, refills to
 * max HP, turns to face -z, fires the shield-arrive task trigger and loops its stand animation.
 * Init only preloads that effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class SB04 : Skill
{
	private bool m_addBlood;

	public override void Init()
	{
		base.Init();
		if (m_unit)
		{
			ResourceCache.LoadEffect(m_skillCfgProp.Get<string>(SkillCfgPropType.sEffectFile), "");
		}
	}

	public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0,
	                             List<object> args = null)
	{
		Monster monster = m_unit as Monster;
		if (type == GameEvent.ArrivePlace && !m_addBlood)
		{
			// Set first so that any later ArrivePlace event is ignored.
			m_addBlood = true;
			XUtil.AddEffect(monster.gameObject,
				ResourceCache.LoadEffect(m_skillCfgProp.Get<string>(SkillCfgPropType.sEffectFile), ""),
				"Origin Ref");
			monster.SetCurHp(monster.GetCurMaxHp());
			monster.transform.LookAt(monster.transform.position + new Vector3(0, 0, -1));

			TaskTriggerMgr.TriggerShieldArrive();

			monster.PlayUnitAnimation(monster.ANIM_STAND, WrapMode.Loop);
		}
	}

	public override void Update()
	{
	}
}
