/*
 * Drives a growth-task card. Awake caches the label, progress, reward and go-button nodes, and
 * Init relies on that having run. Init fills those nodes from a task and from its config entry,
 * which it looks up by the task's id. The reward amounts go to ShowAward, which picks a layout
 * child sized to the number of nonzero rewards. The go button and the static GrowTaskGoto both act
 * on Task.CurGrowTask rather than on the task passed to Init: they hide the main panels and open
 * the screen chosen by the config's go-to type.
 */
using UnityEngine;

public class TaskGrowupUI : MonoBehaviour
{
    UILabel                 m_targetContent;
    UILabel                 m_targetDes;
    Transform               m_progress;
    Transform               m_reward;
    Transform               m_goBtnObj;

	// Use this for initialization
    void Awake()
    {
        m_targetContent = transform.Find("bk/Target_text/Target_content").GetComponent<UILabel>();
        m_targetDes = transform.Find("bk/Target_text/Content_description").GetComponent<UILabel>();
        m_progress = transform.Find("bk/progress");
        m_reward = transform.Find("bk/Reward");
        m_goBtnObj = transform.Find("bk/Gobtn");
	}
	
    public void Init(Task task)
    {
        int taskID = task.Prop.Get<int>(TaskPropType.id);
        TaskCfgProp cfg = DataMgr.TaskCfgs.GetCfg(taskID);

        m_targetContent.text = cfg.Get<string>(TaskCfgPropType.sTaskName);
        m_targetDes.text = cfg.Get<string>(TaskCfgPropType.sDescription);

        UILabel progNum = m_progress.Find("Label_jindu").GetComponent<UILabel>();
        UISlider progBar = m_progress.Find("jinduBk").GetComponent<UISlider>();
        int curProgress = task.GetCurProgress(); 
        int maxProgress = task.GetMaxProgress();
        progNum.text = ( curProgress + "/" + maxProgress );
        // The slider fill is the ratio, e.g. 3 of 10 gives 0.3. The float casts keep integer
        // division from truncating it to 0.
        progBar.value = (float)curProgress / (float)maxProgress;
        
        int iGold = cfg.Get<int>(TaskCfgPropType.iGiveGold);
        int iGem = cfg.Get<int>(TaskCfgPropType.iGiveGem);
        int iSunrex = cfg.Get<int>(TaskCfgPropType.iGiveSunrex);
        ShowAward(iGold, iGem, iSunrex);

        // Clicking navigates by the current growth task, which need not be the task passed to this
        // call.
        UIEventListener.Get(m_goBtnObj.gameObject).onClick += Btn_toTask;
    }

    /// <summary>
    /// One reward row for display: the amount, the visible name and the sprite name for the icon.
    /// </summary>
    class rewardData
    {
        public int num;
        public string name;
        public string icon;
        public rewardData(int iNum, string sName, string sIcon)
        {
            num = iNum;
            name = sName;
            icon = sIcon;
        }
    }

