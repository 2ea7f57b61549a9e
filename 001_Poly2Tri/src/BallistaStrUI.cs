/*
 * Drives the ballista strengthening panel: it maps the player's tower items onto up to five slot
 * children, shows the selected item's name, level, attack and upgrade or unlock prices, and sends
 * strengthen or unlock requests through NetItemStrength. Selecting a slot or a finished request
 * calls ShowBallistaUI, which uses UpdateBallistaLock to decide whether each item is available and
 * ShowBallistaDetail to fill the detail area and choose the button mode in m_state. Each request
 * callback re-enables the button and sets m_updateAttrChange, and Update then steps the displayed
 * attack from the old static values toward the last ones each frame. Slots read the selection back
 * through Instance.ShowItemID, so Awake must run before any slot refresh.
 */
using Framework.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

// 弩车强化界面
public class BallistaStrUI : Singleton<BallistaStrUI>
{
    /// <summary>
    /// Key of the selected item in the player's item list; 0 means nothing is selected, which
    /// ShowBallistaUI treats as a request to pick a slot's item itself.
    /// </summary>
    public int m_curItemID;
    /// <summary>
    /// Set by ShowBallistaDetail and read by UpdateAttrChange to find the unit config whose type
    /// decides between animating and jumping to the new values.
    /// </summary>
    public int m_curItemTypeID;

    private List<Transform> m_ballista;
    private UILabel m_ballistaName;
    private UILabel m_ballistaLv;
    private UILabel m_ballistaAddLv;
    private UILabel m_ballistaAttack;
    private UILabel m_ballistaAddAttack;
    private Transform m_btnStrenthen;
    private Transform m_maxFlag;
    /// <summary>
    /// Chosen in ShowBallistaDetail; decides whether the button sends a strengthen request or an
    /// unlock request.
    /// </summary>
    private StrenOrUnlock m_state;
    /// <summary>
    /// Three cost containers; the one at index n - 1 is used when n prices are positive.
    /// </summary>
    private Transform[] m_costInfo;
    private Transform m_modelShowPos;
    private GameObject m_modelShow;
    private int m_maxBallista = 5;
    private int m_oldItemID;
    /// <summary>
    /// The old pair is what the attack animation starts from and the last pair is what
    /// ShowBallistaDetail computed for the shown item; ShowCurInfo copies last into old so that no
    /// difference is left.
    /// </summary>
    public static int m_oldLife;
    public static int m_oldAttack;
    public static int m_lastLife;
    public static int m_lastAttack;
    /// <summary>
    /// True after a successful request; Update keeps stepping the values while it stays true.
    /// </summary>
    private bool m_updateAttrChange;

    private string strUnLock = "解锁";
    private string strStren = "强化";
    private string gemPic = "icon_zuanshi";
    private string sunrexPic = "icon_canhun";
    private string goldPic = "icon_jinbi";

    public int ShowItemID
    {
        get { return m_curItemID; }
    }

    // Awake
    void Awake()
    {
        // Makes Instance return this component, which BallistaUI reads for ShowItemID.
        ms_instance = this;

        InitParameters();
        InitEventlistener();
    }

    // 初始化数值
    private void InitParameters()
    {
        m_ballista = new List<Transform>();
        m_curItemID = 0;
        m_state = StrenOrUnlock.strenthen;
        m_oldLife = 0;
        m_oldAttack = 0;
        m_lastLife = 0;
        m_lastAttack = 0;
        m_oldItemID = 0;

        // Children named ballista0 to ballista4 are searched and missing ones are skipped, so
        // after a gap the list index no longer equals the name suffix: without ballista1,
        // ballista2 sits at index 1.
        for (int i = 0; i < m_maxBallista; i++)
        {
            Transform trans = transform.Find("ballista" + i);
            if (trans != null)
            {
                m_ballista.Add(trans);

                UIEventListener.Get(trans.gameObject).onClick += Ballista_OnClick;
            }
        }

        m_ballistaName = transform.Find("label_name").GetComponent<UILabel>();
        m_ballistaLv = transform.Find("lv_back/label_lv").GetComponent<UILabel>();
        m_ballistaAddLv = transform.Find("lv_back/label_addLv").GetComponent<UILabel>();
        m_ballistaAttack = transform.Find("attack_back/label_attack").GetComponent<UILabel>();
        m_ballistaAddAttack = transform.Find("attack_back/label_addAttack").GetComponent<UILabel>();

        m_costInfo = new Transform[3];
        // cost1, cost2 and cost3 are stored at indices 0, 1 and 2.
        for (int i = 1; i <= 3; i++)
        {
            m_costInfo[i - 1] = transform.Find("cost/cost" + i);
        }

        m_modelShowPos = transform.Find("ballistapos");
        m_maxFlag = transform.Find("maxFlag");
    }

