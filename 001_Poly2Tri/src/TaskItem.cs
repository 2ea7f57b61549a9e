/*
 * Shows one task row in a reward list. Awake caches the icon, texts, four reward slots, the reward
 * effect node and the confirm button, and binds the button. InitTaskItem looks the key up in both
 * Task.TaskList and the task config, and fills the row only when both exist. It stores the key so
 * the button can find the task again later. Pressing the button shows the reward effect and asks
 * the task to hand out its award.
 */
using UnityEngine;

public class TaskItem : MonoBehaviour {
    
    private int                 m_taskID = 0;
    private UIAsyncImage        m_icon = null;
    private UILabel             m_name = null;                                    
    private UIAsyncImage[]      m_reward = null;
    private UILabel             m_describe = null;
    private UILabel             m_progress = null;
    private Transform           m_ensure = null;
    private Transform           m_rewardShader = null;


	// Use this for initialization
    void Awake()
    {
        // Four reward slots, named reward0 to reward3 under bk, all hidden until a reward fills
        // them.
        m_reward = new UIAsyncImage[4];
        m_rewardShader = transform.Find("UI_Reward");
        m_icon = transform.Find("bk/Icon").GetComponent<UIAsyncImage>();
        m_name = transform.Find("bk/name").GetComponent<UILabel>();
        m_describe = transform.Find("bk/describe").GetComponent<UILabel>();
        m_progress = transform.Find("bk/progress").GetComponent<UILabel>();
        for (int idx = 0; idx < 4; ++idx)
        {
            m_reward[idx] = transform.Find("bk/reward"+idx).GetComponent<UIAsyncImage>();
            m_reward[idx].gameObject.SetActive(false);
        }
        m_ensure = transform.Find("bk/btn_ensure");

		UIEventListener.Get(m_ensure.gameObject).onClick 	+= BtnEnsure_OnClick;
    }

    public void InitTaskItem(int key)
    {
        Task task = null;
        TaskCfgProp taskPropCfg = null;

        Task.TaskList.TryGetValue(key, out task);
	    DataMgr.TaskCfgs.CfgProps.TryGetValue(key, out taskPropCfg);

        // If either lookup fails, the row keeps whatever it showed before, including the old
        // m_taskID.
        if (taskPropCfg == null || task == null)
            return;

        int iFinish = task.Prop.Get<int>(TaskPropType.isfinish);
        int iMaxProgress = task.GetMaxProgress();
        int iCurProgress = task.GetCurProgress();
        string taskName = taskPropCfg.Get<string>(TaskCfgPropType.sTaskName);
        string taskIcon = taskPropCfg.Get<string>(TaskCfgPropType.sIcon);
        string taskDescription = taskPropCfg.Get<string>(TaskCfgPropType.sDescription);
        int iReward1 = taskPropCfg.Get<int>(TaskCfgPropType.iGiveGold);
        int iReward2 = taskPropCfg.Get<int>(TaskCfgPropType.iGiveGem);


        m_rewardShader.gameObject.SetActive(false);
        m_taskID = key;
        // The button state is passed true when the task's finish flag is nonzero.
        ButtonState.SetButtonState(m_ensure, (iFinish != 0));
        m_icon.texName = taskIcon;
        m_name.text = taskName;
        m_describe.text = taskDescription;
        m_progress.text = (iCurProgress + "/" + iMaxProgress);
        
        // rewardType is the next free slot, so rewards pack to the front: with gold 0 and gem 50,
        // the gem amount lands in slot 0. Only gold and gem are read, so at most two slots are
        // used.
        int rewardType = 0;
        ShowQualityUI qualityUI = null;
        for (int idx = 0; idx < 4; ++idx)
            m_reward[idx].gameObject.SetActive(false);
        if (iReward1 != 0 && rewardType < 4)
        {
            m_reward[rewardType].texName = "NE01";
            m_reward[rewardType].gameObject.SetActive(true);
            qualityUI = m_reward[rewardType].GetComponent<ShowQualityUI>();
            // The quality component is optional; the amount is passed both as the value and as the
            // text.
            if (qualityUI != null) qualityUI.ShowItemQuality(iReward1, iReward1.ToString());
            qualityUI = null;
            rewardType++;
        }
        if (iReward2 != 0 && rewardType < 4)
        {
            m_reward[rewardType].texName = "NE01";
            m_reward[rewardType].gameObject.SetActive(true);
            qualityUI = m_reward[rewardType].GetComponent<ShowQualityUI>();
            if (qualityUI != null) qualityUI.ShowItemQuality(iReward2, iReward2.ToString());
            qualityUI = null;
            rewardType++;
        }
    }

    string GetRewardItemIcon(int id)
    {
        // Returns null when the item id has no config entry, otherwise the item's first icon name.
        string iconName = null;
        ItemCfgProp itemCfg = null;
        DataMgr.ItemCfgs.CfgProps.TryGetValue(id, out itemCfg);
        if (itemCfg == null)
        {
            return iconName;
        }
        iconName = itemCfg.Get<string>(ItemCfgPropType.sIcon1);
        return iconName;
    }

    ItemType GetRewardItemType(int id)
    {
        // Falls back to ItemType.None when the item id has no config entry.
        ItemType type = ItemType.None;
        ItemCfgProp itemCfg = null;
        DataMgr.ItemCfgs.CfgProps.TryGetValue(id, out itemCfg);
        if (itemCfg == null)
        {
            return type;
        }
        type = itemCfg.Get<ItemType>(ItemCfgPropType.iItemType);
        return type;
    }

    void BtnEnsure_OnClick(GameObject go)
    {
        Task task = null;
        // The task is looked up again by the stored id, so a task removed from TaskList since init
        // makes the click do nothing.
        Task.TaskList.TryGetValue(m_taskID, out task);
		
        if (task == null)
            return;
		
        m_rewardShader.gameObject.SetActive(true);
        task.ObtainAwark();
    }
}
