// Stand-in for the engine's player (the host program): it sets the folders and the server setting,
// builds the objects of the game's first scene as the engine would load them from the scene file,
// registers the prefabs the start loads from art the project lacks, and runs the player loop.
using System;
using System.IO;
using UnityEngine;

public static class Host
{
    /// <summary>The first scene's name (LoginUI and the other screens load it when DataMgr is missing).</summary>
    public const string FirstScene = "Start";

    /// <summary>
    /// Folders: the data beside the program, the persistent folder given; the game's server at
    /// server ("127.0.0.1:port"), read by HttpReqMgr from the XHERO_SERVER setting.
    /// </summary>
    public static void Setup(string persistentDataPath, string server)
    {
        string baseDir = AppContext.BaseDirectory;
        EngineHost.ResourcesPath = Path.Combine(baseDir, "Resources");
        EngineHost.StreamingAssetsPath = Path.Combine(baseDir, "StreamingAssets");
        EngineHost.PersistentDataPath = persistentDataPath;
        Directory.CreateDirectory(persistentDataPath);
        System.Environment.SetEnvironmentVariable("XHERO_SERVER", server);
        EngineHost.RegisterScene(FirstScene, BuildFirstScene);
        RegisterAppUpdateUI();
        Screens.RegisterLoginUI();
        Screens.RegisterMainUI();
        Screens.RegisterBattle();
    }

    /// <summary>Loads the first scene and runs frames of a thirtieth of a second, in real time.</summary>
    public static void Run(int frames)
    {
        EngineHost.LoadFirstScene(FirstScene);
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
        {
            EngineHost.Frame(1f / 30f);
            int ahead = (int)((i + 1) * 1000 / 30 - clock.ElapsedMilliseconds);
            if (ahead > 0)
                System.Threading.Thread.Sleep(ahead);
        }
    }

    /// <summary>The objects the first scene holds.</summary>
    public static void BuildFirstScene()
    {
        GameObject cameraUI = new GameObject("CameraUI");
        cameraUI.tag = "UICamera";
        cameraUI.layer = LayerMask.NameToLayer("MyUI");
        Camera uiCamera = cameraUI.AddComponent<Camera>();
        uiCamera.orthographic = true;
        uiCamera.orthographicSize = 1f;
        uiCamera.cullingMask = 1 << LayerMask.NameToLayer("MyUI");
        cameraUI.AddComponent<CameraUI>();
        cameraUI.AddComponent<UpdateMain>();
        cameraUI.AddComponent<UICamera>();

        // The tutorial panel comes before the data manager, so that its Update runs before the
        // scene loads of SceneMgr: a screen loaded in a frame starts before the guide hides parts of it.
        Screens.BuildGuide();
        GameObject dataMgr = new GameObject("DataMgr");
        dataMgr.AddComponent<DataMgr>();
        GameObject backGroundCamera = new GameObject("BackGroundCamera");
        backGroundCamera.transform.parent = dataMgr.transform;
        backGroundCamera.AddComponent<Camera>().cullingMask = 0;
        backGroundCamera.SetActive(false);

        GameObject loadingUI = new GameObject("LoadingUI");
        loadingUI.layer = LayerMask.NameToLayer("MyUI");
        loadingUI.AddComponent<UIPanel>();
        Screens.Add<UIAsyncImage>(loadingUI, "LoadingScene/LoadingBG");
        Screens.Add<UISlider>(loadingUI, "LoadingScene/ProgressBG/ProgressFG");
        Screens.Add<UILabel>(loadingUI, "LoadingScene/ProgressLabel/ProgressPercent");
        loadingUI.transform.Find("LoadingScene").gameObject.SetActive(false);
        loadingUI.AddComponent<LoadingUI>();

        new GameObject("HttpReqMgr").AddComponent<HttpReqMgr>();
        // The game-wide scripts that keep no object of their own live under DataMgr, which
        // survives scene loads.
        Screens.Add<ScreenScale>(dataMgr, "ScreenScale");
        GameObject audio = Screens.Node(dataMgr, "AudioSystem");
        audio.SetActive(false);
        audio.AddComponent<AudioSystem>().m_MaxMusicNum = 8;
        audio.SetActive(true);
        Screens.Add<ShowDeviceInfo>(dataMgr, "ShowDeviceInfo");
        Screens.Add<XHeroGameConfig>(dataMgr, "XHeroGameConfig");
    }

    /// <summary>Resources/UpdateUI/AppUpdateUI: the update screen with the children AppUpdateUI.Init finds.</summary>
    static void RegisterAppUpdateUI()
    {
        EngineHost.RegisterPrefab("UpdateUI/AppUpdateUI", root =>
        {
            Screens.Add<UILabel>(root, "bk/countLabel");
            Screens.Add<UILabel>(root, "bk/updateLabel");
            Screens.Add<UISlider>(root, "bk/updateslider");
            Screens.Add<UILabel>(root, "mianban/connectDesLabel");
            Screens.Button(root, "mianban/left_Btn");
            Screens.Button(root, "mianban/right_Btn");
            root.AddComponent<AppUpdateUI>();
        });
    }
}