    // 初始化点击事件
    void InitEventlistener()
    {
        m_btnStrenthen = transform.Find("btn_strenthen");
        UIEventListener.Get(m_btnStrenthen.gameObject).onClick += BtnStrenthen_OnClick;
    }

    // 初始化弩车信息
    public void InitBallistaInfo()
    {
        // Only owned items whose config type is Tower are placed into slots.
        foreach (var kv in DataMgr.PlayerSelf.ItemList)
        {
            int typeID = kv.Value.Prop.Get<int>(ItemPropType.typeid);

            ItemCfgProp itemCfgProp = null;
            DataMgr.ItemCfgs.CfgProps.TryGetValue(typeID, out itemCfgProp);
            if (itemCfgProp == null)
            {
                continue;
            }

            ItemType itemType = itemCfgProp.Get<ItemType>(ItemCfgPropType.iItemType);     // 物品类型
            if (itemType != ItemType.Tower)
            {
                continue;
            }


            int unlockIdx = itemCfgProp.Get<int>(ItemCfgPropType.iUnlockIdx);
            // iUnlockIdx is 1-based: 3 gives slot index 2, while 0 or an index past the slot count
            // leaves the item out. If two items share an index, the later one in the enumeration
            // wins.
            int idx = unlockIdx - 1;
            if (unlockIdx > 0 && idx < m_ballista.Count)
            {
                BallistaUI ballistaUI = m_ballista[idx].GetComponent<BallistaUI>();

                if (ballistaUI != null)
                {
                    ballistaUI.ItemTypeID = typeID;
                    ballistaUI.ItemID = kv.Key;
                }
            }
        }
    }

