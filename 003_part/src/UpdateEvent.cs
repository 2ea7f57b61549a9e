/// <summary>
/// Stage of an update run, reported to the update screen; UpdateEventDes holds the text for each.
/// </summary>
public enum UpdateEvent
{
    UpdateEvent_SetupUpdateInfo,
    UpdateEvent_DetectApp,
    UpdateEvent_DetectRes,
    UpdateEvent_DownLoadApp,
    UpdateEvent_DownLoadHttpApp,
    UpdateEvent_DownLoadRes,
    UpdateEvent_DownLoadResOnWifi,
    UpdateEvent_RemoveRes,
    UpdateEvent_CopyFile,
}
