/*
 * Drives the main menu screen: on Awake it finds every child panel, button and label by path,
 * wires the button clicks, and builds the chapter and level map from the map configs. Each frame
 * Update refreshes the player's stats, shows the mask while a masked panel is open, and swaps
 * between the main layout and a panel view depending on whether any listed panel is active. It
 * also pops the growth-task award when one is ready. Open panels and scene-load states set by
 * other scenes drive the later calls, and ChapterItem holds each chapter's level icons and its
 * tail marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主UI
/// </summary>
public class MainUI : Singleton<MainUI>
{
    private Transform m_settingUI;
    private Transform m_taskUI;
    private Transform m_taskgrowupUI;
    private Transform m_emailUI;
    private Transform m_mapinfoUI;
    private Transform m_worldRankUI;
    private Transform m_chapterUI;
    private Transform m_strenthenUI;
    private Transform m_GMUI;
    private Transform m_sceneUI;
    private Transform m_scenes;
    private Transform m_strenthenShow;
    private Transform m_functionButton;
    private Transform m_btnReturnMain;
    private Transform m_btnStrenthen;
    private Transform m_btnSetting;
    private Transform m_btnTask;
    private Transform m_btnGrowTask;
    private Transform m_btnWorldRank;
    private Transform m_btnEmail;
    private Transform m_btnUnend;
    private Transform m_btnGuanqia;
    private Transform m_btnGM;
    private Transform m_playerInfo;
    private UILabel m_playerLv;
    private UILabel m_playerExp;
    private Transform m_playerExpFull;
    private Transform m_playerExpNotFull;
    private UILabel m_playerName;
    private UILabel m_playerpower;
    private UILabel m_playerGold;
    private UILabel m_playerGem;
    private UILabel m_playerSunrex;
    private Transform m_mask;
    private ShopViewUI m_shop;
    private GameObject m_growNewTask;
    private GameObject m_awardObj;
    private Transform m_xuanwo1;
    private Transform m_xuanwo2;

    /// <summary>
    /// Page index of the world ranking most recently saved by SaveWorldRankInfo; ShowRankingInfo
    /// adds 20 ranks per page to each entry's rank.
    /// </summary>
    private int m_rankPage = 0;

    /// <summary>
    /// Panels whose being open hides the main layout (see UpdateMainPanelState); HideAllPanel
    /// closes exactly these. The world rank panel is not among them, so it can stay open alongside
    /// the main layout.
    /// </summary>
    List<Transform> m_panelList;
    /// <summary>
    /// Panels that turn on the shared mask while open; it matches m_panelList except that the level
    /// map (m_sceneUI) is left out, so the map shows without a mask.
    /// </summary>
    List<Transform> m_maskPanelList;
    /// <summary>
    /// Keyed by 1-based chapter number, filled by InitScene; stays null if the level icon prefab
    /// fails to load.
    /// </summary>
    Dictionary<int, ChapterItem> m_chapters;
    public Dictionary<int, ChapterItem> Chapters { get { return m_chapters; } }

    //用于刷新任务显示
    public class tastData
    {
        public string name;

        public int type;
    }

    // Use this for initialization
    void Awake()
    {
        // With no DataMgr instance the game data is absent, so the start scene is loaded and none
        // of the lookups below run.
        if (Singleton<DataMgr>.Instance == null)
        {
            Application.LoadLevel("Start");
            return;
        }
        // The instance is set before the Init calls so that code they reach through
        // MainUI.Instance already finds this object.
        ms_instance = this;
        // Order matters: InitScene and InitPanelList read transforms that InitParameters looks up,
        // and InitEventlistener fills the button fields that ShowMainPanel and HideMainPanel use
        // later.
        InitParameters();
        InitScene();
        InitEventlistener();
        InitPanelList();
    }

    void Start()
    {
        // SceneMgr.LoadingSceneState tells which screen to reopen after returning from another
        // scene; it is cleared to None at the end so the choice applies only once.
        if (SceneMgr.LoadingSceneState == SceneState.HeroStrenthen)
        {
            ShowHeroStrenthen();
        }
        else if (SceneMgr.LoadingSceneState == SceneState.BallistaStre)
        {
            ShowBallistaStrenthen();
        }

        // After a map-choose return the level map is opened instead of the world ranking being
        // requested.
        if (SceneMgr.LoadingSceneState == SceneState.MapChoose)
        {
            ChapterExpend();
        }
        else if (m_worldRankUI.gameObject.activeSelf)
        {
            NetWorldRank.WorldRank(0);
        }
        SceneMgr.LoadingSceneState = SceneState.None;
    }

    public void ShowBallistaStrenthen()
    {
        // The ballista strengthen view is opened with both swirl effects hidden.
        StrenthenUI strenth = m_strenthenUI.GetComponent<StrenthenUI>();
        if (strenth != null)
        {
            m_xuanwo1.gameObject.SetActive(false);
            m_xuanwo2.gameObject.SetActive(false);
            // The type is set before BtnStrenthen_OnClick so that OpenStrengthenUI already sees
            // which unit is being strengthened.
            strenth.StrenthenType = StrenthenType.Ballista;
            BtnStrenthen_OnClick(null);
        }
    }

    public void ShowHeroStrenthen()
    {
        // Same as ShowBallistaStrenthen but for the hero, and with the second swirl effect shown
        // instead of hidden.
        StrenthenUI strenth = m_strenthenUI.GetComponent<StrenthenUI>();
        if (strenth != null)
        {
            m_xuanwo1.gameObject.SetActive(false);
            m_xuanwo2.gameObject.SetActive(true);
            strenth.StrenthenType = StrenthenType.Hero;
            BtnStrenthen_OnClick(null);
        }
    }

    void InitParameters()
    {
        m_settingUI = transform.Find("SettingUI");
        m_taskUI = transform.Find("TaskUI");
        m_taskgrowupUI = transform.Find("Task_growupUI");
        m_emailUI = transform.Find("EmailUI");
        m_mapinfoUI = transform.Find("MapUI");
        m_chapterUI = transform.Find("ChapterUI");
        m_worldRankUI = transform.Find("RankUI");
        m_shop = transform.Find("ShopView").GetComponent<ShopViewUI>();
        m_awardObj = transform.Find("AwardObtainUI").gameObject;
        m_growNewTask = transform.Find("GrowNewTaskUI").gameObject;

        m_strenthenUI = transform.Find("strenthen");
        m_strenthenShow = transform.Find("strenthenShow");
        // select node
        m_GMUI = transform.Find("sence_GM");
        m_mask = transform.Find("mask");
        m_sceneUI = transform.Find("sceneUI");
        m_scenes = m_sceneUI.Find("scenes");

        m_xuanwo1 = transform.Find("UI_xuanwo01");
        m_xuanwo2 = transform.Find("UI_xuanwo02");
        // The second swirl starts hidden; only ShowHeroStrenthen turns it on, and HideAllPanel and
        // ShowMainPanel turn it back off.
        m_xuanwo2.gameObject.SetActive(false);

        m_functionButton = transform.Find("function_button");

        // Every path below must exist under this object, otherwise the Find or GetComponent result
        // is null and a later use throws.
        Transform back = transform.Find("infomation/info_back");
        m_playerLv = back.Find("label_lv").GetComponent<UILabel>();
        m_playerExp = back.Find("label_exp").GetComponent<UILabel>();
        m_playerName = back.Find("label_name").GetComponent<UILabel>();
        m_playerExpFull = back.Find("exp/exp_full");
        m_playerExpNotFull = back.Find("exp/exp_notfull");

        m_playerpower = transform.Find("infomation/power_back/label").GetComponent<UILabel>();
        m_playerGold = transform.Find("infomation/gold_back/label").GetComponent<UILabel>();
        m_playerGem = transform.Find("infomation/gem_back/label").GetComponent<UILabel>();
        m_playerSunrex = transform.Find("infomation/sunrex_back/label").GetComponent<UILabel>();

        m_btnReturnMain = transform.Find("infomation/btn_returnMain");
        m_playerInfo = transform.Find("infomation/info_back");
    }

    void InitEventlistener()
    {
        m_btnStrenthen = transform.Find("function_button/button_strenthen");
        m_btnSetting = transform.Find("function_button/button_setting");
        m_btnTask = transform.Find("function_button/button_task");
        m_btnGrowTask = transform.Find("function_button/button_growtask");
        m_btnWorldRank = transform.Find("function_button/button_worldRank");
        m_btnEmail = transform.Find("function_button/button_email");
        m_btnUnend = transform.Find("button_unend");
        m_btnGuanqia = transform.Find("button_guanqia");
        //金币宝石购买按钮
        Transform btnBuyGem = transform.Find("infomation/gem_back/btn_add");
        Transform btnBuyPower = transform.Find("infomation/power_back/btn_add");
        Transform btnBuyGold = transform.Find("infomation/gold_back/btn_add");
        Transform btnBuySunrex = transform.Find("infomation/sunrex_back/btn_add");

        m_btnGM = transform.Find("function_button/button_GM");

        // Handlers are added with +=, so each runs once per click as long as this method runs only
        // once, as it does from Awake.
        UIEventListener.Get(m_btnStrenthen.gameObject).onClick += BtnStrenthen_OnClick;
        UIEventListener.Get(m_btnSetting.gameObject).onClick += BtnSetting_OnClick;
        UIEventListener.Get(m_btnTask.gameObject).onClick += BtnTask_OnClick;
        UIEventListener.Get(m_btnGrowTask.gameObject).onClick += BtnGrowTask_OnClick;
        UIEventListener.Get(m_btnWorldRank.gameObject).onClick += BtnWorldRank_OnClick;
        UIEventListener.Get(m_btnEmail.gameObject).onClick += BtnEmail_OnClick;
        UIEventListener.Get(m_btnUnend.gameObject).onClick += BtnUnend_OnClick;
        UIEventListener.Get(m_btnGuanqia.gameObject).onClick += BtnGuanqia_OnClick;
        UIEventListener.Get(m_btnGM.gameObject).onClick += BtnGM_OnClick;

        UIEventListener.Get(btnBuyPower.gameObject).onClick += BtnBuyPower_OnClick;
        UIEventListener.Get(btnBuyGold.gameObject).onClick += BtnBuyGold_OnClick;
        UIEventListener.Get(btnBuyGem.gameObject).onClick += BtnBuyGem_OnClick;
        UIEventListener.Get(btnBuySunrex.gameObject).onClick += BtnBuySunrex_OnClick;
        UIEventListener.Get(m_btnReturnMain.gameObject).onClick += BtnReturnMain_OnClick;
        
        // The gem purchase button is drawn grayed out; its click handler is still attached above.
        XUtil.SetUIButtonGray(btnBuyGem, true);
        
    }

    /// <summary>
    /// Both lists must be built after InitParameters, since they store the transforms it found;
    /// Update reads them every frame.
    /// </summary>
    void InitPanelList()
    {
        m_panelList = new List<Transform>();
        m_maskPanelList = new List<Transform>();

        m_panelList.Add(m_settingUI);
        m_panelList.Add(m_taskUI);
        m_panelList.Add(m_emailUI);
        m_panelList.Add(m_taskgrowupUI);
        m_panelList.Add(m_mapinfoUI);
        m_panelList.Add(m_strenthenUI);
        m_panelList.Add(m_GMUI);
        m_panelList.Add(m_sceneUI);
        m_panelList.Add(m_shop.transform);

        m_maskPanelList.Add(m_settingUI);
        m_maskPanelList.Add(m_taskUI);
        m_maskPanelList.Add(m_taskgrowupUI);
        m_maskPanelList.Add(m_emailUI);
        m_maskPanelList.Add(m_mapinfoUI);
        m_maskPanelList.Add(m_strenthenUI);
        m_maskPanelList.Add(m_GMUI);
        m_maskPanelList.Add(m_shop.transform);
    }
    void BtnGM_OnClick(GameObject obj)
    {
        m_GMUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only acts when the ranking panel is closed: other panels are closed, page 0 is requested
    /// from the server and the panel is shown. ShowMainPanel calls this each time it runs, and the
    /// activeSelf check keeps the repeat calls from sending more requests.
    /// </summary>
    void BtnWorldRank_OnClick(GameObject obj)
    {
        if (!m_worldRankUI.gameObject.activeSelf)
        {
            HideAllPanel();
            NetWorldRank.WorldRank(0);

            m_worldRankUI.gameObject.SetActive(true);
        }
    }

    void BtnMail_OnClick(GameObject obj)
    {

    }

    /// <summary>
    /// Also called with a null object from ShowHeroStrenthen and ShowBallistaStrenthen; the
    /// argument is not used.
    /// </summary>
    public void BtnStrenthen_OnClick(GameObject obj)
    {
        m_strenthenUI.gameObject.SetActive(true);
        StrenthenUI strenth = m_strenthenUI.GetComponent<StrenthenUI>();
        if (strenth != null)
        {
            strenth.OpenStrengthenUI();
        }
    }

    void BtnSetting_OnClick(GameObject obj)
    {
        m_settingUI.gameObject.SetActive(!m_settingUI.gameObject.activeSelf);
    }

    /// <summary>
    /// When this click closes the panel, ShowTaskInfo finds it inactive and does nothing, so the
    /// list is refreshed only on opening.
    /// </summary>
    void BtnTask_OnClick(GameObject obj)
    {
        m_taskUI.gameObject.SetActive(!m_taskUI.gameObject.activeSelf);
        ShowTaskInfo(TaskType.TaskEveryDay);
    }

    /// <summary>
    /// 显示任务信息（日常/成就）
    /// </summary>
    /// <param name="type">日常任务表id，成就任务表id </param>
    public void ShowTaskInfo(TaskType type)
    {
        // Does nothing while the task panel is closed, and any type other than daily or
        // achievement is ignored.
        if (m_taskUI.gameObject.activeSelf)
        {
            TaskingList tastingList = m_taskUI.GetComponent<TaskingList>();
            if (type == TaskType.TaskEveryDay)
            {
                tastingList.ShowEveryDayTask();
            }
            else if (type == TaskType.TaskAchieve)
            {
                tastingList.ShowAchieveTask();
            }
        }
    }

    void BtnGrowTask_OnClick(GameObject obj)
    {
        // A null current growth task means none are left, so a tip is shown and the panel stays
        // closed.
        if (Task.CurGrowTask == null)
        {
            XUtil.ShowErrorTip("成长任务已经全部完成啦！");
            return;
        }
        m_taskgrowupUI.gameObject.SetActive(true);
        TaskGrowupUI master = m_taskgrowupUI.GetComponent<TaskGrowupUI>();
        master.Init(Task.CurGrowTask);
    }

    void BtnEmail_OnClick(GameObject obj)
    {
        m_emailUI.gameObject.SetActive(!m_emailUI.gameObject.activeSelf);
    }

    void BtnUnend_OnClick(GameObject obj)
    {
        EnterZenMap();
    }

    public void EnterZenMap()
    {
        // A random Zen map is picked; if it has no config, nothing is sent and the button is left
        // as it was.
        int mapid = MapCfg.GetRandZenMap();
        MapCfgProp prop = DataMgr.MapCfgs.GetCfg(mapid);
        if (prop == null)
        {
            return;
        }
        // The button state is set to false while the enter request is pending; OnEnterZen sets it
        // back to true only when the server reports failure.
        ButtonState.SetButtonState(m_btnUnend, false, true);

        // The map's enter count from its config is passed to the request as its max level
        // argument.
        int maxLv = prop.Get<int>(MapCfgPropType.iEnterCount);
        NetEnterZen.EnterZen(mapid, maxLv);
    }

    public void OnEnterZen(bool ok)
    {
        if (!ok)
        {
            ButtonState.SetButtonState(m_btnUnend, true, true);
        }
    }

    public void SceneMoveBack(Vector3 pos, bool now = false)
    {
        // Springs the scene list toward pos with a strength of 10; the now parameter is not used.
        SpringPanel.Begin(m_scenes.gameObject, pos, 10);
    }


    void BtnGuanqia_OnClick(GameObject obj)
    {
        ShowLevels();
    }
    public void ShowLevels()
    {
        // Other panels are closed before the level map is shown and all chapters are collapsed.
        HideAllPanel();
        m_sceneUI.gameObject.SetActive(true);
        ChapterPicUI.CollapseAll(true);
    }
    void BtnReturnMain_OnClick(GameObject obj)
    {
        // With a map's detail view open, Return goes back one step to the chapter list, undoing
        // ShowMapInfoUI; otherwise it restores the main layout.
        if (m_mapinfoUI.gameObject.activeSelf)
        {
            m_mapinfoUI.gameObject.SetActive(false);
            m_scenes.gameObject.SetActive(true);
        }
        else
        {
            ShowMainPanel();
        }
    }

    /// <summary>
    /// Runs each frame: player stats first, then the mask and the main layout derived from which
    /// panels are open, then the growth-task award check.
    /// </summary>
    void Update()
    {
        UpdatePlayerInfo();
        UpdateMaskState();
        UpdateMainPanelState();
        UpdateTaskAwardInfo();
    }

    void UpdateTaskAwardInfo()
    {
        //区分场景，检测场景当前状态
        //暂时用加载完成状态代替
        if (!SceneMgr.IsLoadingDone)
        {
            return;
        }

        //正在引导过程中
        if (null != PrimaryGuideUI.Instance && PrimaryGuideUI.Instance.IsInGuiding)
        {
            return;
        }

        // The award is offered only while neither the award window nor the new-task window is up,
        // so it does not open over itself.
        if (!m_awardObj.activeSelf && !m_growNewTask.activeSelf)
        {
            //如果正在进行一个成长任务，且该任务已经完成还没有领取，那么弹出领取界面
            if (null != Task.CurGrowTask)
            {
                int id = Task.CurGrowTask.Prop.Get<int>(TaskPropType.id);
                // Example: a growth task that is finished but not yet claimed opens the award
                // window once that window's component is enabled; after claiming,
                // IsThisTaskObtained stops it from opening again.
                if (Task.IsThisTaskFinished(id) && !Task.IsThisTaskObtained(id) && AwardObtainUI.Instance.enabled)
                {
                    AwardObtainUI.Instance.GetAward(Task.CurGrowTask);
                }
            }
        }
    }

    /// <summary>
    /// Reads the player's properties every frame, so the labels follow changes without an explicit
    /// refresh call.
    /// </summary>
    void UpdatePlayerInfo()
    {
        string name = DataMgr.PlayerSelf.Prop.Get<string>(PlayerPropType.nickName);
        int power = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.strength);
        int gold = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money);
        int gem = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.gem);
        int sunrex = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.sunrex);

        m_playerName.text = name;

        m_playerpower.text = power.ToString();
        m_playerGold.text = gold.ToString();
        m_playerGem.text = gem.ToString();
        m_playerSunrex.text = sunrex.ToString();

        EquipedUnit hero = DataMgr.PlayerSelf.MyHero;
        int lv = hero.level;
        int lvMax = StrenthenCfg.GetItemMaxLv(hero.itemTypeId);
        m_playerLv.text = lv.ToString();
        // Integer percentage of the hero's level against its max level: level 7 of 30 gives 700 /
        // 30 = 23, shown as "23%". The max level is expected to be positive.
        m_playerExp.text = (lv * 100 / lvMax).ToString() + "%";
        // Exactly one of the two exp bar objects is shown: the full one only when the level equals
        // the max.
        m_playerExpFull.gameObject.SetActive(lv == lvMax);
        m_playerExpNotFull.gameObject.SetActive(lv != lvMax);
    }

    public void ShowMapInfoUI(int mapID)
    {
        // The chapter list is hidden while one map's details are shown; BtnReturnMain_OnClick
        // reverses this.
        m_scenes.gameObject.SetActive(false);
        m_mapinfoUI.gameObject.SetActive(true);
        MapInfoUI mapInfoUI = m_mapinfoUI.GetComponent<MapInfoUI>();
        if (mapInfoUI != null)
        {
            mapInfoUI.InitMapUIInfo(mapID);
        }
    }

    public void OnEnterLevelFail()
    {
        var mapInfoUI = m_mapinfoUI.GetComponent<MapInfoUI>();
        if (mapInfoUI != null)
        {
            mapInfoUI.OnEnterLevelFail();
        }
    }
    /// <summary>
    /// 加载界面如果要加载资源，在这里加载资源进度，AsyncOperationEx不能通过progress
    /// 返回-1来标识该对象出错了，且方法内要更新isDone属性
    /// </summary>
    /// <param name="asyn">asyn.progress范围0-1，asyn.isDone为true表示执行完成,注意初始化的时候</param>
    /// <returns></returns>
    /// 
    public static IEnumerator LoadResourceAsync(AsyncOperationEx asyn)
    {
        // The caller polls progress and isDone, so both are reset before any work starts.
        asyn.progress = 0;
        asyn.isDone = false;

        //cache all the android needed
        foreach (var kv in DataMgr.UnlockCfgs.CfgProps)
        {
            int itemid = kv.Key;
            var itemprop = DataMgr.ItemCfgs.GetCfg(itemid);
            if (itemprop != null)
            {
                int unitTypeId = itemprop.Get<int>(ItemCfgPropType.iUnitId);
                if (unitTypeId > 0)
                {
                    // Each unlocked item with a unit id gets five model loads, with the second
                    // argument set to 0, 10, 20, 30 and 40.
                    for (int i = 0; i <= 4; ++i)
                    {
                        ResourceCache.LoadModel(unitTypeId, 10 * i);
                    }
                }
            }
        }
        // The pending count is read once after all loads are queued. Example: with 20 queued and 5
        // still waiting, progress is (20 - 5) / 20 = 0.75. With nothing queued, progress jumps
        // straight to 1.
        int all = ResourceCache.Instance.LoadWaitCount;
        if (all > 0)
        {
            while (ResourceCache.Instance.LoadWaitCount > 0)
            {
                asyn.progress = (float)(all - ResourceCache.Instance.LoadWaitCount) / all;
                // Yields once per frame until the cache reports no pending loads.
                yield return null;
            }
        }
        asyn.progress = 1;
        asyn.isDone = true;
    }

    void UpdateMaskState()
    {
        for (int i = 0; i < m_maskPanelList.Count; ++i)
        {
            // The mask is shown as soon as any masked panel is open; with none open it is hidden.
            if (m_maskPanelList[i].gameObject.activeSelf)
            {
                m_mask.gameObject.SetActive(true);
                return;
            }
        }
        m_mask.gameObject.SetActive(false);
    }

    void UpdateMainPanelState()
    {
        for (int i = 0; i < m_panelList.Count; ++i)
        {
            // Any open listed panel hides the main layout; with none open, ShowMainPanel runs on
            // every frame, and its world rank call acts only while that panel is closed.
            if (m_panelList[i].gameObject.activeSelf)
            {
                HideMainPanel();
                return;
            }
        }
        ShowMainPanel();
    }

    public void ShowMainPanel()
    {
        m_playerInfo.gameObject.SetActive(true);
        m_btnReturnMain.gameObject.SetActive(false);

        // Reopens the world ranking, closing the other panels and requesting page 0, but only if
        // the ranking is not already showing.
        BtnWorldRank_OnClick(null);
        m_strenthenShow.gameObject.SetActive(true);
        m_btnSetting.gameObject.SetActive(true);
        m_btnTask.gameObject.SetActive(true);
        m_btnGrowTask.gameObject.SetActive(true);
        m_btnUnend.gameObject.SetActive(true);
        m_btnGuanqia.gameObject.SetActive(true);

        m_xuanwo1.gameObject.SetActive(true);
        m_xuanwo2.gameObject.SetActive(false);
    }

    public void HideMainPanel()
    {
        m_playerInfo.gameObject.SetActive(false);
        m_btnReturnMain.gameObject.SetActive(true);

        // The world rank panel is closed here, so the next ShowMainPanel reopens it and requests
        // the ranking again.
        m_worldRankUI.gameObject.SetActive(false);
        m_strenthenShow.gameObject.SetActive(false);
        m_btnSetting.gameObject.SetActive(false);
        m_btnTask.gameObject.SetActive(false);
        m_btnGrowTask.gameObject.SetActive(false);
        m_btnUnend.gameObject.SetActive(false);
        m_btnGuanqia.gameObject.SetActive(false);
    }

    public void HideAllPanel()
    {
        // Only panels in m_panelList are closed; the world rank panel is left as it is.
        for (int i = 0; i < m_panelList.Count; ++i)
        {
            if (m_panelList[i].gameObject.activeSelf)
            {
                m_panelList[i].gameObject.SetActive(false);
            }
        }

        m_xuanwo1.gameObject.SetActive(true);
        m_xuanwo2.gameObject.SetActive(false);
    }
    public void SaveWorldRankInfo(List<RankingInfo> rankList, int page, int roleRank)
    {
        // The ranking is stored on the player data rather than shown here; ShowRankingInfo later
        // reads it back together with the page.
        DataMgr.PlayerSelf.WorldRankInfo = rankList;
        DataMgr.PlayerSelf.RoleRank = roleRank;
        m_rankPage = page;
    }
    public void ShowRankingInfo(RankingType rankingType)
    {
        switch (rankingType)
        {
            case RankingType.World:
                List<RankingInfo> infoList = DataMgr.PlayerSelf.WorldRankInfo;
                int myRank = DataMgr.PlayerSelf.RoleRank;
                RankingList rankList = m_worldRankUI.GetComponent<RankingList>();
                for (int i = 0, max = infoList.Count; i < max; ++i)
                {
                    RankingInfo info = infoList[i];
                    // Server ranks are relative to the page, 20 per page: rank 3 on page 2
                    // displays as 43. The row is marked as the player's own when that number
                    // equals the stored role rank.
                    int displayRank = info.rank + m_rankPage * 20;
                    rankList.AddGridChild(displayRank, info.typeid, info.heroExp, info.name, info.score, myRank == displayRank);
                }
                break;
            // Friend rankings have no handling and add no rows.
            case RankingType.Friend:
                break;
        }
    }

    void BtnBuyPower_OnClick(GameObject obj)
    {
        // The shop opens over closed panels the first time; when it is already open, only the tab
        // changes.
        if (!m_shop.gameObject.activeSelf)
        {
            HideAllPanel();
            m_shop.gameObject.SetActive(true);
        }
        m_shop.ShowShopByType(ShopShowType.Power);
    }
    void BtnBuyGold_OnClick(GameObject obj)
    {
        if (!m_shop.gameObject.activeSelf)
        {
            HideAllPanel();
            m_shop.gameObject.SetActive(true);
        }
        m_shop.ShowShopByType(ShopShowType.Gold);

    }

    void BtnBuyGem_OnClick(GameObject obj)
    {
        if (!m_shop.gameObject.activeSelf)
        {
            HideAllPanel();
            m_shop.gameObject.SetActive(true);
        }
        m_shop.ShowShopByType(ShopShowType.Gem);
    }

    void BtnBuySunrex_OnClick(GameObject obj)
    {
        if (!m_shop.gameObject.activeSelf)
        {
            HideAllPanel();
            m_shop.gameObject.SetActive(true);
        }
        m_shop.ShowShopByType(ShopShowType.Sunrex);
    }


    public void ShowShopByType(ShopShowType type)
    {
        // Gem and power requests are dropped here and leave the shop unchanged, unlike the buy
        // buttons above, which open those tabs directly.
        if (type == ShopShowType.Gem || type == ShopShowType.Power)
        {
            return;
        }
        if (!m_shop.gameObject.activeSelf)
        {
            HideAllPanel();
            m_shop.gameObject.SetActive(true);
        }
        m_shop.ShowShopByType(type);
    }

    void InitScene()
    {
        GameObject levelIconPrefab = ResourceCache.LoadGUIPrefab("Level", CacheType.Generic);
        // Without the level icon prefab, no chapters are built and m_chapters stays null.
        if (!levelIconPrefab)
        {
            return;
        }

        m_chapters = new Dictionary<int, ChapterItem>();

        // This child is used as a template: a copy is added under every chapter and every level
        // icon.
        GameObject renwenbuguanPrefab = m_sceneUI.Find("chapter_back").gameObject;

        for (int i = 0; i < m_scenes.childCount; i++)
        {
            // Chapters are found by name "chapter0", "chapter1" and so on up to the child count,
            // and stored as 1-based numbers, so "chapter0" becomes chapter 1. A missing name is
            // skipped.
            Transform chapter = m_scenes.Find("chapter" + i);
            if (chapter)
            {
                int nChapterIdx = i + 1;
                chapter.GetComponent<ChapterPicUI>().ChapterIdx = nChapterIdx;
                m_chapters.Add(nChapterIdx, new ChapterItem(nChapterIdx, chapter));

                GameObject tail = NGUITools.AddChild(chapter.gameObject, renwenbuguanPrefab);
                tail.SetActive(true);
            }
        }

        foreach (var kv in DataMgr.MapCfgs.CfgProps)
        {
            int mapId = kv.Key;
            MapCfgProp prop = kv.Value;
            // Zen maps are entered through the Unend button, not the chapter map, so they get no
            // level icon.
            if (prop.Get<MapType>(MapCfgPropType.iStyle) == MapType.Zen) continue;
            int chapterIdx = prop.Get<int>(MapCfgPropType.iChapter);
            string name = prop.Get<string>(MapCfgPropType.sName);

            // Every non-Zen map's chapter number must have a matching chapter object; the
            // dictionary indexer throws for a number that was never added.
            ChapterItem chapter = m_chapters[chapterIdx];
            if (chapter.chapter)
            {
                // The count before this level is added fixes its slot; the nth level of a chapter
                // gets slot n - 1.
                int nLevelNum = chapter.levels.Count;
                string strkey = XUtil.IDIntToStr(mapId);
                //一级副本关卡icon
                GameObject level = NGUITools.AddChild(chapter.chapter.gameObject, levelIconPrefab);
                level.GetComponent<UISprite>().spriteName = "guanka_xiao_" + chapterIdx;
                level.name = strkey;

                level.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                level.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                level.transform.localScale = UnityEngine.Vector3.one;

                var tw = level.AddComponent<TweenPosition>();
                if (tw)
                {
                    tw.enabled = false;
                    tw.from = new Vector3(0, 0, 0);
                    // The tween moves the icon out to its slot: with LevelOffset L, slot 0 ends at
                    // 86 + L / 2 and slot 2 at 86 + 2.5L. It starts disabled, so the icon stays at
                    // the origin until the tween is played.
                    tw.to = new Vector3(86 + ChapterItemUI.LevelOffset / 2f + ChapterItemUI.LevelOffset * (nLevelNum + 0), 0, 0);
                    tw.style = UITweener.Style.Once;
                    tw.duration = 0.3f;
                }

                LevelItemUI levelItemUI = level.transform.GetComponent<LevelItemUI>();

                if (levelItemUI)
                {
                    levelItemUI.LevelID = mapId;
                }
                // Level icons start hidden; the null-checked LevelItemUI is still added, so the
                // list keeps one entry per icon.
                level.SetActive(false);
                chapter.levels.Add(levelItemUI);

                Transform levelNameTrans = level.transform.Find("label_name");
                if (levelNameTrans)
                {
                    UILabel levelNameText = levelNameTrans.GetComponent<UILabel>();
                    if (levelNameText)
                    {
                        // The name is padded to at least six characters before XUtil.StrToNewLine
                        // formats it.
                        levelNameText.text = XUtil.StrToNewLine(name.PadRight(6, ' '));
                    }
                }

                GameObject tail = NGUITools.AddChild(level, renwenbuguanPrefab);
                tail.SetActive(true);
            }

            //更新任务点动态素材的结束位置
            foreach (var kvSother in m_chapters)
            {
                kvSother.Value.UpdateTailTwPos();
            }

            ChapterPicUI.LinkChapters();
        }
    }

    public void ChapterExpend(int curLevelid = 0)
    {
        // Stays 0 when the map-choose path finds no config for the current map, and that 0 is then
        // passed to ExpandChapter.
        int nChapterIdx = 0;
        if (SceneMgr.LoadingSceneState == SceneState.MapChoose)
        {
            m_sceneUI.gameObject.SetActive(true);
            SceneMgr.LoadingSceneState = SceneState.None;
            // On return from a level, the argument is replaced by the map last played.
            curLevelid = DataMgr.CurMapID;

            MapCfgProp prop = DataMgr.MapCfgs.GetCfg(curLevelid);
            if (prop != null)
            {
                nChapterIdx = prop.Get<int>(MapCfgPropType.iChapter);
                //闯关自动选择上次对战的关卡
                ChapterItem chapter = m_chapters[nChapterIdx];

                // The level of the last played map is marked as chosen, so the list shows it
                // selected.
                foreach (var lv in chapter.levels)
                {
                    if (lv.LevelID == curLevelid)
                    {
                        lv.SetChooseState(true);
                    }
                }
            }

            ChapterPicUI.ExpandChapter(nChapterIdx, curLevelid);
        }
        else
        {
            // The level map is shown before the config check, so an unknown id still leaves the
            // map open, just without a chapter expanded.
            m_sceneUI.gameObject.SetActive(true);
            MapCfgProp prop = DataMgr.MapCfgs.GetCfg(curLevelid);
            if (prop == null)
            {
                return;
            }
            nChapterIdx = prop.Get<int>(MapCfgPropType.iChapter);
            
            ChapterPicUI.ExpandChapter(nChapterIdx, curLevelid);
        }
    }
}

/// <summary>
/// Holds one chapter's transform, its level icons in the order they were added, and a tail object
/// whose tween target follows the last level's slot.
/// </summary>
public class ChapterItem
{
    public bool islocked = false;
    public int chapterIdx;
    public Transform chapter;
    public Transform tail;
    public List<LevelItemUI> levels;
    /// <summary>
    /// A chapter counts as closed when it is locked or has no level icons yet.
    /// </summary>
    public bool IsClosed { get { return islocked || levels.Count == 0; } }

    public ChapterItem(int chapterIdx, Transform chapter)
    {
        this.chapterIdx = chapterIdx;
        this.chapter = chapter;
        levels = new List<LevelItemUI>();

        // At construction the list is empty, so nCount is -1 and the tail's target starts at 86 +
        // L / 2 - L = 86 - L / 2, one slot before the first level.
        int nCount = levels.Count - 1;
        // The tail is a new empty child of the chapter, reset to local origin, no rotation and
        // unit scale, so its tween offsets are measured in the chapter's own space.
        GameObject tail = NGUITools.AddChild(chapter.gameObject);
        tail.name = "tail_" + chapterIdx;

        tail.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
        tail.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        tail.transform.localScale = UnityEngine.Vector3.one;

        var tw = tail.AddComponent<TweenPosition>();
        if (tw)
        {
            tw.enabled = false;
            tw.from = new Vector3(0, 0, 0);
            tw.to = new Vector3(86 + ChapterItemUI.LevelOffset / 2f + ChapterItemUI.LevelOffset * nCount, 0, 0);
            tw.style = UITweener.Style.Once;
            tw.duration = 0.3f;
        }
        tail.SetActive(true);
        this.tail = tail.transform;
    }

    /// <summary>
    /// With n levels, nCount is n - 1, which is the last level's slot, so the tail ends where the
    /// last icon ends: for 3 levels, 86 + 2.5L. Call it again after adding levels, since the target
    /// is not updated otherwise.
    /// </summary>
    public void UpdateTailTwPos()
    {
        int nCount = levels.Count - 1;
        var tw = tail.GetComponent<TweenPosition>();
        if (tw)
        {
            tw.to = new Vector3(86 + ChapterItemUI.LevelOffset / 2f + ChapterItemUI.LevelOffset * nCount, 0, 0);
        }
    }
}
