/*
 * A MonoBehaviour panel that lets the player browse up to three owned hero items and shows each
 * one's level, life, attack, skills and upgrade or unlock cost. Awake caches child widgets by path
 * and then wires the buttons. InitHeroInfo fills m_heroList with item IDs keyed by each hero's
 * unlock slot. ShowHeroInfo then draws the selected item through UpdateHeroLock and
 * ShowHeroDetailInfo. Unlock, strengthen and equip send network requests whose callbacks refresh
 * the view. Every frame, Update counts the shown life and attack up toward the new values, shows
 * the skill description while the pointer is over the skill icon, and plays a voice line when the
 * hero model is clicked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroStrUI : MonoBehaviour
{
    /// <summary>
    /// Player item IDs per hero slot, indexed by the config's one-based unlock slot minus one; 0
    /// marks an empty slot.
    /// </summary>
    int[] m_heroList;
    int MaxHero = 3;
	/// <summary>
	/// Selected player item ID, used as a key into DataMgr.PlayerSelf.ItemList; it is not a type
	/// ID.
	/// </summary>
	public int m_curHeroID;
    /// <summary>
    /// Type ID of the item last drawn by ShowHeroDetailInfo, read by HeroStrUnlockCallBack to look
    /// up the unlocked name.
    /// </summary>
    int m_curTypeID;

    Transform m_useFlag;

    /// <summary>
    /// Three parallel arrays sized HeroSkillNum; slot 0 shows the passive skill and slot 1 shows
    /// iSkill1.
    /// </summary>
    UIAsyncImage[] m_skillIcon;
    UILabel[] m_skillName;
    UILabel[] m_skillDesc;
    UILabel m_heroName;
    UILabel m_heroLv;
    UILabel m_heroLvMax;
    UIProgressBar m_heroLvProg;
    UILabel m_heroLife;
	UILabel m_heroAttack;
	Transform m_skillBack;
    UILabel m_labelDescribe;
    UILabel m_labelOparition;
    Transform m_btnStrenthen;
    Transform m_btnUnlock;
    Transform m_btnUseHero;
    Transform m_unlocktobuyTip;

    string m_skillDescribe;
    string m_skillOpration;

    int HeroSkillNum = 2;

    /// <summary>
    /// Hero tab transforms named "hero0", "hero1"… in slot order; tabs missing from the prefab are
    /// skipped, so the count can be below MaxHero.
    /// </summary>
    List<Transform> m_index;
    Transform m_maxFlag;
    /// <summary>
    /// Three cost layouts: entry 0 holds one cost, entry 1 two costs, entry 2 three; UpdateCostInfo
    /// picks one by how many costs are nonzero.
    /// </summary>
    Transform[] m_costInfo;
    /// <summary>
    /// Unlock price read by BtnUnlock_OnClick, set by ShowHeroDetailInfo; only one of gold or gem
    /// is nonzero at a time and sunrex stays 0.
    /// </summary>
    int m_unlockGold;
    int m_unlockGem;
    int m_unlockSunrex;
	/// <summary>
	/// Parent under which StrenthenUI.UpdateModelShow places the 3D model kept in m_modelShow.
	/// </summary>
	Transform m_modelShowPos;		
	GameObject m_modelShow;

	/// <summary>
	/// m_oldHeroID with m_oldLife/m_oldAttack is the hero and the values on screen now;
	/// UpdateAttrChange moves them toward m_lastLife/m_lastAttack.
	/// </summary>
	int m_oldHeroID;
	int m_oldLife;
	int m_oldAttack;

	/// <summary>
	/// Life and attack computed by the latest ShowHeroDetailInfo call, used as targets for the
	/// counting animation.
	/// </summary>
	int m_lastLife;
	int m_lastAttack;

    string gemPic = "icon_zuanshi";
    string sunrexPic = "icon_canhun";
    string goldPic = "icon_jinbi";
	
    /// <summary>
    /// InitParameters must run first, because InitEventlistener attaches click handlers to the tabs
    /// it collects into m_index.
    /// </summary>
    void Awake()
    {
        InitParameters();
        InitEventlistener();
    }

    /// <summary>
    /// Resets state and caches widget references by fixed child paths; a path missing from the
    /// prefab fails at GetComponent or SetActive here.
    /// </summary>
    void InitParameters()
    {
        m_skillIcon = new UIAsyncImage[HeroSkillNum];
        m_skillName = new UILabel[HeroSkillNum];
        m_skillDesc = new UILabel[HeroSkillNum];

        m_heroList = new int[MaxHero];
        m_index = new List<Transform>();
        m_curHeroID = 0;

		m_oldLife = 0;
		m_oldAttack = 0;

		m_lastLife = 0;
		m_lastAttack = 0;

		m_oldHeroID = 0;
        m_curTypeID = 0;

        m_useFlag = transform.Find("useHero");

        // Skill children are one-based in the hierarchy, so array slot 0 reads
        // "skill1/skill_icon1", "skill1/skill_name" and "skill1/skill_desc".
        for (int i = 0; i < HeroSkillNum; ++i)
        {
            m_skillIcon[i] = transform.Find("skill" + (i + 1) + "/skill_icon" + (i + 1)).GetComponent<UIAsyncImage>();
            m_skillName[i] = transform.Find("skill" + (i + 1) + "/skill_name").GetComponent<UILabel>();
            m_skillDesc[i] = transform.Find("skill" + (i + 1) + "/skill_desc").GetComponent<UILabel>();
        }
        m_heroName = transform.Find("label_name").GetComponent<UILabel>();
        m_heroLv = transform.Find("lv_back/label_lv").GetComponent<UILabel>();
        m_heroLvMax = transform.Find("lv_back/label_lvmax").GetComponent<UILabel>();
        m_heroLvProg = transform.Find("lv_back/progress/jinduBk").GetComponent<UIProgressBar>();
        m_heroLife = transform.Find("life_back/label_life").GetComponent<UILabel>();
        m_heroAttack = transform.Find("attack_back/label_attack").GetComponent<UILabel>();
         // Cost children are named cost1..cost3, stored at 0..2.
         m_costInfo = new Transform[3];
        for (int i = 1; i <= 3; ++i)
        {
            m_costInfo[i - 1] = transform.Find("cost/cost" + i);
        }

        m_labelDescribe = transform.Find("skill_des/laebl_des").GetComponent<UILabel>();
        m_labelOparition = transform.Find("skill_des/label_opra").GetComponent<UILabel>();
        m_skillBack = transform.Find("skill_des");
		m_modelShowPos = transform.Find("heropos");

        m_maxFlag = transform.Find("maxFlag");

        // Collects only the hero tabs that exist, in index order.
        for (int i = 0; i < MaxHero; ++i)
        {
            Transform index = transform.Find("hero" + i);
            if (index != null)
            {
                m_index.Add(index);
            }
        }
  
        // The skill description panel and the max-level flag start hidden; Update and
        // ShowHeroDetailInfo turn them on.
        m_skillBack.gameObject.SetActive(false);
        m_maxFlag.gameObject.SetActive(false);
    }

    /// <summary>
    /// Finds the buttons and registers click handlers; each tab in m_index shares BtnHero_OnClick,
    /// which reads the slot from the tab's name.
    /// </summary>
    void InitEventlistener()
    {
        m_btnStrenthen = transform.Find("btn_strenthen");
        m_btnUnlock = transform.Find("btn_unlock");
        m_btnUseHero = transform.Find("btn_use");
		m_unlocktobuyTip = transform.Find("unlocktobuy_tip");
        Transform btnRight = transform.Find("btn_right");
        Transform btnLeft = transform.Find("btn_left");
        Transform skillIcon = transform.Find("skillIcon");

        // The use, strengthen and unlock buttons are kept in fields so the view can show, hide or
        // disable them later.
        UIEventListener.Get(m_btnUseHero.gameObject).onClick += BtnUseHero_OnClick;
        UIEventListener.Get(m_btnStrenthen.gameObject).onClick += BtnStrenthen_OnClick;
        UIEventListener.Get(m_btnUnlock.gameObject).onClick += BtnUnlock_OnClick;
        UIEventListener.Get(btnRight.gameObject).onClick += BtnRight_OnClick;
        UIEventListener.Get(btnLeft.gameObject).onClick += BtnLeft_OnClick;
        
        // Runs once per found tab, so a tab missing from the prefab gets no handler.
        for (int i = 0; i < m_index.Count; ++i)
        {
            UIEventListener.Get(m_index[i].gameObject).onClick += BtnHero_OnClick;
        }
    }
	
	/// <summary>
	/// Called each frame from Update with the hover result; it shows or hides the description panel
	/// and copies the cached skill texts into it.
	/// </summary>
	void SkillDragOver(GameObject obj , bool hover)
    {
        m_skillBack.gameObject.SetActive(hover);
        m_labelDescribe.text = m_skillDescribe;
        m_labelOparition.text = m_skillOpration;
    }

    /// <summary>
    /// Casts a ray from the UI camera through the pointer and returns true if any hit on the "MyUI"
    /// layer within 100 units belongs to a collider named "skillIcon".
    /// </summary>
    public static bool IsHitOnSkillIcon()
    {
        Vector3 mousePos = Vector3.zero;
        // On PC it uses the mouse; otherwise it uses the first touch, and with no touch it uses
        // the screen origin (0,0).
        if (Singleton<ShowDeviceInfo>.Instance.Prop.Get<DeviceType>(DeviceInfoType.DeviceType) == DeviceType.PC)
        {
            mousePos = Input.mousePosition;
        }
        else if (Input.touchCount > 0)
        {
            mousePos = Input.GetTouch(0).position;
        }

      
        Ray ray = UICamera.mainCamera.ScreenPointToRay(mousePos);
        // RaycastAll is used so the icon is found even when another UI collider is in front of it.
        RaycastHit[] hits = Physics.RaycastAll(ray, 100, LayerMask.GetMask("MyUI"));
        foreach (RaycastHit hit in hits)
        {
           
            if (hit.collider.name == "skillIcon")
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Equips the selected hero; item ID 0 means nothing is selected, so no request is sent.
    /// </summary>
    void BtnUseHero_OnClick(GameObject obj)
    {
        if (m_curHeroID != 0)
        {

            // The second argument to WearItem is a constant 1; the reply goes to
            // HeroStrStrenthenCallBack, which refreshes locks and the view.
            const int index = 1;
            NetWearItem.WearItem(m_curHeroID, index, HeroStrStrenthenCallBack);
        }

    }

    /// <summary>
    /// Selects the hero in the tab's slot; an empty slot sets m_curHeroID to 0, and ShowHeroInfo
    /// then runs InitHeroInfo again.
    /// </summary>
    void BtnHero_OnClick(GameObject obj)
    {
		// Reads the single character after "hero" as the slot, e.g. "hero2" gives 2; this works
		// only while tab names have one digit.
		int index = int.Parse(obj.name.Substring(4, 1));
        if (index >= 0 && index < m_heroList.Length)
        {
            m_curHeroID = m_heroList[index];
            ShowHeroInfo();
        }
        
    }

    /// <summary>
    /// Checks that the player has enough of each currency for the next level; otherwise it opens
    /// the matching shop tip and sends nothing.
    /// </summary>
    void BtnStrenthen_OnClick(GameObject obj)
    {
		// Stores the life shown before the upgrade, so the refresh after the reply can compute the
		// gain and count up from it.
		m_oldLife = m_lastLife;
        Item item = null;
        DataMgr.PlayerSelf.ItemList.TryGetValue(m_curHeroID, out item);
        if (item == null)
        {
            return;
        }
        int typeID = item.Prop.Get<int>(ItemPropType.typeid);
        int lv = item.Prop.Get<int>(ItemPropType.experience);
        int playerGold = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money);
        int playerSunrex = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.sunrex);
        int playerGem = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.gem);

        int costGold = StrenthenCfg.GetCurUpGold(typeID, lv);
        int costSunrex = StrenthenCfg.GetCurUpSunRex(typeID, lv);
        int costGem = StrenthenCfg.GetCurUpGem(typeID, lv);

        // Only the first shortfall is reported, checked in the order gold, sunrex, gem; e.g. too
        // little gold and too little gem opens only the gold tip.
        ShopShowType shopType = ShopShowType.None;
        if(playerGold < costGold)
        {
            shopType = ShopShowType.Gold;
        }
        else if(playerSunrex < costSunrex)
        {
            shopType = ShopShowType.Sunrex;
        }
        else if(playerGem < costGem)
        {
            shopType = ShopShowType.Gem;
        }

        // The switch forwards the chosen shortage to ShopTipUI and then returns, so no request
        // goes out while a cost is unpaid.
        if(shopType != ShopShowType.None)
        {
            switch (shopType)
            {
                case ShopShowType.Gold:
                    ShopTipUI.Show(ShopShowType.Gold);
                    break;
                case ShopShowType.Sunrex:
                    ShopTipUI.Show(ShopShowType.Sunrex);
                    break;
                case ShopShowType.Gem:
                    ShopTipUI.Show(ShopShowType.Gem);
                    break;
            }

            return;
        }

        // Disables the button until HeroStrStrenthenCallBack enables it again, so repeated clicks
        // send only one request at a time.
        ButtonState.SetButtonState(m_btnStrenthen, false);
        NetItemStrength.ItemStrength(m_curHeroID, costGold, costSunrex, costGem, 1, null, HeroStrStrenthenCallBack);
    }

    /// <summary>
    /// Same shortage check as strengthening, but it uses the unlock price cached by
    /// ShowHeroDetailInfo, and the request goes through NetItemStrength as well.
    /// </summary>
    void BtnUnlock_OnClick(GameObject obj)
    {
		m_oldLife = m_lastLife;
        int playerGold = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money);
        int playerSunrex = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.sunrex);
        int playerGem = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.gem);
        ShopShowType shopType = ShopShowType.None;
        // With m_unlockGold at 0, e.g. in the gem-price case, the gold check always passes.
        if (playerGold < m_unlockGold)
        {
            shopType = ShopShowType.Gold;
        }
        else if (playerSunrex < m_unlockSunrex)
        {
            shopType = ShopShowType.Sunrex;
        }
        else if (playerGem < m_unlockGem)
        {
            shopType = ShopShowType.Gem;
        }

        if (shopType != ShopShowType.None)
        {
            switch (shopType)
            {
                case ShopShowType.Gold:
                    ShopTipUI.Show(ShopShowType.Gold);
                    break;
                case ShopShowType.Sunrex:
                    ShopTipUI.Show(ShopShowType.Sunrex);
                    break;
                case ShopShowType.Gem:
                    ShopTipUI.Show(ShopShowType.Gem);
                    break;
            }

            return;
        }

        // Disabled until HeroStrUnlockCallBack runs, which enables it again whether the request
        // succeeded or failed.
        ButtonState.SetButtonState(m_btnUnlock, false);


		NetItemStrength.ItemStrength(m_curHeroID, m_unlockGold, m_unlockSunrex, m_unlockGem, 1, null, HeroStrUnlockCallBack);
    }

    /// <summary>
    /// Enables the strengthen button again even on failure; on success it refreshes the view, which
    /// redraws level, costs and stats.
    /// </summary>
    void HeroStrStrenthenCallBack(bool ok)
    {
        ButtonState.SetButtonState(m_btnStrenthen, true);
        if (ok)
        {
			
            // Rechecks every slot's unlock rules, since an upgraded hero can meet another hero's
            // level requirement.
            for (int i = 0; i < m_heroList.Length; i++)
            {
                UpdateHeroLock(m_heroList[i]);
            }
			
            ShowHeroInfo();
        }
    }

    /// <summary>
    /// On a successful unlock it fires the task trigger, rechecks locks, shows the unlocked hero's
    /// name through StrenthenUI if that panel exists, and redraws.
    /// </summary>
    void HeroStrUnlockCallBack(bool ok)
    {
        ButtonState.SetButtonState(m_btnUnlock, true);
        if (ok)
        {
            TaskTriggerMgr.TriggerBuyHeroOrTower(m_curHeroID);
            for (int i = 0; i < m_heroList.Length; i++)
            {
                UpdateHeroLock(m_heroList[i]);
            }
            ItemCfgProp cfg = null;
            // m_curTypeID still holds the type drawn before the request, which is the hero just
            // unlocked.
            DataMgr.ItemCfgs.CfgProps.TryGetValue(m_curTypeID, out cfg);
            if (cfg != null)
            {
                string name = cfg.Get<string>(ItemCfgPropType.sName);
                if (Singleton<StrenthenUI>.Instance != null)
                {
                    Singleton<StrenthenUI>.Instance.ShowUnlock(name);
                }
            }
            ShowHeroInfo();
        }
    }

    /// <summary>
    /// Moves the selection one slot left and wraps around, e.g. with three slots, slot 0 goes to
    /// slot 2; if the current ID is in no slot, nothing changes.
    /// </summary>
    void BtnLeft_OnClick(GameObject obj)
    {
        for (int i = 0; i < m_heroList.Length; i++)
        {
            if (m_curHeroID == m_heroList[i])
            {
                int index = i;
                // With empty slots holding 0 and the current ID being 0, the first empty slot
                // counts as the current one.
                if (i > 0)
                {
                    index--;
                }
                else
                {
                    index = m_heroList.Length - 1;
                }

                m_curHeroID = m_heroList[index];
                ShowHeroInfo();
                break;
            }
        }
        
    }

    /// <summary>
    /// Moves the selection one slot right and wraps from the last slot back to slot 0.
    /// </summary>
    void BtnRight_OnClick(GameObject obj)
    {
        for (int i = 0; i < m_heroList.Length; i++)
        {
            if (m_curHeroID == m_heroList[i])
            {
                int index = i;
                if (i < m_heroList.Length - 1)
                {
                    index++;
                }
                else
                {
                    index = 0;
                }

                m_curHeroID = m_heroList[index];
                ShowHeroInfo();
                break;
            }
        }
    }

    /// <summary>
    /// Builds the slot list from the player's inventory, then sets each tab's icon to its hero's
    /// sIcon1 texture.
    /// </summary>
    public void InitHeroInfo()
    {
        // Items without a config, or whose config type is not Hero, are skipped.
        foreach (var pair in DataMgr.PlayerSelf.ItemList)
        {
            int id = pair.Value.Prop.Get<int>(ItemPropType.typeid);
            ItemCfgProp itemCfg = null;
            DataMgr.ItemCfgs.CfgProps.TryGetValue(id, out itemCfg);
			if(itemCfg == null)
			{
				continue;
			}
			
			ItemType type = itemCfg.Get<ItemType>(ItemCfgPropType.iItemType);
			if(type == ItemType.Hero)
			{
				// iUnlockIdx is one-based; 0 or below, or a value past MaxHero, leaves the item
				// out of the list.
				int index = itemCfg.Get<int>(ItemCfgPropType.iUnlockIdx);
				int listIndex = index-1;
				if(index > 0 && listIndex < m_heroList.Length)
				{
					// If two items claim the same slot, the first one the loop meets keeps it.
					if(m_heroList[listIndex] != 0)
					{
						continue;
					}
					m_heroList[listIndex] = pair.Key;
					
					// A hero equipped in the PosHero position becomes the current selection, so
					// the panel opens on the active hero.
					EquipPos equip = pair.Value.Prop.Get<EquipPos>(ItemPropType.equipPos);
					if (equip == EquipPos.PosHero)
					{
						m_curHeroID = pair.Key;
					}
				}
				
			}

        }
        
        // Slots whose item is missing or has no config keep their current icon.
        for (int i = 0; i < m_heroList.Length; i++)
        {
            if (i < MaxHero && m_index[i])
            {
                int id = m_heroList[i];
                Item item = null;
                DataMgr.PlayerSelf.ItemList.TryGetValue(id, out item);
                if (item != null)
                {
                    ItemCfgProp cfg = DataMgr.ItemCfgs.GetCfg(item.Prop.Get<int>(ItemPropType.typeid));
                    if (cfg != null)
                    {
                        UIAsyncImage icon = m_index[i].GetComponent<UIAsyncImage>();
                        if (icon)
                        {
                            icon.texName = cfg.Get<string>(ItemCfgPropType.sIcon1);
                        }
                    }
                }
            }

        }

    }

    /// <summary>
    /// Returns true when the item's level (experience) is above zero, or when all unlock conditions
    /// in its UnlockCfg hold; it returns false when the item or its config is missing.
    /// </summary>
    bool UpdateHeroLock(int itemID)
    {
        Item item = null;
        DataMgr.PlayerSelf.ItemList.TryGetValue(itemID, out item);
        if (item == null)
        {
            return false;
        }
        // An item at level 1 or higher counts as already unlocked, so no rules are checked.
        int lv = item.Prop.Get<int>(ItemPropType.experience);
        if (lv > 0)
        {
            return true;
        }
        int tyepID = item.Prop.Get<int>(ItemPropType.typeid);
        UnlockCfgProp cfg = null;
        DataMgr.UnlockCfgs.CfgProps.TryGetValue(tyepID, out cfg);
        if (cfg == null)
        {
            return false;
        }

        // Every condition can only turn the result to false; a config with no conditions set
        // returns true.
        bool unlock = true;
        // A score requirement of 0 means none; otherwise the player's accumulated allScore must
        // reach it.
        int allScore = cfg.Get<int>(UnlockCfgPropType.iDepAllScore);
        if (allScore != 0)
        {
            int curAllScore = Player.GetAccumulate(PlayerPropType.allScore);
            if (curAllScore < allScore)
            {
                unlock = false;
            }
        }
        if (unlock)
        {
            // Reads four requirement pairs from fixed enum positions: hero type at 1, 3, 5, 7 and
            // required level at 2, 4, 6, 8.
            for (int i = 0; i < 4; i++)
            {
                // i = 2 gives index 5, so the pair at positions 5 and 6 is read.
                int index = 1 + i * 2;
                int heroID = cfg.Get<int>((UnlockCfgPropType)(index));
                if (heroID == 0)
                {
                    continue;
                }
                int heroLv = cfg.Get<int>((UnlockCfgPropType)(index + 1));
                // A requirement fails if any owned item of that type is below the level; owning no
                // item of that type does not fail it.
                foreach (var pair in DataMgr.PlayerSelf.ItemList)
                {
                    int haveHeroID = pair.Value.Prop.Get<int>(ItemPropType.typeid);
                    if (haveHeroID == heroID)
                    {
                        int haveHeroLv = pair.Value.Prop.Get<int>(ItemPropType.experience);
                        if (heroLv > haveHeroLv)
                        {
                            unlock = false;
                        }
                    }
                }
            }
        }
        if (unlock)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Entry point for redrawing; with nothing selected it first rebuilds the slots, which may
    /// select the equipped hero.
    /// </summary>
    public void ShowHeroInfo()
    {
        if (m_curHeroID == 0)
        {
            InitHeroInfo();
        }
        bool isLock = UpdateHeroLock(m_curHeroID);
        ShowHeroDetailInfo(m_curHeroID , isLock);
    }

    /// <summary>
    /// Shows only the nonzero costs, in the order gold, sunrex, gem; each amount is red when the
    /// player cannot pay it.
    /// </summary>
    void UpdateCostInfo(int costGold, int costGem, int costSunrex, int gold, int gem, int sunrex)
    {
        List<KeyValuePair<StrengthCostType, int>> list = new List<KeyValuePair<StrengthCostType, int>>();
        if (costGold > 0)
        {
            list.Add(new KeyValuePair<StrengthCostType, int>(StrengthCostType.costGold, costGold));
        }
        if (costSunrex > 0)
        {
            list.Add(new KeyValuePair<StrengthCostType, int>(StrengthCostType.costSunrex, costSunrex));
        }
        if (costGem > 0)
        {
            list.Add(new KeyValuePair<StrengthCostType, int>(StrengthCostType.costGem, costGem));
        }
        
        // If all three costs are 0, costTf stays null and the loop below does not run.
        Transform costTf = null;
        if (list.Count > 0)
        {
            // The number of costs picks the layout, e.g. gold 500 and sunrex 20 give two entries
            // and layout cost2, with gold in label_0 and sunrex in label_1.
            costTf = m_costInfo[list.Count - 1];
            costTf.gameObject.SetActive(true);
        }
        
        int index = 0;
        foreach (var info in list)
        {
            // Each entry needs a "label_<n>" child holding a "label" UILabel, and a UISprite on
            // itself for the currency icon.
            Transform prop = costTf.Find("label_" + index);
            UILabel label = prop.Find("label").GetComponent<UILabel>();
            label.text = info.Value.ToString();
            switch (info.Key)
            {
                case StrengthCostType.costGold:
                    label.color = (gold >= info.Value) ? Color.white : Color.red;
                    prop.GetComponent<UISprite>().spriteName = goldPic;
                    break;
                case StrengthCostType.costSunrex:
                    label.color = (sunrex >= info.Value) ? Color.white : Color.red;
                    prop.GetComponent<UISprite>().spriteName = sunrexPic;
                    break;
                case StrengthCostType.costGem:
                    label.color = (gem >= info.Value) ? Color.white : Color.red;
                    prop.GetComponent<UISprite>().spriteName = gemPic;
                    break;
            }
            index++;
        }
    }

    /// <summary>
    /// Redraws everything for one item; it returns early, leaving the rest of the panel as it was,
    /// if the item, its item config or its unit config is missing.
    /// </summary>
    void ShowHeroDetailInfo(int itemID , bool isLock = false)
    {
		// The model is updated before the checks below, so it changes even when the stats are not
		// redrawn.
		StrenthenUI.UpdateModelShow(itemID , ref m_modelShow , m_modelShowPos);
        
        Item item = null;
        DataMgr.PlayerSelf.ItemList.TryGetValue(itemID, out item);
        if (item == null)
        {
            return;
        }
        EquipPos equip = item.Prop.Get<EquipPos>(ItemPropType.equipPos);
		int typeID = item.Prop.Get<int>(ItemPropType.typeid);
        int lv = item.Prop.Get<int>(ItemPropType.experience);
        
        ItemCfgProp itemCfg = null;
        DataMgr.ItemCfgs.CfgProps.TryGetValue(typeID, out itemCfg);
        if (itemCfg == null)
        {
            return;
        }
        m_curTypeID = typeID;
        string name = itemCfg.Get<string>(ItemCfgPropType.sName);
        int unitID = itemCfg.Get<int>(ItemCfgPropType.iUnitId);
        UnitCfgProp unitCfg = null;
        DataMgr.UnitCfgs.CfgProps.TryGetValue(unitID, out unitCfg);
        if (unitCfg == null)
        {
            return;
        }
        int maxLv = StrenthenCfg.GetItemMaxLv(typeID);
        int unlockGold = 0;
        int unlockGem = 0;
        int costGold = 0;
        int costSunrex = 0;
        int costGem = 0;
        int playerGold = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money);
        int playerGem = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.gem);
        int playerSunrex = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.sunrex);
        // The buy tip is hidden first and shown again only in the branch that needs it.
        m_unlocktobuyTip.gameObject.SetActive(false);
        // Level 0 or below means not owned yet: it shows the unlock button with a price instead of
        // strengthening and hides the cost area.
        if (lv <= 0)
        {
            UnlockCfgProp cfg = null;
            DataMgr.UnlockCfgs.CfgProps.TryGetValue(typeID, out cfg);
            if (cfg != null)
            {
                unlockGold = cfg.Get<int>(UnlockCfgPropType.iGoldBuy);
                unlockGem = cfg.Get<int>(UnlockCfgPropType.iGemBuy);
            }
            m_unlockGem = 0;
            m_unlockGold = 0;
            m_unlockSunrex = 0;
            m_btnUnlock.gameObject.SetActive(true);
            m_btnStrenthen.gameObject.SetActive(false);
            // When UpdateHeroLock returned true the price is gold; otherwise it is gem, with the
            // config's description and the gold price shown in the buy tip.
            if(isLock)
            {
                m_unlockGold = unlockGold;
                m_btnUnlock.Find("unlock").GetComponent<UISprite>().spriteName = goldPic;
                m_btnUnlock.Find("unlock/label").GetComponent<UILabel>().text = m_unlockGold.ToString();
            }
            else
            {
                m_unlockGem = unlockGem;
                m_btnUnlock.Find("unlock").GetComponent<UISprite>().spriteName = gemPic;
                m_btnUnlock.Find("unlock/label").GetComponent<UILabel>().text = m_unlockGem.ToString();
                m_unlocktobuyTip.gameObject.SetActive(true);
                if(cfg != null)
                m_unlocktobuyTip.Find("unlock_tip/label_tip").GetComponent<UILabel>().text = cfg.Get<string>(UnlockCfgPropType.sDescription);
                m_unlocktobuyTip.Find("label").GetComponent<UILabel>().text = unlockGold.ToString();
            }
			
			
            // The unlock price is shown on the button itself, so the cost panel is hidden here.
            transform.Find("cost").gameObject.SetActive(false);
        }
        else if (lv > 0)
        {
            costGold = StrenthenCfg.GetCurUpGold(typeID, lv);
            costSunrex = StrenthenCfg.GetCurUpSunRex(typeID, lv);
            costGem = StrenthenCfg.GetCurUpGem(typeID, lv);
         
           
            m_btnUnlock.gameObject.SetActive(false);
            // At the level cap the strengthen button is hidden, so no upgrade request can be made.
            m_btnStrenthen.gameObject.SetActive(lv < maxLv);
            transform.Find("cost").gameObject.SetActive(true);
        }
        // The use button appears only for an owned hero that is not equipped anywhere; m_useFlag
        // marks an equipped one.
        if (lv <= 0 || equip != EquipPos.PosNone)
        {
            m_btnUseHero.gameObject.SetActive(false);
        }
        else if (lv > 0)
        {
            m_btnUseHero.gameObject.SetActive(true);
        }

        if (equip != EquipPos.PosNone)
        {
            m_useFlag.gameObject.SetActive(true);
        }
        else
        {
            m_useFlag.gameObject.SetActive(false);
        }

        // Stats grow linearly from level 1, e.g. basic HP 100, growth 15 and level 3 give 100 + 2
        // × 15 = 130; the result is cut to an int.
        int life = (int)(unitCfg.Get<float>(UnitCfgPropType.fBasicHp) + (lv - 1) * unitCfg.Get<float>(UnitCfgPropType.fGrowHp));
        int addLife = (int)(unitCfg.Get<float>(UnitCfgPropType.fGrowHp));
        int attack = (int)(unitCfg.Get<float>(UnitCfgPropType.fBasicAttackNum) + (lv - 1) * unitCfg.Get<float>(UnitCfgPropType.fGrowAttackNum));
        int addAttack = (int)(unitCfg.Get<float>(UnitCfgPropType.fGrowAttackNum));

        // All cost layouts are hidden before UpdateCostInfo turns one on, so a layout from an
        // earlier hero with a different cost count cannot stay visible.
        for (int i = 0; i < m_costInfo.Length; ++i )
        {
            if (m_costInfo[i])
            {
                m_costInfo[i].gameObject.SetActive(false);
            }
        }

		
        m_heroLvMax.text = StrenthenCfg.GetItemMaxLv(m_curTypeID).ToString();
        
        m_heroLv.text = lv.ToString();
        // Float division gives the progress-bar fraction, e.g. level 4 of 10 shows 0.4.
        m_heroLvProg.value = ((float)lv / (float)maxLv);
        if (lv >= maxLv)
        {
            m_maxFlag.gameObject.SetActive(true);
        }
        else 
        {
            if (lv > 0)
            {
                
               UpdateCostInfo(costGold, costGem, costSunrex, playerGold, playerGem, playerSunrex);
            }
            m_maxFlag.gameObject.SetActive(false);
        }
        
		m_heroName.text = name;

		// New targets for UpdateAttrChange; the labels themselves are set by the per-frame
		// animation, not here.
		m_lastLife = life;
		m_lastAttack = attack;
        // The gain popup appears only after an upgrade of the same hero that raised both life and
        // attack, and not when the new level is 1.
        if (m_curHeroID == m_oldHeroID && lv != 1 &&
			m_oldLife < m_lastLife && m_oldAttack < m_lastAttack && Singleton<StrenthenUI>.Instance != null)
        {
			Singleton<StrenthenUI>.Instance.ShowAddAttr(m_lastLife - m_oldLife, m_lastAttack - m_oldAttack);
           
        }
  
		
		
        // Passive skill first, then iSkill1; this order must match the skill widgets, and the loop
        // reads HeroSkillNum entries from this list.
        List<int> skillList = new List<int>();
        skillList.Add(unitCfg.Get<int>(UnitCfgPropType.iPassiveSkill));
        skillList.Add(unitCfg.Get<int>(UnitCfgPropType.iSkill1));
        
        // A skill ID with no config clears its icon, name and description instead of leaving the
        // previous hero's text.
        for (int i = 0; i < HeroSkillNum; ++i)
        {
            int skillId = skillList[i];
            SkillCfgProp cfg = null;
            DataMgr.SkillCfgs.CfgProps.TryGetValue(skillId, out cfg);
            if (cfg != null)
            {
                m_skillIcon[i].texName = cfg.Get<string>(SkillCfgPropType.sIcon);
                m_skillName[i].text = cfg.Get<string>(SkillCfgPropType.sName);
                m_skillDesc[i].text = cfg.Get<string>(SkillCfgPropType.sDescription);
                
            }
            else
            {
                m_skillIcon[i].texName = string.Empty;
                m_skillName[i].text = string.Empty;
                m_skillDesc[i].text = string.Empty;
            }
            


        }



        // Marks the current hero's tab with its "choose" child; slots beyond the found tabs are
        // skipped.
        for (int i = 0; i < m_heroList.Length; i++)
        {
            if (i >= m_index.Count)
            {
                continue;
            }
            if (m_curHeroID == m_heroList[i])
            {
                m_index[i].Find("choose").gameObject.SetActive(true);
            }
            else
            {
                m_index[i].Find("choose").gameObject.SetActive(false);
            }
        }
    }
	
	/// <summary>
	/// Runs every frame; for the same hero it counts the shown values up toward the targets, and
	/// after a hero change it jumps straight to them and records the new hero.
	/// </summary>
	void UpdateAttrChange()
    {
        if (m_oldHeroID == m_curHeroID)
        {
            if (m_oldLife < m_lastLife)
            {
                // Random.Range with ints excludes the upper bound, so life rises by 1 to 19 per
                // frame; an overshoot falls to the else branch, which shows the exact target.
                int rand = UnityEngine.Random.Range(1, 20);
                m_oldLife += rand;
                m_heroLife.text = m_oldLife.ToString();
            }
            else
            {
                m_heroLife.text = m_lastLife.ToString();
            }

            // Attack rises by exactly 1 per frame until it reaches the target.
            if (m_oldAttack < m_lastAttack)
            {
                m_oldAttack++;
                m_heroAttack.text = m_oldAttack.ToString();
            }
            else
            {
                m_heroAttack.text = m_lastAttack.ToString();
            }

        }
        else
        {
            // A new hero shows its values at once, so the counting never runs between two
            // different heroes.
            m_heroAttack.text = m_lastAttack.ToString();
            m_heroLife.text = m_lastLife.ToString();
           
            m_oldLife = m_lastLife;
            m_oldAttack = m_lastAttack;
            m_oldHeroID = m_curHeroID;

        }
    }
	
	
	
	
    /// <summary>
    /// The stat animation, the skill-icon hover test and the model click test all run every frame
    /// in this order.
    /// </summary>
    void Update()
    {
		UpdateAttrChange();
        
        // Passes null for the object because SkillDragOver uses only the hover flag.
        SkillDragOver(null, IsHitOnSkillIcon());
        UpdateMouseInput();
    }

    /// <summary>
    /// On a left mouse press it raycasts from the CameraUI camera against the "MyUI" layer up to
    /// 1000 units and reacts only to a hit on the current hero model.
    /// </summary>
    void UpdateMouseInput()
    {
        if (Input.GetMouseButtonDown(0))
        {

            // This is a different camera from the UICamera.mainCamera used in IsHitOnSkillIcon.
            Camera camera = Singleton<CameraUI>.Instance.gameObject.GetComponent<Camera>();
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hits;
            hits = Physics.RaycastAll(ray, 1000, LayerMask.GetMask("MyUI"));
		    if (hits.Length > 0)
		    {
                foreach (RaycastHit hit in hits)
                {
                    if (hit.collider.gameObject == m_modelShow)
                    {
                        BoxCollider d = m_modelShow.GetComponent<BoxCollider>();
				        if (d)
				        {
					        GameObject.Destroy(d);
				        }
                        
                        // The collider is removed on click and re-added by name after 5 seconds,
                        // so further clicks on the model get no hit and play no sound until then.
                        Invoke("AddBoxColliderToModel", 5);

                        Item item = null;
                        DataMgr.PlayerSelf.ItemList.TryGetValue(m_curHeroID, out item);
                        if (item != null)
                        {
                            ItemCfgProp pr = DataMgr.ItemCfgs.GetCfg(item.Prop.Get<int>(ItemPropType.typeid));
                            if (pr != null)
                            {
                                UnitCfgProp uCfg = DataMgr.UnitCfgs.GetCfg(pr.Get<int>(ItemCfgPropType.iUnitId));
                                // sSpeakSnd is a comma-separated list; one entry is picked at
                                // random, and the int Random.Range upper bound is exclusive, so
                                // the index is always in range.
                                string[] snd = uCfg.Get<string>(UnitCfgPropType.sSpeakSnd).Split(',');

                                AudioSystem.PlayMusic(snd[UnityEngine.Random.Range(0, snd.Length)] , 0 , false , SoundType.SFX , PreSoundStateChange.STATECHANGE_STOP);
                                break;
                            }
                        }
                    }
                }
            }
            
        }
        
    }

    /// <summary>
    /// Invoked 5 seconds after a model click; it does nothing if the model no longer exists, and
    /// reuses any collider already on the model.
    /// </summary>
    void AddBoxColliderToModel()
    {
        if (null == m_modelShow)
        {
            return;
        }
        BoxCollider bc = m_modelShow.GetComponent<BoxCollider>();
		if(!bc)
		{
			bc = m_modelShow.AddComponent<BoxCollider>();
		}
        
		// The collider is 1 wide, 5 high and 0 deep, so it is flat along the model's local Z.
		bc.size = new Vector3(1, 5, 0);
    }

	/// <summary>
	/// Each time the panel is enabled, the current model is passed to
	/// StrenthenUI.ModelShowOnEnable.
	/// </summary>
	void OnEnable()
	{
		StrenthenUI.ModelShowOnEnable(m_modelShow);
	}
}
