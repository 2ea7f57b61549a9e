/*
 * Caches WWWLoader instances by full path in two maps: one for loaders that are waiting or still
 * loading, and one for finished loaders. AsyncLoad reuses any cached loader for the same path. It
 * fires the callback at once if that loader is finished, or queues it otherwise. On a cache miss
 * it creates loaders for the request and any uncached dependencies and adds them to the load map.
 * Breath must be called every frame to tick pending loaders, promote successful ones and fire
 * their queued callbacks, drop failed ones, and start waiting loaders up to the concurrency cap.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class WWWLoaderManager
{   
    private const float   s_fDieTime = 900.0f;  
    
    /// <summary>
    /// Set by the first Dispose(bool) call. Later calls return early, and nothing else is released.
    /// </summary>
    private bool m_bIsDisposeing = false;
    
    /// <summary>
    /// Loaders not yet finished, keyed by FullPath. Breath moves each one to m_CacheDoneMap once it
    /// finishes without an error.
    /// </summary>
    private Dictionary<string, WWWLoader> m_CacheLoadMap = new Dictionary<string, WWWLoader>();
    private Dictionary<string, WWWLoader> m_CacheDoneMap = new Dictionary<string, WWWLoader>();
    
    /// <summary>
    /// FullPaths that ClearAllExceptNerverRelase keeps in m_CacheDoneMap.
    /// </summary>
    private HashSet<string> m_DontReleaseFileList                       = new HashSet<string>();//永不释放的资源

    private HashSet<ResourceGroup> m_DontReleaseGroupList               = new HashSet<ResourceGroup>();//永不释放的资源

    /// <summary>
    /// Scratch lists collect keys first because removing from a Dictionary while enumerating it
    /// throws InvalidOperationException.
    /// </summary>
    private List<string> m_kDoneList                                    = new List<string>();
    private List<string> m_kTempClear                                   = new List<string>();
    
    

    /// <summary>
    /// Maximum number of loaders Breath allows in MainLoading at the same time.
    /// </summary>
    int m_nMaxLoadingCount = 2;
    
    
    public WWWLoaderManager()  
    {
        
    }
    
    public void Init()
    {
    }
    
    public void SetMaxLoadingCount(int nMaxLoadingCount)
    {
        m_nMaxLoadingCount = nMaxLoadingCount;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool isDisposing)
    {
        if (!m_bIsDisposeing)
        {
            m_bIsDisposeing = true;
        }
        else
        {
            return;
        }
    }

    public void UnloadWWWLoader(WWWLoader kWWWLoader, bool bForce)
    {
        if (null == kWWWLoader)
        {
            return;
        }

        UnloadByPath(kWWWLoader.FullPath, bForce);
    }
    public void UnloadByPath(string resPath, bool bForce)
    {
        WWWLoader loader = null;
        // The done map is checked first, so when a path is found there the load map is left
        // untouched.
        if (m_CacheDoneMap.TryGetValue(resPath, out loader))
        {
            loader.ClearWWWLoader(bForce);
            m_CacheDoneMap.Remove(resPath);
        }
        else
            if (m_CacheLoadMap.TryGetValue(resPath, out loader))
            {
                loader.ClearWWWLoader(bForce);
                m_CacheLoadMap.Remove(resPath);
            }
    }
    /// <summary>
    /// bForce is not passed on, because ClearCacheMap clears every loader with
    /// ClearWWWLoader(false).
    /// </summary>
    public void ClearAll(bool bForce)
    {
        ClearCacheMap(ref m_CacheLoadMap);
        ClearCacheMap(ref m_CacheDoneMap);

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// When bWithOutDontRelease is true, entries whose FullPath is in m_DontReleaseFileList are
    /// skipped and stay cached.
    /// </summary>
    void ClearCacheMap(ref Dictionary<string, WWWLoader> kCacheMap, bool bWithOutDontRelease = false)
    { 
        m_kTempClear.Clear();
        foreach (var v in kCacheMap)
        {
            if (bWithOutDontRelease)
            {
                if (!m_DontReleaseFileList.Contains(v.Value.FullPath))
                {
                    m_kTempClear.Add(v.Key);
                }
            }
            else
            {
                m_kTempClear.Add(v.Key);
            }
            
        }
        
        foreach (var v in m_kTempClear)
        {
            if (kCacheMap.ContainsKey(v))
            {
                kCacheMap[v].ClearWWWLoader(false);
                kCacheMap.Remove(v);
            }
        }
    }

    public void ClearAllExceptNerverRelase()
    {
        ClearCacheMap(ref m_CacheLoadMap);
        // Only finished loaders are protected by the never-release list, so pending loaders are
        // cleared even if their path is listed.
        ClearCacheMap(ref m_CacheDoneMap, true);

        Resources.UnloadUnusedAssets();
    }
    
    /// <summary>
    /// A duplicate path is logged and ignored, and the loader already in the map stays.
    /// </summary>
    void AddWWWLoaderToLoadMap(WWWLoader kWWWLoader)
    {
        if (m_CacheLoadMap.ContainsKey(kWWWLoader.FullPath))
        {
            Log.Error("[AddWWWLoaderToLoadMap] had add " + kWWWLoader.FullPath);
            return;
        }
        
        m_CacheLoadMap.Add(kWWWLoader.FullPath, kWWWLoader);
    }
    
    public WWWLoader AsyncLoad(WWWLoaderData kWWWLoaderData,  AsyncLoadCompleteHandler onAsyncLoadComplete = null, object context = null)
    {
        WWWLoader loader = AsyncLoadImp(kWWWLoaderData, onAsyncLoadComplete, context);

        return loader;
    }
    
    private WWWLoader AsyncLoadImp(WWWLoaderData kWWWLoaderData,  AsyncLoadCompleteHandler onAsyncLoadComplete, object context)
    {
        WWWLoader kWWWLoader = GetWWWLoader(kWWWLoaderData.szFullPath);

        
        if (null != kWWWLoader)//同一地址请求WWWLoader存在
        {
            // A finished loader answers immediately. A pending one stores the request, and Breath
            // fires it through CallBackAll once loading succeeds.
            if (kWWWLoader.isDone)//如果已经加载完成则回调
            {
                kWWWLoader.m_kSameRequestCache.Callback(onAsyncLoadComplete, kWWWLoader, context);
            }
            else
            {
                kWWWLoader.m_kSameRequestCache.AddRequest(new SRCData(onAsyncLoadComplete, context));
            }

        }
        else //同一地址的WWWLoader不存在
        {
            //依赖的处理
            if (null != kWWWLoaderData.kDependWWWLoaderDatas)
            {
                // Dependencies already cached in either map are reused. New ones become separate
                // load-map entries, so Breath schedules them like any other loader.
                kWWWLoaderData.kDependWWWLoaders = new List<WWWLoader>();
                foreach (var data in kWWWLoaderData.kDependWWWLoaderDatas)
                {
                    WWWLoader loader = GetWWWLoader(data.szFullPath);
                    if (null == loader)
                    {
                        loader = new WWWLoader(data, this);
                        AddWWWLoaderToLoadMap(loader);
                    }
                    kWWWLoaderData.kDependWWWLoaders.Add(loader);
                }
            }

            kWWWLoader = new WWWLoader(kWWWLoaderData, this);
            // The first caller's callback is queued like later ones and only fires when Breath
            // sees the loader done.
            kWWWLoader.m_kSameRequestCache.AddRequest(new SRCData(onAsyncLoadComplete, context));

            AddWWWLoaderToLoadMap(kWWWLoader);
        }

        return kWWWLoader;
    }

    public void Breath(float deltaTime)
    {

        
        int nLoadingWWW = 0;
        // Three passes: tick and classify every loader, settle finished ones, then start waiting
        // loaders while under the cap.
        if (m_CacheLoadMap.Count > 0)
        {
            // 先触发一次状态检查 避免不必要的loading等待时间
            m_kDoneList.Clear();
            foreach (var v in m_CacheLoadMap)
            {
                v.Value.Breath(deltaTime);
                // The state is read after this frame's Breath tick, so a loader that just finished
                // is settled in the same call.
                if (v.Value.GetWWWLoaderState() == WWWLoaderState.WWWLoaderState_MainLoading)
                {
                    ++nLoadingWWW;
                }
                else if (v.Value.GetWWWLoaderState() == WWWLoaderState.WWWLoaderState_Done)
                {
                    m_kDoneList.Add(v.Key);
                }
            }
            
            foreach (var v in m_kDoneList)
            {
                if (m_CacheLoadMap.ContainsKey(v))
                {
                    WWWLoader kWWWLoader = m_CacheLoadMap[v];
                    // A loader with an error is unloaded and removed without its queued callbacks
                    // being invoked here.
                    if (kWWWLoader.Error == null)
                    {
                        m_CacheLoadMap.Remove(v);
                        m_CacheDoneMap.Add(v, kWWWLoader);

                        kWWWLoader.m_kSameRequestCache.CallBackAll(kWWWLoader);
                    }
                    else
                    {
                        UnloadWWWLoader(kWWWLoader, false);
                    }
                }
            }

            // Loaders already in MainLoading count toward the cap. For example, with a cap of 2
            // and one loader loading, one InitState loader starts, the count reaches 2, and the
            // loop breaks on the next entry.
            foreach (var v in m_CacheLoadMap)
            {
                if (nLoadingWWW < m_nMaxLoadingCount)
                {
                    if (v.Value.GetWWWLoaderState() == WWWLoaderState.WWWLoaderState_InitState)
                    {
                        v.Value.BeginLoad(deltaTime);
                        ++nLoadingWWW;
                    }
                    
                }
                else
                {
                    break;
                }
            }
        }
    }
    
     public WWWLoader GetWWWLoader(string szResPath)
    {
        WWWLoader loader = null;
        
        // Only done-map hits refresh the loader through UpdateTime. Null entries are pruned from
        // either map and treated as misses.
        if (m_CacheDoneMap.TryGetValue(szResPath, out loader))
        {
            if (null != loader)
            {
                loader.UpdateTime();
                return loader;
            }

            m_CacheDoneMap.Remove(szResPath);
        }
        
        if (m_CacheLoadMap.TryGetValue(szResPath, out loader))
        {
            if (null != loader)
                return loader;

            m_CacheLoadMap.Remove(szResPath);
        }
        
        return null;
    }
    
    
    public void DontReleaseFile(WWWLoader kWWWLoader)
    {
        // HashSet.Add already ignores duplicates, so the Contains check only skips a redundant
        // call.
        if (!m_DontReleaseFileList.Contains(kWWWLoader.FullPath))
        {
            m_DontReleaseFileList.Add(kWWWLoader.FullPath);
        }        
    }
    
    public void CancelLoad(string resPath)
    {    
    }
    
    public void CancelLoad(string resPath, AsyncLoadCompleteHandler onAsyncLoadComplete)
    {    
    }
}
