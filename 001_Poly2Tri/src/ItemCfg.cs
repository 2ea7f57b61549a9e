/*
 * Loads item rows by id and picks an item's icon by level. When a band's icon is empty, it falls
 * back to a lower band's icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemCfg
{
    public const string BigSkillItem = "ID19";
    public const string GemIcon = "NE01";//图标地址根据实际情况做更改
    public const string StrenghtIcon = "NE01";
    public const string GoldIcon = "NE01";
    public const int GoldExp = 10000;
    public const int GemExp = 10000;

	public ItemCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<ItemCfgProp>("XmlCfg/Item", m_cfgProps, false);
    }

    public Dictionary<int,ItemCfgProp> CfgProps
    {
        get{ return m_cfgProps; }
    }
    /// <summary>
    /// Returns null when no row has this id.
    /// </summary>
    public ItemCfgProp GetCfg(int id)
    {
        ItemCfgProp cfg = null;
        m_cfgProps.TryGetValue(id, out cfg);
        return cfg;
    }

    private Dictionary<int, ItemCfgProp> m_cfgProps = new Dictionary<int, ItemCfgProp>();

    /// <summary>
    /// Bands: 0–9 use sIcon1, 10–19 use sIcon2, 20–29 use sIcon3, and any other level, negatives
    /// included, uses sIcon4.
    /// </summary>
    public static string GetItemIcon(ItemCfgProp prop, int lv = 0)
    {
        string icon = string.Empty;
        if (lv >= 0 && lv <= 9)
        {
            icon = prop.Get<string>(ItemCfgPropType.sIcon1);
        }
        else if (lv >= 10 && lv <= 19)
        {
            icon = prop.Get<string>(ItemCfgPropType.sIcon2);
            if (icon == string.Empty)
                return GetItemIcon(prop);//前一级的默认值
        }
        else if (lv >= 20 && lv <= 29)
        {
            icon = prop.Get<string>(ItemCfgPropType.sIcon3);
            if (icon == string.Empty)
                return GetItemIcon(prop, 10);//前一级的默认值
        }
        else
        {
            // Reached for lv 30 and above and for negative lv; an empty sIcon4 falls back to the
            // 20–29 band.
            icon = prop.Get<string>(ItemCfgPropType.sIcon4);
            if (icon == string.Empty)
                return GetItemIcon(prop, 20);//前一级的默认值
        }
        return icon;
    }
}
