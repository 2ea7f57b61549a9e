/*
 * Clones the caster. Update starts the spell whenever the cooldown is over, and the action end
 * spawns up to three copies with a share of the caster's max HP. The cooldown begins only at that
 * point. Each clone's GameObject is tracked so that Update can destroy the survivors once the
 * caster is dead.
 */
using System.Collections.Generic;
using UnityEngine;

// 封神：分身
public class SB09 : Skill
{
	private List<GameObject> m_fengshenObj = new List<GameObject>();
	private int m_fengshenNum = 1;
	private float m_fengshenHpPer = 0.3f;

	public override void Init()
	{
		XUtil.AddEffect(m_unit.gameObject, ResourceCache.LoadEffect("UB18_self", ""), "Origin Ref");

		// Config replaces the defaults of one clone at 30% HP.
		m_fengshenNum = m_skillCfgProp.Get<int>(SkillCfgPropType.xData1);
		m_fengshenHpPer = m_skillCfgProp.Get<float>(SkillCfgPropType.xData2);

		base.Init();
	}

	public override void InitAnimationAndEffect()
	{
		m_spellAnimName = "spell_01_flurry";
		m_effectSelf = "UB18_spell_01_flurry";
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

	public override void OnSpellActionEnd()
	{
		// Cooldown starts here, not in StartSpell. StartSpell's Spell-state check keeps Update
		// from recasting during the animation.
		EnterCD();

		int fengshenNum = Mathf.Min(m_fengshenNum, 3);
		Vector3 createPos = m_unit.transform.position;
		for (int i = 0; i < fengshenNum; i++)
		{
			// Offsets add up across iterations and point toward x = 0. A caster at (5, 0, 2)
			// places clones at (2, 0, 5), (-2, 0, 0) and (-5, 0, -3).
			if (m_unit.transform.position.x > 0)
			{
				switch (i)
				{
					case 0:
						createPos.x -= 3;
						createPos.z += 3;
						break;
					case 1:
						createPos.x -= 4;
						createPos.z = 0;
						break;
					case 2:
						createPos.x -= 3;
						createPos.z -= 3;
						break;
					default:
						break;
				}
			}
			else
			{
				switch (i)
				{
					case 0:
						createPos.x += 3;
						createPos.z += 3;
						break;
					case 1:
						createPos.x += 4;
						createPos.z = 0;
						break;
					case 2:
						createPos.x += 3;
						createPos.z -= 3;
						break;
					default:
						break;
				}
			}

			EquipedUnit equipedUnit = new EquipedUnit(0, m_unit.Prop.Get<int>(UnitPropType.id), m_unit.Prop.Get<int>(UnitPropType.curLevel), 0, 0);
			Monster summonMonster = Monster.CreateMonster(equipedUnit);


			if (summonMonster)
			{
				m_fengshenObj.Add(summonMonster.gameObject);

				//删除被克隆者的技能等属性
				summonMonster.Prop.Get<List<Skill>>(UnitPropType.passiveSkillList).Clear();
				// Clearing these lists before spawning leaves the clone with no skill or buff
				// entries of its own.
				summonMonster.Prop.Get<List<Skill>>(UnitPropType.skillList).Clear();
				summonMonster.Prop.Get<List<Buff>>(UnitPropType.buffList).Clear();

				summonMonster.SpanwerToBattle(createPos, m_unit.GetComponent<Monster>().PathNodeIdx, AI_MOVE_TYPE.AI_MOVE_SIMPLE, true);

				float currMaxHp = m_unit.Prop.Get<float>(UnitPropType.curMaxHp);
				//继承被克隆者血量
				summonMonster.Prop.Set<float>(UnitPropType.curHp, currMaxHp * m_fengshenHpPer);
				// A max HP of 1000 with a 0.3 fraction gives each clone 300 HP and 300 max HP.
				summonMonster.Prop.Set<float>(UnitPropType.curMaxHp, currMaxHp * m_fengshenHpPer);
			}
		}

		base.OnSpellActionEnd();
	}

	public override bool StartSpell()
	{
		if (m_unit.CurState != UnitState.Spell)
		{
			Debug.Log("正在施放技能SB09: 分身");
		    OnSpellActionStart();
		    return true;
		}

		return false;
	}

	public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0,
	                             List<object> args = null)
	{
		if(type == GameEvent.BeDamage)
		{

		}
	}

	private void OnSkillTrigger(float damage = 0f)
	{

	}

	public override void Update()
	{
		if (m_unit.CurState == UnitState.Dead)
		{
			foreach (GameObject fengshen in m_fengshenObj)
			{
				// Clones destroyed elsewhere compare equal to null in Unity and are skipped here.
				if (fengshen)
				{
					Destroy(fengshen);
				}
			}
			m_fengshenObj.Clear();
			return;
		}
		if (!IsInCD)
		{
			StartSpell();
		}
	}
}
