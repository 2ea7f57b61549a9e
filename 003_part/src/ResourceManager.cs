/*
 * A single persistent component turns resource names into load requests and hands them to a
 * WWWLoaderManager, which it advances every frame. A request name gets a group folder prefix and,
 * for bundle names, a suffix. GetFullPath then picks a streaming or writable location and a size
 * from the local data list, and GetDependWWWLoaderDatas attaches one descriptor per listed
 * dependency. Both dictionaries may be null or assigned later through their properties, and until
 * they are set every load resolves to the streaming location. The Instance getter runs Init before
 * any Update does work.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
    static private ResourceManager m_Instance = null;
    /// <summary>
    /// Guards Init so a second call does nothing, and keeps Update idle until initialisation has
    /// run.
    /// </summary>
    bool m_bInit = false;

 ///////////////////////////////////////////////////
 // 用到的全局变量
    WWWLoaderManager m_kWWWLoaderManager = new WWWLoaderManager();
    /// <summary>
    /// Real time of the previous Update, used to compute the delta passed to Breath.
    /// </summary>
    float mLastUpTime;
    /// <summary>
    /// Keyed by relative path (group folder plus file name); each entry's mStreamFile and mSize
    /// drive GetFullPath and GetMoviePath.
    /// </summary>
    public ABDataInfoDict m_kLocalDataListInfo = null;
    /// <summary>
    /// Keyed by relative path; each entry lists the relative paths of the bundles that path depends
    /// on.
    /// </summary>
    public ABDependInfoDict m_kLocalDependInfoDict = null;
 ///////////////////////////////////////////////////


    static public ResourceManager Instance
    {
        get
        {
            // Created on first access. DontDestroyOnLoad keeps the new GameObject across scene
            // loads, and Init runs right after AddComponent so the manager is ready before its
            // first Update.
            if (m_Instance == null)
            {
                GameObject obj = new GameObject("ResourceManager");
                DontDestroyOnLoad(obj);
                m_Instance = obj.AddComponent<ResourceManager>();
                m_Instance.Init();
            }
            return m_Instance;
        }
    }

    protected void Init()
    {
        if (!m_bInit)
        {
            m_bInit = true;
            Log.Debug("ResourceManager Init");
            // Seeding the timestamp here keeps the first Update delta from covering the whole time
            // since startup.
            mLastUpTime = Time.realtimeSinceStartup;
            ArchivePath.Init();
            m_kWWWLoaderManager.Init();
        }
    }

    void Update()
    {
        if (m_bInit)
        {
            // Real time keeps loading moving even when Time.timeScale is zero; for example,
            // updates at 10.000 s and 10.016 s pass 0.016 to Breath.
            float deltaTime = Time.realtimeSinceStartup - mLastUpTime;
            mLastUpTime = Time.realtimeSinceStartup;
            m_kWWWLoaderManager.Breath(deltaTime);
        }
    }

    public WWWLoaderManager kWWWLoaderManager
    {
        get
        {
            return m_kWWWLoaderManager;
        }
    }

    public ABDataInfoDict kLocalDataListInfo
    {
        get
        {
            return m_kLocalDataListInfo;
        }
        set
        {
            m_kLocalDataListInfo = value;
        }
    }

    public ABDependInfoDict kLocalDependInfoDict
    {
        get
        {
            return m_kLocalDependInfoDict;
        }
        set
        {
            m_kLocalDependInfoDict = value;
        }
    }
    
    /// <summary>
    /// Only stores the URL on ArchivePath.WebAssetbundleBasePath; this manager keeps no copy of it.
    /// </summary>
    public void SetWebBasePath(string url)
    {
        ArchivePath.WebAssetbundleBasePath = url;
    }

    #region Scene资源加载
    public WWWLoader AsyncLoadScene(string resName, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        return AsyncLoadFromABResName(resName, ResourceGroup.ResourceGroupScene, onAsyncLoadComplete, context);
    }
    #endregion

    #region Character资源加载
    public WWWLoader AsyncLoadCharacter(string resName, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        return AsyncLoadFromABResName(resName, ResourceGroup.ResourceGroupCharacter, onAsyncLoadComplete, context);
    }
    #endregion

    #region GUI资源加载
    public WWWLoader AsyncLoadGUI(string resName, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        return AsyncLoadFromABResName(resName, ResourceGroup.ResourceGroupGUI, onAsyncLoadComplete, context);
    }
    #endregion

    #region Audio资源加载
    /// <summary>
    /// Audio uses the path that appends no suffix, so resName must already carry its file
    /// extension.
    /// </summary>
    public WWWLoader AsyncLoadAudio(string resName, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        return AsyncLoadFromResNameWithSuffix(resName, ResourceGroup.ResourceGroupAudio, onAsyncLoadComplete, context);
    }
    #endregion

    #region Effect资源加载    
    public WWWLoader AsyncLoadEffect(string resName, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        return AsyncLoadFromABResName(resName, ResourceGroup.ResourceGroupEffect, onAsyncLoadComplete, context);
    }
    #endregion

    #region Tex资源加载
    public WWWLoader AsyncLoadTex(string resName, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        return AsyncLoadFromABResName(resName, ResourceGroup.ResourceGroupTex, onAsyncLoadComplete, context);        
    }
    #endregion

    #region 从AB资源名中加载
    /// <summary>
    /// A null or empty name returns null after a warning, so callers must check the result.
    /// Otherwise the bundle suffix from ABDefine is appended, so "hero" becomes "hero" plus that
    /// suffix, and AsyncLoad then prefixes the group folder.
    /// </summary>
    public WWWLoader AsyncLoadFromABResName(string resName, ResourceGroup eResourceGroup = ResourceGroup.ResourceGroupInvalid, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        if (resName == string.Empty || resName == null)
        {
            Debug.LogWarning("AsyncLoadFromABResName szRelativePath is empty");
            return null;
        }
        string resNameWithSuffix = resName + ABDefine.szSuffix;
        return AsyncLoad(resNameWithSuffix, eResourceGroup, onAsyncLoadComplete, context);
    }
    #endregion

    #region Sound资源加载
    /// <summary>
    /// Same empty check as AsyncLoadFromABResName, but nothing is appended, for names that already
    /// include their extension.
    /// </summary>
    public WWWLoader AsyncLoadFromResNameWithSuffix(string resNameWithSuffix, ResourceGroup eResourceGroup = ResourceGroup.ResourceGroupInvalid, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        if (resNameWithSuffix == string.Empty || resNameWithSuffix == null)
        {
            Debug.LogWarning("AsyncLoadFromOggResName szRelativePath is empty");
            return null;
        }
        return AsyncLoad(resNameWithSuffix, eResourceGroup, onAsyncLoadComplete, context);
    }
    #endregion

    /// <summary>
    /// With an invalid group the path is used as given and no folder is prefixed. The prefixed
    /// relative path is the key looked up in both dictionaries, so it must match their entries
    /// exactly; every descriptor field is filled before the manager receives it.
    /// </summary>
    public WWWLoader AsyncLoad(string szRelativePath, ResourceGroup eResourceGroup = ResourceGroup.ResourceGroupInvalid, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        if (eResourceGroup != ResourceGroup.ResourceGroupInvalid)
        {
            szRelativePath = ABDefine.GetResourceGroupPathName(eResourceGroup) + "/" + szRelativePath;
        }
        WWWLoaderData kWWWLoaderData = WWWLoaderData.CreateWWWLoader(szRelativePath);
        // 设定全路径, 大小
        GetFullPath(szRelativePath, ref kWWWLoaderData);
        // 设定资源类型
        kWWWLoaderData.eResourceGroup = eResourceGroup;
        kWWWLoaderData.eWWWAssetType = ABDefine.GetWWWAssetType(eResourceGroup);
        // 设定依赖项
        GetDependWWWLoaderDatas(szRelativePath, ref kWWWLoaderData);

        return m_kWWWLoaderManager.AsyncLoad(kWWWLoaderData, onAsyncLoadComplete, context);
    }

    /// <summary>
    /// Returns the platform-prefixed relative path when the movie is marked as a stream file, is
    /// missing from the list, or no list is loaded. It returns the writable local path only for
    /// listed entries with mStreamFile false.
    /// </summary>
    public string GetMoviePath(string movieName)
    {
        string szRelativePath = ABDefine.GetResourceGroupPathName(ResourceGroup.ResourceGroupMovie) + "/" + movieName;
        string szStreamFullPath = ABDefine.GetPlatformName() + "/" + szRelativePath;
        string szFullPath = ArchivePath.GetResFullPath(szRelativePath, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
        if (kLocalDataListInfo != null) {
            if (kLocalDataListInfo.mkDictABDataInfo.ContainsKey(szRelativePath))
            {
                if (kLocalDataListInfo.mkDictABDataInfo[szRelativePath].mStreamFile)
                {
                    return szStreamFullPath;
                }
                else
                {
                    return szFullPath;
                }
            }
            else
            {
                return szStreamFullPath;
            }
        }
        else {
            return szStreamFullPath;
        }
    }
		
    // 根据相对路径获得完整路径    
    protected void GetFullPath(string resPath, ref WWWLoaderData kWWWLoaderData)
    {
        // A listed entry goes to the streaming or writable location according to mStreamFile and
        // takes its size from the list. An unlisted path, or any path while no list is loaded,
        // goes to the streaming location and keeps the default size of 1.
        if (kLocalDataListInfo!=null)
        {
            if (kLocalDataListInfo.mkDictABDataInfo.ContainsKey(resPath))
            {
                if (kLocalDataListInfo.mkDictABDataInfo[resPath].mStreamFile)
                {
                    kWWWLoaderData.szFullPath = ArchivePath.GetResFullPath(resPath, ArchivePathType.ArchivePath_StreamingData);
                    kWWWLoaderData.eArchivePathType = ArchivePathType.ArchivePath_StreamingData;
                }
                else
                {
                    kWWWLoaderData.szFullPath = ArchivePath.GetResFullPath(resPath, ArchivePathType.ArchivePath_WriteLocalData);
                    kWWWLoaderData.eArchivePathType = ArchivePathType.ArchivePath_WriteLocalData;
                }
                kWWWLoaderData.uFileSize = kLocalDataListInfo.mkDictABDataInfo[resPath].mSize;
                // Sizes weight WWWLoader progress, so zero is raised to 1; in progressex a zero
                // size would give 0 / 0 and a NaN progress.
                if (kWWWLoaderData.uFileSize == 0)
                {
						kWWWLoaderData.uFileSize = 1;
                }
            }
            else
            {
                // 如果没有信息, 从StreamingAsset中读取
                kWWWLoaderData.eArchivePathType = ArchivePathType.ArchivePath_StreamingData;
                kWWWLoaderData.szFullPath = ArchivePath.GetResFullPath(resPath, ArchivePathType.ArchivePath_StreamingData);
            }
        }
        else
        {
            // 如果没有字典，从StreamingAsset读取
            kWWWLoaderData.eArchivePathType = ArchivePathType.ArchivePath_StreamingData;
            kWWWLoaderData.szFullPath = ArchivePath.GetResFullPath(resPath, ArchivePathType.ArchivePath_StreamingData);
        }
    }
    // 获得依赖项信息    
    protected void GetDependWWWLoaderDatas(string szRelativePath, ref WWWLoaderData kWWWLoaderData)
    {
        // With no dictionary or no entry, nothing is attached and kDependWWWLoaderDatas stays
        // null. Dependency paths are used exactly as listed, with no group prefix, and their group
        // stays invalid; only path, size and an asset type derived from the path are set.
        // Dependencies of dependencies are not expanded here.
        if (kLocalDependInfoDict != null && kLocalDependInfoDict.mkABDependInfoDict.ContainsKey(szRelativePath))
        {
            kWWWLoaderData.kDependWWWLoaderDatas = new System.Collections.Generic.List<WWWLoaderData>();
            foreach (string dependRelativePath in kLocalDependInfoDict.mkABDependInfoDict[szRelativePath])
            {
                WWWLoaderData kWWWLoaderDataDepend = WWWLoaderData.CreateWWWLoader(dependRelativePath);
                // 设定全路径, 大小
                GetFullPath(dependRelativePath, ref kWWWLoaderDataDepend);
                // 设定资源类型
                kWWWLoaderDataDepend.eWWWAssetType = ABDefine.GetWWWAssetTypeInDep(dependRelativePath);
                kWWWLoaderData.kDependWWWLoaderDatas.Add(kWWWLoaderDataDepend);
            }
        }
    }

    #region File加载    
    /// <summary>
    /// Bypasses the data list and dependency lookup. The caller picks the location, ArchivePath
    /// builds a no-cache URL, and the asset type is left at its field default.
    /// </summary>
    public WWWLoader AsyncLoadFile(string szRelativePath, ArchivePathType eArchivePathType, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        WWWLoaderData kWWWLoaderData = WWWLoaderData.CreateWWWLoader(szRelativePath);
        kWWWLoaderData.eArchivePathType = eArchivePathType;
        kWWWLoaderData.szFullPath = ArchivePath.GetWWWNoCacheUrl(szRelativePath, eArchivePathType);
        return m_kWWWLoaderManager.AsyncLoad(kWWWLoaderData, onAsyncLoadComplete, context);
    }
    #endregion

    #region ServerUrl
    /// <summary>
    /// Requests a text resource from the server location through a no-cache URL. No group, size or
    /// dependencies are set, so progress is weighted by the default size of 1.
    /// </summary>
    public WWWLoader OpenUrl(string szRelativePath, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        WWWLoaderData kWWWLoaderData = WWWLoaderData.CreateWWWLoader(szRelativePath);
        kWWWLoaderData.eArchivePathType = ArchivePathType.ArchivePath_Server;
        kWWWLoaderData.szFullPath = ArchivePath.GetWWWNoCacheUrl(szRelativePath, ArchivePathType.ArchivePath_Server);
        kWWWLoaderData.eWWWAssetType = WWWAssetType.WWWAssetType_Text;
		return m_kWWWLoaderManager.AsyncLoad(kWWWLoaderData, onAsyncLoadComplete, context);
    }
    #endregion

    #region DataUrl
    /// <summary>
    /// Like OpenUrl but for the server data location, and the asset type is not set to text.
    /// </summary>
    public WWWLoader OpenDataUrl(string szRelativePath, AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        WWWLoaderData kWWWLoaderData = WWWLoaderData.CreateWWWLoader(szRelativePath);
        kWWWLoaderData.eArchivePathType = ArchivePathType.ArchivePath_ServerData;
        kWWWLoaderData.szFullPath = ArchivePath.GetWWWNoCacheUrl(szRelativePath, ArchivePathType.ArchivePath_ServerData);
        return m_kWWWLoaderManager.AsyncLoad(kWWWLoaderData, onAsyncLoadComplete, context);
    }
    #endregion
    
    #region 卸载WWWLoader
    /// <summary>
    /// bForce is passed through unchanged; the manager decides what it releases.
    /// </summary>
    public void UnloadWWWLoader(WWWLoader wwwLoader, bool bForce = false)
    {
        m_kWWWLoaderManager.UnloadWWWLoader(wwwLoader, bForce);
    }
    public void ClearAllExceptNerverRelase()
    {
        m_kWWWLoaderManager.ClearAllExceptNerverRelase();
    }
    #endregion
}
