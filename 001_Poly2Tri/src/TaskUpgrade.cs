/// <summary>
/// Tracks the experience of the player's item for one unit id toward a target; both values come
/// from the task config, iParam1 for the unit and iParam2 for the target. On each ItemStrength
/// trigger it sets progress to that item's current experience rather than adding to it. It then
/// clamps the progress and saves current/target with a done flag.
/// </summary>
public class TaskUpgrade : Task
{
    int m_unitId ;
    public override void Init()
    {
        int taskId = Prop.Get<int>(TaskPropType.id);
       TaskCfgProp cfg= DataMgr.TaskCfgs.GetCfg(taskId );
       this.m_unitId = cfg.Get<int>(TaskCfgPropType.iParam1);
       this.m_taskProgress = cfg.Get<int>(TaskCfgPropType.iParam2);
       this.m_curProgress = 0;
    }

    public override void OnTriger(TaskTriger triger, System.Collections.Generic.List<object> args = null)
    {
        if (triger != TaskTriger.ItemStrength)
        {
            return;
        }
        // Once the target is reached, later triggers return before the item is read.
        if(this.m_curProgress>=this.m_taskProgress)
        {
            return;
        }

        if(args!=null&&args.Count>0)
        {
            int maxExp = 0;
            // Args are only checked for being non-empty; the item comes from
            // Player.GetFirstItemByUnitID.
            int itemID = Player.GetFirstItemByUnitID(this.m_unitId);
            Item maxItem = null;
            if( DataMgr.PlayerSelf.ItemList.TryGetValue(itemID, out maxItem))
            {
                maxExp = maxItem.Prop.Get<int>(ItemPropType.experience);
            }
            else
            {
                // If the player does not hold that item, nothing is saved.
                return;
            }

            this.m_curProgress = maxExp;
            // Example: target 500 with experience 620 gives 500 and curTaskRe 1; experience 300
            // gives 300 and 0.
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
