/*
 * A boss skill that fires once when the caster's health ratio first falls below a configured
 * threshold, then holds a damage-absorbing spell state. Update polls health, raises m_isSpelling
 * and starts the cast; StartSpell enters cooldown and plays the spell animation, or goes straight
 * to OnSpellActionEnd when the clip is missing. OnSpellActionEnd applies the effect, the damage
 * and a buff on the hero and the tower. BeDamage events drain m_protection and end the spell state
 * through the base class once it is used up.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


//赤龙斩月
public class SB10 : Skill
{

    private List<float> m_lowHpTrigger = new List<float>();
    private float m_monsterMaxHp;
    private bool m_isSpelling;
    private float m_maxProtection;
    private float m_protection;
    public SB10()
    {
    }
    public override void Init()
    {
        m_monsterMaxHp = m_unit.GetCurMaxHp();
        // Read as an int and held as a float; it is both the starting pool and the value restored
        // after each break.
        m_maxProtection = m_skillCfgProp.Get<int>(SkillCfgPropType.xData1);
        m_protection = m_maxProtection;
        m_lowHpTrigger.Add(m_skillCfgProp.Get<float>(SkillCfgPropType.xData2));
        m_lowHpTrigger.Sort();
        base.Init();
    }

    public override void InitAnimationAndEffect()
    {
        m_effectSelf = "UB18_spell_02";
        ResourceCache.LoadEffect(m_effectSelf);
    }

    public override void OnSpellActionStart()
    {
        if (null != m_unit.animation && null != m_unit.animation[m_spellAnimName])
        {
            m_unit.CurState = UnitState.Spell;
            m_unit.PlayUnitAnimation(m_spellAnimName, WrapMode.Once);
            return;
        }
        Debug.Log(m_unit.gameObject.name + ": NO [" + m_spellAnimName + "] animation");
        OnSpellActionEnd();
    }
    public override void OnSpellActionEnd()
    {       
        AddSpellEffect(m_unit.gameObject, false, m_effectSelf);
        // The amount is attack × fDamagePercent + fDamageFix, for example 100 × 1.5 + 20 = 170.
        Battle.BeDamage(m_unit, m_unit.Prop.Get<float>(UnitPropType.curAttackNum)
            * m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent)
            + m_skillCfgProp.Get<float>(SkillCfgPropType.fDamageFix));

        //掉防
        Singleton<Battle>.Instance.m_hero.AddBuff(m_skillCfgProp.Get<int>(SkillCfgPropType.iBuffID),m_unit);
        Singleton<Battle>.Instance.m_tower.AddBuff(m_skillCfgProp.Get<int>(SkillCfgPropType.iBuffID), m_unit);
        base.OnSpellActionEnd();
    }

    public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
        if (type == GameEvent.BeDamage)
        {
            OnSkillTrigger(damage);
        }
    }

    public override bool StartSpell()
    {
        if (m_unit.CurState != UnitState.Spell)
        {
            Debug.Log("正在施放技能SB10: 炎龙无双");
            EnterCD();
            OnSpellActionStart();
            return true;
        }
        return false;
    }

    private void OnSkillTrigger(float damage)
    {
        if (m_isSpelling)
        {
            // With a pool of 500, hits of 200, 200 and 150 leave -50, which ends the spell state
            // and refills the pool to 500.
            m_protection -= damage;
            if (m_protection <= 0.0)
            {
                base.OnSpellActionEnd();
                m_isSpelling = false;
                m_protection = m_maxProtection;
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
            float currHp = Mathf.Max(m_unit.GetCurHp(), 0);
            float rate = currHp / m_monsterMaxHp;
            // Only one threshold is ever added, so this fires once: with max HP 1000 and threshold
            // 0.5, HP 499 gives 0.499 and triggers.
            if (rate < m_lowHpTrigger[0])
            {
                m_isSpelling = true;
                m_lowHpTrigger.RemoveAt(0);
                StartSpell();
                
            }
        }
    }
}