    void ShowAward(int gold, int gen, int sunrex)
    {
        // Counts the rewards above zero, and that count selects the layout. For example, gold 100,
        // gem 0 and sunrex 5 give 2, so only the child named Reward2 is activated.
        int awardNum = 0;
        awardNum += (gold > 0) ? 1 : 0;
        awardNum += (gen > 0) ? 1 : 0;
        awardNum += (sunrex > 0) ? 1 : 0;

        Transform itemObj = null;
        for (int idx = 0; idx < m_reward.childCount; ++idx)
        {
            Transform child = m_reward.GetChild(idx);
            // Only children with Reward in their name are toggled; other children of the reward
            // node are left as they are.
            if (child.name.Contains("Reward"))
            {
                if (child.name == ("Reward" + awardNum))
                {
                    itemObj = child;
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        // If no child matches, for instance Reward0 when every amount is zero and no such child
        // exists, every slot stays hidden and nothing is filled.
        if (itemObj == null)
        {
            return;
        }

        // The list order is fixed as gold, gem, sunrex, so slot idx of the chosen layout gets the
        // idx-th nonzero reward. The layout needs at least awardNum children.
        System.Collections.Generic.List<rewardData> list = new System.Collections.Generic.List<rewardData>();

        if (gold > 0)
        {
            list.Add(new rewardData(gold, "金币", "Icon_renwu_money"));
        }
        if (gen > 0)
        {
            list.Add(new rewardData(gen, "钻石", "Icon_renwu_zuanshi"));
        }
        if (sunrex > 0)
        {
            list.Add(new rewardData(sunrex, "精元", "Icon_renwu_jingyuan"));
        }

        for (int idx = 0; idx < awardNum; idx++)
        {
            Transform child = itemObj.GetChild(idx);
            child.Find("Reward_num").GetComponent<UILabel>().text = "x" + list[idx].num;
            child.Find("Reward_name").GetComponent<UILabel>().text = list[idx].name;
            child.Find("Reward_icon").GetComponent<UISprite>().spriteName = list[idx].icon;
        }
    }

    void Btn_toTask(GameObject go)
    {
        GrowTaskGoto();
    }

    /// <summary>
    /// Static, so it can be called without a card instance. When every growth task is done it only
    /// shows a tip.
    /// </summary>
    static public void GrowTaskGoto()
    {
        if (Task.CurGrowTask == null)
        {
            XUtil.ShowErrorTip("成长任务已经全部完成啦！");
            return;
        }
        int taskID = Task.CurGrowTask.Prop.Get<int>(TaskPropType.id);
        TaskCfgProp cfg = DataMgr.TaskCfgs.GetCfg(taskID);
        TaskGoToType gotoType = cfg.Get<TaskGoToType>(TaskCfgPropType.iGoTo);
        // GoNone returns before HideAllPanel, so the current screen stays open.
        if (gotoType == TaskGoToType.GoNone)
        {
            return;
        }
        int param1 = cfg.Get<int>(TaskCfgPropType.iParam1);

        Singleton<MainUI>.Instance.HideAllPanel();
        switch (gotoType)
        {
            case TaskGoToType.GoLevel:
                int goLevelID = param1;
                // Walks the prerequisite chain backward until it reaches a level whose previous
                // level is zero or already cleared. Example: param1 is 105, which needs 104; 104
                // is not cleared and needs 103, which is cleared, so goLevelID ends at 104.
                while (true)
                {
                    MapCfgProp cfgProp = DataMgr.MapCfgs.GetCfg(goLevelID);
                    if (cfgProp == null)
                    {
                        // A level id missing from the map config ends the call here, after the
                        // panels were already hidden.
                        return;
                    }
                    int preLevelID = cfgProp.Get<int>(MapCfgPropType.iPrivLevel);
                    if (preLevelID == 0 || DataMgr.PlayerSelf.GetLevelState(preLevelID))
                    {
                        //当前要去的关卡前面的关卡到现在都打过了，在开启要去的关卡就行
                        break;
                    }
                    else
                    {
                        goLevelID = preLevelID;
                    }
                }
                // An unchanged id means the target level itself is reachable, so its info is
                // opened. Otherwise the chapter is expanded at the earliest uncleared level.
                if (param1 == goLevelID) //要去的关卡之前的关卡都打过了，直接开启要去的关卡
                {
                    Singleton<MainUI>.Instance.ShowMapInfoUI(goLevelID);
                }
                else
                {
                    //添加章节展开功能
                    Singleton<MainUI>.Instance.ChapterExpend(goLevelID);
                }
                break;
            case TaskGoToType.GoAnyLevel:
                Singleton<MainUI>.Instance.ShowLevels();
                break;
            case TaskGoToType.GoZen:
                Singleton<MainUI>.Instance.EnterZenMap();
                break;
            case TaskGoToType.GoHeroStr:
                Singleton<MainUI>.Instance.ShowHeroStrenthen();
                break;
            case TaskGoToType.GoBallistaStr:
                Singleton<MainUI>.Instance.ShowBallistaStrenthen();
                break;
            default:
                break;
        }
    }
}
