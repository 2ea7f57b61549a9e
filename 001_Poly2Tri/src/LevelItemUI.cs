/*
 * Shows one entry of a level-selection list: the level name, a lock overlay, a star background, up
 * to three star icons and a highlighted "chosen" state. Assigning LevelID stores the number and
 * its string form from XUtil. SetLevelInfo, which Update calls every frame, turns that string back
 * into a number, reads the map config and the player's record for the level, and shows or hides
 * the child objects. A level shows as unlocked when its config names no previous level (zero) or
 * when the player's record for that previous level has finishLevel equal to 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelItemUI : MonoBehaviour
{
    /// <summary>
    /// Set only through LevelID, which also refreshes LevelIDStr. SetLevelInfo reads LevelIDStr,
    /// not this field.
    /// </summary>
    private int m_levelID;
    public string LevelIDStr;
    public int LevelID
    {
        get { return m_levelID; }
        set
        {
            m_levelID = value;
            LevelIDStr = XUtil.IDIntToStr(m_levelID);
        }
    }
    private UIAsyncImage m_boss;
    private UILabel m_levelName;
    private Transform m_choose;
    private List<Transform> m_star;
    private Transform m_lock;
    private Transform m_starBack;

    /// <summary>
    /// Reports whatever lock state the last SetLevelInfo set. Before the first call it reports the
    /// prefab's own state.
    /// </summary>
    public bool isLocked
    {
        get { return m_lock.gameObject.activeSelf; }
    }

    void Awake()
    {
        InitParameters();
    }

    void InitParameters()
    {
        // 初始化关卡星星列表
        m_star = new List<Transform>();

        // 初始化关卡BOSS图片
        m_boss = transform.Find("boss").GetComponent<UIAsyncImage>();
        // 初始化关卡选中图标
        m_choose = transform.Find("choose");
        // 初始化关卡锁定图片
        m_lock = transform.Find("lock");
        // Child objects are found by name in Awake, so every other method depends on Awake having
        // run first.
        m_starBack = transform.Find("StarBack");
        // 初始化关卡名称
        m_levelName = transform.Find("label_name").GetComponent<UILabel>();

        // Starts hidden. Only SetChooseState turns it on.
        m_choose.gameObject.SetActive(false);

        // 初始化关卡星星界面
        for (int i = 0; i < 3; ++i)
        {
            // Children named star0 to star2. A missing one is skipped, so the later stars shift
            // down an index: if star1 is absent, star2 is driven by HasStar with index 1.
            Transform star = transform.Find("star" + i);
            if (star != null)
            {
                m_star.Add(star);
            }
        }
    }

    /// <summary>
    /// 设置关卡信息
    /// </summary>
    public void SetLevelInfo(bool state = false)
    {
        // 获取关卡ID值
        int levelID = 0;
        if (this.LevelIDStr != string.Empty && this.LevelIDStr != string.Empty)
        {
            levelID = XUtil.IDStrToInt(this.LevelIDStr);
        }

        // 获取关卡配置信息
        MapCfgProp cfg = DataMgr.MapCfgs.GetCfg(levelID);
        // With no config for the level, the entry keeps whatever it showed before.
        if (cfg == null) return;

        // 更新关卡名称信息
        string levelName = cfg.Get<string>(MapCfgPropType.sName);
        // Names shorter than six characters get trailing spaces before StrToNewLine splits them.
        this.m_levelName.text = XUtil.StrToNewLine(levelName.PadRight(6, ' '));;
        
        bool isPass = isPreLevelPass(levelID);
        int finishLevel = 0;
        // 是否为锁定状态
        if (isPass)
        {
             m_lock.gameObject.SetActive(false);
        }
        else
        {
             m_lock.gameObject.SetActive(true);
        }
        Level levelInfo = null;
        // With no player record, finishLevel stays 0. The star background is then hidden and each
        // star gets HasStar(0, i).
        DataMgr.PlayerSelf.LevelList.TryGetValue(levelID, out levelInfo);
        if (levelInfo != null)
        {
            // 读取关卡信息
            finishLevel = levelInfo.Prop.Get<int>(LevelPropType.maxStar);
        }
        if (finishLevel == 0)
        {
            m_starBack.gameObject.SetActive(false);
        }
        else
        { 
            m_starBack.gameObject.SetActive(true);
        }

        // 读取关卡星星信息
        for (int i = 0; i < this.m_star.Count; ++i)
        {
            this.m_star[i].gameObject.SetActive(XUtil.HasStar(finishLevel, i));
        }
    }
    /// <summary>
    /// Returns whether the level's prerequisite is met. It returns false when the level itself has
    /// no config.
    /// </summary>
    bool isPreLevelPass(int id)
    {
        MapCfgProp cfg = DataMgr.MapCfgs.GetCfg(id);
        if (cfg == null) return false;

        // A value of 0 means the level has no previous level, so it is always open.
        int tmpid = cfg.Get<int>(MapCfgPropType.iPrivLevel);
        if (tmpid == 0) return true;

        Level levelInfo = null;
        if (DataMgr.PlayerSelf.LevelList.TryGetValue(tmpid,out levelInfo))
        {
            int stateFinish = levelInfo.Prop.Get<int>(LevelPropType.finishLevel);
            if (stateFinish == 1)
            {
                return true;
            }
        }
        return false;
    }
    public void SetChooseState(bool state)
    {
        m_choose.gameObject.SetActive(state);
        if (state)
        {
            // The selected name is drawn in opaque RGB (255, 252, 82). The deselected name goes
            // back to white.
            m_levelName.color = new Color32(0xff, 0xfc, 0x52, 0xff);
        }
        else
        {
            m_levelName.color = Color.white;
        }
    }
    void Update()
    {
        // Because this runs every frame, the lock and stars follow changes in player data without
        // any explicit refresh call.
        this.SetLevelInfo();
    }
}
