/*
 * Loads the VIP table from "XmlCfg/VIP", keyed by grade, and works out the player's grade from the
 * deposit total stored on DataMgr.PlayerSelf.
 */
using System.Collections.Generic;



#region VIP配置

public class VIPCfgProp : PropHolder
{
	public VIPCfgProp()
		: base(typeof(VIPCfgPropType), true)
	{

	}
	
	public T Get<T>(VIPCfgPropType type)
	{
		return (T)Props[(int)type].value;
	}
	
	public void Set<T>(VIPCfgPropType type, T value)
	{
		Props[(int)type].value = value;
	}
}

public class VIPCfg 
{
    public const int MaxPrivilege = 5;
    public const int MaxVipGrade = 10;
    public const int MinVipGrade = 1;
    private Dictionary<int, VIPCfgProp> m_cfgProps = new Dictionary<int, VIPCfgProp>();

    public VIPCfg ()
	{
        XmlCfgMgr.ReadPropXmlCfg<VIPCfgProp>("XmlCfg/VIP", m_cfgProps, false);
	}

    public Dictionary<int, VIPCfgProp> CfgProps
    {
        get
        {
            return this.m_cfgProps;
        }
    }

    public VIPCfgProp GetCfg(int id)
    {
        VIPCfgProp prop = null;
        m_cfgProps.TryGetValue(id, out prop );
        return prop;
    }

    /// <summary>
    /// Walks every row and keeps the key of the last one whose iGem the player's deposit reaches.
    /// The result is the highest grade reached only when rows come out in rising grade with rising
    /// thresholds. For example, grades 1, 2 and 3 needing 100, 500 and 1000 with a deposit of 600
    /// give 2. A deposit below every threshold gives 0.
    /// </summary>
    static public int GetNobleLevel()
    {
        int level = 0;
        int gem = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.depositGem);
        foreach (KeyValuePair<int, VIPCfgProp> kv in DataMgr.VIPCfgs.CfgProps)
        {
            int needGem = kv.Value.Get<int>(VIPCfgPropType.iGem);
            if (gem >= needGem)
            {
                level = kv.Key;
            }
        }

        return level;
    }
}

#endregion
