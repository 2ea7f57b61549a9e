/*
 * Shows the reward popup for a finished task and claims the reward when its button is clicked.
 * GetAward reads the task's id and looks up its config, which gives the title and the gold, gem
 * and sunrex amounts; ShowAward then activates the child layout sized for the number of nonzero
 * amounts and fills its slots. Update shows or hides the panel every frame from m_show and the
 * scene state. ObtainAward sends the amounts stored by the last GetAward, so GetAward must run
 * before the button is clicked.
 */
using UnityEngine;
using System.Collections.Generic;

public class AwardObtainUI : Singleton<AwardObtainUI>
{
    Transform m_obtain;
    Transform m_reward;

    GameObject m_panel;

    UILabel m_titleLabel;

    int m_goldNum;
    int m_gemNum;
    int m_sunrexNum;

    int m_taskId;
    int m_taskType;

    Task m_task;

    /// <summary>
    /// Set only by ShowAward once a layout is filled, and cleared on claim; because Update rewrites
    /// the panel's visibility every frame, this flag decides what stays visible.
    /// </summary>
    public bool m_show = false;

	void Awake ()
    {
        Singleton<AwardObtainUI>.ms_instance = this;

        m_panel = transform.Find("AwardObtainUI").gameObject;
        m_reward = transform.Find("AwardObtainUI/Reward");
        m_obtain = transform.Find("AwardObtainUI/Btn/Obtain");

        m_titleLabel = transform.Find("AwardObtainUI/Title").GetComponent<UILabel>();

        UIEventListener.Get(m_obtain.gameObject).onClick += ObtainAward;

	}

    void Update()
    {
        // The panel appears only after the scene has loaded and MainUI exists, even if a reward is
        // pending.
        if (SceneMgr.IsLoadingDone && MainUI.Instance != null && m_show)
        {
            m_panel.gameObject.SetActive(true);
        }
        else
        {
            m_panel.gameObject.SetActive(false);
        }
    }

    private void ObtainAward(GameObject go)
    {
        AwardObtainUI.Instance.enabled = false;
        m_show = false;

        m_panel.SetActive(false);

        // The list stays empty; the reward values travel only in the three stored amounts.
        List<RewardItem> rewardItems = new List<RewardItem>();

        NetTaskAward.TaskAward(m_taskId, m_goldNum, m_gemNum, m_sunrexNum, rewardItems);
    }

    public void GetAward(Task task)
    {
        m_panel.SetActive(true);

        m_task = task;
        // The same id drives the config lookup here and the claim request in ObtainAward.
        m_taskId = m_task.Prop.Get<int>(TaskPropType.id);

        TaskCfgProp cfg = DataMgr.TaskCfgs.GetCfg(m_taskId);
        m_taskType = cfg.Get<int>(TaskCfgPropType.iTaskType);

        // The title follows the task type (achievement 0, daily 1, growth 2); any other type
        // keeps the previous text.
        if (m_taskType == 0)
        {
            m_titleLabel.text = "成就任务奖励";
        }
        else if(m_taskType == 1)
        {
            m_titleLabel.text = "每日任务奖励";
        }
        else if (m_taskType == 2)
        {
            m_titleLabel.text = "成长任务奖励";
        }

        m_goldNum = cfg.Get<int>(TaskCfgPropType.iGiveGold);
        m_gemNum = cfg.Get<int>(TaskCfgPropType.iGiveGem);
        m_sunrexNum = cfg.Get<int>(TaskCfgPropType.iGiveSunrex);

        ShowAward(m_goldNum, m_gemNum, m_sunrexNum);
    }

    private void ShowAward(int gold, int gen, int sunrex)
    {
        // Counts the nonzero amounts: gold 100, gem 0 and sunrex 5 give 2, which selects the child
        // named "Reward2".
        int iRewardNum = 0;
        iRewardNum += gold > 0 ? 1 : 0;
        iRewardNum += gen > 0 ? 1 : 0;
        iRewardNum += sunrex > 0 ? 1 : 0;

        Transform reward = null;

        for (int i = 0; i < m_reward.childCount; i++)
        {
            Transform tran = m_reward.GetChild(i);

            // Only children whose names contain "Reward" count as layouts; the one with the exact
            // matching name is shown and the others are hidden.
            if (tran.name.Contains("Reward"))
            {
                if (tran.name == "Reward" + iRewardNum)
                {
                    reward = tran;
                    tran.gameObject.SetActive(true);
                }
                else
                {
                    tran.gameObject.SetActive(false);
                }
            }
        }

        // With no matching layout, m_show is never set, so Update keeps the panel hidden.
        if (reward == null)
            return;

        // The order is gold, gem, sunrex with zeros skipped, so layout slot i gets the i-th
        // nonzero amount: with gold 0, gem 50 and sunrex 5, slot 0 shows gems and slot 1 sunrex.
        List<rewardData> listReward = new List<rewardData>();
        if (gold > 0)
        {
            listReward.Add(new rewardData(gold, "金币", "Icon_renwu_money"));
        }
        if(gen>0)
        {
            listReward.Add(new rewardData(gen, "钻石", "Icon_renwu_zuanshi"));
        }
        if(sunrex>0)
        {
            listReward.Add(new rewardData(sunrex, "精元", "Icon_renwu_jingyuan"));
        }

        // Expects the layout to have at least iRewardNum children, each with Reward_num,
        // Reward_name and Reward_icon children.
        for (int i = 0; i < iRewardNum; i++)
        {
            Transform t = reward.GetChild(i);
            t.Find("Reward_num").GetComponent<UILabel>().text = "x" + listReward[i].num;
            t.Find("Reward_name").GetComponent<UILabel>().text = listReward[i].name;
            t.Find("Reward_icon").GetComponent<UISprite>().spriteName = listReward[i].icon;
        }
        m_show = true;
    }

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
}
