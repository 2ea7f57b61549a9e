using System.Collections.Generic;
using System.IO;

/// <summary>
/// Compares bundle lists: what the device lacks and what it holds that the server dropped.
/// </summary>
public static class DataListInfo
{
    /// <summary>
    /// Every bundle the list says was downloaded is still on disk.
    /// </summary>
    public static bool CheckAllRes(ABDataInfoDict kLocal)
    {
        foreach (KeyValuePair<string, ABDataInfo> kv in kLocal.mkDictABDataInfo)
        {
            if (!kv.Value.mStreamFile && !File.Exists(ArchivePath.GetResFullPath(kv.Key, ArchivePathType.ArchivePath_WriteLocalDataNoWWW)))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// kDown gets the server's entries that are new, changed (by MD5), missing from disk, or still
    /// in the package when bReadOnlyNoFileList says the package has none; kRemove gets the local
    /// entries the server no longer lists.
    /// </summary>
    public static void GetDiff(ref ABDataInfoDict kDown, ref ABDataInfoDict kRemove, ABDataInfoDict kLocal, ABDataInfoDict kServer, bool bReadOnlyNoFileList)
    {
        kDown.mkDictABDataInfo.Clear();
        kRemove.mkDictABDataInfo.Clear();
        foreach (KeyValuePair<string, ABDataInfo> kv in kServer.mkDictABDataInfo)
        {
            ABDataInfo kLocalInfo = null;
            kLocal.mkDictABDataInfo.TryGetValue(kv.Key, out kLocalInfo);
            bool bNeed = kLocalInfo == null
                || kLocalInfo.mDataMD5 != kv.Value.mDataMD5
                || (kLocalInfo.mStreamFile && bReadOnlyNoFileList)
                || (!kLocalInfo.mStreamFile && !File.Exists(ArchivePath.GetResFullPath(kv.Key, ArchivePathType.ArchivePath_WriteLocalDataNoWWW)));
            if (bNeed)
            {
                kDown.mkDictABDataInfo[kv.Key] = kv.Value;
            }
        }
        foreach (KeyValuePair<string, ABDataInfo> kv in kLocal.mkDictABDataInfo)
        {
            if (!kServer.mkDictABDataInfo.ContainsKey(kv.Key))
            {
                kRemove.mkDictABDataInfo[kv.Key] = kv.Value;
            }
        }
    }
}
