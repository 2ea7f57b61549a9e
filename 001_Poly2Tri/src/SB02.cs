/*
 * Summons soldiers at HP thresholds. Init records the unit's max HP, and both BeDamage events and
 * Update call OnSkillTrigger. OnSkillTrigger compares the predicted HP fraction with the first
 * remaining threshold and calls StartSpell. StartSpell checks state and cooldown, then plays the
 * effect and sound and starts the action. When the action ends, OnSpellActionEnd spawns a grid of
 * UB21 monsters around the caster on nearby path nodes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SB02 : Skill
{
	private string m_summonUnit;
	private int m_num;
	private int m_diatance;
	private float m_monsterMaxHp;
	private List<float> m_lowHpTrigger;

	public SB02()
		: base()
	{
		// Defaults: the summon id, a grid size of 9 (3 by 3), a spacing of 2, and descending HP
		// fractions that each allow one cast.
		m_summonUnit = "UB21";
		m_num = 9;
		m_diatance = 2;
		m_lowHpTrigger = new List<float>();
		m_lowHpTrigger.Add(0.75f);
		m_lowHpTrigger.Add(0.5f);
		m_lowHpTrigger.Add(0.25f);
	}

	public override void Init()
	{
		base.Init();
		m_monsterMaxHp = m_unit.GetCurMaxHp();
	}

	public override void OnSpellActionEnd()
	{
		base.OnSpellActionEnd();

		Monster monster = m_unit as Monster;
		if(monster == null)
		{
			return;
		}

		int nodeIdx = monster.PathNodeIdx;

		//生成位置
		Vector3 createPos = monster.transform.position;
		// Shifting back by one spacing centres the grid, giving offsets of -2, 0 and 2 on both x
		// and z.
		createPos.x -= m_diatance;
		createPos.z -= m_diatance;

		int rowNum = m_num / 3;// 行数
		for (int i = 0; i < rowNum; i++)
		{
			for (int j = 0; j < rowNum; j++)
			{
				// Each row uses a path node one lower than the last. At node 1 the third row gets
				// -1 and is skipped, so only 6 monsters spawn.
				int addNode = (nodeIdx - i);
				if (addNode > 6 || addNode < 0)
				{
					continue;
				}

				EquipedUnit equipedUnit = new EquipedUnit(0, XUtil.IDStrToInt(m_summonUnit), 1 + Singleton<EnemySpawner>.Instance.RoundNumber, 0, 0);
				Monster summonMonster = Monster.CreateMonster(equipedUnit);

				if (summonMonster)
				{
					Vector3 summonpos = createPos;
					summonpos.x += i * m_diatance;
					summonpos.z += j * m_diatance;
					summonMonster.SpanwerToBattle(summonpos, addNode, AI_MOVE_TYPE.AI_MOVE_SIMPLE, true);
					//继承被召唤者的等级属性
					summonMonster.Prop.Set<int>(UnitPropType.curLevel, m_unit.Prop.Get<int>(UnitPropType.curLevel));
					summonMonster.Summon = true;
					OnSpellEffectTarget(summonMonster);
				}
				else
				{
					if (BattleUI.Instance != null)
					{
						Singleton<Battle>.Instance.MultiHitNum++;
					}
				}
			}
		}
	}

	public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0,
	                             List<object> args = null)
	{
		if (type == GameEvent.BeDamage)
		{
			OnSkillTrigger(damage);
		}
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

		Debug.Log("正在施放技能SB02: 召唤士兵");
	
		AddSpellEffect(m_unit.gameObject, false, "");
		EnterCD();

		AudioSystem.PlayMusic(m_skillCfgProp.Get<string>(SkillCfgPropType.sAudioOrder1),
		    0f, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
		
		OnSpellActionStart();

		return true;
	}

	private void OnSkillTrigger(float damage = 0f)
	{
		if (!IsInCD)
		{
			float currHP = Mathf.Max((m_unit.GetCurHp() - damage), 0);
			// With max 1000, HP 800 and a hit of 100, the fraction is 700/1000 = 0.7, which is
			// under 0.75 and triggers a cast.
			float percentHp = currHP / m_monsterMaxHp;
			if (m_lowHpTrigger.Count > 0 && percentHp < m_lowHpTrigger[0])
			{
				if (StartSpell())
				{
					// A threshold is dropped only after a cast succeeds, so a blocked cast retries
					// on the next frame. A big hit crossing several thresholds uses them one per
					// cooldown.
					m_lowHpTrigger.RemoveAt(0);
				}
			}
		}
	}

	public override void Update()
	{
		OnSkillTrigger();
	}
}
