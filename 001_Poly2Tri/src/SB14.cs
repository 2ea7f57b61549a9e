/*
 * Two boss skills: SB14 buffs the tower, and SB15 places an exploding image near the tower. SB14
 * waits until the caster's health ratio first drops below xData1, then casts every time its
 * cooldown ends. SB15 casts whenever it is out of cooldown and health is below 75%. Each SB15 cast
 * creates a Canyin object with xData1 health and a timer from xData2. When the timer runs out the
 * object explodes, deals damage through Battle.BeDamage and is destroyed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


//痛不欲生
public class SB14 : Skill
{ 
    private List<float> m_lowHpTrigger = new List<float>();
    private float m_monsterMaxHp;
    private bool m_isSpelled;
    public SB14()
    {
       
    }
    public override void Init()
    {
        m_monsterMaxHp = m_unit.GetCurMaxHp();
        m_lowHpTrigger.Add(m_skillCfgProp.Get<float>(SkillCfgPropType.xData1));
        base.Init();
    }

    //预加载动画特效在基类,代码层强制引入资源确保
    public override void InitAnimationAndEffect()
    {
            base.InitAnimationAndEffect();
    
            // Uses m_effectSelf as it stands after the base call, preloading the _hit variant that
            // OnSpellActionEnd attaches to the tower.
            ResourceCache.LoadEffect(m_effectSelf+"_hit");//资源缓存加载检查    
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
    public override void OnSpellActionEnd()
    {
        // Only the tower receives the buff here; the hero is not touched.
        Buff furiousBuff = Singleton<Battle>.Instance.m_tower.AddBuff(m_skillCfgProp.Get<int>(SkillCfgPropType.iBuffID), m_unit);//影响目标敌人（英雄与城池）::目前先放城池测试

        //添加技能施放结束特效
        AddSpellEffect(Singleton<Battle>.Instance.m_tower.gameObject, false,m_effectSelf + "_hit");
        base.OnSpellActionEnd();//技能施放结束 特效
    }

    public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
    }

    public override bool StartSpell()
    {
        if (m_unit.CurState != UnitState.Spell)
        {
            Debug.Log("正在施放技能SB14: 痛不欲生");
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

        // Once the threshold has been crossed, the health check is skipped for good and the skill
        // repeats on cooldown.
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
                    m_lowHpTrigger.RemoveAt(0);
                    // StartSpell returns false while the caster is already in the Spell state, but
                    // m_isSpelled is set regardless, so the next attempt comes from the cooldown
                    // branch.
                    StartSpell();
                    m_isSpelled = true;
                }
            }
        }
        
    }
}
/// <summary>
/// Summons a temporary image beside the tower that explodes after a delay; m_canyingObj holds the
/// current instance and m_damageEndTime counts down to its explosion.
/// </summary>
public class SB15 : Skill
{
    private float m_monsterMaxHp;
    private GameObject m_canyingObj;
    private float m_damageEndTime ;
    private float m_canyingHp;
    private string m_explosionEffect;
    /// <summary>
    /// A fixed ratio that is never consumed, so casts repeat on every cooldown while health stays
    /// below 75%.
    /// </summary>
    private float m_lowHpTrigger=0.75f;
    public SB15()
    {
        
    }

    public override void Init()
    {
        m_monsterMaxHp = m_unit.GetCurMaxHp();
        // xData1 is read as an int and passed to InitCanyin as the image's health.
        m_canyingHp = m_skillCfgProp.Get<int>(SkillCfgPropType.xData1);
        m_damageEndTime = m_skillCfgProp.Get<float>(SkillCfgPropType.xData2);
        m_explosionEffect = "UB02_speller01_explode";
        base.Init();
    }

    public override void InitAnimationAndEffect()
    {
        base.InitAnimationAndEffect();
        m_spellAnimName = "spell_01_flurry";//预载
        ResourceCache.LoadEffect(m_explosionEffect);//残影爆炸
        ResourceCache.LoadEffect("UB02_canying");//资源缓存加载检查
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
    public override void OnSpellActionEnd()
    {
        GameObject canyingEffect = ResourceCache.LoadEffect("UB02_canying");//Boss采用了自制特效
        Vector3 towerPos = Singleton<Battle>.Instance.m_tower.transform.position;
        Vector3 canyingPos = towerPos;//残影相对城池的位置
        canyingPos.z += 4;//z轴正方向
        // Random.Range(0, 2) returns 0 or 1, so the x offset is +2 or -2; the image ends up 4
        // units ahead on z and 2 to either side of the tower, at height 0.
        canyingPos.x += 2 * Mathf.Pow(-1, UnityEngine.Random.Range(0, 2));//随机生产
        m_canyingObj = (GameObject)GameObject.Instantiate(canyingEffect, towerPos, m_unit.transform.rotation);

        m_canyingObj.transform.localScale *=2;
        m_canyingObj.transform.position = new Vector3(canyingPos.x, 0.0f, canyingPos.z);
        Canyin canyin = m_canyingObj.AddComponent<Canyin>();
        canyin.InitCanyin(m_canyingHp);
        //残影组件     
        m_damageEndTime = m_skillCfgProp.Get<float>(SkillCfgPropType.xData2);
        base.OnSpellActionEnd();
    }

    public override bool StartSpell()
    {
        if (m_unit.CurState != UnitState.Spell)
        {
            Debug.Log("正在施放技能SB15: 召唤残影");
            AddSpellEffect(m_unit.gameObject,false);//施放特效
            EnterCD();
            OnSpellActionStart();
            return true;
        }
        return false;
    }

    public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
        if (type == GameEvent.BeDamage)
        {
        }
    }

    private void OnSkillTrigger( float damage=0)
    {
        
    }
    public override void Update()
    {
        //状态检测
        if (m_unit.CurState == UnitState.Dead)//施放者死亡
        {
            // Destroys the image together with the caster so it cannot explode after death.
            if (m_canyingObj)
            {
                GameObject.Destroy(m_canyingObj);
                m_canyingObj = null;
            }
            return;
        }
        //自动爆炸
        if (m_canyingObj)
        {
            // With xData2 = 3, the image explodes on the first frame where the summed game delta
            // reaches 3 seconds.
            m_damageEndTime -= Battle.GetGameDeltaTime();
            {
                if (m_damageEndTime <= 0.0f)
                {
                    GameObject explosion = ResourceCache.LoadEffect(m_explosionEffect);
                    XUtil.AddEffect(m_canyingObj, explosion, "Origin Ref", false);
                    XUtil.AttackObject(m_canyingObj, "Effects");

                    //分成两部分，一部分是自己的，一部分是攻击底塔的
                    //合并后会丢失伤害来源（技能）
                    Battle.BeDamage(m_unit, m_unit.Prop.Get<float>(UnitPropType.curAttackNum)
                        * m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent)
                        + m_skillCfgProp.Get<float>(SkillCfgPropType.fDamageFix));
                    GameObject.Destroy(m_canyingObj);
                    m_canyingObj = null;

                }
            }
         
        }

        if (!IsInCD)
        {
            float currHp = Mathf.Max(m_unit.GetCurHp() , 0f);
            float rate = currHp / m_monsterMaxHp;
            if (rate < m_lowHpTrigger)
            {
                StartSpell();
            }
        }
    }
}
