/// <summary>
/// How an update run ended; UpdateErrorDes holds the text shown for each.
/// </summary>
public enum UpdateError
{
    UpdateError_OK,
    UpdateError_ReadGameConfigFail1,
    UpdateError_ReadGameConfigFail2,
    UpdateError_ReadServerGameVersion,
    UpdateError_ReadStreamingGameVersion,
    UpdateError_ReadResVerFail,
    UpdateError_ReadStreamingFileList,
    UpdateError_ReadServerResVerFail,
    UpdateError_ReadServerFileList,
    UpdateError_ReadServerStreamingGameConfigFail,
    UpdateError_JsonCanNotWrite,
    UpdateError_ABCanNotWrite,
    UpdateError_DownLoadAB,
    UpdateError_AppNeedUpdate,
}
