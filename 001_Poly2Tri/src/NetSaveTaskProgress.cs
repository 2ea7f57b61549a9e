/*
 * Saves one task's progress. The request carries the task id, type, finish and obtain flags and
 * key/value pairs. On a zero error code, the reply's values are written back onto the matching
 * entry in Task.TaskList, which rebuilds its state and has MainUI refresh the task panel for the
 * task's configured type. Errors are only logged, never shown as tips.
 */
using System.Collections.Generic;
using UnityEngine;

//保存任务进度
public class NetSaveTaskProgress
{
	public NetSaveTaskProgress(){}

    public static void SaveTaskProgress(int taskid, int tasktype, int isfinish, int isobtain, List<KeyValuePair<string, string>> taskdata)
    {
        JSON_SaveTaskReq req = new JSON_SaveTaskReq();
        req.sessionid = DataMgr.SessionID;
        req.taskid = taskid;
        req.tasktype = tasktype;
        req.isfinish = isfinish;
        req.isobtain = isobtain;
        req.taskdata = taskdata;

        PostStream writeStream = new PostStream();
        writeStream.BeginWrite(true);
        writeStream.Write("json", req.ToJson());
        writeStream.EndWrite();
        HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.SaveTaskProgress), SaveTaskProgressRet);
    }
    
	//------------------------------------------------
	public static void SaveTaskProgressRet(bool ok, WWW www, byte[] resultBytes, string httpError)
	{
		string error = string.Empty;
		if(ok)
		{
			string key = string.Empty;
			string jsonData = string.Empty;

			PostStream readStream = new PostStream();
			readStream.BeginRead(true, resultBytes);
			readStream.ReadString(ref key);

			JSON_XErrorAck Result = LitJson.JsonMapper.ToObject<JSON_XErrorAck>(key);
			if(Result.error == 0)
			{
				readStream.ReadString(ref jsonData);
				JSON_SaveTaskAck info = LitJson.JsonMapper.ToObject<JSON_SaveTaskAck>(jsonData);
                Task task = null;
                // A reply for a task id that is not in TaskList is ignored.
                if (Task.TaskList.TryGetValue(info.taskid, out task))
                {
                    task.Prop.Set(TaskPropType.id, info.taskid);
                    task.Prop.Set(TaskPropType.isfinish, info.isfinish);
                    task.Prop.Set(TaskPropType.isobtain, info.isobtain);
                    // Stores the reply's list of JSON_TaskData objects, not the KeyValuePair list
                    // that was sent.
                    task.Prop.Set(TaskPropType.taskdata, info.taskdata);

                    // Runs after all four properties are set, so it sees the server's values.
                    task.InitDataAfterGetData();

                    TaskCfgProp prop = null;
                    prop = DataMgr.TaskCfgs.GetCfg(info.taskid);
                    // With no config for the task, the panel refresh is skipped.
                    if (prop == null) return;

                    if (Singleton<MainUI>.Instance != null)
                        Singleton<MainUI>.Instance.ShowTaskInfo(prop.Get<TaskType>(TaskCfgPropType.iTaskType));
                }
			}
			else
			{
				error = "保存任务进度失败： " + Result.msg;
			}
			readStream.EndRead();
		}
		else
		{
			error = "保存任务进度失败, 网络错误： " + httpError;
		}
        if(error != string.Empty)
            Debug.Log(error);
    }
}
