/*
 * Loads assets by name into a static cache and notifies callers when asynchronous loads finish.
 * LoadResourceAsync is the main entry point. It answers null for names in the bad cache and
 * answers at once for cached names. Otherwise it registers the callback in ms_loadWaitCache and,
 * on the first request for a name, starts LoadCacheItemAsync, which waits on a ResourceRequestEx
 * and then calls AddCacheItem. AddCacheItem records failed loads as bad, stores successful ones,
 * and then fires and drops the waiting callbacks. Every dictionary is created in Init from the
 * singleton's Awake, so the static methods need that instance to exist first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using Object = UnityEngine.Object;

/// <summary>
/// One loaded asset with its name, path-prefixed name and category. The code here reads only obj
/// and type.
/// </summary>
public class CacheItem
{
    public string name;
    public string fullName;
    public Object obj;
    public CacheType type;
}

public class LoadWaitItem
{
    public string name;
    public string fullName;
    public CacheType type;
    /// <summary>
    /// Used as a set of callbacks: keying by the delegate keeps one registration per distinct
    /// delegate, since delegate equality compares target and method.
    /// </summary>
    public Dictionary<ResourceCache.OnAsyncLoadEnd, ResourceCache.OnAsyncLoadEnd> waitList;
    /// <summary>
    /// fullName is a plain concatenation, so path must end with a separator, as in MODEL_PATH +
    /// "UA17".
    /// </summary>
    public LoadWaitItem(string path, string resourceName, CacheType type)
    {
        name      = resourceName;
        fullName  = path + resourceName;
        this.type = type;
        waitList  = new Dictionary<ResourceCache.OnAsyncLoadEnd, ResourceCache.OnAsyncLoadEnd>();
    }
}

public class ResourceCache : Singleton<ResourceCache>
{
    /// <summary>
    /// context is always null in the calls made here.
    /// </summary>
    public delegate void OnAsyncLoadEnd(Object mainAsset, object context);
    /// <summary>
    /// When true, LoadGUIPrefab loads prefabs from GUIPREFAB_PATH and caches them, and LoadSoundE
    /// loads clips by asset path. When false, they read the ms_uiPrefab table or load through
    /// ResourceManager.
    /// </summary>
    public static bool ResourceCacheEditorMode = false;

    public static int MAX_EFFECTS_PLAYONCE = 10;

    /// <summary>
    /// Asset-path prefixes used by LoadCacheItemAtPath and LoadGUIPrefab. Each ends with '/'
    /// because names are appended directly.
    /// </summary>
    public static string EFFECT_PATH   = "Assets/Rawdata/Effect/";
    public static string MODEL_PATH = "Assets/Rawdata/Model/";
    public static string GUIPREFAB_PATH = "Assets/Rawdata/GUI/";
    public static string UITEXTURE_PATH = "Assets/Rawdata/UITexture/";
    public static string AUDIO_PATH    = "Assets/Rawdata/Audio/";
    public static string SKILL_PATH    = "Script/Skill/";

    public static string DEFAULT_MODEL   = "UA17";
    public static string DEFAULT_MONSTER = "UB21";

    /// <summary>
    /// Suffixes appended to a model name to form effect names; "UA17" + "_hit01" gives
    /// "UA17_hit01". LoadUnitCache picks the tower or hero list by the model name's prefix.
    /// </summary>
    public static string[] Effect_Postfixs      = new string[] { "_hit01" };
    public static string[] TowerEffect_Postfixs = new string[] { "_missile01", "_missile02", "_missile03", "_explode01" };
    public static string[] HeroEffect_Postfixs  = new string[] { "_attack01", "_skill01", "_attack_coming", "_attack_coming_small", "_guochang" };
    public static string[] HeroEffectEx_Postfixs = new string[] { "_bkill01", "_skill01_hit01", "_bkill01_hit01", "_spell_01_watch", "_spell_01_flurry", "_spell_01_flurry02", "_spell_01_flurry03", "_spell_01_flurry_end" ,"_spell_01_flurry_hit","_spell_01_flurry_end_hit"};

    /// <summary>
    /// InitUIPrefabList turns each entry into an ms_uiPrefab key of the form "&lt;GUI group
    /// path&gt;/&lt;name&gt;.prefab" with a null value.
    /// </summary>
    public static string[] UIPrefabList = new string[] {
        "BattleUI",
        "ErrorTip",
        "GuidePoint",
        "Level",
        "LoginRewardUI",
        "LoginUI",
        "MainUI",
        "MsgBoxUI",
        "QuickClick",
        "RankRewardUI",
        "RelinkUI",
        "ScrollBar",
        "ShopTipUI",
        "SkillPlayPlane",
    };

    /// <summary>
    /// Number of names with an async load in flight. AddLoadWaitCache adds them; they are removed
    /// when AddCacheItem completes or FreeAllCache clears the table.
    /// </summary>
    public int LoadWaitCount 
    {
        get
        {
            return ms_loadWaitCache.Count;
        }
    }

    public Dictionary<string, GameObject> UIPrefabs
    {
        get
        {
            return ms_uiPrefab;
        }
    }

    /// <summary>
    /// Keeps a single instance: any later one destroys itself. The first instance survives scene
    /// loads and creates the static dictionaries.
    /// </summary>
    private void Awake()
    {
        if (ms_instance != null)
        {
            DestroyObject(this);
        }
        else
        {
            ms_instance = this;
            DontDestroyOnLoad(this);

            Init();
        }
    }

    private static void Init()
    {
        ms_loadWaitCache = new Dictionary<string, LoadWaitItem>();
        ms_cache = new Dictionary<string, CacheItem>();
        ms_badCache = new Dictionary<string, string>();
        ms_uiPrefab = new Dictionary<string, GameObject>();
    }

    /// <summary>
    /// Pre-registers keys with null values; calling this twice would throw because Dictionary.Add
    /// rejects repeated keys. Until a value is assigned, LoadGUIPrefab returns null for that entry
    /// in non-editor mode.
    /// </summary>
    private static void InitUIPrefabList()
    {
        string uiPath = ABResPathEx.GetResPath(ResourceGroup.ResourceGroupGUI);
        foreach (string prefab in UIPrefabList)
        {
            string uiPrefab = uiPath + "/" + prefab + ".prefab";
            ms_uiPrefab.Add(uiPrefab, null);
        }
    }

    //防止重复异步资源加载
    private static Dictionary<string, LoadWaitItem> ms_loadWaitCache;
    /// <summary>
    /// Returns true only for the first request of a name, telling the caller to start the load;
    /// later requests only add their callback. The key is the name alone, so the same name under
    /// two paths shares one load, and the first path and type win.
    /// </summary>
    private static bool AddLoadWaitCache(string path, string resourceName, OnAsyncLoadEnd onAsyncLoadEnd = null, CacheType type = CacheType.Generic)
    {
        bool ret = false;
        LoadWaitItem loadWaitItem = null;
        ms_loadWaitCache.TryGetValue(resourceName, out loadWaitItem);
        if (loadWaitItem == null)
        {
            ret = true;
            loadWaitItem = new LoadWaitItem(path, resourceName, type);
            ms_loadWaitCache.Add(resourceName, loadWaitItem);
        }

        if (onAsyncLoadEnd != null && loadWaitItem.waitList.ContainsKey(onAsyncLoadEnd) == false)
        {
            loadWaitItem.waitList.Add(onAsyncLoadEnd, onAsyncLoadEnd);
        }
        return ret;
    }

    /// <summary>
    /// Calls each registered callback with the loaded object, which is null on failure, and a null
    /// context. It then removes the entry, which is harmless when there was none.
    /// </summary>
    private static void OnLoadWaitCallBack(string resourceName, UnityEngine.Object obj)
    {
        LoadWaitItem loadWaitItem = null;
        ms_loadWaitCache.TryGetValue(resourceName, out loadWaitItem);
        if (loadWaitItem != null)
        {
            foreach (KeyValuePair<OnAsyncLoadEnd, OnAsyncLoadEnd> pair in loadWaitItem.waitList)
            {
                OnAsyncLoadEnd cb = pair.Value;
                if (cb != null)
                {
                    cb(obj, null);
                }
            }
        }
        ms_loadWaitCache.Remove(resourceName);
    }

    /// <summary>
    /// Returns null when the name is absent. The (T) cast throws if the cached object has another
    /// type.
    /// </summary>
    public static T GetCacheResource<T>(string resourceName) where T : Object
    {
        CacheItem cacheItem = null;
        ms_cache.TryGetValue(resourceName, out cacheItem);
        if (cacheItem != null)
        {
            return (T)cacheItem.obj;
        }
        return null;
    }



    #region 基础缓存管理
    private static Dictionary<string, CacheItem> ms_cache;

    private static CacheItem GetCacheItem(string resourceName)
    {
        CacheItem cacheItem = null;
        ms_cache.TryGetValue(resourceName, out cacheItem);
        return cacheItem;
    }

    public static bool IsInCache(string resourceName)
    {
        return GetCacheItem(resourceName) != null;
    }

    private static void RemoveCacheItem(string resourceName)
    {
        ms_cache.Remove(resourceName);
    }

    /// <summary>
    /// An object that is null or destroyed, by Unity's bool test, marks the name as bad, so
    /// LoadResourceAsync stops retrying and answers null. A success is stored, with animation
    /// events added to models and button sounds added to any GameObject. Either way, waiting
    /// callbacks fire afterwards.
    /// </summary>
    private static void AddCacheItem(string resourceName, CacheItem cacheItem)
    {
        if (!cacheItem.obj)
        {
            AddBadCache(resourceName);
        }
        else
        {
            GameObject go = cacheItem.obj as GameObject;
            if (go)
            {
                if (cacheItem.type == CacheType.Model)
                {
                    XUtil.AddAnimEvent(go, XUtil.IDStrToInt(resourceName));
                }

                //安装界面音效
                ButtonAudio.AddButtonSound(go.transform);
            }
            ms_cache.Add(resourceName, cacheItem);
        }
        
        OnLoadWaitCallBack(resourceName, cacheItem.obj);
    }

    /// <summary>
    /// Synchronous path: on a miss it loads through Resources.Load. A failed load is not cached, so
    /// the null obj yields a null result.
    /// </summary>
    public static T LoadAtResource<T>(string resourceName, CacheType type = CacheType.Generic) where T : Object
    {
        CacheItem cacheItem = GetCacheItem(resourceName);
        if (cacheItem == null)
        {
            cacheItem = LoadCacheItemAtResource(resourceName, type);
        }
        return (T)cacheItem.obj;
    }
    private static CacheItem LoadCacheItemAtResource(string resourceName, CacheType type = CacheType.Generic)
    {
        CacheItem cacheItem = new CacheItem();
        try
        {
            // An exception from the load or from AddCacheItem is only logged, and the item is
            // still returned.
            cacheItem.obj = Resources.Load(resourceName);
            cacheItem.type = type;
            AddCacheItem(resourceName, cacheItem);
        }
        catch
        {
            Debug.Log("ResourceCache.LoadCacheItem Error: " + resourceName);
        }

        return cacheItem;
    }

    /// <summary>
    /// Coroutine on the singleton instance that polls the loader each frame, then copies MainAsset
    /// into the request and marks it done.
    /// </summary>
    private IEnumerator WWWLoad(WWWLoader loader, ResourceRequestEx req)
    {
        req.isDone = false;
        while (loader.isDone == false)
        {
            yield return null;
        }
        req.asset = loader.MainAsset;
        req.isDone = true;
    }

    /// <summary>
    /// Starts a ResourceManager load and returns a request that WWWLoad completes on the singleton.
    /// The three methods below follow the same pattern.
    /// </summary>
    public static ResourceRequestEx LoadEffectAsync(string resName)
    {
        WWWLoader loader =  ResourceManager.Instance.AsyncLoadEffect(resName);
        ResourceRequestEx req = new ResourceRequestEx();
        Singleton<ResourceCache>.Instance.StartCoroutine(Singleton<ResourceCache>.Instance.WWWLoad(loader, req));
        return req;
    }

    public static ResourceRequestEx LoadCharacterAsync(string resName)
    {
        WWWLoader loader = ResourceManager.Instance.AsyncLoadCharacter(resName);
        ResourceRequestEx req = new ResourceRequestEx();
        Singleton<ResourceCache>.Instance.StartCoroutine(Singleton<ResourceCache>.Instance.WWWLoad(loader, req));
        return req;
    }

    public static ResourceRequestEx LoadTexAsync(string resName)
    {
        WWWLoader loader = ResourceManager.Instance.AsyncLoadTex(resName);
        ResourceRequestEx req = new ResourceRequestEx();
        Singleton<ResourceCache>.Instance.StartCoroutine(Singleton<ResourceCache>.Instance.WWWLoad(loader, req));
        return req;
    }

    public static ResourceRequestEx LoadAudioAsync(string resName)
    {
        WWWLoader loader =  ResourceManager.Instance.AsyncLoadAudio(resName);
        ResourceRequestEx req = new ResourceRequestEx();
        Singleton<ResourceCache>.Instance.StartCoroutine(Singleton<ResourceCache>.Instance.WWWLoad(loader, req));
        return req;
    }
    
    /// <summary>
    /// Synchronous load. Model, Effect, UITex and Audio build the path from their fixed prefix and
    /// extension and ignore path; other types use Resources.Load(path + resourceName). The result
    /// goes through AddCacheItem, so a miss is marked bad and waiters are notified.
    /// </summary>
    public static void LoadCacheItemAtPath(string path, string resourceName, CacheType type = CacheType.Generic)
    {
        CacheItem cacheItem = new CacheItem();
        switch (type)
        {
            case CacheType.Model:
                string modelPath = MODEL_PATH + resourceName + ".prefab";
                GameObject goModel = (GameObject)Resources.LoadAssetAtPath(modelPath, typeof(GameObject));
                cacheItem.obj = goModel;
                break;
            case CacheType.Effect:
                string effectPath = EFFECT_PATH + resourceName + ".prefab";
                GameObject goEffect = (GameObject)Resources.LoadAssetAtPath(effectPath, typeof(GameObject));
                cacheItem.obj = goEffect;
                break;
            case CacheType.UITex:
                string uiTexPath = UITEXTURE_PATH + resourceName + ".png";
                Texture2D tUITex = (Texture2D)Resources.LoadAssetAtPath(uiTexPath, typeof(Texture2D));
                cacheItem.obj = tUITex;
                break;

            case CacheType.Audio:
                string audioPath = AUDIO_PATH + resourceName + ".mp3";
                AudioClip audioClip = (AudioClip)Resources.LoadAssetAtPath(audioPath, typeof(AudioClip));
                cacheItem.obj = audioClip;
                break;

            default:
                cacheItem.obj = Resources.Load(path + resourceName);
                break;
        }
        cacheItem.type = type;

        cacheItem.name = resourceName;
        cacheItem.fullName = path + resourceName;
        AddCacheItem(resourceName, cacheItem);
    }

    /// <summary>
    /// If starting the request throws, a finished empty request is used instead, so the coroutine
    /// still reaches AddCacheItem, which marks the name bad and releases the waiters. The default
    /// case relies on the implicit conversion from ResourceRequest.
    /// </summary>
    public static IEnumerator LoadCacheItemAsync(string path, string resourceName, CacheType type = CacheType.Generic)
    {
        CacheItem cacheItem = new CacheItem();
        ResourceRequestEx req = null;
        try
        {
            switch (type)
            {
                case CacheType.Model:
                    req = LoadCharacterAsync(resourceName);
                    break;
                case CacheType.Effect:
                    req = LoadEffectAsync(resourceName);
                    break;
                case CacheType.UITex:
                    req = LoadTexAsync(resourceName);
                    break;
                case CacheType.Audio:
                    req = LoadAudioAsync(resourceName);
                    break;
                default:
                    req = Resources.LoadAsync(path + resourceName);
                    break;
            }
        }
        catch (Exception e)
        {
            if (req == null)
            {
                req = new ResourceRequestEx();
            }
            req.isDone = true;
            Debug.Log("ResourceCache.LoadCacheItemAsync Error: " + resourceName + ", " + e.Message);
        }

        while (!req.isDone)
        {
            yield return null;
        }

        cacheItem.obj = req.asset;
        cacheItem.type = type;

        cacheItem.name = resourceName;
        cacheItem.fullName = path + resourceName;
        AddCacheItem(resourceName, cacheItem);
    }

    //加入预览模型音效
    public delegate void SoundReadyHandler(AudioClip ac, string file, object param);
    /// <summary>
    /// Loads a clip and calls handler only when one was obtained. In editor mode it loads by asset
    /// path and yields the clip. Otherwise it loads the file name without its extension plus the
    /// audio suffix through ResourceManager, polls until progress reaches 1, and, if there was no
    /// error, caches the clip under the bare file name. The ac argument is overwritten in both
    /// branches.
    /// </summary>
    private IEnumerator LoadSoundE(AudioClip ac, string file, SoundReadyHandler handler, object param)
    {
        if (ResourceCacheEditorMode)
        {
            string uiPath = ABResPathEx.GetResPath(ResourceGroup.ResourceGroupAudio);
            string path = uiPath + "/" + file + ABDefine.szSuffixAudio;
            ac = (AudioClip)Resources.LoadAssetAtPath(path, typeof(AudioClip));
            yield return ac;
           
            if (ac == null)
            {
                Debug.Log(file + " Load faild @ 加强加强加强");
                yield return ac;
            }
           
        }
        else
        {
            ac = null;

            // Null or empty names and names containing a double quote are rejected with a warning
            // before the loader is touched.
            if (file != null && file != string.Empty)
            {
                if (file.Contains("\""))
                {
                    Debug.LogWarning("can not find audio" + file);
                }
                else
                {
                    string fileName = string.Empty;
                    fileName = Path.GetFileNameWithoutExtension(file);
                    if (fileName != string.Empty)
                    {
                        WWWLoader wLoder = ResourceManager.Instance.AsyncLoadAudio(fileName + ABDefine.szSuffixAudio);
                        while (wLoder.progress < 1)
                        {
                            yield return null;
                        }
                        if (wLoder.Error == null)
                        {
                            ac = wLoder.WWWAudioClip;
                            AddAudioCache(fileName, ac);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("can not find audio" + file);
                    }
                }
            }
            else
            {
                Debug.LogWarning("sFile is null " + file);
            }
        }

        if (ac != null)
        {
            handler(ac, file, param);
        }
    }

    /// <summary>
    /// Going through AddCacheItem means a null clip is recorded as bad and waiters for the same
    /// name are notified.
    /// </summary>
    private static void AddAudioCache(string resourceName, AudioClip ac)
    {
        CacheItem cacheItem = new CacheItem();
        cacheItem.obj = ac;
        cacheItem.type = CacheType.Audio;
        AddCacheItem(resourceName, cacheItem);
    }

    private static void AddGUIPrefabCache(string resourceName, GameObject go)
    {
        CacheItem cacheItem = new CacheItem();
        cacheItem.obj = go;
        cacheItem.type = CacheType.GUIPrefab;
        AddCacheItem(resourceName, cacheItem);
    }
    #endregion

    #region 错误缓存
    /// <summary>
    /// Names whose load produced no object, used as a set. FreeCache and FreeAllCache leave it
    /// untouched, so a failed name keeps answering null.
    /// </summary>
    private static Dictionary<string, string> ms_badCache;
    public static void AddBadCache(string resName)
    {
        if (!ms_badCache.ContainsKey(resName))
        {
            ms_badCache.Add(resName, resName);
        }
    }
    public static bool IsInBadCache(string resName)
    {
        return ms_badCache.ContainsKey(resName);
    }
    #endregion

    #region 战斗缓存管理
    /// <summary>
    /// Starts loads for a unit's model and its effects: Effect_Postfixs always, then the tower list
    /// for names starting with "UD" or the hero list for "UA". For "UA17" that requests UA17,
    /// UA17_hit01, UA17_attack01 and so on; the returned objects are discarded.
    /// </summary>
    public static void LoadUnitCache(int typeId, int lv = 0)
    {
        string modelName = XUtil.UnitTypeIdToModelName(typeId, lv);
        LoadModel(modelName);

        foreach (string postfix in ResourceCache.Effect_Postfixs)
        {
            LoadEffect(modelName, postfix);
        }

        if (modelName.StartsWith("UD"))
        {
            foreach (string postfix in ResourceCache.TowerEffect_Postfixs)
            {
                LoadEffect(modelName, postfix);
            }
        }
        else if (modelName.StartsWith("UA"))
        {
            foreach (string postfix in ResourceCache.HeroEffect_Postfixs)
            {
                LoadEffect(modelName, postfix);
            }
        }
    }

    #endregion

    #region 资源管理
    private static Dictionary<string, UnityEngine.GameObject> ms_uiPrefab;

    /// <summary>
    /// An empty name is logged as an error and the callback is never called. A null callback still
    /// starts a load. Only the first request of a name starts the coroutine, so concurrent requests
    /// share one load and each distinct callback fires once.
    /// </summary>
    public static void LoadResourceAsync(string path, string resourceName, OnAsyncLoadEnd onAsyncLoadEnd = null, CacheType type = CacheType.Generic)
    {
        if (resourceName == string.Empty)
        {
            Debug.LogError("LoadResourceAsync resourceName empty!");
            return;
        }

        if (IsInBadCache(resourceName))
        {
            if (onAsyncLoadEnd != null)
            {
                onAsyncLoadEnd(null, null);
            }
            return;
        }

        CacheItem cacheItem = GetCacheItem(resourceName);
        if (cacheItem == null)
        {
            if (AddLoadWaitCache(path, resourceName, onAsyncLoadEnd, type))
            {
                Singleton<ResourceCache>.Instance.StartCoroutine(LoadCacheItemAsync(path, resourceName, type));
            }
        }
        else if (onAsyncLoadEnd != null)
        {
            onAsyncLoadEnd(cacheItem.obj, null);
        }
    }

    /// <summary>
    /// In editor mode it loads and caches on first use; a missing prefab becomes a bad-cache entry
    /// and null. Otherwise it only looks up ms_uiPrefab, using the key format from
    /// InitUIPrefabList. type is unused.
    /// </summary>
    public static GameObject LoadGUIPrefab(string resourceName, CacheType type = CacheType.Generic)
    {
        GameObject go = null;
        if (ResourceCacheEditorMode)
        {
            CacheItem cacheItem = GetCacheItem(resourceName);
            if (cacheItem == null)
            {
                string path = GUIPREFAB_PATH + resourceName + ".prefab";
                go = (GameObject)Resources.LoadAssetAtPath(path, typeof(GameObject));
                AddGUIPrefabCache(resourceName, go);
            }
            else
            {
                go = (GameObject)cacheItem.obj;
            }
        }
        else
        {
            string uiPath = ABResPathEx.GetResPath(ResourceGroup.ResourceGroupGUI);
            string uiPrefab = uiPath + "/" + resourceName + ".prefab";
            ms_uiPrefab.TryGetValue(uiPrefab, out go);
        }

        return go;
    }

    public static GameObject LoadEffect(int typeId, int lv = 0, string postfix = "")
    {
        if (typeId == 0)
        {
            return null;
        }
        string modelName = XUtil.UnitTypeIdToModelName(typeId, lv);
        return LoadEffect(modelName, postfix);
    }

    /// <summary>
    /// With a postfix, a nonzero model id whose ModelDepCfg dependency differs is replaced by the
    /// dependency's name, so the effect is looked up under that model. It returns the cached
    /// effect, or null after starting an async load; a later call gets the loaded effect.
    /// </summary>
    public static GameObject LoadEffect(string modelName, string postfix = "")
    {
        if (postfix != string.Empty)
        {
            //for copy 特效查找资源依赖
            int modelId = XUtil.IDStrToInt(modelName);
            if (modelId != 0)
            {
                int depId = ModelDepCfg.GetModelDep(modelId);
                if (modelId != depId)
                {
                    modelName = XUtil.IDIntToStr(depId);
                }
            }
        }
        GameObject go = GetCacheResource<GameObject>(modelName + postfix);
        if (go == null)
        {
            LoadResourceAsync(ResourceCache.EFFECT_PATH, modelName + postfix, null, CacheType.Effect);
        }

        return go;
    }

    public static GameObject LoadModel(int typeId, int lv = 0)
    {
        if (typeId == 0)
        {
            return null;
        }
        string modelName = XUtil.UnitTypeIdToModelName(typeId, lv);
        return LoadModel(modelName);
    }

    /// <summary>
    /// Returns null for an empty name. Otherwise it returns the cached model, or null after
    /// starting an async load.
    /// </summary>
    public static GameObject LoadModel(string modelName)
    {
        if (modelName == string.Empty)
        {
            return null;
        }
        GameObject go = GetCacheResource<GameObject>(modelName);
        if (go == null)
        {
            LoadResourceAsync(ResourceCache.MODEL_PATH, modelName, null, CacheType.Model);
        }
        return go;
    }

    /// <summary>
    /// Only removes the cache entry; UnloadUnusedAssets frees the asset only if nothing else
    /// references it. Bad-cache entries and pending callbacks are untouched.
    /// </summary>
    public static void FreeCache(string resourceName)
    {
        CacheItem cacheItem = GetCacheItem(resourceName);
        if (cacheItem != null)
        {
            RemoveCacheItem(resourceName);
            GC.Collect();
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Clears the cache and the pending-load table, dropping callbacks already registered. Loads
    /// still running later re-add their result through AddCacheItem and find no waiters.
    /// </summary>
    public static void FreeAllCache()
    {
        ms_cache.Clear();
        ms_loadWaitCache.Clear();
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    #endregion
}
