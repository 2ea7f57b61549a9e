/*
 * Picks an item from the box table by weight. Rows that share a box id and a tier have their
 * weights summed, then the rows are walked again to find the one the random number lands in.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaoXiangCfg
{
    public BaoXiangCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<BaoXiangCfgProp>("XmlCfg/BaoXiang", m_cfgProps);
    }

    public List<BaoXiangCfgProp> CfgProps
    {
        get { return m_cfgProps; }
    }
    /// <summary>
    /// Reads the shared DataMgr.BaoXiangCfgs table, not this instance. A time above BoxOpenTime
    /// selects tier 2; otherwise tier 1 is used.
    /// </summary>
    public static int RandomBoxItem(int typeid, int time)
    {
        int type = 1;
        int weight = 0;

        if (time > BoxOpenTime)
            type = 2;

        foreach (BaoXiangCfgProp cfg in DataMgr.BaoXiangCfgs.CfgProps)
        {
            int id = cfg.Get<int>(BaoXiangCfgPropType.iId);
            int tt = cfg.Get<int>(BaoXiangCfgPropType.iType);
            if (id == typeid && type == tt)
            {
                weight += cfg.Get<int>(BaoXiangCfgPropType.iCombWeight);
            }
        }
        // Example: matching weights 2 and 3 give a total of 5 and kind 0..4; 0–1 pick the first
        // row, 2–4 the second.
        int kind = Random.Range(0, weight);
        weight = 0;

        foreach (BaoXiangCfgProp cfg in DataMgr.BaoXiangCfgs.CfgProps)
        {
            int id = cfg.Get<int>(BaoXiangCfgPropType.iId);
            int tt = cfg.Get<int>(BaoXiangCfgPropType.iType);
            if (id == typeid && type == tt)
            {
                int value = cfg.Get<int>(BaoXiangCfgPropType.iCombWeight);
                if (kind >= weight && kind < weight + value)
                {
                    return cfg.Get<int>(BaoXiangCfgPropType.iItemTypeID);
                }

                weight += value;
            }
        }
        // Reached when no row matches both the id and the tier.
        return 0;
    }

    
    private List<BaoXiangCfgProp> m_cfgProps = new List<BaoXiangCfgProp>();
    public const int BoxOpenTime = 3;
}
