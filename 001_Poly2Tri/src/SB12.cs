/*
 * A boss skill that casts once when the caster's health ratio falls below the xData1 threshold.
 * Update raises m_isSpelling and starts the cast, which enters cooldown and plays the spell
 * animation, or finishes at once if the clip is missing. OnSpellActionEnd spawns the m_effectSelf
 * effect and passes Battle.BeDamage the caster and attack × fDamagePercent + fDamageFix. The first
 * BeDamage event while the flag is up calls the base spell end and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

//连皇雷怒
public class SB12 : Skill
{


    private List<float> m_lowHpTrigger = new List<float>();
    private float m_monsterMaxHp;
    private bool m_isSpelling;
    public SB12()
    {
    }
    public override void Init()
    {
        m_monsterMaxHp = m_unit.GetCurMaxHp();
        m_lowHpTrigger.Add(m_skillCfgProp.Get<float>(SkillCfgPropType.xData1));
        base.Init();
    }
    public override void OnSpellActionStart()
    {
        //模型动画播放
        if (null != m_unit.animation && null != m_unit.animation[m_spellAnimName])
        {
            m_unit.CurState = UnitState.Spell;
            m_unit.PlayUnitAnimation(m_spellAnimName, WrapMode.Once);
            return;
        }
        Debug.Log(m_unit.gameObject.name + ": NO [" + m_spellAnimName + "] animation");
        OnSpellActionEnd();//播放失败默认施放完成
    }
    //断定播放结束调用


    public override void OnSpellActionEnd()
    {
        GameObject effect=ResourceCache.LoadEffect(m_effectSelf);
        Debug.Log(m_effectSelf +(null!= effect ? "加载成功" :"加载失败"));
        if(effect)
        {
            // The instance takes the prefab's stored position and rotation, not the caster's
            // transform.
            GameObject.Instantiate(effect, effect.transform.position, effect.transform.rotation);
        }

        Battle.BeDamage(m_unit, m_unit.Prop.Get<float>(UnitPropType.curAttackNum)
            * m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent)
            + m_skillCfgProp.Get<float>(SkillCfgPropType.fDamageFix));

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
            Debug.Log("正在施放技能SB12: 雷暴");
            EnterCD();
            OnSpellActionStart();
            return true;
        }
        return false;
    }

    private void OnSkillTrigger(float damage)
    {
        // The damage value is ignored; the first hit while the flag is up is enough.
        if (m_isSpelling)
        {
            base.OnSpellActionEnd();
            m_isSpelling = false;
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
            if (rate < m_lowHpTrigger[0])
            {
                // The threshold is removed before casting, so with one entry the skill cannot fire
                // again even if StartSpell returns false.
                m_lowHpTrigger.RemoveAt(0);
                m_isSpelling = true;
                StartSpell();

            }
        }
        
    }
}
