/*
 * Base for timed effects on a unit. CreateBuff builds a subclass by reflection from its config id,
 * and PreInit loads the config and attaches the visual effect. Init is deferred to the first
 * PreUpdate, and PreUpdate counts the lifetime down by game delta time. Update reports whether the
 * buff should stay, and OnEnd removes the effect; subclasses extend Init, Update and OnEnd and
 * call the base versions.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Buff 
{
    protected Buff()
    {

    }

    protected UnitAttrHolder m_unitAttrHolder;

    public float m_lifeTime;

    public bool m_isNoDead = false;
    public int m_buffId;

    public Unit m_attachUnit;   //携带buff的单位
    
    public Unit m_buffByUnit;   //发起buff的单位
    public BuffCfgProp m_buffCfgProp;
    protected bool m_inited = false;

    public UnitAttrHolder AttrHolder { get { return m_unitAttrHolder; } }
    public static Buff CreateBuff(int typeID, Unit unit, Unit buffByUnit)
    {
        string typename = XUtil.IDIntToStr(typeID);

        // Type.GetType needs the string to name a class it can resolve; an unknown name leaves
        // type null, and CreateBuff returns null without calling PreInit.
        System.Type type = System.Type.GetType(typename);

        Buff obj = null;
        if (type != null)
        {
            obj = (Buff)System.Activator.CreateInstance(type);
            obj.PreInit(typeID, unit, buffByUnit);
        }
        return obj;
    }

    private void PreInit(int typeID, Unit unit, Unit buffByUnit)
    {
        m_unitAttrHolder = new UnitAttrHolder();
        m_buffId = typeID;
        m_attachUnit = unit;
        m_buffByUnit = buffByUnit;
        m_buffCfgProp = DataMgr.BuffCfgs.GetCfg(typeID);

        m_lifeTime = m_buffCfgProp.Get<float>(BuffCfgPropType.fLifeTime);

        // A configured lifetime of zero or less marks the buff as never expiring by time.
        if (m_lifeTime <= 0)
            m_isNoDead = true;

        OnAddBuffEffect();
    }

    public virtual bool Init()
    {
        return true;
    }

    public virtual bool Update()
    {
        // For example, fLifeTime 3 counts down in PreUpdate, and once three seconds of game time
        // pass this returns false.
        if (!m_isNoDead && m_lifeTime <= 0)
            return false;

        return true;
    }

    public virtual void OnAddBuffEffect()
    {
        string effectInitial = m_buffCfgProp.Get<string>(BuffCfgPropType.sEffectFile);
        if (effectInitial != string.Empty)
            m_buffEffect = XUtil.AddEffect(m_attachUnit.gameObject, ResourceCache.LoadEffect(effectInitial), "Chest Ref", false);
    }

    public virtual void OnDelBuffEffect()
    {
        if (m_buffEffect != null)
        {
            m_buffEffect.transform.parent = null;
            GameObject.Destroy(m_buffEffect);
            m_buffEffect = null;
        }
    }

    public virtual void OnEnd()
    {
        OnDelBuffEffect();
    }

    public void PreUpdate()
    {
        if (!m_inited)
        {
            Init();
            m_inited = true;
        }
        m_lifeTime -= Battle.GetGameDeltaTime();
    }

    protected GameObject m_buffEffect = null;

    public virtual void OnEvent(GameEvent type,Unit attacker,Unit beDamageUnit,ref float damage, int flag = 0, List<object> args = null)
    {
    }
}
