/*
 * Tests the resource update through AppUpdateUI and UpdateControllerEx, inside the one shared
 * game. The first test turns the engine into an Android device on mobile data with its own
 * persistent folder and serves update data from a second server. It then drives the update screen
 * through its prompt to the end and checks the files, the saved list and the version. The second
 * gives the controller a list that names a dependency file the folder lacks. Both save the statics
 * they change and restore them in finally, since later tests share that state.
 */
extern alias server;
using System.IO;
using UnityEngine;
using server::XHeroServer;
using Xunit;

public class UpdateTests
{
    [Fact]
    public void DeviceUpdateAsksOnMobileDataThenDownloadsTheChangedBundlesAndRemovesTheStaleOne()
    {
        // The shipped folders: the device's bundles beside the program, and the update server's
        // newer version (stubs/GameServer/UpdateData) at the address config/game_config.json names.
        string persistent = Path.Combine(Game.Persistent, "device" + System.Guid.NewGuid().ToString("N"));
        string oldPersistent = EngineHost.PersistentDataPath;
        // The update replaces the local dependency dictionary, so it is kept here to be put back
        // afterwards.
        ABDependInfoDict oldDepends = ResourceManager.Instance.kLocalDependInfoDict;
        EngineHost.Platform = RuntimePlatform.Android;
        // Carrier data is what makes the screen ask before downloading.
        EngineHost.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        EngineHost.PersistentDataPath = persistent;
        // Called after the platform and folder change, and again in finally after they are reset,
        // so the paths follow them.
        ArchivePath.Init();
        GameServer updates = GameServer.Start(8912, Path.Combine(System.AppContext.BaseDirectory, "UpdateData"));
        GameObject screen = (GameObject)Object.Instantiate(Resources.Load("UpdateUI/AppUpdateUI"));
        try
        {
            AppUpdateUI ui = screen.GetComponent<AppUpdateUI>();
            ui.Init();
            // Starts at a failure value so only the callback can make the test pass.
            UpdateError result = UpdateError.UpdateError_DownLoadAB;
            bool ended = false;
            ui.ShowAndBeginUpdate(e => { result = e; ended = true; });

            Game.Until(() => Game.Find("AppUpdateUI(Clone)/mianban").activeSelf, "the mobile-data prompt");
            Assert.Contains("0.01", Game.Find("AppUpdateUI(Clone)/mianban/connectDesLabel").GetComponent<UILabel>().text.Replace(" ", ""));
            // Tapping the right button lets the download go on.
            Game.Tap("AppUpdateUI(Clone)/mianban/right_Btn");
            Game.Until(() => ended, "the update's end");

            Assert.Equal(UpdateError.UpdateError_OK, result);
            string data = Path.Combine(persistent, "ab/android");
            Assert.Equal(4096, new FileInfo(Path.Combine(data, "gui/LoginUI.ab")).Length);
            Assert.Equal(2048, new FileInfo(Path.Combine(data, "character/UB23.ab")).Length);
            ABDataInfoDict saved = JsonHelp.LoadFromJsonFile<ABDataInfoDict>(UpdateFileName.FileList, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
            // The stale bundle is gone from the saved list.
            Assert.False(saved.mkDictABDataInfo.ContainsKey("character/UB20.ab"));
            // The downloaded bundle now comes from the writable folder, while the unchanged one
            // still comes from the streaming folder.
            Assert.False(saved.mkDictABDataInfo["character/UB23.ab"].mStreamFile);
            Assert.True(saved.mkDictABDataInfo["gui/MainUI.ab"].mStreamFile);
            Assert.Equal("2", PlayerPrefs.GetString(UpdateControllerDefine.ResVersionKeyName));
        }
        finally
        {
            Object.Destroy(screen);
            updates.Dispose();
            EngineHost.Platform = RuntimePlatform.LinuxPlayer;
            EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            EngineHost.PersistentDataPath = oldPersistent;
            ArchivePath.Init();
            ResourceManager.Instance.kLocalDependInfoDict = oldDepends;
        }
    }

    [Fact]
    public void AMissingDependencyListEndsTheUpdateWithAnError()
    {
        // The list names the dependency file as downloaded, but the writable folder holds none.
        ABDataInfoDict oldList = UpdateControllerEx.instance.mLocalDataListInfo;
        ABDataInfoDict oldResList = ResourceManager.Instance.kLocalDataListInfo;
        ABDependInfoDict oldDepends = ResourceManager.Instance.kLocalDependInfoDict;
        // Only the dependency entry, marked as a downloaded file, so the controller looks for it
        // in the writable folder.
        ABDataInfoDict list = new ABDataInfoDict();
        list.mkDictABDataInfo[UpdateFileName.DependName] = new ABDataInfo();
        UpdateControllerEx.instance.mLocalDataListInfo = list;
        try
        {
            // Starts at OK, so only the callback's error can pass the assertion.
            UpdateError result = UpdateError.UpdateError_OK;
            bool ended = false;
            UpdateControllerEx.instance.LoadABDependDict(e => { result = e; ended = true; });
            Game.Until(() => ended, "the update's end");
            Assert.Equal(UpdateError.UpdateError_ReadStreamingFileList, result);
        }
        finally
        {
            UpdateControllerEx.instance.mLocalDataListInfo = oldList;
            ResourceManager.Instance.kLocalDataListInfo = oldResList;
            ResourceManager.Instance.kLocalDependInfoDict = oldDepends;
        }
    }
}
