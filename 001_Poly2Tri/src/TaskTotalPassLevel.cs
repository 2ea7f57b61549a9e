/// <summary>
/// Counts passed levels toward a target read from the task config's iParam1. After each Passlevel
/// trigger it saves the progress as a current/target string pair plus a done flag. Only Passlevel
/// triggers count, and once progress reaches the target, further triggers are ignored.
/// </summary>
public class TaskTotalPassLevel : Task
{
    public override void Init()
    {
       TaskCfgProp cfg= DataMgr.TaskCfgs.GetCfg(   Prop.Get<int>(TaskPropType.id) );
       this.m_taskProgress = cfg.Get<int>(TaskCfgPropType.iParam1);
       this.m_curProgress = 0;
    }

    public override void OnTriger(TaskTriger triger, System.Collections.Generic.List<object> args = null)
    {
        if (triger != TaskTriger.Passlevel)
        {
            return;
        }
        if(this.m_curProgress>=this.m_taskProgress)
        {
            return;
        }
        if(args!=null&&args.Count>0)
        {
            // Any trigger with non-empty args adds exactly one, whatever the args hold; null or
            // empty args save without counting.
            this.m_curProgress++;
            if(this.m_curProgress>this.m_taskProgress)
            this.m_curProgress = this.m_taskProgress;
        }
        int curTaskRe = 0;
        if (this.m_curProgress >= this.m_taskProgress)
        {
            // A value of 1 marks the target reached, for example with target 5 after the fifth
            // pass.
            curTaskRe = 1;
        }
        int taskId = Prop.Get<int>(TaskPropType.id);
        TaskCfgProp cfg = null;
            cfg = DataMgr.TaskCfgs.GetCfg(taskId);
           if (cfg == null)
           {
               return;
           }
            int taskTypeID = cfg.Get<int>(TaskCfgPropType.iTaskType);
        int taskRe = 0;//任务进度完成方式

        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> valueList = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
        // The key is the current progress and the value is the target, both as decimal strings.
        System.Collections.Generic.KeyValuePair<string, string> kv = new System.Collections.Generic.KeyValuePair<string, string>( this.m_curProgress.ToString(),  this.m_taskProgress.ToString());
        valueList.Add(kv);
        //更新任务数据
        NetSaveTaskProgress.SaveTaskProgress(taskId, taskTypeID, curTaskRe, taskRe, valueList);
    }

    public override int GetCurLevelTaskRe()
    {
        return 0;//total
    }
}
