/// <summary>
/// Defines element flags and a helper that builds a short label for an item in the player's list.
/// The label is the item's count for materials and its refine level for other types. Either lookup
/// failing yields an empty string.
/// </summary>
public enum ItemEquipType
{
	/// <summary>
	/// Each element has its own bit, so values can be combined. ELmt_All is a separate bit, not the
	/// union of the other five.
	/// </summary>
	ELmt_Metal=0x01,
	ELmt_Wood=0x02,
	ELmt_Water=0x04,
	ELmt_Fire=0x08,
	ELmt_Earth=0x10,
	ELmt_All=0x20,
}

public class Item
{
    public const int MaxAttrNum = 3;
    ItemProp m_prop = new ItemProp();
    public ItemProp Prop
    {
        get { return m_prop; }
    }

    public static string GetItemSubLabel(int id)
    {
        Item item=null;
        ItemCfgProp itemCfg=null;
        // The item is found by its id in the player's list. Its config is then found by its
        // typeid.
        DataMgr.PlayerSelf.ItemList.TryGetValue(id, out item);
        if(item == null)
            return string.Empty;
        int typeid = item.Prop.Get<int>(ItemPropType.typeid);
        DataMgr.ItemCfgs.CfgProps.TryGetValue(typeid, out itemCfg);
        if(itemCfg == null)
            return string.Empty;
        ItemType type = itemCfg.Get<ItemType>(ItemCfgPropType.iItemType);
        if (type == ItemType.Material)
        {
            int num = item.Prop.Get<int>(ItemPropType.itemNum);
            return num.ToString();
        }
        else
        {
            int exp = item.Prop.Get<int>(ItemPropType.experience);
            // The level is derived from the item's accumulated experience through RefineCfg.
            string lvl = RefineCfg.GetItemLevByExp(exp).ToString();
            return lvl;
        }
    }
}
