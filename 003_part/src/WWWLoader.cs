/*
 * Each WWWLoader carries one request, described by a WWWLoaderData, through a state machine that
 * its owner advances with Breath. BeginLoad leaves the initial state, dependencies are awaited
 * when present, and then a WWW is created and retried on error until it finishes. Dependencies are
 * other WWWLoader objects that count their dependents through AddDepend and ReleaseDepend, and ask
 * the manager to unload them when the count returns to zero. OnWWWLoaded turns the finished
 * download into a bundle and assets, ClearWWWLoader releases them, and SameRequestCache queues
 * callbacks waiting on one loader.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public delegate void AsyncLoadCompleteHandler(WWWLoader resObj, object context);

/// <summary>
/// Pairs a completion callback with the context object it is called back with.
/// </summary>
public class SRCData
{
    public AsyncLoadCompleteHandler callback;
    public object contex;
    public SRCData(AsyncLoadCompleteHandler vCB, object vContex)
    {
        callback = vCB;
        contex = vContex;
    }
}

public class DepResLoadWrap
{
    public string m_szResPath;
    public WWWAssetType m_eWWWAssetType;

    public DepResLoadWrap(string szResPath, WWWAssetType eWWWAssetType)
    {
        m_szResPath = szResPath;
        m_eWWWAssetType = eWWWAssetType;
    }
}

/// <summary>
/// CallBackAll calls every queued callback with its own context, in the order added, and then
/// empties the queue. A callback must not add to the same cache while that loop runs, since the
/// list is being enumerated. Callback calls a single handler and leaves the queue alone.
/// </summary>
public class SameRequestCache
{
    protected System.Collections.Generic.LinkedList<SRCData> m_kRequestList = new  System.Collections.Generic.LinkedList<SRCData>();
    private System.Collections.Generic.LinkedList<SRCData> kRequestList
    {
        get
        {
            return m_kRequestList;
        }
    }
    public void AddRequest(SRCData kSRCData)
    {
        m_kRequestList.AddLast(kSRCData);
    }
    public void ClearAllRequest()
    {
        m_kRequestList.Clear();
    }
    public void Callback(AsyncLoadCompleteHandler onAsyncLoadComplete, WWWLoader resObj, object context)
    {
        if (onAsyncLoadComplete != null)
            onAsyncLoadComplete(resObj, context);
    }
    public void CallBackAll(WWWLoader resObj)
    {
        foreach (SRCData kSRCData in m_kRequestList)
        {
            if (kSRCData.callback != null)
            {
                kSRCData.callback(resObj, kSRCData.contex);
            }
        }
        m_kRequestList.Clear();
    }
}

/// <summary>
/// kDependWWWLoaderDatas holds dependency descriptors, while kDependWWWLoaders holds the loaders
/// that WWWLoader actually waits on, counts and releases.
/// </summary>
public class WWWLoaderData
{
    public string szRelativePath;
    public string szFullPath;
    public WWWAssetType eWWWAssetType;
    public ResourceGroup eResourceGroup;
    public List<WWWLoaderData> kDependWWWLoaderDatas;
    public List<WWWLoader> kDependWWWLoaders;
    public ArchivePathType eArchivePathType;
    /// <summary>
    /// Number of retries after the first failed attempt; with 3, a path that keeps failing is
    /// fetched four times before the loader finishes with the error.
    /// </summary>
    public int nMaxTryCount = 3;
    /// <summary>
    /// Weight of this file in progress calculations; where sizes come from the data list, it is
    /// kept at 1 or more.
    /// </summary>
    public uint uFileSize = 1;
    public float fTimeOut = 60;
    
    public static WWWLoaderData CreateWWWLoader(string szRelativePath, string szFullPath, 
        WWWAssetType eWWWAssetType = WWWAssetType.WWWAssetType_Unknown,
        ResourceGroup eResourceGroup = ResourceGroup.ResourceGroupInvalid,
        int nMaxTryCount = 3,
        uint uFileSize = 1,
        float fTimeOut = 60,
        List<WWWLoaderData> kDependWWWLoaderDatas = null)
    {
        return new WWWLoaderData
        {
            szRelativePath = szRelativePath,
            szFullPath = szFullPath,
            eWWWAssetType = eWWWAssetType,
            eResourceGroup = eResourceGroup,
            nMaxTryCount = nMaxTryCount,
            uFileSize = uFileSize,
            kDependWWWLoaderDatas = kDependWWWLoaderDatas,
            fTimeOut = fTimeOut,
        };
    }
    /// <summary>
    /// Only the relative path is set; the caller fills in the full path, type, location and
    /// dependencies afterwards.
    /// </summary>
    public static WWWLoaderData CreateWWWLoader(string szRelativePath)
    {
        return new WWWLoaderData 
        {
            szRelativePath = szRelativePath
        };
    }
}

public class WWWLoader
{
    private WWWLoaderState m_eCurrWWWLoaderState = WWWLoaderState.WWWLoaderState_InitState;
    public DateTime m_dLastActiveTime;
    private int m_nCurrTryCount = 0;
    private WWW m_kwww;
    private UnityEngine.Object[] m_kAllAsset;
    private UnityEngine.Object m_kMainAsset;
    private AssetBundle m_AB;
    private bool m_bDone = false;
    private bool m_bDispose = false;
    private string m_szError = null;
    private bool m_bAutoUnload = false;
    private bool m_bDepend = false;
    private int m_nDependCount = 0;
    private WWWLoaderManager m_kWWWLoaderManager;
    private WWWLoaderData m_kWWWLoaderData;
    private AssetBundleRequest m_kAssetBundleRequest = null;
    private AudioClip m_kAudioClip = null;
    public SameRequestCache m_kSameRequestCache = new SameRequestCache();

    /// <summary>
    /// Each dependency's count rises once per dependent loader constructed, so a bundle shared by
    /// two loaders needs both to call ClearDependWWWLoaders before it is released.
    /// </summary>
    public WWWLoader(WWWLoaderData kWWWLoaderData, WWWLoaderManager kWWWLoaderManager)
    {
        m_kWWWLoaderManager = kWWWLoaderManager;
        m_kWWWLoaderData = kWWWLoaderData;
        if (m_kWWWLoaderData.kDependWWWLoaders != null)
        {
            foreach (WWWLoader kWWWLoader in m_kWWWLoaderData.kDependWWWLoaders)
            {
                kWWWLoader.AddDepend();
            }
        }
    }

    /// <summary>
    /// Server and server-data paths are always URI-escaped. Local paths are escaped on iOS, and on
    /// Android only for the writable local locations; every other case passes the path unchanged.
    /// </summary>
    public WWW CreateWWW(string szPath)
    {
        string szUrl = szPath;
        if (m_kWWWLoaderData.eArchivePathType == ArchivePathType.ArchivePath_Server || m_kWWWLoaderData.eArchivePathType == ArchivePathType.ArchivePath_ServerData)
        {
            szUrl = Uri.EscapeUriString(szPath);
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android
                && (m_kWWWLoaderData.eArchivePathType == ArchivePathType.ArchivePath_WriteLocalData || m_kWWWLoaderData.eArchivePathType == ArchivePathType.ArchivePath_WriteLocal))
            {
                szUrl = Uri.EscapeUriString(szPath);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                szUrl = Uri.EscapeUriString(szPath);
            }
        }
        return new WWW(szUrl);
    }
    public WWWLoaderState GetWWWLoaderState()
    {
        return m_eCurrWWWLoaderState;
    }
    /// <summary>
    /// Acts only in the initial state, so repeated calls are ignored. A non-null dependency list,
    /// even an empty one, goes through the waiting state; an empty list passes it on the next
    /// Breath because no dependency is unfinished. Breath runs at once so the download can start in
    /// the same tick.
    /// </summary>
    public void BeginLoad(float deltaTime)
    {
        if (m_eCurrWWWLoaderState != WWWLoaderState.WWWLoaderState_InitState)
            return;
        if (m_kWWWLoaderData.kDependWWWLoaders != null)
            m_eCurrWWWLoaderState = WWWLoaderState.WWWLoaderState_WaitDependLoad;
        else
            m_eCurrWWWLoaderState = WWWLoaderState.WWWLoaderState_MainLoading;
        Breath(deltaTime);

    }

    protected void CheckMainAssetLoad()
    {
    }
		
    public void Breath(float deltaTime)
    {
        if (m_eCurrWWWLoaderState == WWWLoaderState.WWWLoaderState_InitState || m_eCurrWWWLoaderState == WWWLoaderState.WWWLoaderState_Done)
            return;
        // The WWW is created lazily here, so entering MainLoading from the waiting state starts
        // the download on the following call.
        if (m_eCurrWWWLoaderState == WWWLoaderState.WWWLoaderState_MainLoading)
        {
            if (m_kwww == null)
            {
                m_kwww = CreateWWW(m_kWWWLoaderData.szFullPath);
            }
            if(m_kwww != null && m_kwww.isDone)
            {
                if (m_kwww.error != null)
                {
                    Debug.LogWarning(string.Format("Load {0} , try count: {1}, enter error: {2}", m_kWWWLoaderData.szFullPath, m_nCurrTryCount, m_kwww.error));
                    // The try count starts at 0 and is checked before it is incremented: failures
                    // at counts 0, 1 and 2 are retried, and a failure at count 3 finishes the
                    // loader with the www error.
                    if (m_nCurrTryCount >= m_kWWWLoaderData.nMaxTryCount)
                    {
                        OnWWWLoaded();
                        m_eCurrWWWLoaderState = WWWLoaderState.WWWLoaderState_Done;
                    }
                    else
                    {
                        m_kwww = CreateWWW(m_kWWWLoaderData.szFullPath);
                        ++m_nCurrTryCount;
                    }
                }
                else
                {
                    OnWWWLoaded();
                    m_eCurrWWWLoaderState = WWWLoaderState.WWWLoaderState_Done;
                }
            }
        }
        else if (m_eCurrWWWLoaderState == WWWLoaderState.WWWLoaderState_WaitDependLoad)
        {
            bool bAllDependLoaded = true;
            foreach (WWWLoader kWWWLoaderDepend in m_kWWWLoaderData.kDependWWWLoaders)
            {
                if (kWWWLoaderDepend.Error != null)
                {
                    m_szError = "Load Error Depend File " + kWWWLoaderDepend.Error;
                    break;
                }
            }
            if (m_szError == null)
            {
                foreach (WWWLoader kWWWLoaderDepend in m_kWWWLoaderData.kDependWWWLoaders)
                {
                    if (kWWWLoaderDepend.isDone == false)
                    {
                        bAllDependLoaded = false;
                        break;
                    }
                }
                if (bAllDependLoaded)
                {
                    m_eCurrWWWLoaderState = WWWLoaderState.WWWLoaderState_MainLoading;
                }
            }
            else
            {
                OnWWWLoaded();
                m_eCurrWWWLoaderState = WWWLoaderState.WWWLoaderState_Done;
            }
        }
	}

    public bool IsDepend()
    {
        return m_bDepend;
    }

    public void AddDepend()
    {
        m_bDepend = true;
        m_nDependCount += 1;
    }

    /// <summary>
    /// Calls at zero do nothing, so the count never goes negative; the drop to zero asks the
    /// manager to unload this loader. m_bDepend stays true afterwards.
    /// </summary>
    public void ReleaseDepend()
    {
        if (m_nDependCount <= 0)
            return;
        m_nDependCount -= 1;
        if (m_nDependCount == 0)
        {
            // 卸载            
            m_kWWWLoaderManager.UnloadWWWLoader(this, false);
        }
    }

    // 清楚流加载出来的对象
    public void ClearWebStream()
    {
        // 清除子项
        if (m_kWWWLoaderData.kDependWWWLoaders!=null) {
            // Dependencies are cleared first, recursively; then this loader's bundle is unloaded
            // with false, which keeps objects already loaded from it.
            foreach (WWWLoader kWWWLoaderDepend in m_kWWWLoaderData.kDependWWWLoaders)
            {
                kWWWLoaderDepend.ClearWebStream();
            }
        }
        // 卸载流加载出来的对象
        if (m_AB != null)
        {
            m_AB.Unload(false);
            m_AB = null;
        }
    }

    public string Error
    {
        get
        {
            return m_szError;
        }
    }

    public bool bAutoUnload
    {
        get
        {
            return m_bAutoUnload;
        }
        set
        {
            m_bAutoUnload = value;
        }
    }

    /// <summary>
    /// Marks the loader done even on failure, so callers must check Error. A dependency keeps its
    /// AssetBundle after loading its assets so dependents can use it, and only its WWW is disposed.
    /// A main Asset loader loads everything, then unloads its bundle and releases its dependencies.
    /// Other types keep their WWW so Bytes and WWWAudioClip can read it.
    /// </summary>
    public void OnWWWLoaded()
    {
        m_bDone = true;
        if (m_szError == null)
            m_szError = www.error;
        if (m_szError == null)
        {
            if (m_kWWWLoaderData.eWWWAssetType != WWWAssetType.WWWAssetType_Unknown)
            {
                m_AB = www.assetBundle;
                m_dLastActiveTime = System.DateTime.Now;
            }
            if (m_bDepend)
            {
                // 是依赖项
                m_kMainAsset = m_AB.mainAsset;
                m_kAllAsset = m_AB.LoadAll();
                // When the bundle has no main asset, the first loaded asset stands in for it.
                if (m_kMainAsset == null && m_kAllAsset != null && m_kAllAsset.Length > 0)
                {
                    m_kMainAsset = m_kAllAsset[0];
                }
                Dispose();
            }
            else if (m_kWWWLoaderData.eWWWAssetType == WWWAssetType.WWWAssetType_Asset)
            {
                // 是主项，并且是资源
                m_kMainAsset = m_AB.mainAsset;
                m_kAllAsset = m_AB.LoadAll();
                if (m_kMainAsset == null && m_kAllAsset != null && m_kAllAsset.Length > 0)
                {
                    m_kMainAsset = m_kAllAsset[0];
                }
                Dispose();
                if (m_AB != null)
                {
                    m_AB.Unload(false);
                    m_AB = null;
                }
                ClearWWWLoader(false);
            }
        }
        else
        {
            Dispose();
        }
    }

    /// <summary>
    /// Guarded by m_bDispose so the WWW is disposed at most once; the www reference itself is not
    /// cleared.
    /// </summary>
    public void Dispose()
    {
        if (!m_bDispose)
        {
            if (www != null)
            {
                www.Dispose();
            }
            m_bDispose = true;
        }
    }

    public void UpdateTime()
    {
        m_dLastActiveTime = System.DateTime.Now;
    }

    /// <summary>
    /// Read once from the WWW, named after the relative path and cached; it stays null when there
    /// is no WWW or the load failed.
    /// </summary>
    public AudioClip WWWAudioClip
    {
        get
        {
            if (m_kAudioClip == null && www != null && Error == null)
            {
                m_kAudioClip = www.audioClip;
                m_kAudioClip.name = RelativePath;
            }
            return m_kAudioClip;
        }
    }
    public WWW www
    {
        get
        {
            return m_kwww;
        }
        set
        {
            m_kwww = value;
        }
    }

    public AssetBundle AB
    {
        get
        {
            return m_AB;
        }
    }

    public WWWAssetType eWWWAssetType
    {
        get
        {
            return m_kWWWLoaderData.eWWWAssetType;
        }
    }

    public UnityEngine.Object MainAsset
    {
        get
        {
            return m_kMainAsset;
        }
    }

    public UnityEngine.Object AllAsset
    {
        get
        {
            return m_AB;    
        }
    }

    public byte[] Bytes
    {
        get
        {
            if(www != null)
                return www.bytes;
            return null;
        }
    }
    public string RelativePath
    {
        get
        {
            return m_kWWWLoaderData.szRelativePath;
        }
    }
    public string FullPath
    {
        get
        {
            return m_kWWWLoaderData.szFullPath;
        }
    }
    /// <summary>
    /// File name of the full path without directory or extension, so "dir/login.ext" gives "login".
    /// </summary>
    public string ResName
    {
        get
        {
            return Path.GetFileNameWithoutExtension(m_kWWWLoaderData.szFullPath);
        }
    }
    /// <summary>
    /// Releases each dependency once and drops the list, so a second call does nothing and the
    /// constructor's counts are balanced once.
    /// </summary>
    public void ClearDependWWWLoaders()
    {
        if (m_kWWWLoaderData.kDependWWWLoaders != null)
        {
            foreach(WWWLoader kWWWLoader in m_kWWWLoaderData.kDependWWWLoaders)
            {
                kWWWLoader.ReleaseDepend();
            }
            m_kWWWLoaderData.kDependWWWLoaders.Clear();
            m_kWWWLoaderData.kDependWWWLoaders = null;
        }
    }
    /// <summary>
    /// Dependencies are released and the WWW disposed before any asset is touched. With bForce on
    /// an Asset loader, GameObject, Component and ScriptableObject objects are destroyed with
    /// DestroyImmediate allowing asset destruction, because Resources.UnloadAsset takes only other
    /// asset types. Without bForce the loaded assets are left alone, and only the bundle and audio
    /// clip are freed.
    /// </summary>
    public void ClearWWWLoader(bool bForce)
    {
        ClearDependWWWLoaders();
        Dispose();
        switch (m_kWWWLoaderData.eWWWAssetType)
        {
            case WWWAssetType.WWWAssetType_Asset:// Asset
                if (bForce && m_kAllAsset != null)
                {
                    System.Type tp;
                    foreach (UnityEngine.Object kObject in m_kAllAsset)
                    {
                        tp = kObject.GetType();
                        if (tp == typeof(GameObject) || tp.IsSubclassOf(typeof(GameObject))
                            || tp == typeof(Component) || tp.IsSubclassOf(typeof(Component))
                            || tp == typeof(ScriptableObject) || tp.IsSubclassOf(typeof(ScriptableObject)))
                        {
                            UnityEngine.Object.DestroyImmediate(kObject, true);                            
                        }
                        else
                        {
                            Resources.UnloadAsset(kObject);
                        }
                    }
                    m_kMainAsset = null;
                    m_kAllAsset = null;
                }
                break;
        }
        if (m_AB != null)
        {
            m_AB.Unload(false);
            m_AB = null;
        }
        if (m_kAudioClip != null)
        {
            UnityEngine.Object.DestroyObject(m_kAudioClip);
            m_kAudioClip = null;
        }
    }
    /// <summary>
    /// Progress of this loader's own download alone, without its dependencies; dependents read it
    /// when weighting their own progress.
    /// </summary>
    public float progressex
    {
        get
        {
            float pgs = 1.0f;
            if (m_bDone == false)
            {
								
				// A finished WWW reports just under 1 until OnWWWLoaded sets m_bDone, so this
				// property reports 1.0 only once the result is available.
				if (m_kwww != null && m_kwww.progress >= 1.0f) {
					return 0.999999f;
				}

                float fProgress = 0;
                if (m_kwww != null)
                    fProgress = m_kwww.progress;
                float allsize = 0f;
                float pass = 0f;
                allsize += m_kWWWLoaderData.uFileSize;
                pass += (float)m_kWWWLoaderData.uFileSize * fProgress;
				
                pgs = pass / allsize;
            }
            else
                pgs = 1.0f;
            return pgs;
        }
    }
    /// <summary>
    /// Size-weighted average over the dependencies and this download. For example, a finished
    /// dependency of size 100 and a main file of size 300 at half progress give (100 + 150) / 400 =
    /// 0.625. Dependencies count through their own progressex, which leaves out their nested
    /// dependencies.
    /// </summary>
    public float progress
    {
        get
        {
            float pgs = 1.0f;
            if (m_bDone == false)
            {
				
				if (m_kwww != null && m_kwww.progress >= 1.0f) {
					return 0.999999f;
				}
				
                float fProgress = 0;
                if (m_kwww != null)
                    fProgress = m_kwww.progress;
                float allsize = 0f;
                float pass = 0f;
                if (m_kWWWLoaderData.kDependWWWLoaders != null)
                {
                    foreach (WWWLoader kWWWLoader in m_kWWWLoaderData.kDependWWWLoaders)
                    {
                        allsize += kWWWLoader.m_kWWWLoaderData.uFileSize;
                        pass += kWWWLoader.m_kWWWLoaderData.uFileSize * kWWWLoader.progressex;
                    }
                }
                allsize += m_kWWWLoaderData.uFileSize;
                pass += m_kWWWLoaderData.uFileSize * fProgress;
                pgs = pass / allsize;
            }
            else
                pgs = 1.0f;
            return pgs;
        }
    }

    /// <summary>
    /// Set by OnWWWLoaded on success and failure alike.
    /// </summary>
    public bool isDone
    {
        get
        {
            return m_bDone;
        }
    }
}
