/*
 * Displays one task row with a reward icon, a description, a progress bar and a three-way status.
 * InitTaskItem stores the task, then refreshes the state, progress, description and icon from the
 * task's properties and its config entry. Rows are reused, so each call rewrites those parts. The
 * obtain status node doubles as the claim button, which passes the stored task to the
 * AwardObtainUI singleton.
 */
using UnityEngine;

public class TaskingItem : MonoBehaviour
{
    UISprite                m_icon;
    UILabel                 m_iconText;
    UILabel                 m_taskDes;
    Transform               m_status;
    Transform[]             m_mark;
    Transform               m_process;
    Transform               m_obtainObj;
    Transform               m_processObj;
    Transform               m_completeObj;

    Task                    m_task;

    void Awake()
    {
        m_icon = transform.Find("Icon_frame/Icon_icon").GetComponent<UISprite>();
        m_iconText = transform.Find("Icon_frame/Label").GetComponent<UILabel>();
        m_taskDes = transform.Find("Dynamic_text/Title").GetComponent<UILabel>();
        m_process = transform.Find("progress");
        m_obtainObj = transform.Find("Task_status/status_0");
        m_processObj = transform.Find("Task_status/status_1");
        m_completeObj = transform.Find("Task_status/status_2");
        m_status = transform.Find("Task_status");
        // Holds only status_0 and status_1, the same nodes as m_obtainObj and m_processObj.
        m_mark = new Transform[2];
        for (int idx = 0; idx < 2; ++idx)
        {
            m_mark[idx] = m_status.Find("status_" + idx);
        }

        UIEventListener.Get(m_obtainObj.gameObject).onClick += OnObtainAward;
    }

    void OnObtainAward(GameObject go)
    {
        if (m_task != null)
        {
            Singleton<AwardObtainUI>.Instance.GetAward(m_task);
        }
    }

    /// <summary>
    /// Shows the mark whose index equals status and hides the other; a status of 2 or more hides
    /// both.
    /// </summary>
    void ChangeItemSprite(int status)
    {
        for (int idx = 0; idx < 2; ++idx)
        {
            m_mark[idx].gameObject.SetActive((status == idx));
        }
    }

    public void InitTaskItem(Task task)
    {
        m_task = task;
        
        //状态显示
        SetItemState(task);

        //进度显示
        SetItemProgress(task);

        //任务描述
        SetItemDescription(task);

        //奖励
        SetItemIcon(task);
    }

    void SetItemIcon(Task task)
    {
        int taskID = task.Prop.Get<int>(TaskPropType.id);
        TaskCfgProp cfg = DataMgr.TaskCfgs.GetCfg(taskID);
        int iGold = cfg.Get<int>(TaskCfgPropType.iGiveGold);
        int iGem = cfg.Get<int>(TaskCfgPropType.iGiveGem);
        int iSunrex = cfg.Get<int>(TaskCfgPropType.iGiveSunrex);
        // Only the first positive reward in the order gold, gem, sunrex is shown. If none is
        // positive, the icon and count keep the values from the row's previous use.
        if (iGold > 0)
        {
            m_icon.spriteName = "Icon_renwu_money";
            m_iconText.text = "x" + iGold;
        }
        else if (iGem > 0)
        {
            m_icon.spriteName = "Icon_renwu_zuanshi";
            m_iconText.text = "x" + iGem;
        }
        else if (iSunrex > 0)
        {
            m_icon.spriteName = "Icon_renwu_jingyuan";
            m_iconText.text = "x" + iSunrex;
        }

    }
    void SetItemDescription(Task task)
    {
        int taskID = task.Prop.Get<int>(TaskPropType.id);
        TaskCfgProp cfg = DataMgr.TaskCfgs.GetCfg(taskID);
        m_taskDes.text = cfg.Get<string>(TaskCfgPropType.sDescription);
    }

    void SetItemProgress(Task task)
    {
        int curProg = task.GetCurProgress();
        int maxProg = task.GetMaxProgress();
        UILabel progNum = m_process.Find("Label_jindu").GetComponent<UILabel>();
        progNum.text = (curProg + "/" + maxProg);
        UISlider progBar = m_process.Find("jinduBk").GetComponent<UISlider>();
        // The progress ratio as a float, e.g. 7 of 20 gives 0.35.
        progBar.value = (float)curProg / (float)maxProg;
    }

    void SetItemState(Task task)
    {
        int isFinished = task.Prop.Get<int>(TaskPropType.isfinish);
        int isObtain = task.Prop.Get<int>(TaskPropType.isobtain);
        // Finished and claimed shows status_2, finished but unclaimed shows the claim node
        // status_0, and unfinished shows status_1. Only a value of exactly 1 counts for either
        // flag.
        if (isFinished == 1)
        {
            if (isObtain == 1)
            {
                m_obtainObj.gameObject.SetActive(false);
                m_processObj.gameObject.SetActive(false);
                m_completeObj.gameObject.SetActive(true);
            }
            else
            {
                m_obtainObj.gameObject.SetActive(true);
                m_processObj.gameObject.SetActive(false);
                m_completeObj.gameObject.SetActive(false);
            }
        }
        else
        {
            m_obtainObj.gameObject.SetActive(false);
            m_processObj.gameObject.SetActive(true);
            m_completeObj.gameObject.SetActive(false);
        }
    }
}
