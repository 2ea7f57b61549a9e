/*
 * Plain data records for a four-part app version and per-bundle entries (group, hash string, size,
 * stream flag, asset type), plus dictionaries keyed by string that map to those entries or to
 * string lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameVersion
{
    public VersionInfo mAppVersion = new VersionInfo();
    public bool mNotEqualUpdate = false;
}


public class ABDataVer
{
    public string mResVer;
}

public class ABDataInfo
{
    public ResourceGroup mResourceGroup;
    public string mDataMD5;
    public uint mSize;
    //是否单文件下载
    public bool mStreamFile;
    public WWWAssetType mAssetType = WWWAssetType.WWWAssetType_Asset;
};


public class ABDependInfoDict
{
    public Dictionary<string, List<string>> mkABDependInfoDict = new Dictionary<string, List<string>>();
}

public class ABDataInfoDict
{
    public Dictionary<string, ABDataInfo> mkDictABDataInfo = new Dictionary<string, ABDataInfo>();
}
