using UnityEngine;
using System;

/// <summary>
/// Where a relative path lives for each ArchivePathType. Server is the update server's address
/// (WebAssetbundleBasePath, from game_config.json) and ServerData its bundle tree for this
/// platform; StreamingAssets is the data in the app package and StreamingData its bundle tree;
/// WriteLocal is the device's writable folder and WriteLocalData its bundle tree. Every kind is a
/// URL for WWW, but WriteLocalDataNoWWW, the same folder as WriteLocalData as a file path.
/// </summary>
public static class ArchivePath
{
    public static string WebAssetbundleBasePath = string.Empty;
    private static string ms_streamingAssetsPath = null;
    private static string ms_writeLocalPath = null;

    /// <summary>
    /// Takes the device's folders; the first path asked for does it when nothing has yet.
    /// </summary>
    public static void Init()
    {
        ms_streamingAssetsPath = Application.streamingAssetsPath;
        ms_writeLocalPath = Application.persistentDataPath;
    }

    public static string WriteLocalDataNoWWWPath
    {
        get
        {
            if (ms_writeLocalPath == null)
            {
                Init();
            }
            return ms_writeLocalPath + "/" + ABDefine.GetPlatformName();
        }
    }

    static string FileUrl(string path)
    {
        // Android's package path is already a jar URL.
        if (path.Contains("://"))
        {
            return path;
        }
        return "file://" + path;
    }

    public static string GetResFullPath(string szRelativePath, ArchivePathType eArchivePathType)
    {
        if (ms_streamingAssetsPath == null)
        {
            Init();
        }
        switch (eArchivePathType)
        {
            case ArchivePathType.ArchivePath_Server:
                return WebAssetbundleBasePath + "/" + szRelativePath;
            case ArchivePathType.ArchivePath_ServerData:
                return WebAssetbundleBasePath + "/" + ABDefine.GetPlatformName() + "/" + szRelativePath;
            case ArchivePathType.ArchivePath_StreamingAssets:
                return FileUrl(ms_streamingAssetsPath + "/" + szRelativePath);
            case ArchivePathType.ArchivePath_StreamingData:
                return FileUrl(ms_streamingAssetsPath + "/" + ABDefine.GetPlatformName() + "/" + szRelativePath);
            case ArchivePathType.ArchivePath_WriteLocal:
                return FileUrl(ms_writeLocalPath + "/" + szRelativePath);
            case ArchivePathType.ArchivePath_WriteLocalData:
                return FileUrl(WriteLocalDataNoWWWPath + "/" + szRelativePath);
            default:
                return WriteLocalDataNoWWWPath + "/" + szRelativePath;
        }
    }

    /// <summary>
    /// Server URLs carry a changing query so no cache answers for the server.
    /// </summary>
    public static string GetWWWNoCacheUrl(string szRelativePath, ArchivePathType eArchivePathType)
    {
        string szUrl = GetResFullPath(szRelativePath, eArchivePathType);
        if (eArchivePathType == ArchivePathType.ArchivePath_Server || eArchivePathType == ArchivePathType.ArchivePath_ServerData)
        {
            szUrl += "?t=" + DateTime.Now.Ticks;
        }
        return szUrl;
    }
}
