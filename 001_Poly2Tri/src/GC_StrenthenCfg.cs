/*
 * Groups strengthening rows read as a flat list from "XmlCfg/Strenthen" into a lookup by item id
 * and then by current level, and records each item's level count. The constructor must fill
 * m_rawProps before Init runs, since Init only regroups that list. The static helpers reach the
 * loaded instance through DataMgr.StrenthenCfgs and turn a missing row into 0.
 */
using System.Collections.Generic;



#region 强化配置

public class StrenthenCfgProp : PropHolder
{
    public StrenthenCfgProp()
        : base(typeof(StrenthenCfgPropType), true)
    {

    }

    public T Get<T>(StrenthenCfgPropType type)
    {
        return (T)Props[(int)type].value;
    }

    public void Set<T>(StrenthenCfgPropType type, T value)
    {
        Props[(int)type].value = value;
    }
}

public class StrenthenCfg
{
    /// <summary>
    /// The outer key is the row's iId and the inner key is its iCurLv.
    /// </summary>
    private Dictionary<int, Dictionary<int, StrenthenCfgProp>> m_cfgProps = new Dictionary<int, Dictionary<int, StrenthenCfgProp>>();
    private List<StrenthenCfgProp> m_rawProps = new List<StrenthenCfgProp>();
    /// <summary>
    /// For each item id, one past the highest configured level.
    /// </summary>
    private Dictionary<int, int> m_maxLv = new Dictionary<int, int>();

    public StrenthenCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<StrenthenCfgProp>("XmlCfg/Strenthen", m_rawProps);
        Init();
    }

    public Dictionary<int, Dictionary<int, StrenthenCfgProp>> CfgProps
    {
        get
        {
            return this.m_cfgProps;
        }
    }

    public Dictionary<int, int> MaxLv
    {
        get
        {
            return this.m_maxLv;
        }
    }

    /// <summary>
    /// Returns null when either the item id or the level is absent.
    /// </summary>
    public StrenthenCfgProp GetCfg(int itemid, int lv)
    {
        StrenthenCfgProp prop = null;
        Dictionary<int, StrenthenCfgProp> sc = null;
        if (m_cfgProps.TryGetValue(itemid, out sc))
        {
            sc.TryGetValue(lv, out prop);
        }
        return prop;
    }

    /// <summary>
    /// Fills m_cfgProps and then m_maxLv. Calling it a second time throws, because both loops use
    /// Add.
    /// </summary>
    private void Init()
    {
        foreach (StrenthenCfgProp prop in m_rawProps)
        {
            Dictionary<int, StrenthenCfgProp> lvCfgs = null;
            int itemid = prop.Get<int>(StrenthenCfgPropType.iId);
            int lv = prop.Get<int>(StrenthenCfgPropType.iCurLv);
            if (!m_cfgProps.TryGetValue(itemid, out lvCfgs))
            {
                lvCfgs = new Dictionary<int, StrenthenCfgProp>();
                m_cfgProps.Add(itemid, lvCfgs);
            }
            // Two rows with the same item id and level make Dictionary.Add throw, so each (iId,
            // iCurLv) pair must be unique in the data.
            lvCfgs.Add(lv, prop);
        }

        foreach (KeyValuePair<int, Dictionary<int, StrenthenCfgProp>> kv in m_cfgProps)
        {
            int id = kv.Key;
            Dictionary<int, StrenthenCfgProp> lvCfgs = kv.Value;
            int maxLv = 0;

            // 求最大等级
            foreach (KeyValuePair<int, StrenthenCfgProp> ikv in lvCfgs)
            {
                int ilv = ikv.Value.Get<int>(StrenthenCfgPropType.iCurLv);                
                if (ilv > maxLv)
                {
                    maxLv = ilv;
                }
            }
            // Stores the highest level plus one. For example, rows for levels 0 through 9 give 10.
            // Because maxLv starts at 0, an item whose levels are all negative still gets 1.
            m_maxLv.Add(id, maxLv + 1);
        }
    }

    static public int GetCurUpSunRex(int itemid, int lv)
    {
        StrenthenCfgProp prop = DataMgr.StrenthenCfgs.GetCfg(itemid, lv);
        if (prop != null)
        {
            return prop.Get<int>(StrenthenCfgPropType.iUpLvSunRex);
        }
        return 0;
    }

    static public int GetCurUpGold(int itemid, int lv)
    {
        StrenthenCfgProp prop = DataMgr.StrenthenCfgs.GetCfg(itemid, lv);
        if (prop != null)
        {
            return prop.Get<int>(StrenthenCfgPropType.iUpLvGold);
        }
        return 0;

    }

    static public int GetCurUpGem(int itemid, int lv)
    {
        StrenthenCfgProp prop = DataMgr.StrenthenCfgs.GetCfg(itemid, lv);
        if (prop != null)
        {
            return prop.Get<int>(StrenthenCfgPropType.iUpLvGem);
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 for an item with no rows, because TryGetValue leaves the default value.
    /// </summary>
    static public int GetItemMaxLv(int itemid)
    {
        int lv = 0;
        DataMgr.StrenthenCfgs.MaxLv.TryGetValue(itemid, out lv);

        return lv;
    }
}

#endregion
