/*
 * Loads the unlock table from "XmlCfg/Unlock" into a dictionary keyed by id and returns rows by
 * id. Each row keeps its values in Props at the UnlockCfgPropType index and casts them on read.
 */
using System.Collections.Generic;



#region 解锁标志信息

public class UnlockCfgProp : PropHolder
{
	public const int MaxDependsNum = 4;
	
    public UnlockCfgProp()
        : base(typeof(UnlockCfgPropType), true)
    {
    }

    public T Get<T>(UnlockCfgPropType type)
    {
        return (T)Props[(int)type].value;
    }

    public void Set<T>(UnlockCfgPropType type, T value)
    {
        Props[(int)type].value = value;
    }
}

public class UnlockCfg
{
    private Dictionary<int, UnlockCfgProp> m_cfgProps = new Dictionary<int, UnlockCfgProp>();

    public UnlockCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<UnlockCfgProp>("XmlCfg/Unlock", m_cfgProps, false);
    }

    public Dictionary<int, UnlockCfgProp> CfgProps
    {
        get
        {
            return this.m_cfgProps;
        }
    }

    /// <summary>
    /// Returns null when the id is absent, so callers must check the result before reading from it.
    /// </summary>
    public UnlockCfgProp GetCfg(int id)
    {
        UnlockCfgProp prop = null;
        m_cfgProps.TryGetValue(id, out prop);
        return prop;
    }
}

#endregion
