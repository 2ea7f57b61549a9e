/*
 * Popup that announces the current growth task and its rewards. ShowGrowNewUI reads the task
 * config, fills the name and description and passes the gold, gem and sunrex amounts to ShowAward,
 * which picks the reward layout and sets m_show. Update keeps the panel visible only while m_show
 * is set, loading is done and MainUI exists. Both buttons clear m_show, and Goto also calls
 * TaskGrowupUI.GrowTaskGoto.
 */
using UnityEngine;

public class GrowNewTaskUI : Singleton<GrowNewTaskUI>
{
    private Transform m_reward;
    private Transform m_cancelBtn;
    private Transform m_gotoBtn;
    private GameObject m_panel;
    private UILabel m_taskName;
    private UILabel m_taskDesc;
    /// <summary>
    /// Wanted visibility; Update applies it every frame, so setting the panel active directly is
    /// undone on the next frame.
    /// </summary>
    public bool m_show = false;

    void Awake()
    {
        ms_instance = this;
        m_panel = transform.Find("GrowNewTaskUI").gameObject;
        m_taskName = m_panel.transform.Find("Title").GetComponent<UILabel>();
        m_taskDesc = m_panel.transform.Find("Target").GetComponent<UILabel>();

        m_reward = transform.Find("GrowNewTaskUI/Reward");
        m_cancelBtn = transform.Find("GrowNewTaskUI/Btn/Cancel");
        m_gotoBtn = transform.Find("GrowNewTaskUI/Btn/Goto");

        UIEventListener.Get(m_cancelBtn.gameObject).onClick += OnCancelBtn_Click;
        UIEventListener.Get(m_gotoBtn.gameObject).onClick += OnGotoBtn_Click;
    }

    public void OnCancelBtn_Click(GameObject go)
    {
        m_show = false;
        m_panel.SetActive(false);
    }
    public void OnGotoBtn_Click(GameObject go)
    {
        m_show = false;
        m_panel.SetActive(false);
        TaskGrowupUI.GrowTaskGoto();
    }

    public void ShowGrowNewUI()
    {
        // With no current growth task nothing changes and the panel keeps its state.
        if (Task.CurGrowTask == null)
        {
            return;
        }

        int taskID = Task.CurGrowTask.Prop.Get<int>(TaskPropType.id);
        TaskCfgProp dbCfg = DataMgr.TaskCfgs.GetCfg(taskID);

        int gold = dbCfg.Get<int>(TaskCfgPropType.iGiveGold);
        int gem = dbCfg.Get<int>(TaskCfgPropType.iGiveGem);
        int sunrex = dbCfg.Get<int>(TaskCfgPropType.iGiveSunrex);
        m_taskName.text = dbCfg.Get<string>(TaskCfgPropType.sTaskName);
        m_taskDesc.text = dbCfg.Get<string>(TaskCfgPropType.sDescription);

        ShowAward(gold, gem, sunrex);
    }

    void Update()
    {
        // Also hides the panel while a scene loads or when MainUI is absent, and shows it again
        // once both hold if m_show is still true.
        if (SceneMgr.IsLoadingDone && Singleton<MainUI>.Instance != null && m_show)
        {
            m_panel.gameObject.SetActive(true);
        }
        else
        {
            m_panel.gameObject.SetActive(false);
        }
    }

    class rewardData{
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
        // Counts reward kinds with a positive amount, from 0 to 3; e.g. gold 100, gem 0, sunrex 20
        // gives 2.
        int rewardCount = 0;
        rewardCount += gold > 0 ? 1 : 0;
        rewardCount += gen > 0 ? 1 : 0;
        rewardCount += sunrex > 0 ? 1 : 0;

        Transform rewardNum = null;
        for (int i = 0; i < m_reward.childCount; i++)
        {
            Transform showReward = m_reward.GetChild(i);

            if (showReward.name.Contains("Reward"))
            {
                // Only the child named "Reward" plus that count, e.g. Reward2, is shown, and other
                // Reward children are hidden. If no such child exists, nothing is filled and
                // m_show is left unchanged.
                if (showReward.name == "Reward" + rewardCount)
                {
                    rewardNum = showReward;
                    showReward.gameObject.SetActive(true);
                }
                else
                {
                    showReward.gameObject.SetActive(false);
                }
            }
        }

        if (rewardNum == null)
        {
            return;
        }

        // Rewards go in the fixed order gold, gem, sunrex, so layout slot i gets the i-th positive
        // reward; in the example gold fills slot 0 and sunrex slot 1.
        System.Collections.Generic.List<rewardData> lstreward = new System.Collections.Generic.List<rewardData>();
        if (gold > 0)
        {
            lstreward.Add(new rewardData(gold, "金币", "Icon_renwu_money"));
        }
        if (gen > 0)
        {
            lstreward.Add(new rewardData(gen, "钻石", "Icon_renwu_zuanshi"));
        }
        if (sunrex > 0)
        {
            lstreward.Add(new rewardData(sunrex, "精元", "Icon_renwu_jingyuan"));
        }
        // The chosen layout needs at least rewardCount children, each with Reward_num, Reward_name
        // and Reward_icon.
        for (int i = 0; i < rewardCount; i++)
        {
            Transform rew = rewardNum.GetChild(i);
            rew.Find("Reward_num").GetComponent<UILabel>().text = "x" + lstreward[i].num;
            rew.Find("Reward_name").GetComponent<UILabel>().text = lstreward[i].name;
            rew.Find("Reward_icon").GetComponent<UISprite>().spriteName = lstreward[i].icon;
        }

        // Set last, so the panel appears only after the labels are filled.
        m_show = true; //通知界面展示出来
    }
}
