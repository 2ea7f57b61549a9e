/*
 * Runs the in-battle HUD on NGUI. Awake looks up child widgets and hooks their click handlers,
 * then Update polls the Battle and EnemySpawner singletons each frame to refresh gold, HP, score,
 * combo count, the timeline slider and the three-star task panel. When the battle ends with a Win
 * or Lose result, UpdateScroeUI calls ShowWinOrLostbutton once. That call pauses the game,
 * computes rewards, fills the score panel and sends settlement and task triggers. The results sit
 * in shared fields (m_score, m_gold, m_sunrex, m_starValue, m_isFinished), so OnCalcScore must run
 * before the panel is shown or the upload is sent. Gameplay code calls the public Show and Add
 * methods to spawn short-lived effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleUI : Singleton<BattleUI>
{
    public delegate void GuideFuncDelegate();
    bool m_retryLevel = false;
    /// <summary>
    /// Latch for the end-of-battle flow. Start clears it, and ShowWinOrLostbutton returns early
    /// while it is set, so rewards are calculated and uploaded at most once per scene load.
    /// </summary>
    bool m_gameOver = false;
    /// <summary>
    /// Outcome passed into ShowWinOrLostbutton. OnCalcScore uses it to choose the win or lose
    /// reward path, and the score panel and music show it.
    /// </summary>
    bool m_winOrLose = false;
    Transform m_scorePanel = null;
    Transform m_soliderPos = null;
    /// <summary>
    /// Pixel width of the timeline background sprite. Init reads it once, and InitBossPos uses it
    /// to place boss icons along the bar.
    /// </summary>
    float m_soliderBackWidth = 0.0f;
    /// <summary>
    /// Timeline length in seconds: the spawn config length plus a 5 s intro. It stays 0 when the
    /// battle config is empty.
    /// </summary>
    float m_battleMaxTime = 0.0f;
    [HideInInspector]
    public Transform m_resurrection = null;
    UIButton m_specialSkillButton = null;
    GameObject m_buttonWinOrLost = null;
    Transform m_heroLifeBar = null;
    UILabel m_pointNumLabel = null;
    UILabel m_labelGetGold = null;
    UISlider m_hpBar = null;
    Transform m_setting;
    Transform m_stopPanel;
    Transform m_multHit;
    Transform m_bloodFrame;
    Transform m_FruitCutFrame;
    /// <summary>
    /// True until the begin-war intro has played. OnBeginWar clears it, so the intro and the guide
    /// callback fire once.
    /// </summary>
    bool m_beginWar;

    Transform m_StarDesObj = null;
    Transform m_StarPicObj = null;

    /// <summary>
    /// One-shot callback. OnShowGuide runs it 2 s after the begin-war intro and then clears it.
    /// </summary>
    public GuideFuncDelegate m_guideFunc = null;

    /// <summary>
    /// ID text read by the GM create-effect button and parsed with XUtil.IDStrToInt.
    /// </summary>
    public string _effectText;
    public bool RetryLevel
    {
        get { return m_retryLevel; }
        set { m_retryLevel = value; }
    }
    int m_gold;
    public int Gold
    {
        get { return m_gold; }
        set { m_gold = value; }
    }
    int m_sunrex;
    public int Sunrex
    {
        get { return m_sunrex; }
        set { m_sunrex = value; }
    }
    /// <summary>
    /// Set to 1 by OnCalcScore on a win and 0 otherwise. OnUploadScore then ORs in the saved finish
    /// flag for the map.
    /// </summary>
    int m_isFinished;
    public int IsFinished
    {
        get { return m_isFinished; }
        set { m_isFinished = value; }
    }
    int m_score;
    public int Score
    {
        get { return m_score; }
        set { m_score = value; }
    }

    /// <summary>
    /// Star mask built by GetBattleTaskNum. Each of the indices 0 to 2 is tested with
    /// XUtil.HasStar.
    /// </summary>
    int m_starValue;
    public int StarValue
    {
        get { return m_starValue; }
        set { m_starValue = value; }
    }
    /// <summary>
    /// Without a DataMgr instance no config can be read, so the Start scene is loaded and all setup
    /// is skipped. The instance is registered before Init. Init must run before InitBossPos, which
    /// reads m_soliderPos and m_soliderBackWidth.
    /// </summary>
    void Awake()
    {
        if (Singleton<DataMgr>.Instance == null)
        {
            Application.LoadLevel("Start");
            return;
        }
        Singleton<BattleUI>.ms_instance = this;
        this.Init();
        this.InitTestBtn();
        this.InitBossPos();
    }

    /// <summary>
    /// Listeners are attached to all five GM buttons in every mode, and outside GM mode the buttons
    /// are only hidden. Each path must exist under this transform, or the .gameObject access on a
    /// null Find result throws.
    /// </summary>
    void InitTestBtn()
    {
        Transform btnStopSoldier = transform.Find("test/stopSoldier");
        Transform btnCreateEffect = transform.Find("test/createEffect");
        Transform btnSelfNoDamage = transform.Find("test/selfNoDamage");
        Transform btnGMSpeed = transform.Find("test/GMSpeed");
        Transform btnGMPassLevel = transform.Find("test/PassLevel");

        UIEventListener.Get(btnStopSoldier.gameObject).onClick += BtnStopSoldier_OnClick;
        UIEventListener.Get(btnCreateEffect.gameObject).onClick += BtnCreateEffect_OnClick;
        UIEventListener.Get(btnSelfNoDamage.gameObject).onClick += BtnSelfNoDamage_OnClick;
        UIEventListener.Get(btnGMSpeed.gameObject).onClick += BtnGMSpeed_OnClick;
        UIEventListener.Get(btnGMPassLevel.gameObject).onClick += btnPassLevel_OnClick;

        if (!DataMgr.Prop.Get<bool>(DataMgrPropType.GMMode))
        {
            btnStopSoldier.gameObject.SetActive(false);
            btnCreateEffect.gameObject.SetActive(false);
            btnSelfNoDamage.gameObject.SetActive(false);
            btnGMSpeed.gameObject.SetActive(false);
            btnGMPassLevel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Caches child widgets by path and hooks their clicks. A missing path makes the following
    /// GetComponent or gameObject access throw. Both task-panel views start hidden, which is how
    /// UpdateMapTask recognises its first eligible frame.
    /// </summary>
    void Init()
    {
        m_retryLevel = false;
        m_winOrLose = false;
        m_beginWar = true;
        m_scorePanel = transform.Find("scorePanel");
        m_resurrection = transform.Find("resurrection");
        m_specialSkillButton = transform.Find("specialSkill_btn").GetComponent<UIButton>();
        m_buttonWinOrLost = transform.Find("WinOrLose_button").gameObject;
        m_heroLifeBar = transform.Find("life_bar");
        m_pointNumLabel = transform.Find("labelBg_point/Label_pointNum").GetComponent<UILabel>();
        m_labelGetGold = transform.Find("labelBg_gold/Label_gold").GetComponent<UILabel>();
        m_hpBar = transform.Find("life_bar/lifeBk").GetComponent<UISlider>();
        m_stopPanel = transform.Find("stopPanel");
        m_multHit = transform.Find("multHit");
        m_bloodFrame = transform.Find("BloodFrame");
        m_FruitCutFrame = transform.Find("FruitCutFrame");
        m_soliderPos = transform.Find("soliderPos/soliderPosBack");
        m_setting = transform.Find("Btn_setting");
        m_StarDesObj = transform.Find("LevelTask/LevelTaskStarDes");
        m_StarPicObj = transform.Find("LevelTask/LevelTaskStar");
        UIEventListener.Get(m_StarDesObj.gameObject).onClick += BtnLevelTaskDes_OnClick;
        UIEventListener.Get(m_StarPicObj.gameObject).onClick += BtnLevelTaskPic_OnClick;
        m_StarPicObj.gameObject.SetActive(false);
        m_StarDesObj.gameObject.SetActive(false);

        Transform btnReturnGame = transform.Find("stopPanel/bk/btn_return");
        Transform btnReturnMain = transform.Find("stopPanel/bk/btn_yes");
        UIEventListener.Get(m_specialSkillButton.gameObject).onClick += SpecialSkillButton_OnClick;
        UIEventListener.Get(m_buttonWinOrLost).onClick += WinOrLostButton_OnClick;
        UIEventListener.Get(m_setting.gameObject).onClick += Setting_OnClick;
        UIEventListener.Get(btnReturnGame.gameObject).onClick += BtnReturnGame_OnClick;
        UIEventListener.Get(btnReturnMain.gameObject).onClick += BtnReturnMain_OnClick;
        // Read once here, so a later change to the sprite's width does not move boss icons that
        // are already placed.
        m_soliderBackWidth = m_soliderPos.GetComponent<UISprite>().width;
        m_buttonWinOrLost.SetActive(false);
        SetSkillIcon();

        { //普通关鼓励UI
            if (DataMgr.CurMapType == MapType.Level)
            {
                Transform encourageUI = transform.Find("labelBg_point");
                encourageUI.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Follows equip slot 1 to its item, the item's config, that config's unit and the unit's two
    /// skill configs. It returns quietly at the first lookup that misses.
    /// </summary>
    void SetSkillIcon()
    {
        int id = DataMgr.PlayerSelf.Equips[1];
        Item item = null;
        DataMgr.PlayerSelf.ItemList.TryGetValue(id, out item);
        if (item == null)
        {
            return;
        }
        int itemNum = item.Prop.Get<int>(ItemPropType.typeid);
        ItemCfgProp itemCfgProp = null;
        DataMgr.ItemCfgs.CfgProps.TryGetValue(itemNum, out itemCfgProp);
        if (itemCfgProp == null)
        {
            return;
        }
        int unitID = itemCfgProp.Get<int>(ItemCfgPropType.iUnitId);
        UnitCfgProp unitProp = null;
        DataMgr.UnitCfgs.CfgProps.TryGetValue(unitID, out unitProp);
        if (unitProp == null)
        {
            return;
        }
        int skillID1 = unitProp.Get<int>(UnitCfgPropType.iSkill1);
        int skillID2 = unitProp.Get<int>(UnitCfgPropType.iSkill2);

        SkillCfgProp skill = null;
        DataMgr.SkillCfgs.CfgProps.TryGetValue(skillID2, out skill);
        if (skill != null)
        {
            string skillIcon = skill.Get<string>(SkillCfgPropType.sIcon);
        }
        skill = null;
        DataMgr.SkillCfgs.CfgProps.TryGetValue(skillID1, out skill);
        if (skill != null)
        {
            string skillIcon = skill.Get<string>(SkillCfgPropType.sIcon);
        }
    }
    /// <summary>
    /// Clears the end latch before the first Update runs.
    /// </summary>
    void Start()
    {
        m_gameOver = false;
    }

    /// <summary>
    /// Nothing updates while the battle is in Init (its scene still loading, no hero yet), so the
    /// intro, timeline and task panel start only once the battle leaves that state.
    /// </summary>
    void Update()
    {
        if (Singleton<Battle>.Instance == null)
        {
            return;
        }
        if (Singleton<Battle>.Instance.m_gameState == Battle.GameState.Init)
        {
            return;
        }
        ShowGetGold();
        UpdateUIData();
        UpdateTimePos();
        // Called every frame, but acts only on the first frame where AriseEnemyTime drops below 1.
        OnBeginWar();

        // Runs after the data updates above, so a battle that has just reached End skips the task
        // panel in the same frame.
        UpdateMapTask();
    }

    /// <summary>
    /// Only a Level map with exactly three tasks gets the panel. Labels and stars are matched to
    /// tasks by their position in MapTaskList's enumeration: task i drives labels[i] and the star
    /// child named "star" + i + i, so i = 1 gives "star11". The star view lights a star when
    /// GetCurLevelTaskRe is 1, and the text view colours and updates the label.
    /// </summary>
    private void UpdateMapTask()
    {
        if (Singleton<Battle>.Instance == null || Singleton<EnemySpawner>.Instance == null)
        {
            return;
        }
        if (Singleton<Battle>.Instance.m_gameState == Battle.GameState.End)
        {
            return;
        }
        if ((Task.MapTaskList.Count == 3) && (DataMgr.CurMapType == MapType.Level))
        {
            int curIndex = 0;
            // Inactive children are included so labels can be written while the text view is
            // hidden. At least three labels must exist, because indices 0 to 2 are read.
            UILabel[] labels = m_StarDesObj.GetComponentsInChildren<UILabel>(true);
            // Both views are hidden only on the first eligible frame after Init. That frame opens
            // the star view with all three stars off.
            if (!m_StarDesObj.gameObject.activeSelf && !m_StarPicObj.gameObject.activeSelf)
            {
                m_StarPicObj.gameObject.SetActive(true);
                for (int i = 0; i < 3; i++)
                {
                    m_StarPicObj.Find("star" + i + i).gameObject.SetActive(false);
                }
                m_StarDesObj.gameObject.SetActive(false);
            }
            foreach (KeyValuePair<int, Task> task in Task.MapTaskList)
            {
                int taskId = task.Value.Prop.Get<int>(TaskPropType.id);
                MapTaskType type = DataMgr.MapTaskCfgs.GetCfg(taskId).Get<MapTaskType>(MapTaskCfgPropType.iTaskType);
                if (m_StarDesObj.gameObject.activeSelf)
                {
                    // A label is filled with the task description and a status suffix only while
                    // it is empty, so later branches' text is not overwritten on the next frame.
                    if ((labels[curIndex].text == null) || (labels[curIndex].text.Length == 0))
                    {
                        labels[curIndex].text = DataMgr.MapTaskCfgs.GetCfg(taskId).Get<string>(MapTaskCfgPropType.sDescription) + "(未完成)";
                    }
                }
                // Counting task types show numbers. Result 1 writes max/max in green (for example
                // 10/10), result 3 writes current/max (for example 4/10), and any other result
                // leaves the label unchanged.
                if (type == MapTaskType.MapTaskKillFixMonster || type == MapTaskType.MapTaskKillAnyMonster || type == MapTaskType.MapTaskExplodeToDead
                    || type == MapTaskType.MapTaskNumOfShield)
                {
                    int curProgress = task.Value.GetCurProgress();
                    int maxProgress = task.Value.GetMaxProgress();
                    if (m_StarPicObj.gameObject.activeSelf)
                    {
                        if (task.Value.GetCurLevelTaskRe() == 1)
                        {
                            m_StarPicObj.Find("star" + curIndex + curIndex).gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (task.Value.GetCurLevelTaskRe() == 1)
                        {
                            labels[curIndex].text = DataMgr.MapTaskCfgs.GetCfg(taskId).Get<string>(MapTaskCfgPropType.sDescription) + "(" + maxProgress + "/" + maxProgress + ")";
                            labels[curIndex].color = Color.green;
                        }
                        else if (task.Value.GetCurLevelTaskRe() == 3)
                        {
                            labels[curIndex].text = DataMgr.MapTaskCfgs.GetCfg(taskId).Get<string>(MapTaskCfgPropType.sDescription) + "(" + curProgress + "/" + maxProgress + ")";
                        }
                    }
                }
                else
                {
                    // Other task types show no counts. Result 1 turns the label green with a done
                    // suffix, 2 turns it red, and anything else turns it white.
                    if (m_StarPicObj.gameObject.activeSelf)
                    {
                        if (task.Value.GetCurLevelTaskRe() == 1)
                        {
                            m_StarPicObj.Find("star" + curIndex + curIndex).gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (task.Value.GetCurLevelTaskRe() == 1)
                        {
                            labels[curIndex].text = DataMgr.MapTaskCfgs.GetCfg(taskId).Get<string>(MapTaskCfgPropType.sDescription) + "(完成)";
                            labels[curIndex].color = Color.green;
                        }
                        else if (task.Value.GetCurLevelTaskRe() == 2)
                        {
                            labels[curIndex].color = Color.red;
                        }
                        else
                        {
                            labels[curIndex].color = Color.white;
                        }
                    }
                }
                curIndex++;
            }
        }
    }
    /// <summary>
    /// Every sub-update dereferences the Battle singleton, so they all run only while both
    /// singletons exist.
    /// </summary>
    void UpdateUIData()
    {
        if (Singleton<Battle>.Instance != null && Singleton<EnemySpawner>.Instance != null)
        {
            UpdateMonsterKillBar();
            UpdateLifeBar();
            UpdatePointNumBar();
            UpdateSpecialSkillButton();
            UpdateSettingButton();
            UpdateScroeUI();
            UpdateHeroReliveUI();
        }
    }
    /// <summary>
    /// Checking that the panel is inactive makes this act once per death. With revives left, it
    /// opens the resurrection panel with 5.0 and the score, then pauses. Zen maps recompute m_score
    /// from the battle first, while other maps pass the stored m_score. With no revives left, the
    /// battle is ended with the BeforeLose result.
    /// </summary>
    void UpdateHeroReliveUI()
    {
        if (Singleton<Battle>.Instance.m_gameState == Battle.GameState.HeroDead && !m_resurrection.gameObject.activeSelf)
        {
            if (Singleton<Battle>.Instance.ReliveCount > 0)
            {
                m_resurrection.gameObject.SetActive(true);
                Singleton<Battle>.Instance.GamePause(GamePauseType.GamePause_HeroDead);
                ResurrectionUI ui = m_resurrection.GetComponent<ResurrectionUI>();
                if (DataMgr.CurMapType == MapType.Zen)
                {
                    this.OnCalcScore();
                    ui.InitUIForZen(5.0f, m_score);
                }
                else
                {
                    ui.InitUIForGuanka(5.0f, m_score);
                }
            }
            else
            {
                Singleton<Battle>.Instance.m_gameState = Battle.GameState.End;
                Singleton<Battle>.Instance.m_gameResault = Battle.GameResault.BeforeLose;
            }
        }
    }

    /// <summary>
    /// Only the Lose and Win results start the end flow here. On a Zen map a loss is passed as
    /// true, so it takes the win reward path and win music. Other maps pass false.
    /// </summary>
    void UpdateScroeUI()
    {
        if (Singleton<Battle>.Instance.m_gameState == Battle.GameState.End)
        {
            if (Singleton<Battle>.Instance.m_gameResault == Battle.GameResault.Lose)
            {
                if (DataMgr.CurMapType == MapType.Zen)
                {
                    ShowWinOrLostbutton(true);
                }
                else
                {
                    ShowWinOrLostbutton(false);
                }
            }
            else if (Singleton<Battle>.Instance.m_gameResault == Battle.GameResault.Win)
            {
                ShowWinOrLostbutton(true);
            }
        }
    }

    /// <summary>
    /// Tapping either task view swaps to the other one.
    /// </summary>
    public void BtnLevelTaskDes_OnClick(GameObject go)
    {
        m_StarDesObj.gameObject.SetActive(false);
        m_StarPicObj.gameObject.SetActive(true);
    }

    public void BtnLevelTaskPic_OnClick(GameObject go)
    {
        m_StarDesObj.gameObject.SetActive(true);
        m_StarPicObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// The slider shows the HP fraction: 30 of 120 gives 0.25, and the label reads "30/120". The
    /// label child is looked up every frame.
    /// </summary>
    public void UpdateLifeBar()
    {
        if (m_heroLifeBar != null)
        {
            float curHp = Singleton<Battle>.Instance.GetCurHp();
            float maxHp = Singleton<Battle>.Instance.GetCurMaxHp();
            m_hpBar.value = curHp / maxHp;
            UILabel lifeLabel = m_heroLifeBar.FindChild("Label_life").GetComponent<UILabel>();
            if (lifeLabel != null)
            {
                lifeLabel.text = curHp + "/" + maxHp;
            }
        }
    }

    public void UpdatePointNumBar()
    {
        if (m_pointNumLabel != null)
        {
            m_pointNumLabel.text = "" + Singleton<Battle>.Instance.m_score;
        }
    }

    /// <summary>
    /// Hidden when there is no combo or the battle has ended. Otherwise it is shown with the
    /// current combo count.
    /// </summary>
    public void UpdateMonsterKillBar()
    {
        if (m_multHit == null)
        {
            return;
        }
        int multHit = Singleton<Battle>.Instance.MultiHitNum;
        if (multHit <= 0 || Singleton<Battle>.Instance.m_gameState == Battle.GameState.End)
        {
            m_multHit.gameObject.SetActive(false);
        }
        else
        {
            m_multHit.gameObject.SetActive(true);
            MultHitUI ui = m_multHit.GetComponent<MultHitUI>();
            if (ui != null)
            {
                ui.ShowMultHitNum(multHit);
            }
        }
    }

    /// <summary>
    /// Runs the end flow once: it pauses with the GameEnd reason, then computes, shows and uploads
    /// the score, then plays win or lose music. On non-Zen maps it clones the hidden "winTween"
    /// template, swaps its image to "lose" on a loss, and tweens the clone's scale and position
    /// onto the score panel's result frame.
    /// </summary>
    public void ShowWinOrLostbutton(bool state)
    {
        if (m_gameOver)
        {
            return;
        }
        m_gameOver = true;
        m_winOrLose = state;
        Singleton<Battle>.Instance.GamePause(GamePauseType.GamePause_GameEnd);
        ShowScorePanel();
        AudioSystem.PlayMusic(state ? "win" : "lose", 0.3f, false, SoundType.BGM, PreSoundStateChange.STATECHANGE_STOP);

        if (DataMgr.CurMapType != MapType.Zen)
        {
            GameObject resource = transform.Find("winTween").gameObject;
            if (resource == null)
            {
                return;
            }
            GameObject go = NGUITools.AddChild(gameObject, resource);
            go.SetActive(true);
            Transform win = go.transform.Find("win");
            TweenScale scale = win.GetComponent<TweenScale>();
            Transform frame = m_scorePanel.Find("bk/winOrLose");
            if (scale != null)
            {
                UIAsyncImage img = win.GetComponent<UIAsyncImage>();
                if (img != null)
                {
                    if (!state)
                    {
                        img.texName = "lose";
                    }
                    UIAsyncImage frameImg = frame.transform.GetComponent<UIAsyncImage>();
                    if (frameImg != null)
                    {
                        // Scales the banner to match the frame's width: a 300-wide frame and a
                        // 600-wide image give a target scale of 0.5.
                        float ratio = (float)frameImg.width / img.width;
                        scale.to = new Vector3(ratio, ratio, ratio);
                    }
                }
            }
            // Finds the frame's position in the banner's local space by moving the banner there,
            // reading localPosition, and then restoring it. The tween then runs from the original
            // spot to the frame, over the same duration as the scale tween.
            TweenPosition position = win.gameObject.AddComponent<TweenPosition>();
            if ((bool)position)
            {
                Vector3 pos = win.localPosition;
                win.position = m_scorePanel.Find("bk/winOrLose").position;
                position.from = pos;
                position.to = win.localPosition;
                win.localPosition = pos;
                position.style = UITweener.Style.Once;
                position.duration = scale.duration;
                position.PlayForward();
            }
        }
    }

    /// <summary>
    /// Order matters: OnCalcScore fills the fields that the panel displays and the upload sends.
    /// </summary>
    private void ShowScorePanel()
    {
        this.OnCalcScore();
        this.OnShowScorePanel();
        this.OnUploadScore();
    }

    /// <summary>
    /// Sends settlement for the battle and fires task triggers for kills, combo, gold, stars and
    /// score. Zen maps also upload the score.
    /// </summary>
    private void OnUploadScore()
    {
        int isFinished = m_isFinished;
        int starNum = 0;
        // Stars are counted from this battle's mask before it is merged with the saved one, so
        // TriggerGetStar sees only the stars earned now.
        for (int i = 0; i < 3; i++)
        {
            starNum += XUtil.HasStar(m_starValue, i) ? 1 : 0;
        }
        int mapID = DataMgr.CurMapID;
        if (DataMgr.PlayerSelf.LevelList.ContainsKey(mapID))
        {
            // ORs in the best stars and the finish flag saved for the map. A current mask of 011
            // and a saved mask of 100 become 111.
            m_starValue = m_starValue | DataMgr.PlayerSelf.LevelList[mapID].Prop.Get<int>(LevelPropType.maxStar);
            m_isFinished = m_isFinished | DataMgr.PlayerSelf.LevelList[mapID].Prop.Get<int>(LevelPropType.finishLevel);
        }
        // Passes both the merged finish flag and this battle's own flag, which was captured before
        // the merge.
        NetSettlementAward.SettlementAwards(m_gold, m_sunrex, 0, m_starValue, null, DataMgr.CurMapID, m_isFinished, isFinished);
        if (DataMgr.CurMapType == MapType.Zen)
        {
            NetUploadScore.UploadScore(m_score);
        }
        TaskTriggerMgr.TriggerKillMonTo(Singleton<EnemySpawner>.Instance.DeadEnemy);
        TaskTriggerMgr.TriggerKillBossTo(Singleton<EnemySpawner>.Instance.DeadBoss);
        TaskTriggerMgr.TriggerMultiHit(Singleton<Battle>.Instance.MultiHitNum);
        TaskTriggerMgr.TriggerGetGold(m_gold);
        TaskTriggerMgr.TriggerGetStar(starNum);
        TaskTriggerMgr.TriggerGetScore(m_score);
    }

    private void OnShowScorePanel()
    {
        m_scorePanel.gameObject.SetActive(true);
        ScoreUI ui = m_scorePanel.GetComponent<ScoreUI>();
        ui.InitScoreUI(m_winOrLose, m_score, m_gold, m_sunrex, null, m_starValue);
    }

    /// <summary>
    /// Resets and recomputes every reward field from the map config. If the map has no config, it
    /// returns early and the fields keep their previous values.
    /// </summary>
    private void OnCalcScore()
    {
        MapCfgProp cfg = DataMgr.MapCfgs.GetCfg(DataMgr.CurMapID);
        if (cfg == null)
        {
            return;
        }
        m_gold = 0;
        m_sunrex = 0;
        m_isFinished = 0;
        m_score = Singleton<Battle>.Instance.m_score;
        // A loss gives 0 stars. A win gives all stars on Zen maps and the completed-task stars on
        // Level maps.
        m_starValue = GetBattleTaskNum(m_winOrLose);
        if (m_winOrLose)
        {
            if (Singleton<Battle>.Instance != null)
            {
                m_gold = m_gold + Singleton<Battle>.Instance.BattleMoney;
            }
            if (DataMgr.CurMapType == MapType.Zen)
            {
                GetBattleGold(m_score, ref m_gold);
            }
            for (int i = 0; i < 3; i++)
            {
                // Zen maps pay all three star rewards regardless of tasks; other maps pay only for
                // stars set in the mask. Award fields are paired per star, so star i uses
                // iGiveGold1 + 2i for gold and iGiveExp1 + 2i for sunrex.
                if ((DataMgr.CurMapType == MapType.Zen) || XUtil.HasStar(m_starValue, i))
                {
                    if (DataMgr.CurMapType != MapType.Zen)
                    {
                        // Example: BattleMoney 120 with stars 0 and 2 whose gold awards are 30 and
                        // 50 gives 200 gold.
                        m_gold = m_gold + cfg.Get<int>(MapCfgPropType.iGiveGold1 + i * 2);
                    }
                    m_sunrex = m_sunrex + cfg.Get<int>(MapCfgPropType.iGiveExp1 + i * 2);
                }
            }
            m_isFinished = 1;
        }
        else
        {
            // A loss pays the map's fixed lose gold plus gold picked up in battle, and the lose
            // experience as sunrex.
            m_gold = cfg.Get<int>(MapCfgPropType.iLoseGold);
            if (Singleton<Battle>.Instance != null)
            {
                m_gold = m_gold + Singleton<Battle>.Instance.BattleMoney;
            }
            m_sunrex = cfg.Get<int>(MapCfgPropType.iLoseExp);
            m_isFinished = 0;
        }
        // Raises GameCalcScore on the hero's skills and buffs after all reward fields are set.
        Singleton<Battle>.Instance.m_hero.OnSkillEvent(GameEvent.GameCalcScore, null);
        Singleton<Battle>.Instance.m_hero.OnBuffEvent(GameEvent.GameCalcScore, null);
    }

    /// <summary>
    /// Adds gold for the first score band in the config dictionary's enumeration order where
    /// iLowInterval ≤ score ≤ iHighInterval. The amount is the fixed iGold plus the points above
    /// the band's floor scaled by fPercentage, truncated. If no band matches, gold is unchanged.
    /// </summary>
    public void GetBattleGold(int score, ref int gold)
    {
        if (DataMgr.GoldSwitchCfgs.CfgProps != null)
        {
            foreach (KeyValuePair<int, GoldSwitchCfgProp> cfg in DataMgr.GoldSwitchCfgs.CfgProps)
            {
                int low = cfg.Value.Get<int>(GoldSwitchCfgPropType.iLowInterval);
                if (score >= low)
                {
                    int high = cfg.Value.Get<int>(GoldSwitchCfgPropType.iHighInterval);
                    if (score <= high)
                    {
                        int fiex = cfg.Value.Get<int>(GoldSwitchCfgPropType.iGold);
                        // Example: a band of 1000 to 2000 with iGold 50 and fPercentage 0.1, at
                        // score 1500, adds 50 + (int)(500 × 0.1) = 100.
                        gold = gold + fiex + (int)((score - low) * cfg.Value.Get<float>(GoldSwitchCfgPropType.fPercentage));
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deactivates each direct child. Grandchildren keep their own active flags but stop rendering
    /// with their parent.
    /// </summary>
    public void DisableAllUI()
    {
        for (int i = 0, imax = transform.childCount; i < imax; ++i)
        {
            Transform t = transform.GetChild(i);
            if ((bool)t)
            {
                t.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Reloads the current scene, so every singleton-driven battle state starts over.
    /// </summary>
    public void WinOrLostButton_OnClick(GameObject go)                    //按返回按钮的流程
    {
        m_buttonWinOrLost.SetActive(false);
        Application.LoadLevel(Application.loadedLevelName);
    }

    /// <summary>
    /// Ignored once the battle has ended or the hero's HP is at or below 0. Otherwise it toggles
    /// the stop panel, and pausing of sound and game happens only when the panel opens.
    /// </summary>
    void Setting_OnClick(GameObject go)
    {
        if (Singleton<Battle>.Instance != null && Singleton<Battle>.Instance.m_gameState == Battle.GameState.End)
        {
            return;
        }
        if (Singleton<Battle>.Instance != null && Singleton<Battle>.Instance.m_hero.GetCurHp() <= 0)
        {
            return;
        }

        m_stopPanel.gameObject.SetActive(!m_stopPanel.gameObject.activeSelf);
        if (m_stopPanel.gameObject.activeSelf)
        {
            AudioSystem.PauseAllSound();
            Singleton<Battle>.Instance.GamePause(GamePauseType.GamePause_Setting);
        }
    }

    /// <summary>
    /// The panel's state is checked before it is hidden, so the unpause animation starts only when
    /// the panel was actually open.
    /// </summary>
    private void BtnReturnGame_OnClick(GameObject go)
    {
        if (m_stopPanel.gameObject.activeSelf)
        {
            UnpauseAniUI.UnpauseAniUIShow();
        }
        m_stopPanel.gameObject.SetActive(false);
        AudioSystem.PlayAllSound();
    }

    /// <summary>
    /// Marks the battle as Return before leaving. Level maps change scene with LOCAL and other maps
    /// with LOADING.
    /// </summary>
    void BtnReturnMain_OnClick(GameObject go)
    {
        Singleton<Battle>.Instance.m_gameState = Battle.GameState.Return;
        AudioSystem.StopAllSound();
        SceneMgr.ChangeScene(SceneType.Main, DataMgr.CurMapType == MapType.Level ? SceneState.LOCAL : SceneState.LOADING, null);
    }

    /// <summary>
    /// The button is enabled only while the battle is Running and the hero is not casting. While
    /// the hero is in Spell, false is passed as the second flag to ButtonState.
    /// </summary>
    void UpdateSpecialSkillButton()
    {
        bool state = false;
        bool changeState = true;
        if (Singleton<Battle>.Instance != null)
        {
            if (Singleton<Battle>.Instance.m_gameState == Battle.GameState.Running && Singleton<Battle>.Instance.m_hero.CurState != UnitState.Spell)
            {
                state = true;
            }
            if (Singleton<Battle>.Instance.m_hero.CurState == UnitState.Spell)
            {
                changeState = false;
            }
        }
        ButtonState.SetButtonState(m_specialSkillButton, state, changeState);
    }
    /// <summary>
    /// Same rule as the special skill button, applied to the settings button.
    /// </summary>
    void UpdateSettingButton()
    {
        bool state = false;
        bool changeState = true;
        if (Singleton<Battle>.Instance != null)
        {
            if (Singleton<Battle>.Instance.m_gameState == Battle.GameState.Running && Singleton<Battle>.Instance.m_hero.CurState != UnitState.Spell)
            {
                state = true;
            }
            if (Singleton<Battle>.Instance.m_hero.CurState == UnitState.Spell)
            {
                changeState = false;
            }
        }
        ButtonState.SetButtonState(m_setting, state, changeState);
    }

    /// <summary>
    /// Compares the HP fraction with MapCfg.StarGrade from the highest index down and returns the
    /// first index whose threshold it meets, or 0 if none does. With grades {0, 0.5, 0.8} and a
    /// rate of 0.6, index 2 fails and 1 is returned.
    /// </summary>
    public static int GetBattleStarNum()
    {
        if (Singleton<Battle>.Instance == null)
        {
            return 0;
        }
        float curHp = Singleton<Battle>.Instance.GetCurHp();
        float maxHp = Singleton<Battle>.Instance.GetCurMaxHp();
        float rate = curHp / maxHp;
        int star = 0;
        for (int i = MapCfg.StarGrade.Length - 1; i >= 0; i--)
        {
            if (rate >= MapCfg.StarGrade[i])
            {
                star = i;
                break;
            }
        }
        return star;
    }

    /// <summary>
    /// Builds a star mask with XUtil.AddStar. A loss returns 0, Zen maps set stars 0 to 2, and
    /// Level maps set star i for each task whose result is 1, with i being its enumeration
    /// position. Other map types get 0.
    /// </summary>
    public static int GetBattleTaskNum(bool state)
    {
        if (!state)
        {
            return 0;
        }
        int retVal = 0;

        if (DataMgr.CurMapType == MapType.Zen)
        {
            retVal = XUtil.AddStar(retVal, 0);
            retVal = XUtil.AddStar(retVal, 1);
            retVal = XUtil.AddStar(retVal, 2);
        }
        else if (DataMgr.CurMapType == MapType.Level)
        {
            int curIndex = 0;
            foreach (KeyValuePair<int, Task> task in Task.MapTaskList)
            {
                if (task.Value.GetCurLevelTaskRe() == 1)
                {
                    retVal = XUtil.AddStar(retVal, curIndex);
                }
                curIndex++;
            }
        }
        return retVal;
    }
    
    /// <summary>
    /// Needs at least 1 hero energy, the hero's UseAction flag and a hero not already casting. Only
    /// then does it start the skill, spend the energy and fire the task trigger.
    /// </summary>
    void SpecialSkillButton_OnClick(GameObject obj)			//按必杀按钮的流程
    {
        if (Singleton<TowerChangeUI>.Instance.GetHeroEnergy() < 1)
        {
            return;
        }
        if (!Singleton<Battle>.Instance.m_hero.UseAction)
        {
            return;
        }
        if (Singleton<Battle>.Instance.m_hero.CurState == UnitState.Spell)
        {
            return;
        }
        Singleton<Battle>.Instance.m_hero.SpecialSkillStart();
        Singleton<TowerChangeUI>.Instance.UseHeroEnergy();
        TaskTriggerMgr.TriggerUseBigSkill();
    }
    
    /// <summary>
    /// Shows gold picked up so far in this battle.
    /// </summary>
    void ShowGetGold()
    {
        if (Singleton<Battle>.Instance == null)
        {
            return;
        }

        int gold = Singleton<Battle>.Instance.BattleMoney;
        m_labelGetGold.text = gold.ToString();
    }

    /// <summary>
    /// GM toggle flipping the Battle's StopSoldier flag.
    /// </summary>
    void BtnStopSoldier_OnClick(GameObject obj)
    {
        Singleton<Battle>.Instance.StopSoldier = !Singleton<Battle>.Instance.StopSoldier;
    }

    /// <summary>
    /// GM spawn: builds a unit from the _effectText ID at level 1 + the current round and sends it
    /// in from the hero spell position.
    /// </summary>
    void BtnCreateEffect_OnClick(GameObject obj)
    {
        string strID = this._effectText;
        EquipedUnit equipUnit = new EquipedUnit((byte)0, XUtil.IDStrToInt(strID), 1 + Singleton<EnemySpawner>.Instance.RoundNumber, 0, 0);
        Monster soldier = Monster.CreateMonster(equipUnit);
        if (soldier)
        {
            Vector3 spanerPos = GameObject.Find("UnitPosition/HeroSpellPos").transform.position;
            soldier.SpanwerToBattle(spanerPos, 3, AI_MOVE_TYPE.AI_MOVE_SIMPLE, true, null);
        }
    }

    /// <summary>
    /// GM toggle flipping the Battle's SelfNoDamage flag.
    /// </summary>
    void BtnSelfNoDamage_OnClick(GameObject obj)
    {
        Singleton<Battle>.Instance.SelfNoDamage = !Singleton<Battle>.Instance.SelfNoDamage;
    }

    /// <summary>
    /// Cycles the time scale 1 → 2 → 3 → 4 → 1. Any value at or below 3 gains 1, and anything above
    /// 3 resets to 1.
    /// </summary>
    void BtnGMSpeed_OnClick(GameObject obj)
    {
        if (Time.timeScale <= 3.0f)
        {
            Time.timeScale = Time.timeScale + 1;
        }
        else
        {
            Time.timeScale = 1.0f;
        }
    }
    /// <summary>
    /// GM shortcut that asks the spawner to pass the level when one exists.
    /// </summary>
    void btnPassLevel_OnClick(GameObject obj)
    {
        if (Singleton<EnemySpawner>.Instance)
        {
            Singleton<EnemySpawner>.Instance.TestForPassLevel();
        }

    }

    /// <summary>
    /// Computes the timeline length and places a clone of the "iconBoss" template on the bar for
    /// every Boss entry in the battle config. Non-boss entries and unknown monster IDs are skipped.
    /// An empty config leaves m_battleMaxTime at 0.
    /// </summary>
    void InitBossPos()
    {
        if (DataMgr.CurBattle.CfgProps == null || DataMgr.CurBattle.CfgProps.Count == 0)
        {
            return;
        }
        int maxBattleTime = DataMgr.CurBattle.GetMaxBattleTime();
        float aniTime = 5000; //光环动画播放时间 5秒
        // Example: 55000 ms of battle plus the 5000 ms intro gives 60 s.
        m_battleMaxTime = (maxBattleTime + aniTime) / 1000;   //光换时间也算上
        foreach (BattleCfgProp battleCfg in DataMgr.CurBattle.CfgProps)              //查找Boss的召唤时间
        {
            int monsterId = battleCfg.Get<int>(BattleCfgPropType.iMonsterID);
            UnitCfgProp monsterProp = null;
            DataMgr.UnitCfgs.CfgProps.TryGetValue(monsterId, out monsterProp);
            if (monsterProp != null)
            {
                UnitType type = monsterProp.Get<UnitType>(UnitCfgPropType.iUnitType);
                if (type == UnitType.Boss)
                {
                    int waitTime = battleCfg.Get<int>(BattleCfgPropType.iWaitTime);
                    // Maps a spawn time onto the bar, from +width/2 at time 0 to -width/2 at full
                    // length. Width 400 and a 15000 ms wait give 15/60 = 0.25, so the position is
                    // -200 + 400 × 0.75 = 100.
                    float localPos = -m_soliderBackWidth / 2 + m_soliderBackWidth * (1f - waitTime / 1000f / m_battleMaxTime);
                    GameObject posObj = m_soliderPos.parent.Find("iconBoss").gameObject;
                    GameObject newObj = NGUITools.AddChild(m_soliderPos.gameObject, posObj);
                    newObj.SetActive(true);
                    newObj.transform.localPosition = new Vector3(localPos, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Drains the slider from 1 toward 0 as the spawn timer runs.
    /// </summary>
    void UpdateTimePos()
    {
        if (Singleton<EnemySpawner>.Instance != null)
        {
            float curTime = Singleton<EnemySpawner>.Instance.m_enemySpawnTimer;
            float timeRate = curTime / m_battleMaxTime;
            UISlider ui = m_soliderPos.GetComponent<UISlider>();
            if (ui != null)
            {
                // Past the timeline's end, the last value is kept. With m_battleMaxTime at 0 the
                // rate is infinity or NaN, both fail this test, and the slider is never moved.
                if (timeRate <= 1)
                {
                    ui.value = 1 - timeRate;
                }
            }
        }
    }

    /// <summary>
    /// Flashes the blood frame for 0.2 s. Each call schedules its own hide.
    /// </summary>
    public void ShowBloodFrame()
    {
        m_bloodFrame.gameObject.SetActive(true);
        Invoke("HideBloodFrame", 0.2f);
    }

    void HideBloodFrame()
    {
        m_bloodFrame.gameObject.SetActive(false);
    }

    /// <summary>
    /// Spawns a gold effect on the UI layer at the screen spot of the given scene object. It maps
    /// world space to viewport through the scene camera, then viewport to UI world space, with z
    /// flattened to 0. Nothing happens if either camera or the effect prefab is missing.
    /// </summary>
    public void ShowUIGoldDrop(Transform trans, int money)
    {
        Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("MyUI"));
        Camera sceneCamera = NGUITools.FindCameraForLayer(trans.gameObject.layer);
        GameObject effect = ResourceCache.LoadEffect("Gold_missile", string.Empty);
        if (uiCamera != null && sceneCamera != null && effect != null)
        {
            GameObject localEffect = NGUITools.AddChild(this.gameObject, effect);
            if (localEffect == null)
            {
                return;
            }
            NGUITools.SetLayer(localEffect, LayerMask.NameToLayer("MyUI"));
            Vector3 v = sceneCamera.WorldToViewportPoint(trans.position);
            Vector3 vPos = uiCamera.ViewportToWorldPoint(v);
            vPos.z = 0;
            localEffect.transform.position = vPos;
            TweenPosition position = localEffect.GetComponent<TweenPosition>();
            if (position == null)
            {
                position = localEffect.AddComponent<TweenPosition>();
            }
            UIGoldEffect goldEffect = localEffect.GetComponent<UIGoldEffect>();
            if (goldEffect == null)
            {
                goldEffect = localEffect.AddComponent<UIGoldEffect>();
                // InitUIGold runs only when the component was just added, so a prefab that already
                // has UIGoldEffect is not given the target or the amount. The target is the local
                // position of the gold label's parent.
                goldEffect.InitUIGold(m_labelGetGold.transform.parent.localPosition, money);
            }
        }
    }

    /// <summary>
    /// Plays the war sound and either the boss-coming or begin-war banner, then schedules the guide
    /// callback 2 s later. m_beginWar is cleared, so this happens once per scene.
    /// </summary>
    public void OnBeginWar()
    {
        if (!m_beginWar)
        {
            return;
        }
        if (Singleton<EnemySpawner>.Instance != null && Singleton<EnemySpawner>.Instance.AriseEnemyTime < 1)
        {
            AudioSystem.PlayMusic("war", 0f, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
            if (Singleton<Battle>.Instance.IsBOSSLevel)
            {
                this.ShowBossComingUI();
            }
            else
            {
                this.ShowBeginWarUI();
            }
            m_beginWar = false;
            Invoke("OnShowGuide", 2.0f);
        }
    }
    /// <summary>
    /// Runs the guide callback at most once and then clears it. A callback assigned after this
    /// point is not run by this class.
    /// </summary>
    void OnShowGuide()
    {
        if (m_guideFunc != null)
        {
            m_guideFunc();
            m_guideFunc = null;
        }
    }

    /// <summary>
    /// Clones the hidden "BeginWar" template as a new active child. The template itself stays
    /// inactive.
    /// </summary>
    public void ShowBeginWarUI()
    {
        GameObject resource = transform.Find("BeginWar").gameObject;
        if ((bool)resource)
        {
            GameObject go = NGUITools.AddChild(gameObject, resource);
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Clones the hidden "BossComing" template as a new active child.
    /// </summary>
    public void ShowBossComingUI()
    {
        GameObject resource = transform.Find("BossComing").gameObject;
        if ((bool)resource)
        {
            GameObject go = NGUITools.AddChild(gameObject, resource);
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Flashes the fruit-cut frame for 0.2 s, like ShowBloodFrame.
    /// </summary>
    public void ShowFruitCutFrame()
    {
        m_FruitCutFrame.gameObject.SetActive(true);
        Invoke("ActiveFalsemFruitCutFrame", 0.2f);
    }

    void ActiveFalsemFruitCutFrame()
    {
        m_FruitCutFrame.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clones the "HarmLabel" template for one damage number and anchors it to headPos. A null
    /// headPos spawns nothing.
    /// </summary>
    public void AddHarmLabel(int harmNum, Transform headPos)
    {
        if (headPos == null)
        {
            return;
        }
        GameObject resource = transform.Find("HarmLabel").gameObject;
        GameObject go = NGUITools.AddChild(gameObject, resource);
        go.SetActive(true);
        HarmLabelUI ui = go.GetComponent<HarmLabelUI>();
        if (ui != null)
        {
            ui.InitHarmLabel(harmNum, headPos);
        }
    }
}
