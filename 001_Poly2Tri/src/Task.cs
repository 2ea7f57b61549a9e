using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A task (achievement, daily, growth or map task) and the registry of all of them. Each row of
/// the task table becomes an instance of the class its sub type names; map tasks are made per
/// battle from the map's star tasks. Triggers go to the tasks that listen.
/// </summary>
public class Task
{
    /// <summary>Money a paid refresh of the daily tasks costs (NetRefreshTask).</summary>
    public const int RefreshEveryDayTaskMoney = 200;

    private static Dictionary<int, Task> ms_taskList = new Dictionary<int, Task>();
    private static Dictionary<int, Task> ms_mapTaskList = new Dictionary<int, Task>();
    private static Dictionary<int, Task> ms_achieveTaskList = new Dictionary<int, Task>();
    private static Dictionary<int, Task> ms_everyActiveDayTaskList = new Dictionary<int, Task>();
    private static Task ms_curGrowTask = null;

    private TaskProp m_prop = new TaskProp();
    private bool m_isMapTask = false;
    protected int m_curProgress;
    protected int m_taskProgress;

    public TaskProp Prop
    {
        get { return m_prop; }
    }

    public static Dictionary<int, Task> TaskList
    {
        get { return ms_taskList; }
    }

    public static Dictionary<int, Task> MapTaskList
    {
        get { return ms_mapTaskList; }
    }

    public static Dictionary<int, Task> AchieveTaskList
    {
        get { return ms_achieveTaskList; }
    }

    public static Dictionary<int, Task> EveryActiveDayTaskList
    {
        get { return ms_everyActiveDayTaskList; }
    }

    /// <summary>
    /// The growth task to do now; null when every growth task is done and obtained.
    /// </summary>
    public static Task CurGrowTask
    {
        get { return ms_curGrowTask; }
    }

    //-------------------------------------------------------------------------
    // instance

    /// <summary>
    /// Progress starts at 0 toward the row's first parameter (iParam of a map task).
    /// </summary>
    public virtual void Init()
    {
        int id = Prop.Get<int>(TaskPropType.id);
        m_taskProgress = 0;
        if (m_isMapTask)
        {
            MapTaskCfgProp mapCfg = DataMgr.MapTaskCfgs.GetCfg(id);
            if (mapCfg != null)
            {
                m_taskProgress = mapCfg.Get<int>(MapTaskCfgPropType.iParam);
            }
        }
        else
        {
            TaskCfgProp cfg = DataMgr.TaskCfgs.GetCfg(id);
            if (cfg != null)
            {
                m_taskProgress = cfg.Get<int>(TaskCfgPropType.iParam1);
            }
        }
        m_curProgress = 0;
    }

    public virtual void OnTriger(TaskTriger triger, List<object> args = null)
    {
    }

    /// <summary>
    /// A map task's LevelTaskRe as an int; 0 for other tasks.
    /// </summary>
    public virtual int GetCurLevelTaskRe()
    {
        return 0;
    }

    public int GetCurProgress()
    {
        return m_curProgress;
    }

    public int GetMaxProgress()
    {
        return m_taskProgress;
    }

    /// <summary>
    /// Progress from the server's taskdata, the pair (current, target) the task saved last.
    /// </summary>
    public void InitDataAfterGetData()
    {
        List<JSON_TaskData> data = Prop.Get<List<JSON_TaskData>>(TaskPropType.taskdata);
        if (data == null || data.Count == 0)
        {
            return;
        }
        int progress;
        if (int.TryParse(data[0].Key, out progress))
        {
            m_curProgress = Mathf.Min(progress, m_taskProgress);
        }
    }

    /// <summary>
    /// Claims the row's rewards from the server.
    /// </summary>
    public void ObtainAwark()
    {
        int id = Prop.Get<int>(TaskPropType.id);
        TaskCfgProp cfg = DataMgr.TaskCfgs.GetCfg(id);
        if (cfg == null)
        {
            return;
        }
        NetTaskAward.TaskAward(id, cfg.Get<int>(TaskCfgPropType.iGiveGold), cfg.Get<int>(TaskCfgPropType.iGiveGem),
            cfg.Get<int>(TaskCfgPropType.iGiveSunrex), new List<RewardItem>());
    }

    //-------------------------------------------------------------------------
    // registry

    /// <summary>
    /// The class named like the sub type, made for the id; null when no such class exists.
    /// </summary>
    static Task CreateTask(string className, int id, bool isMapTask)
    {
        Type type = Type.GetType(className);
        if (type == null || !type.IsSubclassOf(typeof(Task)))
        {
            Debug.LogError("Task class not found: " + className + " for task " + id);
            return null;
        }
        Task task = (Task)Activator.CreateInstance(type);
        task.m_isMapTask = isMapTask;
        task.Prop.Set<int>(TaskPropType.id, id);
        task.Init();
        return task;
    }

    /// <summary>
    /// One task per row of the task table, all unstarted.
    /// </summary>
    public static void InitTaskList()
    {
        ms_taskList.Clear();
        ms_mapTaskList.Clear();
        ms_everyActiveDayTaskList.Clear();
        foreach (KeyValuePair<int, TaskCfgProp> kv in DataMgr.TaskCfgs.CfgProps)
        {
            SubTaskType subType = kv.Value.Get<SubTaskType>(TaskCfgPropType.iTaskSubType);
            Task task = CreateTask(subType.ToString(), kv.Key, false);
            if (task != null)
            {
                ms_taskList.Add(kv.Key, task);
            }
        }
        SetActiveTaskList();
    }

