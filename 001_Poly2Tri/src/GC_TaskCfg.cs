/*
 * Loads the task table from "XmlCfg/task" into a dictionary keyed by id and returns rows by id.
 * Row values live in Props at the TaskCfgPropType index and are cast to the requested type on
 * read.
 */
using System.Collections.Generic;



#region 任务配置

public class TaskCfgProp : PropHolder
{
	public const int MaxRewardNum = 4;
	
	public TaskCfgProp()
        : base(typeof(TaskCfgPropType), true)
    {
    }

    public T Get<T>(TaskCfgPropType type)
    {
        // The unboxing cast throws InvalidCastException unless T is exactly the stored type.
        return (T)Props[(int)type].value;
    }

    public void Set<T>(TaskCfgPropType type, T value)
    {
        Props[(int)type].value = value;
    }
}

public class TaskCfg
{
    public const int MaxTaskReward = 2;
    public const int MaxReward = 4;
    private Dictionary<int, TaskCfgProp> m_cfgProps = new Dictionary<int, TaskCfgProp>();

    public TaskCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<TaskCfgProp>("XmlCfg/task", m_cfgProps, false);
    }

    public Dictionary<int, TaskCfgProp> CfgProps
    {
        get
        {
            return this.m_cfgProps;
        }
    }

    /// <summary>
    /// Returns null when no task has this id.
    /// </summary>
    public TaskCfgProp GetCfg(int id)
    {
        TaskCfgProp prop = null;
        m_cfgProps.TryGetValue(id, out prop);
        return prop;
    }
}

#endregion
