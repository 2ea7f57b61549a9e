/*
 * Fills a level-info panel for one map ID from the map, unit and map-task configs plus the
 * player's strength and play count, and sends the enter-level request when the enter button is
 * clicked. Awake caches child widgets by fixed names and hooks the button. InitMapUIInfo must then
 * be called with a map ID; it stores the ID in m_mapID, where the click handler and SetMapTaskInfo
 * read it to fetch the same config again. OnEnterLevelFail resets the enter button's state after a
 * failed entry request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MapInfoUI : MonoBehaviour
{
    /// <summary>
    /// Number of enemy slots looked up as "icon0".."icon3" in InitParameters; each needs a "type"
    /// child, since member access on a null Find result throws.
    /// </summary>
    private int m_maxEnemy = 4;

    private List<UIAsyncImage> m_enemyList;
    private List<UIAsyncImage> m_enemyTypeList;
    private UILabel m_powerCost;
    private UILabel m_rewardGold;
    private UILabel m_rewardSunrex;  // 经验
    private UILabel m_leftCount;     // 剩余次数
    private UILabel m_levelName;
    private List<UILabel> m_condition;
    private Transform m_btnGetin;
    private int m_mapID;
    /// <summary>
    /// Label color captured at startup, so the remaining-count label can return to it after being
    /// shown in red.
    /// </summary>
    private Color m_leftCountClr;

    /// <summary>
    /// Indexed directly by the unit config's iMonsterType value, so entry order maps types 0..4 to
    /// these sprites.
    /// </summary>
    private string[] m_monsterTypeIcon = { "Icon_bingzhong_putong", "Icon_bingzhong_speed", "Icon_bingzhong_dunbin"
                                               ,"Icon_bingzhong_buff","Icon_bingzhong_gongbin"};

	void Awake()
    {
        InitParameters();
        InitEventlistener();
    }

    private void InitParameters()
    {
        m_enemyList = new List<UIAsyncImage>();
        m_enemyTypeList = new List<UIAsyncImage>();
        m_condition = new List<UILabel>();

        for (int i = 0; i < m_maxEnemy; i++)
        {
            Transform bk = transform.Find("icon" + i);
            UIAsyncImage m_image = bk.GetComponent<UIAsyncImage>();
            m_enemyList.Add(m_image);

            UIAsyncImage m_typeImg = bk.Find("type").GetComponent<UIAsyncImage>();
            m_enemyTypeList.Add(m_typeImg);
        }

        // 关卡条件
        for (int i = 1; i < 3; i++)
        {
            // Only condition1 and condition2 are looked up, and missing objects or labels are
            // skipped. A missing condition1 therefore puts condition2's label at index 0, and
            // SetMapTaskInfo checks m_condition.Count before writing.
            Transform condition = transform.Find("condition" + i);
            if (condition == null)
                continue;
            Transform label = condition.Find("Label");
            if (label != null)
            {
                UILabel l = label.GetComponent<UILabel>();
                m_condition.Add(l);
            }
        }

        m_powerCost = transform.Find("label_power").GetComponent<UILabel>();
        m_rewardGold = transform.Find("label_gold").GetComponent<UILabel>();
        m_rewardSunrex = transform.Find("label_sunrex").GetComponent<UILabel>();
        m_levelName = transform.Find("level_name").GetComponent<UILabel>();

        m_leftCount = transform.Find("label_leftcount").GetComponent<UILabel>();
        m_leftCountClr = m_leftCount.color;
    }

    private void InitEventlistener()
    {
        m_btnGetin = transform.Find("btn_getin");
        UIEventListener.Get(m_btnGetin.gameObject).onClick += BtnGetin_OnClick;
    }

    void BtnGetin_OnClick(GameObject obj)
    {
        // Reads the config again through m_mapID, so this needs InitMapUIInfo to have run first;
        // with no config the click does nothing.
        MapCfgProp mapCfg = DataMgr.MapCfgs.GetCfg(m_mapID);
        if (mapCfg == null)
        {
            return;
        }

        int power = mapCfg.Get<int>(MapCfgPropType.iSpendStrength);
        int enterCount = mapCfg.Get<int>(MapCfgPropType.iEnterCount);
        // Only the strength cost, the map ID and the entry limit come from config; the other
        // arguments are fixed zeros and false.
        NetEnterLevel.EnterLevel(0, 0, 0, 0, power, 0, m_mapID, enterCount, false);
    }

    public void OnEnterLevelFail()
    {
        ButtonState bs = m_btnGetin.GetComponent<ButtonState>();
        if (bs != null)
        {
            bs.SetButtonState(true);
        }
    }

    public void InitMapUIInfo(int mapID)
    {
        // Stored before the config check, so the click handler and SetMapTaskInfo use this ID even
        // when its config is missing (they then return early as well).
        m_mapID = mapID;

        MapCfgProp mapCfg = DataMgr.MapCfgs.GetCfg(m_mapID);
        if (mapCfg == null)
        {
            return;
        }

        m_levelName.text = mapCfg.Get<string>(MapCfgPropType.sName);

        // 体力消耗和剩余次数
        int power = mapCfg.Get<int>(MapCfgPropType.iSpendStrength);
        int enterCount = mapCfg.Get<int>(MapCfgPropType.iEnterCount);
        
        int playerPower = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.strength);
        Level levelData = null;
        // With no level record for this map, levelData stays null and the used count stays 0.
        DataMgr.PlayerSelf.LevelList.TryGetValue(m_mapID, out levelData);
        
        int leftCount = 0;
        if (levelData != null)
        {
            leftCount = levelData.Prop.Get<int>(LevelPropType.count);
        }

        // True only when strength covers the cost and the used count is below the limit. With cost
        // 6, strength 10 and 3 of 5 used the result is true; with strength 5 it is false.
        ButtonState.SetButtonState(m_btnGetin, power <= playerPower && leftCount < enterCount, true);

        // With a limit of 5 and 2 used, the label shows 3 remaining in its normal color; with 5 or
        // more used it shows 0 in red.
        if (leftCount >= enterCount)
        {
            m_leftCount.text = "今日剩余0次";
            m_leftCount.color = Color.red;
        }
        else
        {
            m_leftCount.text = "今日剩余" + (enterCount - leftCount) + "次";
            m_leftCount.color = m_leftCountClr;
        }

        int needPower = mapCfg.Get<int>(MapCfgPropType.iSpendStrength);
        // Gold and exp rewards are each the sum of three config fields, so gold fields of 100, 50
        // and 0 display "150".
        int totalReainGold = mapCfg.Get<int>(MapCfgPropType.iGiveGold1) + mapCfg.Get<int>(MapCfgPropType.iGiveGold2) + mapCfg.Get<int>(MapCfgPropType.iGiveGold3);
        int totalReainExp = mapCfg.Get<int>(MapCfgPropType.iGiveExp1) + mapCfg.Get<int>(MapCfgPropType.iGiveExp2) + mapCfg.Get<int>(MapCfgPropType.iGiveExp3);
        string monsterIcon = mapCfg.Get<string>(MapCfgPropType.sIcon);
        m_powerCost.text = needPower.ToString();
        m_rewardGold.text = totalReainGold.ToString();
        m_rewardSunrex.text = totalReainExp.ToString();

        // Hiding every slot first keeps slots from a previously shown map hidden when this map
        // lists fewer enemies.
        for (int i = 0; i < m_enemyList.Count; i++)
        {
            if (m_enemyList[i])
            {
                m_enemyList[i].gameObject.SetActive(false);
            }
        }

        // sIcon is a comma-separated list of unit IDs. Only the first min(list length, slot count)
        // are shown, so a five-ID list fills the four slots and drops the last ID.
        string[] monsterArray = monsterIcon.Split(',');
        if (monsterArray != null)
        {
            int iterMax = Mathf.Min(monsterArray.Length, m_enemyList.Count);
            for (int i = 0; i < iterMax; ++i)
            {
                int typeId = XUtil.IDStrToInt(monsterArray[i]);
                if (m_enemyList[i])
                {
                    m_enemyList[i].gameObject.SetActive(true);
                    m_enemyList[i].texName = GetIconByUnitID(typeId);
                }
                if (m_enemyTypeList[i])
                {
                    m_enemyTypeList[i].texName = GetTypeIconByUnitID(typeId);
                }
            }
        }

        SetMapTaskInfo();
    }

    // 获得怪物的头像
    private string GetIconByUnitID(int typeId)
    {
        // Returns an empty texture name when the unit ID has no config.
        UnitCfgProp unitCfg = DataMgr.UnitCfgs.GetCfg(typeId);
        if (unitCfg != null)
        {
            return unitCfg.Get<string>(UnitCfgPropType.sIcon);
        }
        return string.Empty;
    }

    // 获得怪物兵种的图片
    private string GetTypeIconByUnitID(int typeId)
    {
        UnitCfgProp unitCfg = DataMgr.UnitCfgs.GetCfg(typeId);
        if (unitCfg != null)
        {
            // Bosses always get "icon_boss"; other units pick a sprite from m_monsterTypeIcon by
            // their monster type.
            if (unitCfg.Get<UnitType>(UnitCfgPropType.iUnitType) == UnitType.Boss)
            {
                return "icon_boss";
            }
            int monsterTypeConfig = unitCfg.Get<int>(UnitCfgPropType.iMonsterType);
            return m_monsterTypeIcon[monsterTypeConfig];
        }
        return string.Empty;
    }

    // 设置当前关卡的条件
    private void SetMapTaskInfo()
    {
        MapCfgProp mapCfg = DataMgr.MapCfgs.GetCfg(m_mapID);
        if (mapCfg == null)
            return;

        // Index i here matches m_condition[i], so the star-2 task text goes to the first condition
        // label and the star-3 text to the second. A task ID with no config leaves its label
        // unchanged.
        List<MapCfgPropType> taskList = new List<MapCfgPropType>();
        taskList.Add(MapCfgPropType.iStar2Task);
        taskList.Add(MapCfgPropType.iStar3Task);

        for (int i = 0; i < taskList.Count; ++i)
        {
            int mapTaskID = mapCfg.Get<int>(taskList[i]);
            MapTaskCfgProp mapTaskCfg = null;
            if (DataMgr.MapTaskCfgs.CfgProps.TryGetValue(mapTaskID, out mapTaskCfg))
            {
                string taskInfo = mapTaskCfg.Get<string>(MapTaskCfgPropType.sDescription);
                if (i < m_condition.Count)
                {
                    m_condition[i].text = taskInfo;
                }
            }
        }
    }
}
