/*
 * A boss skill that, once the caster's health ratio first drops below xData1, casts every time its
 * cooldown ends. Each cast attaches the UB02_speller02_jingu effect to the hero and to the tower.
 * It also passes Battle.BeDamage the caster and a damage amount, and applies the configured buff
 * to both the hero and the tower. Casting enters cooldown and plays the spell animation, or calls
 * OnSpellActionEnd at once when the clip is missing.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


//倾倒众生
public class SB16 : Skill
{

    private string m_tieEffect;
    private bool m_isSpelled;
    private List<float> m_lowHpTrigger = new List<float>();
    private float m_monsterMaxHp;

    public SB16()
    {
        
    }

    public override void Init()
    {
        m_monsterMaxHp = m_unit.GetCurMaxHp();
        m_lowHpTrigger.Add(m_skillCfgProp.Get<float>(SkillCfgPropType.xData1));
        m_tieEffect = "UB02_speller02_jingu";
        m_lowHpTrigger.Sort();
        base.Init();
    }

    //预加载动画特效在基类,代码层强制引入资源确保
    public override void InitAnimationAndEffect()
    {
            base.InitAnimationAndEffect();
            ResourceCache.LoadEffect(m_tieEffect);//资源缓存加载检查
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
        OnSpellActionEnd();//施放失败默认施放完成
    }
    public override void OnSpellActionEnd()
    {
        // The same loaded prefab is attached to both the hero and the tower.
        GameObject effect = ResourceCache.LoadEffect(m_tieEffect);

        //添加减速冰冻到英雄
        GameObject hero = XUtil.AddEffect(Singleton<Battle>.Instance.m_hero.gameObject, effect, "Origin Ref", true);
        if (hero)
        {
            // Only the hero's effect instance is moved to the Hero layer.
            NGUITools.SetLayer(hero, LayerMask.NameToLayer("Hero"));
        }

        //添加冰冻到防守单位
        XUtil.AddEffect(Singleton<Battle>.Instance.m_tower.gameObject, effect, "Origin Ref", true);

        // Here the base attack comes from the skill's own attackNum property, not the caster's
        // curAttackNum: 100 × 1.5 + 20 = 170.
        Battle.BeDamage(m_unit, Prop.Get<float>(SkillPropType.attackNum)
            * m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent)
            + m_skillCfgProp.Get<float>(SkillCfgPropType.fDamageFix));

        //控制所有敌人和己方单位减速
        Singleton<Battle>.Instance.m_hero.AddBuff(m_skillCfgProp.Get<int>(SkillCfgPropType.iBuffID),m_unit);

        Singleton<Battle>.Instance.m_tower.AddBuff(m_skillCfgProp.Get<int>(SkillCfgPropType.iBuffID), m_unit);

        base.OnSpellActionEnd();
    }

    public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
       
    }

    public override bool StartSpell()
    {
        if (m_unit.CurState != UnitState.Spell)
        {
            Debug.Log("正在施放技能SB16: 倾倒众生");
            AddSpellEffect(m_unit.gameObject, false);//施放特效
            EnterCD();
            OnSpellActionStart();
            return true;
        }
        return false;
    }

    private void OnSkillTrigger(float damage)
    {

    }

    public override void Update()
    {
        if (m_unit.CurState == UnitState.Dead)
        {
            return;
        }

        // After the first threshold cast the health check is no longer made, and each cooldown end
        // starts a new cast.
        if (m_isSpelled)
        {
            if (!IsInCD)
            {
                StartSpell();
            }
        }
        else
        {
            if (m_lowHpTrigger.Count > 0)
            {
                float currHp = Mathf.Max(m_unit.GetCurHp(), 0);
                float rate = currHp / m_monsterMaxHp;
                if (rate < m_lowHpTrigger[0])
                {
                    // The threshold is removed even if StartSpell returns false; m_isSpelled then
                    // lets the cooldown branch retry.
                    m_lowHpTrigger.RemoveAt(0);
                    StartSpell();
                    m_isSpelled = true;
                }
            }
        }
        
    }
}
