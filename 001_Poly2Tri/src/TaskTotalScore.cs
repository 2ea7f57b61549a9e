/// <summary>
/// Accumulates score toward a target from iParam1 on GetScore triggers. It saves current/target and
/// a done flag after each one, and ignores triggers once the target is reached.
/// </summary>
public class TaskTotalScore : Task
{
    public override void Init()
    {
       TaskCfgProp cfg= DataMgr.TaskCfgs.GetCfg(   Prop.Get<int>(TaskPropType.id) );
       this.m_taskProgress = cfg.Get<int>(TaskCfgPropType.iParam1);
       this.m_curProgress = 0;
    }

    public override void OnTriger(TaskTriger triger, System.Collections.Generic.List<object> args = null)
    {
        if (triger != TaskTriger.GetScore)
        {
            return;
        }

        if(this.m_curProgress>=this.m_taskProgress)
        {
            return;
        }

        // Null or empty args still save, with progress unchanged.
        if(args!=null&&args.Count>0)
        {
            // args[0] must be a boxed int, because it is unboxed directly.
            this.m_curProgress+=(int)args[0];
            // Example: target 1000, progress 900 and a score of 250 give 1150, which is clamped to
            // 1000, so curTaskRe becomes 1.
            if(this.m_curProgress>this.m_taskProgress)
            this.m_curProgress = this.m_taskProgress;
        }
        int curTaskRe = 0;
        if (this.m_curProgress >= this.m_taskProgress)
        {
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
        // The key is the current progress and the value is the target, as decimal strings.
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
