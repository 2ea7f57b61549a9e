/*
 * Debug panel that sends cheat requests through the Net request classes. Awake finds five input
 * labels, a popup list and ten buttons under "bk", hooks each button to a handler and fills the
 * popup with every item config. Most handlers read one input, parse it and send the matching
 * request. UnlockLevel enters every unfinished map that is not Zen, and Profile toggles the GMMode
 * flag.
 */
using UnityEngine;

public class GMScript : MonoBehaviour
{

    private class ItemInfo
    {
        public int id = 0;
        public string name = string.Empty;
    }
    private Transform m_input;
    private Transform m_input2;
    private Transform m_input3;
    private Transform m_input4;
    private Transform m_input5;
    private Transform m_itemList;

    void Awake()
    {
        // Each input holds a different value, as the handlers below read them: m_input money,
        // m_input2 gems, m_input3 an item id, m_input4 strength, m_input5 sunrex.
        m_input = transform.Find("bk/input_bk/input");
        m_input2 = transform.Find("bk/input_bk2/input");
        m_input3 = transform.Find("bk/input_bk3/input");
        m_input4 = transform.Find("bk/input_bk4/input");
        m_input5 = transform.Find("bk/input_bk5/input");
        m_itemList = transform.Find("bk/poplist_item");

        Transform buyBtn = transform.Find("bk/btn_buy");
        Transform money = transform.Find("bk/btn_money");
        Transform sunrex = transform.Find("bk/btn_sunrex");
        Transform ensure = transform.Find("bk/btn_ensure");
        Transform clear = transform.Find("bk/btn_clear");
        Transform btn_gem = transform.Find("bk/btn_gem");
        Transform btn_strength = transform.Find("bk/btn_strength");
        Transform btn_buyVip = transform.Find("bk/btn_buyVip");
        Transform btn_profile = transform.Find("bk/btn_profile");
        Transform btn_unlocklevel = transform.Find("bk/btn_unlocklevel");

        // Every button is hooked without a null check, so all these hierarchy paths must exist or
        // Awake throws.
        UIEventListener.Get(buyBtn.gameObject).onClick += new UIEventListener.VoidDelegate(BuyItem_OnClick);
        UIEventListener.Get(money.gameObject).onClick += new UIEventListener.VoidDelegate(AddMoney_OnClick);
        UIEventListener.Get(ensure.gameObject).onClick += new UIEventListener.VoidDelegate(Ensure_OnClick);
        UIEventListener.Get(clear.gameObject).onClick += new UIEventListener.VoidDelegate(ClearItem_OnClick);
        UIEventListener.Get(btn_gem.gameObject).onClick += new UIEventListener.VoidDelegate(DepositGem_OnClik);
        UIEventListener.Get(btn_strength.gameObject).onClick += new UIEventListener.VoidDelegate(AddStrength_OnClik);
        UIEventListener.Get(btn_buyVip.gameObject).onClick += new UIEventListener.VoidDelegate(BuyVIP_OnClik);
        UIEventListener.Get(btn_profile.gameObject).onClick += new UIEventListener.VoidDelegate(Profile_OnClik);
        UIEventListener.Get(btn_unlocklevel.gameObject).onClick += new UIEventListener.VoidDelegate(UnlockLevel_OnClik);
        UIEventListener.Get(sunrex.gameObject).onClick += new UIEventListener.VoidDelegate(AddSunrex_OnClick);

        InitItemData();
    }

    private void InitItemData()
    {
        // Each popup entry carries the item id as its data, which Ensure_OnClick reads back.
        foreach (var kp in DataMgr.ItemCfgs.CfgProps)
        {
            int id = kp.Key;
            string sName = kp.Value.Get<string>(ItemCfgPropType.sName);
            AddItemList(sName, id);
        }
    }

    /// <summary>
    /// Each call appends one entry; duplicates are not filtered.
    /// </summary>
    public void AddItemList(string name, int id)
    {
        UIPopupList pop = m_itemList.GetComponent<UIPopupList>();
        pop.AddItem(name, id);
    }

    public void ChooseItem()
    {

    }

