/*
 * Maps each UpdateError value to the text shown for it. The public static string fields hold the
 * texts, and UpdateErrorDicInit copies each one into UpdateErrorDic under its enum value. The
 * dictionary starts empty, so it must be initialised before any lookup. The fields are public and
 * writable, so a text changed after init stays out of the dictionary until UpdateErrorDicInit runs
 * again.
 */
using System.Collections.Generic;

public static class UpdateErrorDes
{
	/// <summary>
	/// Display text for each update result, looked up by UpdateError through UpdateErrorDic.
	/// </summary>
	public static string pUpdateError_OK = "更新完成";
	public static string pUpdateError_ReadGameConfigFail1 = "游戏配置无效";
	public static string pUpdateError_ReadGameConfigFail2 = "读取游戏配置失败";
	public static string pUpdateError_ReadServerGameVersion = "读取服务器版本失败";
	public static string pUpdateError_ReadStreamingGameVersion = "读取本地版本失败";
	public static string pUpdateError_ReadResVerFail = "读取本地资源版本失败";
	public static string pUpdateError_ReadStreamingFileList = "读取本地资源列表失败";
	public static string pUpdateError_ReadServerResVerFail = "读取服务器资源版本失败";
	public static string pUpdateError_ReadServerFileList = "读取服务器资源列表失败";
	public static string pUpdateError_ReadServerStreamingGameConfigFail = "读取服务器游戏配置失败";
	public static string pUpdateError_JsonCanNotWrite = "资源列表无法写入";
	public static string pUpdateError_ABCanNotWrite = "资源文件无法写入";
	public static string pUpdateError_DownLoadAB = "下载资源失败";
	public static string pUpdateError_AppNeedUpdate = "版本过低，请下载新版本";

    /// <summary>
    /// Only UpdateErrorDicInit fills this. Before that, an indexer lookup throws
    /// KeyNotFoundException, and TryGetValue returns false.
    /// </summary>
    public static Dictionary<UpdateError, string> UpdateErrorDic = new Dictionary<UpdateError, string>();
    /// <summary>
    /// Uses the indexer rather than Add, so calling it more than once just overwrites the same keys
    /// and does not throw. It sets all fourteen UpdateError values, so a new enum member needs both
    /// a text field and a line here.
    /// </summary>
    public static void UpdateErrorDicInit()
    {
        UpdateErrorDic[UpdateError.UpdateError_OK] = pUpdateError_OK;
        UpdateErrorDic[UpdateError.UpdateError_ReadGameConfigFail1] = pUpdateError_ReadGameConfigFail1;
        UpdateErrorDic[UpdateError.UpdateError_ReadGameConfigFail2] = pUpdateError_ReadGameConfigFail2;
        UpdateErrorDic[UpdateError.UpdateError_ReadServerGameVersion] = pUpdateError_ReadServerGameVersion;
        UpdateErrorDic[UpdateError.UpdateError_ReadStreamingGameVersion] = pUpdateError_ReadStreamingGameVersion;
        UpdateErrorDic[UpdateError.UpdateError_ReadResVerFail] = pUpdateError_ReadResVerFail;
        UpdateErrorDic[UpdateError.UpdateError_ReadStreamingFileList] = pUpdateError_ReadStreamingFileList;
        UpdateErrorDic[UpdateError.UpdateError_ReadServerResVerFail] = pUpdateError_ReadServerResVerFail;
        UpdateErrorDic[UpdateError.UpdateError_ReadServerFileList] = pUpdateError_ReadServerFileList;
        UpdateErrorDic[UpdateError.UpdateError_ReadServerStreamingGameConfigFail] = pUpdateError_ReadServerStreamingGameConfigFail;
        UpdateErrorDic[UpdateError.UpdateError_JsonCanNotWrite] = pUpdateError_JsonCanNotWrite;
        UpdateErrorDic[UpdateError.UpdateError_ABCanNotWrite] = pUpdateError_ABCanNotWrite;
        UpdateErrorDic[UpdateError.UpdateError_DownLoadAB] = pUpdateError_DownLoadAB;
        UpdateErrorDic[UpdateError.UpdateError_AppNeedUpdate] = pUpdateError_AppNeedUpdate;
    }
}