    // 点击强化按钮响应
    private void BtnStrenthen_OnClick(GameObject obj)
    {
        // The life animation starts from the value currently shown, so after success the
        // difference covers only this upgrade.
        m_oldLife = m_lastLife;

        int selfMoney = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money);
        int selfGem = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.gem);
        int selfSunrex = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.sunrex);

        if (m_state == StrenOrUnlock.strenthen) // 强化
        {
            // 物品信息
            Item item = null;
            DataMgr.PlayerSelf.ItemList.TryGetValue(m_curItemID, out item);
            if (item == null)
            {
                return;
            }

            int typeID = item.Prop.Get<int>(ItemPropType.typeid);				// 类型id
            int experience = item.Prop.Get<int>(ItemPropType.experience);

            // 物品配置
            ItemCfgProp itemCfgProp = null;
            DataMgr.ItemCfgs.CfgProps.TryGetValue(typeID, out itemCfgProp);
            if (itemCfgProp == null)
            {
                return;
            }

            // Prices come from the selected item's type and its experience value.
            int costGold = StrenthenCfg.GetCurUpGold (typeID, experience);
            int costSunrex = StrenthenCfg.GetCurUpSunRex (typeID, experience);
            int costGem = StrenthenCfg.GetCurUpGem (typeID, experience);

            ShopShowType emShopType = ShopShowType.None;

            // Only the first shortfall, checked in the order gold, sunrex, gem, opens the shop
            // tip, and no request is sent.
            if (selfMoney < costGold)
            {
                emShopType = ShopShowType.Gold;
            }
            else if (selfSunrex < costSunrex)
            {
                emShopType = ShopShowType.Sunrex;
            }
            else if (selfGem < costGem)
            {
                emShopType = ShopShowType.Gem;
            }

            if (emShopType != ShopShowType.None)
            {
                ShopTipUI.Show(emShopType);
                return;
            }

            // The button stays disabled until BallistaStrCallBack re-enables it, which blocks
            // repeated requests while one is pending.
            ButtonState.SetButtonState(m_btnStrenthen, false);

            // The request goes to the first owned item of the type converted from this fixed ID
            // string, not to m_curItemID, while the prices were taken from the selected item.
            int idCheck = XUtil.IDStrToInt("IB01");
            int itemIDstrenth = Player.GetFirstItemByTypeID(idCheck);
            // 升级
            NetItemStrength.ItemStrength(itemIDstrenth, costGold, costSunrex, costGem, 1, null, BallistaStrStrengthCallBack);
        }
        else // 解锁
        {
            // 物品信息
            Item item = null;
            DataMgr.PlayerSelf.ItemList.TryGetValue(m_curItemID, out item);
            int experience = item.Prop.Get<int>(ItemPropType.experience);
            // An item that already has experience counts as unlocked, and nothing is sent.
            if (experience > 0)
            {
                return;
            }

            int typeID = item.Prop.Get<int>(ItemPropType.typeid);

            // 解锁配置
            UnlockCfgProp unlockCfgProp = null;
            DataMgr.UnlockCfgs.CfgProps.TryGetValue(typeID, out unlockCfgProp);
            if (unlockCfgProp == null)
            {
                return;
            }

            // Unlock prices come from the unlock config keyed by the item's type.
            int costGold = unlockCfgProp.Get<int>(UnlockCfgPropType.iUnlockGold);
            int costSunrex = unlockCfgProp.Get<int>(UnlockCfgPropType.iUnlockSunRex);
            int costGem = unlockCfgProp.Get<int>(UnlockCfgPropType.iUnlockGem);

            ShopShowType emShopType = ShopShowType.None;

            if (selfMoney < costGold)
            {
                emShopType = ShopShowType.Gold;
            }
            else if (selfSunrex < costSunrex)
            {
                emShopType = ShopShowType.Sunrex;
            }
            else if (selfGem < costGem)
            {
                emShopType = ShopShowType.Gem;
            }

            if (emShopType != ShopShowType.None)
            {
                ShopTipUI.Show(emShopType);
                return;
            }

            ButtonState.SetButtonState(m_btnStrenthen, false);

            // 解锁
            NetItemStrength.ItemStrength(m_curItemID, costGold, costSunrex, costGem, 1, null, BallistaStrUnlockCallBack);
        }
    }

    // 弩车解锁返回
    private void BallistaStrUnlockCallBack(bool ok)
    {
        if (ok)
        {
            // The task trigger fires only on success; the panel refresh and the button re-enable
            // run in either case.
            TaskTriggerMgr.TriggerBuyHeroOrTower (m_curItemID);
        }
        BallistaStrCallBack(ok, true);
    }

    // 弩车强化返回
    private void BallistaStrStrengthCallBack(bool ok)
    {
        BallistaStrCallBack(ok);
    }

    // 弩车操作返回
    private void BallistaStrCallBack(bool ok, bool unlock = false)
    {
        // Re-enabled on failure as well, so the player can retry.
        ButtonState.SetButtonState(m_btnStrenthen, true);

        if (ok)
        {
            // Starts the per-frame animation in Update.
            m_updateAttrChange = true;

            for (int i = 0; i < m_ballista.Count; i++)
            {
                BallistaUI ballistaUI = m_ballista[i].GetComponent<BallistaUI>();

                if (ballistaUI == null)
                {
                    continue;
                }
            }

            // The unlock flag is passed as the toggle argument: after strengthening both are
            // false, so ShowBallistaDetail reports the gain through StrenthenUI.ShowAddAttr; after
            // an unlock toggle is true, and because m_updateAttrChange is now true the values are
            // left to the animation.
            ShowBallistaUI(m_curItemID, unlock);
        }
    }

    // 点击弩车响应
    private void Ballista_OnClick(GameObject obj)
    {
        BallistaUI ballistaUI = obj.GetComponent<BallistaUI>();
        if (ballistaUI == null)
        {
            return;
        }

        // Clicking a slot selects its item with toggle true, so no gain popup is shown and the
        // panel jumps to current values unless an animation is running.
        ShowBallistaUI(ballistaUI.ItemID, true);
    }

    // 更新弩车显示
    private bool UpdateBallistaLock(int itemID)
    {
        Item item = null;
        DataMgr.PlayerSelf.ItemList.TryGetValue(itemID, out item);
        if (item == null)
        {
            return false;
        }

        // 解锁则直接显示
        int experience = item.Prop.Get<int>(ItemPropType.experience);
        if (experience > 0)
        {
            return true;
        }

        int typeID = item.Prop.Get<int>(ItemPropType.typeid);

        // 解锁配置
        UnlockCfgProp unlockCfgProp = null;
        DataMgr.UnlockCfgs.CfgProps.TryGetValue(typeID, out unlockCfgProp);
        if (unlockCfgProp == null)
        {
            return false;
        }

        bool isConditionOk = true;
        // Four requirement pairs. IDs and levels alternate in the enum, so pair i reads iDepItem1 +
        // 2i and iDepItem1Lv + 2i. For example, i = 2 gives iDepItem1 + 4.
        for(int i = 0; i < 4; i++)
        {
            int reqTypeId = unlockCfgProp.Get<int>(UnlockCfgPropType.iDepItem1 + (i*2));
            // A pair whose type is 0 is unused and skipped.
            if (reqTypeId == 0)
            {
                continue;
            }

            int reqLevel = unlockCfgProp.Get<int>(UnlockCfgPropType.iDepItem1Lv + (i * 2));
            // Every owned item of the required type needs at least reqLevel experience: reqLevel 5
            // with an owned item at 3 fails. If no item of that type is owned, the pair does not
            // fail.
            foreach( var kv in DataMgr.PlayerSelf.ItemList)
            {
                int type = kv.Value.Prop.Get<int>(ItemPropType.typeid);
                if (type ==  reqTypeId)
                {
                    int exp = kv.Value.Prop.Get<int>(ItemPropType.experience);
                    if (reqLevel > exp)
                    {
                        isConditionOk = false;
                    }
                }
            }
        }

        // 满足解锁条件
        if (isConditionOk == true)
        {
            // 免费解锁
            int costGold = unlockCfgProp.Get<int>(UnlockCfgPropType.iUnlockGold);
            int costSunrex = unlockCfgProp.Get<int>(UnlockCfgPropType.iUnlockSunRex);
            int costGem = unlockCfgProp.Get<int>(UnlockCfgPropType.iUnlockGem);
            // With the conditions met and all three prices zero or less, the unlock is sent at
            // once at no cost, so showing the slot is enough to unlock it; the callback then
            // refreshes the panel as a paid unlock would. True is returned whether or not a
            // request was sent.
            if (costGold <= 0 && costSunrex <= 0 && costGem <= 0)
            {
                NetItemStrength.ItemStrength(itemID, 0, 0, 0, 1, null, (bool ok) => { if (ok) { TaskTriggerMgr.TriggerBuyHeroOrTower(itemID); } BallistaStrCallBack(ok, true); });
            }

            return true;
        }

        return false;
    }

    // 界面显示弩车信息
    public void ShowBallistaUI(int showItemID = 0, bool toggle = false, bool unlock = false)
    {
        Item temItem = null;
        // A nonzero key selects that item and shows its detail before the slots are refreshed.
        if (showItemID != 0)
        {
            bool isLock = false;

            m_curItemID = showItemID;
            DataMgr.PlayerSelf.ItemList.TryGetValue(showItemID, out temItem);
            if (temItem != null)
            {
                isLock = UpdateBallistaLock(m_curItemID);
                ShowBallistaDetail(showItemID, isLock, toggle, unlock);
            }
        }

        for (int i = 0; i < m_ballista.Count; i++)
        {
            bool isLock = false;

            BallistaUI ballistaUI = m_ballista[i].GetComponent<BallistaUI>();
            if (ballistaUI == null)
            {
                continue;
            }

            // With nothing selected, the first slot whose ItemID is nonzero becomes the selection,
            // and its detail is shown only when the item is equipped (equipPos not PosNone); later
            // slots then take the next branch.
            if (showItemID == 0 && m_curItemID == 0)
            {
                int itemID = ballistaUI.ItemID;

                DataMgr.PlayerSelf.ItemList.TryGetValue(itemID, out temItem);
                if (temItem != null)
                {
                    EquipPos emPos = temItem.Prop.Get<EquipPos>(ItemPropType.equipPos);
                    if (emPos != EquipPos.PosNone)
                    {
                        isLock = UpdateBallistaLock(itemID);
                        ShowBallistaDetail(itemID, isLock, toggle, unlock);
                    }
                }

                m_curItemID = itemID;
            }
            else if (showItemID == 0)
            {
                isLock = UpdateBallistaLock(m_curItemID);
                ShowBallistaDetail(m_curItemID, isLock, toggle, unlock);
            }

            // Each slot redraws its own lock or icon from its own item, whatever the selection.
            isLock = UpdateBallistaLock(ballistaUI.ItemID);

            ballistaUI.SetBallistaUI(isLock);
        }
    }

    // 显示弩车详情
    void ShowBallistaDetail(int itemID, bool isLock, bool toggle = false, bool unlock = false)
    {
		// The model is updated before any early return below.
		StrenthenUI.UpdateModelShow (itemID, ref m_modelShow, m_modelShowPos);
        // The level, the max level and the strengthen prices all use the first owned item of this
        // fixed type, not itemID.
        int idCheck = XUtil.IDStrToInt("IB01");
        int experienceCheck = 0;
        Item itemCheck = null;
        int itemIDcheck = Player.GetFirstItemByTypeID(idCheck);
        if (DataMgr.PlayerSelf.ItemList.TryGetValue(itemIDcheck, out itemCheck))
        {
            // 物品配置
            ItemCfgProp itemCfgPropCheck = null;
            DataMgr.ItemCfgs.CfgProps.TryGetValue(idCheck, out itemCfgPropCheck);
            if (itemCfgPropCheck == null)
            {
                return;
            }
            experienceCheck = itemCheck.Prop.Get<int>(ItemPropType.experience);
            // If that item is owned but has no experience, nothing further is updated; if it is
            // not owned, the level used below stays 0.
            if (experienceCheck <= 0)
            {
                return;
            }
        }
        int itemMaxLv = StrenthenCfg.GetItemMaxLv(idCheck);
		// 物品信息
		Item item = null;
		DataMgr.PlayerSelf.ItemList.TryGetValue(itemID, out item);
		if (item == null)
		{
			return;
		}
		m_curItemTypeID = item.Prop.Get<int>(ItemPropType.typeid);				// 类型id
		int experience = item.Prop.Get<int>(ItemPropType.experience);

		// 物品配置
		ItemCfgProp itemCfgProp = null;
		DataMgr.ItemCfgs.CfgProps.TryGetValue(m_curItemTypeID, out itemCfgProp);
		if (itemCfgProp == null)
		{
			return;
		}
		UnitCfgProp unitProp = null;
		int unitid = itemCfgProp.Get<int>(ItemCfgPropType.iUnitId);		// 单位id
		DataMgr.UnitCfgs.CfgProps.TryGetValue(unitid, out unitProp);
		if (unitProp == null)
		{
			return;
		}

		// 名称
		string strName = itemCfgProp.Get<string>(ItemCfgPropType.sName);
		// 升级/解锁费用
		int costGold = 0;
		int costSunrex = 0;
		int costGem = 0;

		// 玩家自身能量
		int selfGold = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money);
		int selfSunrex = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.sunrex);
		int selfGem = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.gem);

		// 强化按钮状态
		UILabel lblStren = m_btnStrenthen.Find("Label").GetComponent<UILabel>();
		ButtonState buttonState = m_btnStrenthen.GetComponent<ButtonState>();

		// Locked and not yet unlocked: the button sends an unlock, and the unlock config prices
		// are shown. When both conditions are false, the button is set to unlock mode.
		if (isLock && experience <= 0)        // 未解锁
		{
			if (lblStren != null)
			{
				lblStren.text = strUnLock;
			}

			UnlockCfgProp unlockCfgProp = null;
			DataMgr.UnlockCfgs.CfgProps.TryGetValue(m_curItemTypeID, out unlockCfgProp);
			if (unlockCfgProp != null)
			{
				costGold = unlockCfgProp.Get<int>(UnlockCfgPropType.iUnlockGold);
				costSunrex = unlockCfgProp.Get<int>(UnlockCfgPropType.iUnlockSunRex);
				costGem = unlockCfgProp.Get<int>(UnlockCfgPropType.iUnlockGem);
			}

			m_state = StrenOrUnlock.Unlock;
		}
		else if (experience > 0)		// 已解锁
		{
			if (lblStren != null)
			{
				lblStren.text = strStren;
			}

			// Strengthen prices use the selected type together with the level read from the
			// fixed-type item.
			costGold = StrenthenCfg.GetCurUpGold(m_curItemTypeID, experienceCheck);
			costSunrex = StrenthenCfg.GetCurUpSunRex(m_curItemTypeID, experienceCheck);
			costGem = StrenthenCfg.GetCurUpGem(m_curItemTypeID, experienceCheck);

			m_state = StrenOrUnlock.strenthen;
		}
		else
		{
			// Neither available nor unlocked: the prices stay 0, so no cost container is shown.
			if (lblStren != null)
			{
				lblStren.text = strUnLock;
			}

			m_state = StrenOrUnlock.Unlock;
		}

		// 计算血量-攻击
		int curLife = (int)(unitProp.Get<float>(UnitCfgPropType.fBasicHp) + (experienceCheck - 1) * unitProp.Get<float>(UnitCfgPropType.fGrowHp));
		int curLifeGrow = (int)unitProp.Get<float>(UnitCfgPropType.fGrowHp);
		int curAttack = (int)(unitProp.Get<float>(UnitCfgPropType.fBasicAttackNum) + (experienceCheck - 1) * unitProp.Get<float>(UnitCfgPropType.fGrowAttackNum));
		int curAttackGrow = (int)unitProp.Get<float>(UnitCfgPropType.fGrowAttackNum);

		// All containers are hidden first, so at most the one that UpdateCostInfo activates is
		// visible.
		for (int i = 0; i < m_costInfo.Length; i++)
		{
			if (m_costInfo[i])
			{
				m_costInfo[i].gameObject.SetActive(false);
			}
		}

		// 已经满级
		if (experienceCheck >= itemMaxLv && m_state == StrenOrUnlock.strenthen)
		{
			m_ballistaLv.text = experienceCheck.ToString();
			m_ballistaAddLv.text = string.Empty;
			m_ballistaAddAttack.text = string.Empty;
			m_btnStrenthen.gameObject.SetActive(false);

			m_maxFlag.gameObject.SetActive(true);
		}
		else
		{
            UpdateCostInfo(costGold, costSunrex, costGem, selfGold, selfSunrex, selfGem);
			m_ballistaLv.text = experienceCheck.ToString();
			m_ballistaAddLv.text = "+1";
			m_ballistaAddAttack.text = "+" + curAttackGrow;
			// Below max level the button shows for the fixed type itself or for any item without
			// experience, so other unlocked types show their stats without a button.
			m_btnStrenthen.gameObject.SetActive(m_curItemTypeID == idCheck || !(experience > 0));
			m_maxFlag.gameObject.SetActive(false);
		}

		m_ballistaName.text = strName;

		// Kept for the gain popup and the per-frame animation.
		m_lastLife = curLife;
		m_lastAttack = curAttack;

		// 如果是点击按钮非滑动切换 则不做属性变化
		if (!unlock && !toggle)
		{
			// An increase over the old values is passed on as a difference: old attack 40 and new
			// attack 45 give +5.
			if (m_oldLife < m_lastLife || m_oldAttack < m_lastAttack)
			{
				if (StrenthenUI.Instance != null)
				{
                    StrenthenUI.Instance.ShowAddAttr(m_lastLife - m_oldLife, m_lastAttack - m_oldAttack);
				}
			}
		}
		else
		{
			// During an animation the old values are left alone so it can finish; otherwise the
			// panel jumps to the new values.
			if (!m_updateAttrChange)
			{
				ShowCurInfo();
			}
		}
	}

    // 更新花费信息
    void UpdateCostInfo(int costGold, int costSunrex, int costGem, int gold, int sunrex, int gem)
    {
        List<KeyValuePair<StrengthCostType, int>> costList = new List<KeyValuePair<StrengthCostType, int>>();
        if (costGold > 0)
        {
            costList.Add(new KeyValuePair<StrengthCostType, int>(StrengthCostType.costGold, costGold));
        }

        if (costSunrex > 0)
        {
            costList.Add(new KeyValuePair<StrengthCostType, int>(StrengthCostType.costSunrex, costSunrex));
        }

        if (costGem > 0)
        {
            costList.Add(new KeyValuePair<StrengthCostType, int>(StrengthCostType.costGem, costGem));
        }

        Transform costContainer = null;
        if (costList.Count > 0)
        {
            costContainer = m_costInfo[costList.Count - 1];
            costContainer.gameObject.SetActive(true);
        }

        int cnt = 0;
        foreach (var cost in costList)
        {
            Transform strengCost = costContainer.Find("label_" + cnt);
            UILabel lblCost = strengCost.Find("label").GetComponent<UILabel>();
            lblCost.text = cost.Value.ToString();

            switch (cost.Key)
            {
                case StrengthCostType.costGold:
                    lblCost.color = gold >= cost.Value ? Color.white : Color.red;
                    strengCost.GetComponent<UISprite>().spriteName = goldPic;
                    break;
                case StrengthCostType.costSunrex:
                    lblCost.color = sunrex >= cost.Value ? Color.white : Color.red;
                    strengCost.GetComponent<UISprite>().spriteName = sunrexPic;
                    break;
                case StrengthCostType.costGem:
                    lblCost.color = gem >= cost.Value ? Color.white : Color.red;
                    strengCost.GetComponent<UISprite>().spriteName = gemPic;
                    break;
            }

            cnt++;
        }
    }

    // 更新属性变化
    void UpdateAttrChange()
    {
        if (!m_updateAttrChange)
        {
            return;
        }

        // 物品配置
        ItemCfgProp itemCfgProp = null;
        DataMgr.ItemCfgs.CfgProps.TryGetValue(m_curItemTypeID, out itemCfgProp);
        if (itemCfgProp == null)
        {
            return;
        }
        UnitCfgProp unitCfgProp = null;
        int unitid = itemCfgProp.Get<int>(ItemCfgPropType.iUnitId);		// 单位id
        DataMgr.UnitCfgs.CfgProps.TryGetValue(unitid, out unitCfgProp);
        if (unitCfgProp == null)
        {
            return;
        }

        // For tower units, attack rises by 1 per frame and is displayed, while life rises by a
        // random 1 to 19 (integer Range excludes 20) and no label shows it. The flag stays set
        // while either value is still below its target. Attack 10 toward 13 shows 11, 12 and 13
        // over three frames; the fourth frame writes 13 and clears the flag if life has caught up.
        // Other unit types jump straight to the current values.
        if(unitCfgProp.Get<UnitType>(UnitCfgPropType.iUnitType) == UnitType.Tower)
        {
            m_updateAttrChange = false;

            if (m_oldLife < m_lastLife)
            {
                int deltaLife = UnityEngine.Random.Range(1, 20);
                m_oldLife += deltaLife;

                m_updateAttrChange = true;
            }

            if (m_oldAttack < m_lastAttack)
            {
                m_oldAttack += 1;
                m_ballistaAttack.text = m_oldAttack.ToString();

                m_updateAttrChange = true;
            }
            else
            {
                m_ballistaAttack.text = m_lastAttack.ToString();
            }
        }
        else
        {
            ShowCurInfo();
        }
    }

    // 显示当前信息
    void ShowCurInfo()
    {
        m_ballistaAttack.text = m_lastAttack.ToString();
        m_oldLife = m_lastLife;
        m_oldAttack = m_lastAttack;
        m_oldItemID = m_curItemID;
    }

    void Update()
    {
        UpdateAttrChange();

    }

    /// <summary>
    /// Passes the current model object to StrenthenUI each time the panel is enabled.
    /// </summary>
    void OnEnable()
    {
        StrenthenUI.ModelShowOnEnable(m_modelShow);
    }
}