    void ClearItem_OnClick(GameObject go)
    {
        NetGMClearItem.GMClearItem();
    }
    void Profile_OnClik(GameObject go)
    {
        // Flips the shared GMMode flag and reports the new state through the error-tip queue.
        DataMgr.Prop.Set<bool>(DataMgrPropType.GMMode, !DataMgr.Prop.Get<bool>(DataMgrPropType.GMMode));
        XUtil.ShowErrorTip((DataMgr.Prop.Get<bool>(DataMgrPropType.GMMode) ? "【开启 】" : "【关闭】 ") + "GM测试按钮");
    }

    void UnlockLevel_OnClik(GameObject go)
    {
        //通关全部关卡
        foreach (var kp in DataMgr.MapCfgs.CfgProps)
        {
            int nMapId = kp.Key;
            MapCfgProp map = kp.Value;
            // Zen-style maps are skipped, and so are maps whose finishLevel is 1 in the player's
            // record; maps with no record are entered.
            if (map.Get<MapType>(MapCfgPropType.iStyle) == MapType.Zen)
            {
                continue;
            }
            if (DataMgr.PlayerSelf.LevelList.ContainsKey(nMapId))
            {
                //关卡完全
                if (DataMgr.PlayerSelf.LevelList[nMapId].Prop.Get<int>(LevelPropType.finishLevel) == 1)
                {
                    continue;
                }
            }

            //1.通关所有战役地图
            NetEnterLevel.EnterLevel(0, 0, 0, 0, 0, 0, nMapId, 999, true);
        }
    }


    void BuyVIP_OnClik(GameObject go)
    {
        NetBuyVIP.BuyVIP(300);
    }
    void DepositGem_OnClik(GameObject go)
    {
        string chars = m_input2.GetComponent<UILabel>().text;
        // An empty field does nothing; other text that is not an integer, e.g. "12a", makes
        // int.Parse throw.
        if (chars == string.Empty)
            return;
        int num = int.Parse(chars);
        NetDepositGem.DepositGem(num);
    }

    void BuyItem_OnClick(GameObject go)
    {
        string chars = m_input3.GetComponent<UILabel>().text;
        if (chars == string.Empty)
            return;
        int itemId = 0;
        try
        {
            // The id text is upper-cased before conversion; any exception shows a retry message
            // and sends nothing.
            itemId = XUtil.IDStrToInt(chars.ToUpper());
        }
        catch (System.Exception e)
        {
            XUtil.ShowErrorTip("输入字符有误, 请重新输入!");
            Debug.Log(e.Message);
            return;
        }

        // The buy request includes the experience value RefineCfg gives for that item.
        int exp = RefineCfg.GetBuyItemExp(itemId);
        NetGMBuyItem.GMBuyItem(itemId, exp);
    }

    void AddStrength_OnClik(GameObject go)
    {
        string chars = m_input4.GetComponent<UILabel>().text;
        if (chars == string.Empty)
            return;

        int val = int.Parse(chars);
        NetGMAddStrength.AddStrength(val);
    }

    void AddMoney_OnClick(GameObject go)
    {
        string chars = m_input.GetComponent<UILabel>().text;
        if (chars == string.Empty)
            return;

        int money = int.Parse(chars);
        NetGMAddMoney.GMAddMoney(money);
    }

    void AddSunrex_OnClick(GameObject go)
    {
        string chars = m_input5.GetComponent<UILabel>().text;
        if (chars == string.Empty)
            return;

        int val = int.Parse(chars);
        NetGMAddSunrex.AddSunrex(val);
    }

    void Ensure_OnClick(GameObject go)
    {
        // The money field is only logged here; the item comes from the popup.
        string orignChars = m_input.GetComponent<UILabel>().text;
        Debug.Log(orignChars);

        UIPopupList pop = m_itemList.GetComponent<UIPopupList>();

        int id = (int)pop.data;
        // An id of 0 sends no request.
        if (id != 0)
        {
            int exp = RefineCfg.GetBuyItemExp(id);
            NetGMBuyItem.GMBuyItem(id, exp);
        }
    }
}
