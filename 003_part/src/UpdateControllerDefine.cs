/*
 * Holds the PlayerPrefs key names used by the update flow, and a thin bridge to an Android Java
 * plugin that opens a browser or installs an app package.
 */
using UnityEngine;

public static class UpdateControllerDefine
{
	public static string AppVersionKeyName = "AppVersion";
	public static string ResVersionKeyName = "ResVersion";
	public static string BuildVersionKeyName = "BuildVersion";
    /// <summary>
    /// These three keys store the resume byte offset of the app download, the server app version
    /// the partial file belongs to, and a 0/1 download-complete flag.
    /// </summary>
    public static string DownloadAppKeyName = "DownloadApp";
    public static string LastDownloadAppVerKeyName = "LastDownloadAppVer";
    public static string DownloadAppCompleteKeyName = "DownloadAppComplete";
    
}




/// <summary>
/// Each call looks up the current Unity activity, builds a new plugin object around it and invokes
/// the named Java method. Nothing is cached between calls.
/// </summary>
public static class UpdateNativePlugin
{
    // 打开浏览器下载
    public static void OpenAndroidBrowser(string szUrl)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject activityPlugin = new AndroidJavaObject("com.raltafen.update.NativePlugin", jo);
        activityPlugin.Call("OpenBrowser", szUrl);
    }
    /// <summary>
    /// szPath is the downloaded package file. HttpDownload quits the application right after
    /// calling this.
    /// </summary>
    public static void InstallApp(string szPath)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject activityPlugin = new AndroidJavaObject("com.raltafen.update.NativePlugin", jo);
        activityPlugin.Call("InstallApp", szPath);
    }
}
