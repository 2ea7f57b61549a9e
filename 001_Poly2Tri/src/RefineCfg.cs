/*
 * Holds the refine table keyed by level and a cumulative experience table built from it, and sorts
 * an item's experience into one of five tiers. The tier caps are levels 25, 30, 60, 90 and 100,
 * and ms_levTotalExp[n] is the total experience of levels 0 to n-1. The static helpers read these
 * shared arrays and DataMgr.RefineCfgs, so the constructor must have run before any of them.
 */
using System.Collections.Generic;

public class RefineCfg
{
    public const string StrAndUpErrorTip = "请先选择您要强化/升阶的装备";

    public const int ItemMaxLevel = 100;
    public const int MaxMaterialNum = 5;
    public const int MaxQualityNum = 5;
    private Dictionary<int, RefineCfgProp> m_cfgProps = new Dictionary<int, RefineCfgProp>();
    static public int[] ms_qualityMaxLevel = new int[MaxQualityNum] { 25, 30, 60, 90, ItemMaxLevel };
    static public int[] ms_levTotalExp = new int[ItemMaxLevel + 1];
	static public int[] ms_levToShow = new int[ItemMaxLevel  + 1];

    public RefineCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<RefineCfgProp>("XmlCfg/Refine", m_cfgProps, true);
        InitLevTotalExp();
    }


    public Dictionary<int, RefineCfgProp> CfgProps
    {
        get
        {
            return this.m_cfgProps;
        }
    }

    public RefineCfgProp GetCfg(int lv)
    {
        RefineCfgProp prop = null;
        m_cfgProps.TryGetValue(lv, out prop);
        return prop;
    }

    /// <summary>
    /// Needs a row for every level from 0 to 99, because a missing row makes GetCfg return null and
    /// the Get call throw. For example, iUpLvExp of 10 and 20 for levels 0 and 1 set entries 1 and
    /// 2 to 10 and 30. The arrays are static, so each new RefineCfg rewrites them.
    /// </summary>
    public void InitLevTotalExp()
    {
        int totalExp = 0;
        for (int i = 0; i < RefineCfg.ItemMaxLevel; ++i)
        {
            totalExp += GetCfg(i).Get<int>(RefineCfgPropType.iUpLvExp);
            RefineCfg.ms_levTotalExp[i + 1] = totalExp;
        }
    }

	//获取当前等级升级所需要的exp
    static public int GetCurUpExp(int lev)
    {		
        RefineCfgProp prop = DataMgr.RefineCfgs.GetCfg(lev);
        if (prop != null)
        {
            return prop.Get<int>(RefineCfgPropType.iUpLvExp);
        }
        return 0;
    }

	//获取Item等级总经验
    static public int GetExpByItemLev(int lev)
    {
        if (lev >= 0 && lev <= RefineCfg.ItemMaxLevel)
            return RefineCfg.ms_levTotalExp[lev];
        else
            return 0;
    }

    /// <summary>
    /// Returns the experience unchanged, so in the checks below the level and the experience are
    /// the same number.
    /// </summary>
    static public int GetItemLevByExp(int exp)
    {
         return exp;
    }

    //获取装备经验最大等级
    static public int GetItemMaxLevel(int exp)
    {
        int qulity = GetItemQulity(exp);
        if (qulity >= 0 && qulity < RefineCfg.MaxQualityNum)
            return RefineCfg.ms_qualityMaxLevel[qulity];
        else
            return RefineCfg.ItemMaxLevel;
    }

    //判断装备是否可以强化
    static public bool IsItemRefine(int exp)
    {
        // 获取当前装备经验对应的等级
        int curLev = GetItemLevByExp(exp);
        // 如果至到达最高级,不能进行强化,返回false
        if (curLev >= RefineCfg.ItemMaxLevel)
            return false;

        // 如果到达品质阶级允许的最大等级边缘,并且经验刚好是该等级的总经验,不能强化,返回false
        int qulity = GetItemQulity(exp);
        // Refining stops at a tier cap only when the level is exactly the cap and the experience
        // is exactly that cap's cumulative total. This is the same state in which IsItemUpgrade
        // returns true.
        if (curLev == RefineCfg.ms_qualityMaxLevel[qulity] &&
            exp == GetExpByItemLev(RefineCfg.ms_qualityMaxLevel[qulity]))
            return false;

        return true;
    }


    //判断装备是否可以升阶
    static public bool IsItemUpgrade(int exp)
    {
        // 如果达到目标阶级边缘,并且对应当前的品质,可以升级
        int curLev = GetItemLevByExp(exp);
        if (curLev >= RefineCfg.ItemMaxLevel)
            return false;

        int qulity = GetItemQulity(exp);
        if ((GetItemLevByExp(exp) == RefineCfg.ms_qualityMaxLevel[qulity]) &&
             (exp == RefineCfg.ms_levTotalExp[RefineCfg.ms_qualityMaxLevel[qulity]]))
            return true;
        else
            return false;
    }
    /// <summary>
    /// Returns the cap of the tier below, for example 25 for tier 1 and 90 for tier 4; tier 0 gives
    /// 0.
    /// </summary>
    static public int GetItemPrevQulityLev(int exp)
    {
        int qulity = GetItemQulity(exp);
        if (qulity == 0)
            return 0;
        else if(qulity < RefineCfg.MaxQualityNum)
            return RefineCfg.ms_qualityMaxLevel[qulity - 1];        
        else
            return 0;
    }

    /// <summary>
    /// Returns the first tier whose cap's cumulative experience is at least exp, or tier 4 when exp
    /// is above all of them. For example, exp equal to ms_levTotalExp[25] is tier 0, and one more
    /// is tier 1. The result is always 0 to 4, so callers can index ms_qualityMaxLevel with it.
    /// </summary>
    static public int GetItemQulity(int exp)
    {
        for (int i = 0; i < RefineCfg.MaxQualityNum; ++i)
        {
            if (exp <= RefineCfg.ms_levTotalExp[RefineCfg.ms_qualityMaxLevel[i]])
                return i;
        }

        return RefineCfg.MaxQualityNum - 1;
    }

    static public int GetItemQualityByID(int id)
    {
        // 装备ID编码规则 "B00105"
        int qulity = 0;
        string sid = XUtil.IDIntToStr(id);
        // The tier is the second character's distance from 'A', so 'A' gives 0 and 'C' gives 2; a
        // character before 'A' gives a negative number.
        qulity = sid[1] - 'A';
        return qulity;
    }

    /// <summary>
    /// Returns the starting experience for a bought item. Tier 0 gets 1000 and tier 5 gets the
    /// total for level 100. Tiers 1 to 4 get one more than the cumulative total at the previous
    /// tier's cap, which is the smallest exp GetItemQulity places in that tier; tier 2, for
    /// example, gets ms_levTotalExp[30] + 1. Any other tier gives 0.
    /// </summary>
    static public int GetBuyItemExp(int id)
    {
        int exp = 0;
        int qulity = GetItemQualityByID(id);
        if (qulity >= 0 && qulity <= RefineCfg.MaxQualityNum)
        {
            
			
			if (qulity == 0)
			{
				exp = 1000;
			}
            else if (qulity == RefineCfg.MaxQualityNum)
			{
				exp = RefineCfg.ms_levTotalExp[RefineCfg.ItemMaxLevel];
			}
            else
            {
                int lev = GetQulityMaxLev(qulity - 1);
                exp = RefineCfg.ms_levTotalExp[lev];
                exp++;
            }

			return exp;
			
        }
        return 0;
    }


    //升阶所需金币
    static public int AdvNeedMoney(int qulity)
    {
        // 升级所需要的钱
        int needMoney = 0;
        // 获取对应阶级名的最大级别
        int lev = ms_qualityMaxLevel[qulity];
        // 获取进阶需要的需要的钱
        RefineCfgProp prop = DataMgr.RefineCfgs.GetCfg(lev);
        if (prop != null)
        {
            return prop.Get<int>(RefineCfgPropType.iUpGradeGold);
        }
        return needMoney;
    }

    /// <summary>
    /// As in the money version above, qulity must be 0 to 4, since it indexes ms_qualityMaxLevel
    /// before any check. A missing row at that cap level gives 0.
    /// </summary>
    static public int AdvNeedDiamond(int qulity)
    {
        int needDiamond = 0;
        int lev = ms_qualityMaxLevel[qulity];
        RefineCfgProp prop = DataMgr.RefineCfgs.GetCfg(lev);
        if (prop != null)
        {
            return prop.Get<int>(RefineCfgPropType.iUpGradeGem);
        }
        return needDiamond;
    }

    static public int GetQulityMaxLev(int qulity)
    {        
        if (qulity >= 0 && qulity < RefineCfg.MaxQualityNum)
            return RefineCfg.ms_qualityMaxLevel[qulity];
        else
            return 0;
    }

    // 升阶所需要的物品    
    static public List<int> AdvNeedItem(int qulity)
    {
        // The same index rule applies here. With no row the list is empty; otherwise it holds the
        // four item fields in order.
        int lev = ms_qualityMaxLevel[qulity];
        List<int> ids = new List<int>();
        RefineCfgProp prop = DataMgr.RefineCfgs.GetCfg(lev);
        if (prop != null)
        {
            ids.Add(prop.Get<int>(RefineCfgPropType.iUpGradeItem1));
            ids.Add(prop.Get<int>(RefineCfgPropType.iUpGradeItem2));
            ids.Add(prop.Get<int>(RefineCfgPropType.iUpGradeItem3));
            ids.Add(prop.Get<int>(RefineCfgPropType.iUpGradeItem4));            
        }
        return ids;
    }

	//升级所需要的钱
	static public int UpNeedMoney (int lv)
	{
        RefineCfgProp prop = DataMgr.RefineCfgs.GetCfg(lv);
		if (prop != null)
		{
			return prop.Get<int>(RefineCfgPropType.iUpLvGold);
		}
		else
			return 0;
	}

    /// <summary>
    /// A missing row gives 0, as in UpNeedMoney and GetCurUpExp.
    /// </summary>
    static public int RecycleExp(int lv)
    {
        RefineCfgProp prop = DataMgr.RefineCfgs.GetCfg(lv);
        if (prop != null)
        {
            return prop.Get<int>(RefineCfgPropType.iRecycleExp);
        }
        else
            return 0;
    }
}
