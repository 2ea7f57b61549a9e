/*
 * Claims a task reward: TaskAward posts the task id, reward amounts and items, and TaskAwardRet
 * applies the server's reply to the player, the task and the UI. On error 0 it overwrites money,
 * gem and sunrex and merges the returned items. It also copies isfinish and isobtain onto the
 * cached Task, rebuilds the active task list and refreshes the task display. Unlike the other
 * handlers here, failures are only written to the log, with no error tip.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class NetTaskAward
{
    // 领取任务奖励
    public static void TaskAward(int taskid, int money, int gem, int sunrex, List<RewardItem> items)
    {
        JSON_TaskAwardReq jsonReq = new JSON_TaskAwardReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.taskid = taskid;
        jsonReq.money = money;
        jsonReq.gem = gem;
        jsonReq.sunrex = sunrex;
        jsonReq.items = items;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();

        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.TaskAward), TaskAwardRet);
    }

    // 领取任务奖励的返回响应
    public static void TaskAwardRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        // 获得奖励后  打开玩家操作开关
        if (Singleton<AwardObtainUI>.Instance)
        {
            // Enabled before the result is checked, so the component is switched on for every
            // outcome, including server errors and network failure.
            Singleton<AwardObtainUI>.Instance.enabled = true;
        }
        
        if (ok) // 响应成功，接下来看请求结果
        {
            string jsonResultCode = string.Empty;
            string resultCode = string.Empty;
            
            PostStream postStream = new PostStream();
            postStream.BeginRead(true, resultBytes);
            postStream.ReadString(ref jsonResultCode);		// 先读取返回码
            JSON_XErrorAck ack = JsonMapper.ToObject<JSON_XErrorAck>(jsonResultCode);
            if (ack.error == 0) // 请求成功
            {
                postStream.ReadString(ref resultCode);	// 再读取返回包内容
                JSON_TaskAwardAck retJson = JsonMapper.ToObject<JSON_TaskAwardAck>(resultCode);
                // Logs the task id both as the number and in the string form from
                // XUtil.IDIntToStr.
                Debug.Log("领取任务奖励成功: " + retJson.taskid + "\t: " + XUtil.IDIntToStr(retJson.taskid));

                // 更改玩家数值
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.money, retJson.money);
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, retJson.gem);
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.sunrex, retJson.sunrex);
                // 增加物品
                foreach (JSON_Item retitem in retJson.items)
                {
                    // 检查物品是否存在，因为可能是升级物品（材料类除外）
                    Item item = null;
                    DataMgr.PlayerSelf.ItemList.TryGetValue(retitem.id, out item);
                    if (item != null && XUtil.GetItemTypeByTypeID(retitem.typeid) == ItemType.Material)
                    {
                        item.Prop.Set<int>(ItemPropType.typeid, retitem.typeid);
                        item.Prop.Set<int>(ItemPropType.itemNum, retitem.itemNum);
                    }
                    else
                    {
                        Item addItem = new Item();
                        addItem.Prop.Set<int>(ItemPropType.id, retitem.id);
                        addItem.Prop.Set<int>(ItemPropType.typeid, retitem.typeid);
                        addItem.Prop.Set<int>(ItemPropType.experience, retitem.experience);
                        addItem.Prop.Set<int>(ItemPropType.equipPos, retitem.equippos);
                        addItem.Prop.Set<int>(ItemPropType.itemNum, retitem.itemNum);
                        // 加入 DataMgr
                        DataMgr.PlayerSelf.AddItem(addItem);
                    }
                }

                // 修改任务完成情况
                Task taskObj = null;
                // A task id missing from Task.TaskList skips the flag update but not the steps
                // that follow.
                if (Task.TaskList.TryGetValue(retJson.taskid, out taskObj))
                {
                    taskObj.Prop.Set<int>(TaskPropType.isfinish, retJson.isfinish);
                    taskObj.Prop.Set<int>(TaskPropType.isobtain, retJson.isobtain);
                }

                TaskCfgProp ItemCfg = DataMgr.TaskCfgs.GetCfg(retJson.taskid);
                // With no config for the task, the method returns here, so the active task list is
                // not rebuilt and no task UI is shown.
                if (ItemCfg == null)
                {
                    return;
                }

                // The task type decides the UI below: it is passed to MainUI.ShowTaskInfo, and
                // only TaskGrow opens the GrowNewTaskUI prompt; SetActiveTaskList runs after the
                // task's flags were written.
                TaskType taskType = ItemCfg.Get<TaskType>(TaskCfgPropType.iTaskType);
                // 1.重新设置可执行任务列表
                Task.SetActiveTaskList();

                if (Singleton<MainUI>.Instance != null)
                {
                    // When MainUI is absent, only the task list is refreshed.
                    Singleton<MainUI>.Instance.ShowTaskInfo(ItemCfg.Get<TaskType>(TaskCfgPropType.iTaskType));
                }
                // 2.新手任务完成，提示可继续挑战
                if (taskType == TaskType.TaskGrow && Singleton<GrowNewTaskUI>.Instance)
                {
                    Singleton<GrowNewTaskUI>.Instance.ShowGrowNewUI();
                }
            }
            else
            {
                Debug.Log("领取任务奖励失败： " + ack.msg );
            }

            postStream.EndRead();
        }
        else
        {
            Debug.Log("领取物品失败, 网络错误： " + httpError);
        }
    }

}
