/*
 * Holds the user-facing description text for each update event, plus a dictionary that maps
 * UpdateEvent values to that text and is filled by UpdateEventDicInit.
 */
using System.Collections.Generic;

public static class UpdateEventDes
{
	public static string pUpdateEvent_SetupUpdateInfo = "进入更新检测";
	public static string pUpdateEvent_DownLoadResOnWifi = "开始下资源(在wifi环境下)";
	public static string pUpdateEvent_DownLoadRes = "开始下资源（你不在wifi环境下，请注意流量）";
	public static string pUpdateEvent_RemoveRes = "删除无用资源";
	public static string pUpdateEvent_DownLoadApp = "版本过低，需要更新";
	public static string pUpdateEvent_DetectApp = "开始检测APP版本";
	public static string pUpdateEvent_DetectRes = "开始检测资源版本";
    public static string pUpdateEvent_CopyFile = "开始拷贝文件";


    /// <summary>
    /// Stays empty until UpdateEventDicInit runs, so reading an event through the indexer before
    /// then throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<UpdateEvent, string> UpdateEventDic = new Dictionary<UpdateEvent, string>();
    /// <summary>
    /// Uses the indexer rather than Add, so calling it again overwrites the same eight entries
    /// instead of throwing on duplicate keys.
    /// </summary>
    public static void UpdateEventDicInit()
    {
        UpdateEventDic[UpdateEvent.UpdateEvent_DetectApp] = pUpdateEvent_DetectApp;
        UpdateEventDic[UpdateEvent.UpdateEvent_DetectRes] = pUpdateEvent_DetectRes;
        UpdateEventDic[UpdateEvent.UpdateEvent_DownLoadApp] = pUpdateEvent_DownLoadApp;
        UpdateEventDic[UpdateEvent.UpdateEvent_DownLoadRes] = pUpdateEvent_DownLoadRes;
        UpdateEventDic[UpdateEvent.UpdateEvent_DownLoadResOnWifi] = pUpdateEvent_DownLoadResOnWifi;
        UpdateEventDic[UpdateEvent.UpdateEvent_RemoveRes] = pUpdateEvent_RemoveRes;
        UpdateEventDic[UpdateEvent.UpdateEvent_SetupUpdateInfo] = pUpdateEvent_SetupUpdateInfo;
        UpdateEventDic[UpdateEvent.UpdateEvent_CopyFile] = pUpdateEvent_CopyFile;
    }
}
