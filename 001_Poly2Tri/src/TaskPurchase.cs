/*
 * Runs a one-step task for buying a specific unit. Init stores the unit type id from iParam1. A
 * BuyHeroOrTower trigger carrying an item id maps it to a unit type through
 * Player.GetUnitTypeIdByItemId, and a match sets progress to 1. The state is then sent to the
 * server, and after the purchase later triggers return early.
 */
using UnityEngine;
using System.Collections.Generic;
// 	购买指定武将或武器
public class TaskPurchase : Task
{
    /// <summary>
    /// Unit type id the bought item must map to.
    /// </summary>
    private int m_unitId;
    public override void Init()
    {
        //先获取任务相关配置信息
        TaskCfgProp TaskCfg = DataMgr.TaskCfgs.GetCfg(Prop.Get<int>(TaskPropType.id));
        // 獲取你要購買的道具Id
        m_unitId = TaskCfg.Get<int>(TaskCfgPropType.iParam1);

        m_taskProgress = 1;
        m_curProgress = 0;
    }
    public override void OnTriger(TaskTriger triger, List<object> args = null)
    {
        if (triger != TaskTriger.BuyHeroOrTower)
        {
            return;
        }

        if (m_curProgress >= m_taskProgress)
        {
            return;
        }

        if (args != null && args.Count > 0)
        {
            // args[0] must be a boxed int item id.
            int itemid = (int)args[0];
            int unitid = Player.GetUnitTypeIdByItemId(itemid);
            // An item that maps to unit type 0 ends the call without sending, while a different
            // nonzero type still sends progress 0.
            if (unitid == 0)
            {
                return;
            }

            if (m_unitId == unitid)
            {
                m_curProgress = 1;
            }
        }

        // Null or empty arguments skip the match but still send the unchanged progress.
        int bIsComplete = 0;
        if (m_curProgress >= m_taskProgress)
        {
            bIsComplete = 1;
        }

        //发送数据到服务器
        int nTaskId = Prop.Get<int>(TaskPropType.id);
        TaskCfgProp TaskCfg = null;
        TaskCfg = DataMgr.TaskCfgs.GetCfg(nTaskId);
        if (TaskCfg == null)
        {
            return;
        }
        int nTaskType = TaskCfg.Get<int>(TaskCfgPropType.iTaskType);
        int nUserId = 0;
        List<KeyValuePair<string, string>> poParams = new List<KeyValuePair<string, string>>();
        // Sends ("0", "1") or ("1", "1") depending on the match, with user id 0.
        KeyValuePair<string, string> param = new KeyValuePair<string, string>(m_curProgress.ToString(), m_taskProgress.ToString());
        poParams.Add(param);
        NetSaveTaskProgress.SaveTaskProgress(nTaskId, nTaskType, bIsComplete, nUserId, poParams);
    }
    public override int GetCurLevelTaskRe()
    {
        return 0;
    }
}