    /// <summary>
    /// The battle's map tasks, one per star task of the map, in star order.
    /// </summary>
    public static void InitMapTaskList(int mapId)
    {
        ms_mapTaskList.Clear();
        MapCfgProp mapCfg = DataMgr.MapCfgs.GetCfg(mapId);
        if (mapCfg == null)
        {
            return;
        }
        MapCfgPropType[] stars = { MapCfgPropType.iStar1Task, MapCfgPropType.iStar2Task, MapCfgPropType.iStar3Task };
        foreach (MapCfgPropType star in stars)
        {
            int taskId = mapCfg.Get<int>(star);
            MapTaskCfgProp taskCfg = DataMgr.MapTaskCfgs.GetCfg(taskId);
            if (taskCfg == null || ms_mapTaskList.ContainsKey(taskId))
            {
                continue;
            }
            MapTaskType taskType = taskCfg.Get<MapTaskType>(MapTaskCfgPropType.iTaskType);
            Task task = CreateTask(taskType.ToString(), taskId, true);
            if (task != null)
            {
                ms_mapTaskList.Add(taskId, task);
            }
        }
    }

    static TaskType GetTaskType(int id)
    {
        TaskCfgProp cfg = DataMgr.TaskCfgs.GetCfg(id);
        return cfg == null ? TaskType.Null : cfg.Get<TaskType>(TaskCfgPropType.iTaskType);
    }

    /// <summary>
    /// After the server's task states are in: each task's progress from its saved data, the
    /// achievement list and the current growth task (the first, in table order, not yet done and
    /// obtained whose previous task is).
    /// </summary>
    public static void SetActiveTaskList()
    {
        ms_achieveTaskList.Clear();
        ms_curGrowTask = null;
        foreach (KeyValuePair<int, Task> kv in ms_taskList)
        {
            kv.Value.InitDataAfterGetData();
            TaskType type = GetTaskType(kv.Key);
            if (type == TaskType.TaskAchieve)
            {
                ms_achieveTaskList.Add(kv.Key, kv.Value);
            }
            else if (type == TaskType.TaskGrow && ms_curGrowTask == null && !IsThisTaskFinishedAndObtain(kv.Key))
            {
                int prevTask = DataMgr.TaskCfgs.GetCfg(kv.Key).Get<int>(TaskCfgPropType.iPrevTask);
                if (prevTask == 0 || IsThisTaskFinishedAndObtain(prevTask))
                {
                    ms_curGrowTask = kv.Value;
                }
            }
        }
    }

    /// <summary>
    /// Today's daily tasks as the server holds them.
    /// </summary>
    public static void OnLoadEveryDayTaskList()
    {
        ms_everyActiveDayTaskList.Clear();
        foreach (KeyValuePair<int, Task> kv in ms_taskList)
        {
            if (GetTaskType(kv.Key) == TaskType.TaskEveryDay)
            {
                ms_everyActiveDayTaskList.Add(kv.Key, kv.Value);
            }
        }
    }

    /// <summary>
    /// A new day's (or a paid refresh's) daily tasks: each starts again, and the server is told.
    /// </summary>
    public static void InitEveryDayTaskList()
    {
        OnLoadEveryDayTaskList();
        foreach (KeyValuePair<int, Task> kv in ms_everyActiveDayTaskList)
        {
            Task task = kv.Value;
            task.Init();
            task.Prop.Set<int>(TaskPropType.isfinish, 0);
            task.Prop.Set<int>(TaskPropType.isobtain, 0);
            List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
            data.Add(new KeyValuePair<string, string>(task.m_curProgress.ToString(), task.m_taskProgress.ToString()));
            task.Prop.Set<List<JSON_TaskData>>(TaskPropType.taskdata, null);
            if (!string.IsNullOrEmpty(DataMgr.SessionID))
            {
                NetSaveTaskProgress.SaveTaskProgress(kv.Key, (int)TaskType.TaskEveryDay, 0, 0, data);
            }
        }
    }

    /// <summary>
    /// A refresh costs RefreshEveryDayTaskMoney; with showTip, a player short of it is told.
    /// </summary>
    public static bool CanRefreshEveryDayTask(bool showTip)
    {
        if (DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money) >= RefreshEveryDayTaskMoney)
        {
            return true;
        }
        if (showTip)
        {
            XUtil.ShowErrorTip(XError.GetError(XErrorType.MoneyNotEnough).ErrorStr);
        }
        return false;
    }

    public static bool IsThisTaskFinished(int id)
    {
        Task task = null;
        return ms_taskList.TryGetValue(id, out task) && task.Prop.Get<int>(TaskPropType.isfinish) == 1;
    }

    public static bool IsThisTaskObtained(int id)
    {
        Task task = null;
        return ms_taskList.TryGetValue(id, out task) && task.Prop.Get<int>(TaskPropType.isobtain) == 1;
    }

    public static bool IsThisTaskFinishedAndObtain(int id)
    {
        return IsThisTaskFinished(id) && IsThisTaskObtained(id);
    }

    /// <summary>
    /// The trigger goes to today's daily tasks, the achievements not yet finished, the current
    /// growth task and the battle's map tasks; each task decides what the trigger means to it.
    /// </summary>
    public static void OnTaskTriger(TaskTriger triger, List<object> args)
    {
        List<Task> listeners = new List<Task>();
        listeners.AddRange(ms_everyActiveDayTaskList.Values);
        foreach (Task task in ms_achieveTaskList.Values)
        {
            if (task.Prop.Get<int>(TaskPropType.isfinish) != 1)
            {
                listeners.Add(task);
            }
        }
        if (ms_curGrowTask != null)
        {
            listeners.Add(ms_curGrowTask);
        }
        listeners.AddRange(ms_mapTaskList.Values);
        foreach (Task task in listeners)
        {
            task.OnTriger(triger, args);
        }
    }
}
