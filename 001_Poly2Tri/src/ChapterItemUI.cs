/*
 * Manages the level buttons that are direct children of one chapter. Awake collects the children
 * that carry LevelItemUI and hooks their clicks, and Start sets each level's info. A click makes
 * that level the only chosen one and, if it is unlocked and MainUI exists, opens its map info.
 * ResetLevelsState moves every level back to the chapter's position, stops its tween and hides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterItemUI : MonoBehaviour
{
    /// <summary>
    /// 关卡相对于章节的偏移
    /// </summary>
    public static float LevelOffset = 110;
    /// <summary>
    /// Filled once in Awake, in child order; the other methods only walk through it.
    /// </summary>
    List<Transform> m_levelList = null;

	// Use this for initialization
	void Awake () 
    {
        InitParameters();
        InitEventlistener();
	}

    void Start()
    {
        InitLevelState();
    }
    /// <summary>
    /// 初始化参数
    /// </summary>
    void InitParameters()
    {
        m_levelList = new List<Transform>();

        // Only direct children are checked, so deeper descendants are never collected.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child == null)
                continue;
            LevelItemUI levelItem = child.GetComponent<LevelItemUI>();
            if (levelItem != null)
            {
                m_levelList.Add(child);
            }
        }
    }

    /// <summary>
    /// 初始化事件监听
    /// </summary>
    void InitEventlistener()
    {
        for (int i = 0; i < m_levelList.Count; i++)
        {
            Transform level = m_levelList[i];
            UIEventListener.Get(level.gameObject).onClick += BtnLevel_OnClick;
        }
    }

    void InitLevelState()
    {
        foreach (Transform levelTrans in m_levelList)
        {
            LevelItemUI levelItemUI = levelTrans.GetComponent<LevelItemUI>();
            if (levelItemUI != null)
            {
                // Runs in Start, after Awake has filled m_levelList.
                levelItemUI.SetLevelInfo(false);
            }
        }
    }

    /// <summary>
    /// No config gives false, and a prerequisite id of 0 means there is no prerequisite. Otherwise
    /// the prerequisite must be a key in the player's LevelList; e.g. iPrivLevel 1002 passes only
    /// if LevelList contains 1002.
    /// </summary>
    bool isPreLevelPass(int id)
    {
        MapCfgProp level = DataMgr.MapCfgs.GetCfg(id);
        if (level == null)
        {
            return false;
        }
        int privLevelId = level.Get<int>(MapCfgPropType.iPrivLevel);
        if (privLevelId == 0)
        {
            return true;
        }
        Level pass = null;
        if (DataMgr.PlayerSelf.LevelList.TryGetValue(privLevelId, out pass))
        {
            return true;
        }
        return false;
    }

    #region 事件回调

    void BtnLevel_OnClick(GameObject obj)
    {
        //当前关卡
        var levelItem = obj.GetComponent<LevelItemUI>();
        // SetChooseState runs before the lock check, so clicking a locked level still clears every
        // other selection.
        SetChooseState(levelItem.LevelID);
        if (Singleton<MainUI>.Instance != null)
        {
            if (levelItem != null && !levelItem.isLocked)
            {
                // The map info is opened with LevelIDStr converted by XUtil.IDStrToInt, not with
                // LevelID.
                Singleton<MainUI>.Instance.ShowMapInfoUI(XUtil.IDStrToInt(levelItem.LevelIDStr));
            }
        }
    }
   
    /// <summary>
    /// 设置章节下关卡关卡的选中状态
    /// </summary>
    public void SetChooseState(int levelID)
    {
        foreach (Transform levelTrans in m_levelList)
        {
            LevelItemUI levelItemUI = levelTrans.GetComponent<LevelItemUI>();
            if (levelItemUI != null)
            {
                // A locked level is never marked as chosen, even if its id matches.
                if (!levelItemUI.isLocked && levelItemUI.LevelID == levelID)
                {
                    levelItemUI.SetChooseState(true);
                }
                else
                {
                    levelItemUI.SetChooseState(false);
                }
            }
        }
    }

    /// <summary>
    /// 收缩所有关卡
    /// </summary>
    public void ResetLevelsState()
    {
        //1.设置所有关卡收缩
        foreach (Transform levelTrans in m_levelList)
        {
            //1.1将所有关卡位置都设为主页位置
            levelTrans.localPosition = new Vector3(0, 0, 0);
            //1.2取消所有关卡选中状态
            LevelItemUI levelItemUI = levelTrans.GetComponent<LevelItemUI>();
            if (levelItemUI != null)
            {
                levelItemUI.SetChooseState(false);
            }
            //1.3将所有关卡对应的TweenPosition组件Toggle状态标记为false
            TweenPosition tweenPos = levelItemUI.GetComponent<TweenPosition>();
            if (tweenPos)
            {
                tweenPos.onFinished.Clear();
                tweenPos.ResetToBeginning();
                tweenPos.enabled = false;
            } 
            //1.5关卡隐藏
            levelTrans.gameObject.SetActive(false);
        }
    }

    #endregion
}
