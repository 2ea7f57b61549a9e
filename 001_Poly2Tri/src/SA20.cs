/*
 * Scales gold when scores are calculated. Init fixes m_perAdd once from config and the unit's
 * level, and each GameCalcScore event multiplies BattleUI's Gold by 1 + m_perAdd.
 */
using System.Collections.Generic;
using UnityEngine;

public class SA20 : Skill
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
		if (type == GameEvent.GameCalcScore)
		{
			if (BattleUI.Instance)
			{
				// A factor of 0.15 turns 200 gold into 230. This is skipped when no BattleUI
				// instance exists.
				BattleUI.Instance.Gold = (int)(BattleUI.Instance.Gold * (1f + m_perAdd));
			}
		}
	}

	public override void Update()
	{
	}
}
