/*
 * Loads the unit table from "XmlCfg/unit" into a dictionary keyed by id and returns rows by id.
 * Each row keeps its values in Props at the UnitCfgPropType index.
 */
using System.Collections.Generic;



#region 敌人配置

public class UnitCfgProp : PropHolder
{
    public UnitCfgProp()
        : base(typeof(UnitCfgPropType), true)
    {

    }

    public T Get<T>(UnitCfgPropType type)
    {
        return (T)Props[(int)type].value;
    }

    public void Set<T>(UnitCfgPropType type, T value)
    {
        Props[(int)type].value = value;
    }
}

public class UnitCfg
{
    private Dictionary<int, UnitCfgProp> m_cfgProps = new Dictionary<int, UnitCfgProp>();

    public UnitCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<UnitCfgProp>("XmlCfg/unit", m_cfgProps, false);
    }

    public Dictionary<int, UnitCfgProp> CfgProps
    {
        get
        {
            return this.m_cfgProps;
        }
    }

    /// <summary>
    /// Returns null when the id is absent, so callers must check the result before reading from it.
    /// </summary>
    public UnitCfgProp GetCfg(int id)
    {
        UnitCfgProp prop = null;
        m_cfgProps.TryGetValue(id, out prop);
        return prop;
    }
}

#endregion
