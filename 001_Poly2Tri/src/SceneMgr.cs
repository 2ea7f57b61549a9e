/*
 * Drives scene changes through a loading screen. ChangeScene records the target type, state and
 * parameter in static fields and, unless a load is already running, starts a chain of coroutines:
 * pick and cache a random loading background, switch to the Empty level and show the loading UI,
 * free caches, then queue AsyncLoading steps for the target scene. Update starts those steps one
 * at a time in list order and averages their progress into a smoothed display value. Once every
 * step is done and the display has caught up, it calls OnLoadingEnd, which clears the queue,
 * reopens the gate for the next ChangeScene and starts background music.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SceneMgr : Singleton<SceneMgr>
{
    /// <summary>
    /// Loading steps for the scene being entered, filled by AsyncSceneLoading and emptied by
    /// OnLoadingEnd; an entry whose async is still null has not been started.
    /// </summary>
    private List<AsyncLoading> m_loadingAsyncs;
    /// <summary>
    /// Progress shown to the player, from 0 to 1; Update only moves it toward the real average and
    /// never past it.
    /// </summary>
    private float m_loadingProgressShow = 0.0f;
    /// <summary>
    /// Gate for SceneLoading: false from the start of a change until OnLoadingEnd, and any
    /// ChangeScene made in between is dropped.
    /// </summary>
    private bool m_isLoadingDone = true;

    //loading 背景随机配置
    static string[] LoadingBGImgs = { "loding_di", "Loding_guanyu", "Loding_liubei" };
    /// <summary>
    /// Name of the background chosen for the current load, set in DelayAsyncSceneLoading before the
    /// loading UI is shown.
    /// </summary>
    public static string m_curLoadingBG = string.Empty;

    /// <summary>
    /// Static, yet written by the instance in SceneLoading; the state and parameter can also be set
    /// from outside through the properties below.
    /// </summary>
    static SceneType m_loadingSceneType = SceneType.None;
    static SceneState m_loadingSceneState = SceneState.None;
    static object m_loadingSceneParam = null;
    public static SceneState LoadingSceneState
    {
        get { return SceneMgr.m_loadingSceneState; }
        set { SceneMgr.m_loadingSceneState = value; }
    }
	
	public static object LoadingSceneParam
    {
		get { return SceneMgr.m_loadingSceneParam; }
		set { SceneMgr.m_loadingSceneParam = value; }
	}

    /// <summary>
    /// Both getters go through Instance, so they throw NullReferenceException before any SceneMgr
    /// has run Awake.
    /// </summary>
    public static float LoadingProgressShow
    {
        get { return Instance.m_loadingProgressShow; }
    }

    public static bool IsLoadingDone
    {
        get { return Instance.m_isLoadingDone; }
    }
    
    /// <summary>
    /// Needs a SceneMgr that has run Awake; a call made while a load is running returns without
    /// effect.
    /// </summary>
    public static void ChangeScene(SceneType sceneType, SceneState sceneState = SceneState.None, object param = null)
    {
        Singleton<SceneMgr>.Instance.SceneLoading(sceneType, sceneState, param);
    }

    void SceneLoading(SceneType sceneType, SceneState sceneState, object param = null)
    {
        if (!m_isLoadingDone)
        {
            return;
        }

        // The flag, progress and targets are set before the coroutine starts, so Update and any
        // further ChangeScene see a load in progress at once.
        m_isLoadingDone = false;
        m_loadingProgressShow = 0;
        m_loadingSceneType = sceneType;
        m_loadingSceneState = sceneState;
        m_loadingSceneParam = param;

        StartCoroutine(DelayAsyncSceneLoading());
    }

    void Awake()
    {
        // Only the first SceneMgr becomes the instance; a later one destroys this component and
        // leaves its GameObject in place.
        if (ms_instance != null)
        {
            DestroyObject(this);
            return;
        }
        
        ms_instance = this;
        // The object survives level loads; DelayAsyncSceneLoading loads the Empty level while this
        // object's coroutines are still running.
        DontDestroyOnLoad(this);
        m_loadingAsyncs = new List<AsyncLoading>();
    }

    void Update()
    {
        if (m_loadingAsyncs.Count > 0)
        {
            int asynCount = m_loadingAsyncs.Count;
            float progress = 0.0f;
            bool startLoading = true;
            
            // A step that has not started is started only if every step before it has finished.
            // startLoading turns false at the first unstarted step, so no later step starts in the
            // same frame.
            foreach(AsyncLoading asyn in m_loadingAsyncs)
            {
                if (asyn.async == null)
                {
                    if (startLoading == true)
                    {
                        if (asyn.type == AsyncLoadingType.Res)
                        {
                            Debug.Log("LoadResAsync: " + asyn.name);
                            asyn.async = LoadSceneResAsync(this, asyn.name);
                        }
                        else if (asyn.type == AsyncLoadingType.Scene)
                        {
                            Debug.Log("LoadSceneAsync: " + asyn.name);
                            asyn.async = LoadSceneAsync(this, asyn.name);
                        }
                        else if (asyn.type == AsyncLoadingType.UIScene)
                        {
                            Debug.Log("LoadUISceneAsync: " + asyn.name);
                            // In editor cache mode a UI scene is loaded as a real scene instead of
                            // being instantiated from a prefab.
                            if (ResourceCache.ResourceCacheEditorMode)
                                asyn.async = SceneMgr.LoadSceneAsync(this, asyn.name);
                            else
                                asyn.async = LoadUISceneAsync(this, asyn.name);
                        }
                    }
                    startLoading = false;
                }
                else
                {
                    // Unstarted steps add nothing, so the average below counts them as 0.
                    progress += asyn.async.progress;
                    startLoading &= asyn.async.isDone;
                }
            }

            // Example: three steps at 1, 0.5 and not started give (1 + 0.5 + 0) / 3 = 0.5.
            float courtProgress = progress / asynCount;
            if (courtProgress > m_loadingProgressShow)
            {
                float disProgress = courtProgress - m_loadingProgressShow;
                // The display moves a fifth of the gap per frame, at least 0.01; above 0.9, a step
                // under 0.1 closes the whole gap. Example: shown 0.2 and real 0.7 give a step of
                // 0.1 and a new value of 0.3; shown 0.95 and real 1.0 give 0.01, so it jumps to
                // 1.0.
                float progressStamp = disProgress / 5.0f;
                if (m_loadingProgressShow > 0.9f && progressStamp < 0.1f)
                {
                    progressStamp = disProgress;
                }
                else
                {
                    progressStamp = Mathf.Max(progressStamp, 0.01f);
                }
                m_loadingProgressShow += progressStamp;
                // Clamping keeps the 0.01 minimum from pushing the display past the real value.
                m_loadingProgressShow = Mathf.Min(m_loadingProgressShow, courtProgress);
            }
            else if(startLoading)
            {
                // Reached only when the display has caught up and every step has started and
                // finished.
                Singleton<ScreenScale>.Instance.ChangeAllCamera();
                OnLoadingEnd();
            }
        }
    }

    void OnLoadUISceneEnd(GameObject sceneUIRoot)
    {

        // 删除其他UI相机，避免UI事件触发不了
        UICamera[] allUICameras = sceneUIRoot.transform.GetComponentsInChildren<UICamera>(true);
        // Inactive children are searched too, and each UICamera's whole GameObject is destroyed
        // except the one that is CameraUI.Instance.
        foreach (UICamera cam in allUICameras)
        {
            if (cam.gameObject != CameraUI.Instance.gameObject)
            {
                GameObject.Destroy(cam.gameObject);
            }
        }
    }

    IEnumerator DelayAsyncSceneLoading()
    {
        // Seeds from the elapsed time in milliseconds; the integer Range excludes its upper bound,
        // so the index stays within the three names.
        UnityEngine.Random.seed = (int)(Time.time * 1000);
        m_curLoadingBG = LoadingBGImgs[UnityEngine.Random.Range(0, LoadingBGImgs.Length)];
        ResourceCache.LoadResourceAsync(ResourceCache.UITEXTURE_PATH, m_curLoadingBG, null, CacheType.UITex);


        // Polls every frame until the background texture is in the cache, with no timeout.
        while (!ResourceCache.GetCacheResource<UnityEngine.Texture2D>(m_curLoadingBG))
        {
            yield return null;
        }

        // give a chance to close all the UI
        Application.LoadLevel("Empty");
        // The loading UI is shown only after the background is cached and the Empty level has been
        // requested.
        LoadingUI.Instance.ShowLoadingUI();


        // 加载特效摄像机
        DataMgr.Instance.transform.Find("BackGroundCamera").gameObject.SetActive(true);

        // The update screen is torn down only if the update manager and its UI still exist, and
        // the static UpdateMain reference is nulled after destroying it.
        if (UpdateManager.instance != null && UpdateManager.instance.kAppUpdateUI != null)
        {
            GameObject.Destroy(UpdateManager.instance.kAppUpdateUI.gameObject);
            GameObject.Destroy(UpdateMain.m_kUpdateMain);
            UpdateMain.m_kUpdateMain = null;
        }

        Time.timeScale = 1.0f;

        StartCoroutine(AsyncSceneLoading());
    }

    IEnumerator AsyncSceneLoading()
    {
        // Waits one frame so the Empty level load requested above has taken effect before caches
        // are freed.
        yield return null;
        // Every change except FirstLogin empties the resource caches and pools, unloads unused
        // assets and collects garbage, then waits another frame.
        if (LoadingSceneState != SceneState.FirstLogin)
        {
            // unload resoures
            ResourceCache.FreeAllCache();
            InstanceCachePool.ClearCache();
            ResourceManager.Instance.ClearAllExceptNerverRelase();
            UnityEngine.Resources.UnloadUnusedAssets();
            GC.Collect();
            yield return null;
        }

        // All steps are added in one frame, so Update never sees a partial queue; the order
        // matters because Update runs them one after another.
        switch (m_loadingSceneType)
        {
            case SceneType.Login:
                {
                    if (LoadingSceneState == SceneState.FirstLogin)
                        m_loadingAsyncs.Add(new AsyncLoading("LoginUI", AsyncLoadingType.Res));
                    else
                    {
                        // Later returns to login reset player data; the state (AutoLogin after a
                        // relink) is left for LoginUI, which clears it when it logs in.
                        DataMgr.Instance.Reset();
                    }
                    m_loadingAsyncs.Add(new AsyncLoading("LoginUI", AsyncLoadingType.UIScene));
                    break;
                }
            case SceneType.Main:
                {
                    // The resource step runs before the UI scene.
                    m_loadingAsyncs.Add(new AsyncLoading("MainUI", AsyncLoadingType.Res));
                    m_loadingAsyncs.Add(new AsyncLoading("MainUI", AsyncLoadingType.UIScene));
                    break;
                }
            case SceneType.Battle:
                {
					// CurMapID must have a config entry, because the difficulty and scene names
					// are read from it.
					MapCfgProp mapCfgProp = DataMgr.MapCfgs.GetCfg(DataMgr.CurMapID);
					DataMgr.CurBattle = new BattleCfg(DataMgr.CurMapID, mapCfgProp.Get<int>(MapCfgPropType.iDifficulty));
                    m_loadingAsyncs.Add(new AsyncLoading("BattleUI", AsyncLoadingType.UIScene));
					string battleEnvMap = mapCfgProp.Get<string>(MapCfgPropType.sBattleMap);

					// An empty name, or one equal to battle in any letter case, queues no
					// environment scene; the Battle scene is queued separately below.
					if (battleEnvMap != string.Empty && battleEnvMap.ToLower() != "battle")
					{
						m_loadingAsyncs.Add(new AsyncLoading(battleEnvMap, AsyncLoadingType.Scene));
					}
                    string battleLineMap = mapCfgProp.Get<string>(MapCfgPropType.sBattleLineMap);
                    if (battleLineMap == string.Empty)
                    {
                        battleLineMap = "BattleLineMA99";
                    }
                    m_loadingAsyncs.Add(new AsyncLoading(battleLineMap, AsyncLoadingType.Scene));
                    // A scene named Battle followed by the model name for the player's hero unit
                    // type.
                    m_loadingAsyncs.Add(new AsyncLoading("Battle" + XUtil.UnitTypeIdToModelName(DataMgr.PlayerSelf.MyHero.unitTypeId, 0), AsyncLoadingType.Scene));
                    m_loadingAsyncs.Add(new AsyncLoading("Battle", AsyncLoadingType.Scene));
                    // The Battle resource step comes last, after every battle scene;
                    // LoadSceneResAsync resolves Battle as a type name.
                    m_loadingAsyncs.Add(new AsyncLoading("Battle", AsyncLoadingType.Res));
                    break;
                }
        }
    }

    public void OnLoadingEnd()
    {
        // Emptying the queue stops Update's loading branch, and setting the flag lets the next
        // ChangeScene through.
        m_loadingAsyncs.Clear();
        m_isLoadingDone = true;

        // Battle music plays only if the battle instance exists; a login load starts no music
        // here.
        if (m_loadingSceneType == SceneType.Battle && Battle.Instance)
        {
            Battle.Instance.PlayHeroAudio();
            AudioSystem.PlayMusic(Battle.Instance.MapMusic, 0.3f, true, SoundType.BGM, PreSoundStateChange.STATECHANGE_STOP);
        }
        else if (m_loadingSceneType == SceneType.Main)
        {
            AudioSystem.PlayMusic("zhujiemian", 0.3f, true, SoundType.BGM, PreSoundStateChange.STATECHANGE_STOP);
        }
        
        ButtonAudio.AddClickSoundToAllButton();

        UnityEngine.Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public IEnumerator WWWLoadLevel(string name, AsyncOperationEx asyn)
    {
        // Progress is split into halves: the asset bundle download fills 0 to 0.5 and the additive
        // level load fills 0.5 to 1. Example: the loader at 0.6 reports 0.3, and the level at 0.4
        // reports 0.7.
        asyn.progress = 0;
        asyn.isDone = false;
        WWWLoader loader = null;

        // 不是UI场景才加载场景
        if (!name.Contains("UI"))
        {
            // Names containing UI skip the bundle download, so their progress starts at 0.5.
            loader = ResourceManager.Instance.AsyncLoadScene(name, null, null);
            while (!loader.isDone)
            {
                asyn.progress = loader.progress / 2.0f;
                yield return null;
            }
        }
        // Additive loading keeps the Empty level and the scenes from earlier steps, so the battle
        // scenes stack.
        AsyncOperation async = Application.LoadLevelAdditiveAsync(name);
        while (!async.isDone)
        {
            asyn.progress = (1 + async.progress) / 2.0f;
            yield return null;
        }
        // The loader is released only after the level has finished loading.
        if (loader != null)
            ResourceManager.Instance.UnloadWWWLoader(loader, false);
        asyn.progress = 1;
        asyn.isDone = true;
        // Runs for every scene loaded here, not only UI scenes, and prunes the cameras under the
        // object named UI Root.
        OnLoadUISceneEnd(GameObject.Find("UI Root"));
    }

    public static AsyncOperationEx LoadSceneResAsync(MonoBehaviour script, string sceneName)
    {
        // sceneName must be a name that Type.GetType resolves, with a public static
        // LoadResourceAsync taking one AsyncOperationEx and returning an IEnumerator; that
        // coroutine reports progress and completion through the object passed in.
        Type type = Type.GetType(sceneName);
        System.Reflection.MethodInfo method = type.GetMethod("LoadResourceAsync");
        AsyncOperationEx asyn = new AsyncOperationEx(null);
        IEnumerator routues = (IEnumerator)method.Invoke(null, new object[] { asyn });

        script.StartCoroutine(routues);
        return asyn;
    }

    public static AsyncOperationEx LoadSceneAsync(MonoBehaviour script, string sceneName)
    {
        AsyncOperationEx asyn = new AsyncOperationEx(null);
        // The coroutine comes from the singleton but runs on script, so it stops if script is
        // destroyed.
        script.StartCoroutine(Instance.WWWLoadLevel(sceneName, asyn));

        return asyn;
    }

    public static AsyncOperationEx LoadUISceneAsync(SceneMgr mgr, string name)
    {
        AsyncOperationEx asyn = new AsyncOperationEx(null);
        // Reported done at once because the prefab is loaded and instantiated synchronously before
        // returning, even when no prefab is found.
        asyn.isDone = true;
        asyn.progress = 1;

        GameObject ui = ResourceCache.LoadGUIPrefab(name, CacheType.Generic);
        if (ui)
        {
            GameObject instance = (GameObject)UnityEngine.Object.Instantiate(ui);
            instance.SetActive(true);
            // Named UI Root so that GameObject.Find in WWWLoadLevel can locate it.
            instance.name = "UI Root";
            mgr.OnLoadUISceneEnd(instance);
        }
        return asyn;
    }
    
}
