/// <summary>
/// Derives the bonus a friend from the player's friend list lends. GetFriendHetiAttackNum adds the
/// attack of the friend's hero and assistant, and GetFriendHetiHp gives the hp of the friend's
/// wall. Each looks up the item config for the stored type id, follows its iUnitId to the unit
/// config, and scales by the level RefineCfg.GetItemLevByExp gives for the stored exp. Attack per
/// slot is fBasicAttackNum + (level - 1) * fGrowAttackNum, so 50 and 5 at level 3 give 60. Hp is
/// fBasicHp + level * fGrowHp, so 100 and 10 at level 3 give 130. Each slot is truncated to int; an
/// unknown friend returns 0, and a missing config skips that slot.
/// </summary>
public class Friend
{
    #region const
    public const int MaxFriendNum = 100;
    public const int BaseHiteGold = 100;
    public const int HetiCostGem = 5;           // 每次合体扣除道具
    public const float HetiAttrPercent = 0.05f; // 合体属性加成百分比
    #endregion

    private FriendProp m_prop = new FriendProp();
    public FriendProp Prop { get { return m_prop; } }

    public static int GetFriendHetiAttackNum(int id)
    {
        Friend friend = null;
        DataMgr.PlayerSelf.FriendList.TryGetValue(id, out friend);

        if (friend == null)
            return 0;

        int val = 0;
        int herotypeid = friend.Prop.Get<int>(FriendPropType.herotypeid);
        int heroexp = friend.Prop.Get<int>(FriendPropType.heroexp);
        int heroassisttypeid = friend.Prop.Get<int>(FriendPropType.heroassisttypeid);
        int heroassistexp = friend.Prop.Get<int>(FriendPropType.heroassistexp);

        ItemCfgProp itemProp1 = null;
        ItemCfgProp itemProp2 = null;
        DataMgr.ItemCfgs.CfgProps.TryGetValue(herotypeid, out itemProp1);
        DataMgr.ItemCfgs.CfgProps.TryGetValue(heroassisttypeid, out itemProp2);

        if (itemProp1 != null)
        {
            UnitCfgProp unitProp = null;
            DataMgr.UnitCfgs.CfgProps.TryGetValue(itemProp1.Get<int>(ItemCfgPropType.iUnitId), out unitProp);
            if (unitProp != null)
                val += (int)(unitProp.Get<float>(UnitCfgPropType.fBasicAttackNum) + (RefineCfg.GetItemLevByExp(heroexp) - 1) * unitProp.Get<float>(UnitCfgPropType.fGrowAttackNum));
        }


        if (itemProp2 != null)
        {
            UnitCfgProp unitProp = null;
            DataMgr.UnitCfgs.CfgProps.TryGetValue(itemProp2.Get<int>(ItemCfgPropType.iUnitId), out unitProp);

            if (unitProp != null)
                val += (int)(unitProp.Get<float>(UnitCfgPropType.fBasicAttackNum) + (RefineCfg.GetItemLevByExp(heroassistexp) - 1) * unitProp.Get<float>(UnitCfgPropType.fGrowAttackNum));
        }

        return val;
    }


    public static int GetFriendHetiHp(int id)
    {
        Friend friend = null;
        DataMgr.PlayerSelf.FriendList.TryGetValue(id, out friend);

        if (friend == null)
            return 0;

        int val = 0;
        int wallTypeId = friend.Prop.Get<int>(FriendPropType.walltypeid);
        int wallexp = friend.Prop.Get<int>(FriendPropType.wallexp);
        ItemCfgProp itemProp = null;
        DataMgr.ItemCfgs.CfgProps.TryGetValue(wallTypeId, out itemProp);
        if (itemProp != null)
        {
            UnitCfgProp unitProp = null;
            DataMgr.UnitCfgs.CfgProps.TryGetValue(itemProp.Get<int>(ItemCfgPropType.iUnitId), out unitProp);
            if (unitProp != null)
                val += (int)(unitProp.Get<float>(UnitCfgPropType.fBasicHp) + RefineCfg.GetItemLevByExp(wallexp) * unitProp.Get<float>(UnitCfgPropType.fGrowHp));
        }

        return val;
    }
}
