/*
 * Turns the combine table into cumulative probabilities for each quality once, at construction. It
 * then draws an item type for a given quality and pairs that type with its exp from RefineCfg.
 */
using System.Collections.Generic;
using UnityEngine;

//合成概率
public class CombCfg
{
    //品质——可能出现的物品
    //物品——合成实际获得的物品
    public const int MaxCombQuality = 3;//就是品质的数量
    public const int MaxMaterialNum = 5;

    public CombCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<CombCfgProp>("XmlCfg/Comb", m_cfgProps);
        // Must follow the read, because it walks the loaded rows.
        CalculationWeight();
    }

    public List<CombCfgProp> CfgProps
    {
        get{ return m_cfgProps; }
    }

    //计算总权重
    private void CalculationWeight()
    {
        // Holds one total weight per quality, so a row's quality must be below the slot count.
        int[] sumWeight = new int[m_itemPercent.Length];
        foreach (CombCfgProp cfg in m_cfgProps)
        {
            int weight = cfg.Get<int>(CombCfgPropType.iCombWeight);
            sumWeight[cfg.Get<int>(CombCfgPropType.iQuality)] += weight;
        }

        int baseWeight = 0;
        int lastQuality = 0;
        // Rows of one quality must be contiguous. baseWeight restarts only when the quality
        // changes, so a quality that appears again later would restart its running sum.
        foreach (CombCfgProp cfg in m_cfgProps)
        {
            int quality = cfg.Get<int>(CombCfgPropType.iQuality);
            if (lastQuality != quality)
            {
                lastQuality = quality;
                baseWeight = 0;
            }

            int combItemType = cfg.Get<int>(CombCfgPropType.iItemTypeID);
            int combItemWeight = cfg.Get<int>(CombCfgPropType.iCombWeight);
            // Example: quality 1 rows weighing 2 then 3 sum to 5 and store thresholds 0.4 and 1.0.
            float pc = (float)(combItemWeight + baseWeight) / (float)sumWeight[quality];
            KeyValuePair<int, float > pair = new KeyValuePair<int,float>(combItemType, pc );

            if (m_itemPercent[quality] == null)
            {
                m_itemPercent[quality] = new List<KeyValuePair<int,float>>();
            }
            m_itemPercent[quality].Add(pair);

            baseWeight += combItemWeight;
        }
    }
    public KeyValuePair<int,int> GetRandCombItemTypeID(ItemQuality quality)//要生成的物品象征，要生成的物品品质
    {
        int itemType = default(int);
        int itemExp = default(int);

        float hit = UnityEngine.Random.value;
        // Takes the first stored threshold not below hit; if there is none, itemType stays 0. A
        // quality with no rows has a null slot here.
        foreach(KeyValuePair<int,float> pair in m_itemPercent[(int)quality])
        {
            if (hit <= pair.Value)
            {
                itemType = pair.Key;
                break;
            }
        }

        itemExp = RefineCfg.GetBuyItemExp(itemType);

        KeyValuePair<int, int> pair2 = new KeyValuePair<int, int>(itemType, itemExp);
        return pair2;
    }

    private List<CombCfgProp> m_cfgProps = new List<CombCfgProp>();

    //每项是个品质的枚举（前面要求枚举从1开始）,又是个列表，包含是物品象征和概率值
    private List<KeyValuePair<int, float>>[] m_itemPercent = new List<KeyValuePair<int, float>>[System.Enum.GetNames(typeof(ItemQuality)).Length - 1];//自然数去除最后一个/没有最大品质/
}
