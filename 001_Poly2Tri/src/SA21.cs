/*
 * Heals on kills. Init fixes m_perAdd from config and the unit's level. Each KillUnit event takes
 * the hero's current HP plus m_perAdd times the hero's max HP and writes the sum through
 * m_unit.SetCurHp.
 */
using System.Collections.Generic;
using UnityEngine;

public class SA21 : Skill
{
	private float m_perAdd;

	public override void Init()
	{
		float dataVal1 = m_skillCfgProp.Get<float>(SkillCfgPropType.xData1);
		float dataVal2 = m_skillCfgProp.Get<float>(SkillCfgPropType.xData2);

		int unitLv = m_unit.Prop.Get<int>(UnitPropType.curLevel);

		// 计算当前总属性加成
		m_perAdd = dataVal1 + (unitLv - 1) * dataVal2;
	}

	public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0,
	                             List<object> args = null)
	{
		if (type == GameEvent.KillUnit)
		{
			float heroHp = Singleton<Battle>.Instance.m_hero.GetCurHp();
			// With a max HP of 500 and m_perAdd of 0.1, 50 is added to the HP read on the line
			// above.
			float restoreHp = Singleton<Battle>.Instance.m_hero.GetCurMaxHp() * m_perAdd;
			m_unit.SetCurHp(heroHp + restoreHp);
		}
	}

	public override void Update()
	{
	}
}
