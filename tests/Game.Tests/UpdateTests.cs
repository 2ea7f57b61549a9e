using System.IO;
using UnityEngine;
using Xunit;

public class UpdateTests
{
    static void Write(string root, string path, string text)
    {
        string file = Path.Combine(root, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    static string Entry(string key, string md5, int size, bool stream)
    {
        return "\"" + key + "\":{\"mResourceGroup\":4,\"mDataMD5\":\"" + md5 + "\",\"mSize\":" + size + ",\"mStreamFile\":" + (stream ? "true" : "false") + ",\"mAssetType\":1}";
    }

    [Fact]
    public void DeviceUpdateAsksOnMobileDataThenDownloadsTheChangedBundlesAndRemovesTheStaleOne()
    {
        string root = Path.Combine(Game.Persistent, "update" + System.Guid.NewGuid().ToString("N"));
        string streaming = Path.Combine(root, "streaming"), persistent = Path.Combine(root, "persistent"), server = Path.Combine(root, "server");
        string version = "{\"mAppVersion\":{\"Major\":1,\"Minor\":0,\"Revision\":0,\"Build\":0},\"mNotEqualUpdate\":false}";
        Write(streaming, "config/game_config.json", "{\"mDataSvrAddr\":\"http://127.0.0.1:" + Game.Server.Port + "/xhero/data\"}");
        Write(streaming, "config/game_version.json", version);
        Write(streaming, "ab/android/ABDataResVer.json", "{\"mResVer\":\"1\"}");
        Write(streaming, "ab/android/filelist.json", "{\"mkDictABDataInfo\":{" + Entry("gui/A.ab", "a1", 5, true) + "}}");
        Write(streaming, "ab/android/depend.json", "{\"mkABDependInfoDict\":{}}");
        Write(persistent, "ab/android/filelist.json", "{\"mkDictABDataInfo\":{" + Entry("gui/A.ab", "a1", 5, true) + "," + Entry("misc/B.ab", "b1", 5, false) + "}}");
        Write(persistent, "ab/android/misc/B.ab", "old B");
        Write(server, "config/game_version.json", version);
        Write(server, "ab/android/ABDataResVer.json", "{\"mResVer\":\"2\"}");
        Write(server, "ab/android/filelist.json", "{\"mkDictABDataInfo\":{" + Entry("gui/A.ab", "a2", 5242880, false) + "," + Entry("misc/C.ab", "c1", 1048576, false) + "}}");
        Write(server, "ab/android/gui/A.ab", "new A");
        Write(server, "ab/android/misc/C.ab", "C");

        string oldStreaming = EngineHost.StreamingAssetsPath, oldPersistent = EngineHost.PersistentDataPath;
        ABDependInfoDict oldDepends = ResourceManager.Instance.kLocalDependInfoDict;
        EngineHost.Platform = RuntimePlatform.Android;
        EngineHost.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        EngineHost.StreamingAssetsPath = streaming;
        EngineHost.PersistentDataPath = persistent;
        Game.Server.DataRoot = server;
        ArchivePath.Init();
        PlayerPrefs.SetInt(UpdateControllerDefine.AppVersionKeyName, 1000000);
        PlayerPrefs.SetString(UpdateControllerDefine.ResVersionKeyName, "1");
        GameObject screen = (GameObject)Object.Instantiate(Resources.Load("UpdateUI/AppUpdateUI"));
        try
        {
            AppUpdateUI ui = screen.GetComponent<AppUpdateUI>();
            ui.Init();
            UpdateError result = UpdateError.UpdateError_DownLoadAB;
            bool ended = false;
            ui.ShowAndBeginUpdate(e => { result = e; ended = true; });

            Game.Until(() => Game.Find("AppUpdateUI(Clone)/mianban").activeSelf, "the mobile-data prompt");
            Assert.Contains("6.00", Game.Find("AppUpdateUI(Clone)/mianban/connectDesLabel").GetComponent<UILabel>().text.Replace(" ", ""));
            Game.Tap("AppUpdateUI(Clone)/mianban/right_Btn");
            Game.Until(() => ended, "the update's end");

            Assert.Equal(UpdateError.UpdateError_OK, result);
            string data = Path.Combine(persistent, "ab/android");
            Assert.Equal("new A", File.ReadAllText(Path.Combine(data, "gui/A.ab")));
            Assert.Equal("C", File.ReadAllText(Path.Combine(data, "misc/C.ab")));
            Assert.False(File.Exists(Path.Combine(data, "misc/B.ab")));
            ABDataInfoDict saved = JsonHelp.LoadFromJsonFile<ABDataInfoDict>(UpdateFileName.FileList, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
            Assert.False(saved.mkDictABDataInfo.ContainsKey("misc/B.ab"));
            Assert.False(saved.mkDictABDataInfo["misc/C.ab"].mStreamFile);
            Assert.Equal("2", PlayerPrefs.GetString(UpdateControllerDefine.ResVersionKeyName));
        }
        finally
        {
            Object.Destroy(screen);
            EngineHost.Platform = RuntimePlatform.LinuxPlayer;
            EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            EngineHost.StreamingAssetsPath = oldStreaming;
            EngineHost.PersistentDataPath = oldPersistent;
            Game.Server.DataRoot = null;
            ArchivePath.Init();
            ResourceManager.Instance.kLocalDependInfoDict = oldDepends;
        }
    }
}
