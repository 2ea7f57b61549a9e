/*
 * Runs the client update check as a chain of coroutine steps hosted on Unity components. Each step
 * overrides DoAction, stores what it learns in fields of UpdateControllerEx.instance (config,
 * server and bundled versions, file lists, the error code), and names its successor in
 * m_kNextUpdateAction through AddUpdateAction. UpdateAction_Begin picks the first step from the
 * update mode. The normal path goes SetupUpdateInfo, then DetectApp, then either DetectRes or
 * ForceUpdate. A step stops early by calling OnUpdateEnd, which stores the error and clears the
 * successor, so each later step expects its predecessors' shared fields to be filled already.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class UpdateAction : MonoBehaviour
{
    /// <summary>
    /// Set once the step has decided to stop, and checked after each stage so the rest is skipped.
    /// OnUpdateEnd sets it, and DetectApp also sets it directly while keeping a successor.
    /// </summary>
    public bool m_bIEnumeratorEnd;
    /// <summary>
    /// Successor chosen by DoAction. Null means the chain stops here, and OnUpdateEnd always resets
    /// it to null.
    /// </summary>
    protected UpdateAction m_kNextUpdateAction;
    public bool m_bDownLoadSuccess = true;

    protected object m_param;
    /// <summary>
    /// Stores the argument in m_param for DoAction overrides to use.
    /// </summary>
    public virtual void Init(object param)
    {
        m_param = param;
    }

    /// <summary>
    /// Starts DoAction as a coroutine on this component. A caller can yield on the returned
    /// Coroutine and then read GetNextUpdateAction to go on with the chain.
    /// </summary>
    public Coroutine BeginAction()
    {
        return StartCoroutine(DoAction());
    }

    /// <summary>
    /// Ends the chain with the given error: the successor is dropped, the error goes to the shared
    /// controller, and the end flag makes later checks in DoAction skip their work. It always
    /// returns true.
    /// </summary>
    protected bool OnUpdateEnd(UpdateError eUpdateError)
    {
        m_kNextUpdateAction = null;
        UpdateControllerEx.instance.m_eUpdateError = eUpdateError;
        m_bIEnumeratorEnd = true;
        return m_bIEnumeratorEnd;
    }

    /// <summary>
    /// The default step only waits one frame and leaves no successor.
    /// </summary>
    protected virtual IEnumerator DoAction()
    {
        yield return 0;
    }

    public float progress
    {
        get { return 0.0f; }
    }

    /// <summary>
    /// Reads the error from the shared controller, so every step reports the same value, the one
    /// written by the last OnUpdateEnd.
    /// </summary>
    public UpdateError updateError
    {
        get
        {
            return UpdateControllerEx.instance.m_eUpdateError;
        }
    }

    public UpdateAction GetNextUpdateAction()
    {
        return m_kNextUpdateAction;
    }
}

/// <summary>
/// First step: chooses the successor from UpdateControllerEx.instance.eUpdateMode. The normal mode
/// and any unlisted mode both lead to SetupUpdateInfo.
/// </summary>
class UpdateAction_Begin : UpdateAction
{
    protected override IEnumerator DoAction()
    {
        switch (UpdateControllerEx.instance.eUpdateMode)
        {
            case UpdateMode.UpdateMode_Normal:
                m_kNextUpdateAction = UpdateControllerEx.instance.AddUpdateAction<UpdateAction_SetupUpdateInfo>(null);
                break;
            case UpdateMode.UpdateMode_CheckVersionOnly:
                m_kNextUpdateAction = UpdateControllerEx.instance.AddUpdateAction<UpdateAction_CheckVersionOnly>(null);
                break;
            case UpdateMode.UpdateMode_LoadABDependDictOnly:
                m_kNextUpdateAction = UpdateControllerEx.instance.AddUpdateAction<UpdateAction_LoadABDependInfo>(null);
                break;
            default:
                m_kNextUpdateAction = UpdateControllerEx.instance.AddUpdateAction<UpdateAction_SetupUpdateInfo>(null);
                break;
        }
        yield return 0;
    }

}

/// <summary>
/// Fills the controller with the bundled game config, the server and bundled game versions and the
/// local resource version that DetectApp compares.
/// </summary>
class UpdateAction_SetupUpdateInfo : UpdateAction
{
    protected override IEnumerator DoAction()
    {
        UpdateControllerEx.instance.OnBeginUpdateEvent(UpdateEvent.UpdateEvent_SetupUpdateInfo);
        LoadWWWFileHelp kLoadWWWFileHelp = LoadWWWFileHelp.LoadFile(UpdateFileName.Game_Config, ArchivePathType.ArchivePath_StreamingAssets, null);
        yield return kLoadWWWFileHelp.BeginLoad();
        // A config that loads but parses to null or lacks mDataSvrAddr ends with a different error
        // than a failed load, so the two cases stay distinct in m_eUpdateError.
        if (kLoadWWWFileHelp.Error == null)
        {
            //配置文件
         
            UpdateControllerEx.instance.m_kGameConfig = JsonHelp.ReadFromJsonString<GameConfig>(kLoadWWWFileHelp.Text);

            if (UpdateControllerEx.instance.m_kGameConfig == null || UpdateControllerEx.instance.m_kGameConfig.mDataSvrAddr==null)
            {
                OnUpdateEnd(UpdateError.UpdateError_ReadGameConfigFail1);
            }
            else
            {
                Debug.Log(UpdateControllerEx.instance.m_kGameConfig.mDataSvrAddr);
                // Sets the resource manager's web base path from the config's server address
                // before any server file is requested below.
                ResourceManager.Instance.SetWebBasePath(UpdateControllerEx.instance.m_kGameConfig.mDataSvrAddr);
            }
        }
        else
        {
            OnUpdateEnd(UpdateError.UpdateError_ReadGameConfigFail2);
        }

        if (!this.m_bIEnumeratorEnd)
        {
            LoadWWWFileHelp kLoadWWWServerGameVersion = LoadWWWFileHelp.LoadFile(UpdateFileName.Game_Version, ArchivePathType.ArchivePath_Server, null);
            LoadWWWFileHelp kLoadWWWLocalGameVersion = LoadWWWFileHelp.LoadFile(UpdateFileName.Game_Version, ArchivePathType.ArchivePath_StreamingAssets, null);
            LoadWWWFileHelp kLoadWWWLocalABDataVer = LoadWWWFileHelp.LoadFile(UpdateFileName.ABDataVerName, ArchivePathType.ArchivePath_StreamingData, null);
            // All three loads start before any is awaited, so they run side by side. The yields
            // below then collect them one at a time in a fixed order.
            Coroutine kCoLoadWWWServerGameVersion = kLoadWWWServerGameVersion.BeginLoad();
            Coroutine kCoLoadWWWLocalGameVersion = kLoadWWWLocalGameVersion.BeginLoad();
            Coroutine kCoLoadWWWLocalABDataVer = kLoadWWWLocalABDataVer.BeginLoad();
            yield return kCoLoadWWWServerGameVersion;
            if (kLoadWWWServerGameVersion.Error == null)
            {
                GameVersion kLastGameVersion = JsonHelp.ReadFromJsonString<GameVersion>(kLoadWWWServerGameVersion.Text);
                // A parsed version without mAppVersion counts as unreadable, because DetectApp
                // reads mAppVersion of both versions without null checks.
                if (kLastGameVersion == null || kLastGameVersion.mAppVersion == null)
                {
                    OnUpdateEnd(UpdateError.UpdateError_ReadServerGameVersion);
                }
                else
                {
                    Debug.Log("得到服务端的Appversion：" + kLastGameVersion.mAppVersion.GetTxt());
                    UpdateControllerEx.instance.kServerGameVersion = kLastGameVersion;
                }
            }
            else
            {
                OnUpdateEnd(UpdateError.UpdateError_ReadServerGameVersion);
            }
            if (!this.m_bIEnumeratorEnd)
            {
                yield return kCoLoadWWWLocalGameVersion;
                if (kLoadWWWLocalGameVersion.Error == null)
                {
                    GameVersion kGameVersion = JsonHelp.ReadFromJsonString<GameVersion>(kLoadWWWLocalGameVersion.Text);
                    if (kGameVersion == null || kGameVersion.mAppVersion == null)
                    {
                        OnUpdateEnd(UpdateError.UpdateError_ReadStreamingGameVersion);
                    }
                    else
                    {
                        Debug.Log("得到自己的AppVersion:" + kGameVersion.mAppVersion.GetTxt());
                        UpdateControllerEx.instance.kLocalGameVersion = kGameVersion;
                    }
                }
                else
                {
                    OnUpdateEnd(UpdateError.UpdateError_ReadStreamingGameVersion);
                }
            }

            if (!this.m_bIEnumeratorEnd)
            {
                yield return kCoLoadWWWLocalABDataVer;
                if (kLoadWWWLocalABDataVer.Error == null)
                {
                    ABDataVer kLocalResVersion = JsonHelp.ReadFromJsonString<ABDataVer>(kLoadWWWLocalABDataVer.Text);
                    // Content that parses to null is not an error. It is replaced by a new
                    // ABDataVer with an empty mResVer, so later reads of mResVer find a string.
                    if (kLocalResVersion == null)
                    {
                        UpdateControllerEx.instance.kLocalABDataVer = new ABDataVer();
                        UpdateControllerEx.instance.kLocalABDataVer.mResVer = string.Empty;
                    }
                    else
                    {
                        UpdateControllerEx.instance.kLocalABDataVer = kLocalResVersion;
                    }
                    
                }
                else
                {
                    OnUpdateEnd(UpdateError.UpdateError_ReadResVerFail);
                }
                if (!this.m_bIEnumeratorEnd)
                {
                    Debug.Log("得到自己的ResVersion:"+UpdateControllerEx.instance.kLocalABDataVer.mResVer);
                }
                // The stored resource version is only logged here, and it is read even when the
                // step has already ended.
                string strResver = PlayerPrefs.GetString(UpdateControllerDefine.ResVersionKeyName);
                Debug.Log("得到自己的PlayerPrefs ResVersion:" + strResver);
            }
        }
        // Only a run that hit no error hands over to DetectApp.
        if (!this.m_bIEnumeratorEnd)
        {
            this.m_kNextUpdateAction = UpdateControllerEx.instance.AddUpdateAction<UpdateAction_DetectApp>(null);
        }
    }
}

/// <summary>
/// Decides whether the installed app must be replaced. If not, it brings the writable file list and
/// PlayerPrefs in line with the bundled build before resource detection.
/// </summary>
class UpdateAction_DetectApp : UpdateAction
{
    protected override IEnumerator DoAction()
    {
        UpdateControllerEx.instance.OnBeginUpdateEvent(UpdateEvent.UpdateEvent_DetectApp);
        // The bundled app's base and build numbers are what PlayerPrefs is compared with and set
        // to later. Both versions must already have been filled by SetupUpdateInfo.
        int localBaseInt = UpdateControllerEx.instance.kLocalGameVersion.mAppVersion.GetBaseInt();
        int serverBaseInt = UpdateControllerEx.instance.kServerGameVersion.mAppVersion.GetBaseInt();
        int localBuildInt = UpdateControllerEx.instance.kLocalGameVersion.mAppVersion.GetBuildInt();
        int serverBuildInt = UpdateControllerEx.instance.kServerGameVersion.mAppVersion.GetBuildInt();

        // An app update leads to ForceUpdate without OnUpdateEnd. The end flag skips the rest of
        // this step, but the successor survives and the error is left unchanged.
        if (UpdateControllerEx.instance.NeedUpdateApp())
        {
            m_kNextUpdateAction = UpdateControllerEx.instance.AddUpdateAction<UpdateAction_ForceUpdate>(null);
            m_bIEnumeratorEnd = true;
        }
        if (!this.m_bIEnumeratorEnd)
        {
            bool bHaveStreamFileList = true;
            LoadWWWFileHelp kLoadWWWFileHelp = LoadWWWFileHelp.LoadFile(UpdateFileName.FileList, ArchivePathType.ArchivePath_StreamingData, null);
            yield return kLoadWWWFileHelp.BeginLoad();
            if (kLoadWWWFileHelp.Error == null)
            {
                UpdateControllerEx.instance.mLocalDataListInfo = JsonHelp.ReadFromJsonString<ABDataInfoDict>(kLoadWWWFileHelp.Text);
                // Both fields point to the same object, so marking entries below also changes what
                // mLocalStreamDataListInfo shows.
                UpdateControllerEx.instance.mLocalStreamDataListInfo = UpdateControllerEx.instance.mLocalDataListInfo;                
                // A null or empty bundled list is not an error. It only means there is nothing to
                // mark or write, and the stored resource version is cleared instead.
                if (UpdateControllerEx.instance.mLocalDataListInfo == null)
                {
                    bHaveStreamFileList = false;
                }
                else if (UpdateControllerEx.instance.mLocalDataListInfo.mkDictABDataInfo.Count == 0)
                {
                    bHaveStreamFileList = false;
                }
            }
            else
            {
                // A load failure ends the step, though the logging and file checks below still
                // run.
                OnUpdateEnd(UpdateError.UpdateError_ReadStreamingFileList);
            }


            Debug.Log("自己内存上的版本" + PlayerPrefs.GetInt(UpdateControllerDefine.AppVersionKeyName) + " Build " + PlayerPrefs.GetInt(UpdateControllerDefine.BuildVersionKeyName) + " HaveStreamFileList:" + bHaveStreamFileList);
            Debug.Log("手机app的版本"+ UpdateControllerEx.instance.kLocalGameVersion.mAppVersion.GetTxt());
            int nPrefBaseInt = PlayerPrefs.GetInt(UpdateControllerDefine.AppVersionKeyName);
            int nPrefBuildInt = PlayerPrefs.GetInt(UpdateControllerDefine.BuildVersionKeyName);
            string szFilepath = ArchivePath.GetResFullPath(UpdateFileName.FileList, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
            bool bFlag = System.IO.File.Exists(szFilepath);
            if (!m_bIEnumeratorEnd)
            {
                // Resync when the stored app base or build differs from the bundled one, or when
                // the writable filelist.json is missing. For example, on a first run
                // PlayerPrefs.GetInt returns 0 for a missing key, so any nonzero bundled base
                // triggers it; later runs of the same build rewrite nothing.
                if (nPrefBaseInt != localBaseInt ||
    nPrefBuildInt != localBuildInt ||
                    bFlag == false)
                {
                    Debug.Log("开始SetInt Res和App");
                    PlayerPrefs.SetInt(UpdateControllerDefine.AppVersionKeyName, localBaseInt);
                    PlayerPrefs.SetInt(UpdateControllerDefine.BuildVersionKeyName, localBuildInt);
                    if (bHaveStreamFileList)
                    {
                        if (UpdateControllerEx.instance.mLocalDataListInfo != null)
                        {
                            // Every entry is flagged as living in the bundled data, so ForceUpdate
                            // treats each one as a file still to be copied.
                            foreach (KeyValuePair<string, ABDataInfo> kvpair in UpdateControllerEx.instance.mLocalDataListInfo.mkDictABDataInfo)
                            {
                                kvpair.Value.mStreamFile = true;
                            }
                            Debug.Log("在更新版本之后的复制1");
                            Debug.Log("ArchivePathType.ArchivePath_WriteLocalDataNoWWW:" + ArchivePath.GetResFullPath("",ArchivePathType.ArchivePath_WriteLocalData)+"  "+ArchivePath.GetResFullPath("", ArchivePathType.ArchivePath_WriteLocalDataNoWWW));

                            bool bWriteJson = JsonHelp.SaveToJsonFile<ABDataInfoDict>(UpdateControllerEx.instance.mLocalDataListInfo, UpdateFileName.FileList, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
                            
                            if (!bWriteJson)
                            {
                                OnUpdateEnd(UpdateError.UpdateError_JsonCanNotWrite);
                            }
                        }
                        Debug.Log("在更新版本之后的复制2");

                        if (!m_bIEnumeratorEnd)
                        {
                            // The stored resource version follows the bundled one only after the
                            // list was written, so a failed write leaves the old value.
                            PlayerPrefs.SetString(UpdateControllerDefine.ResVersionKeyName, UpdateControllerEx.instance.kLocalABDataVer.mResVer);
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetString(UpdateControllerDefine.ResVersionKeyName, string.Empty);
                        Debug.Log("在代码更新版本之后的复制");
                    }
                    // Saved at once so the new version keys persist even if the app exits before
                    // later steps.
                    PlayerPrefs.Save();
                    Debug.Log("exit update after update version:copy filelist.json And save plarerprefs");
                }
            }
            if (!m_bIEnumeratorEnd)
            {
                // DetectRes runs next only when neither an app update nor an error stopped this
                // step.
                m_kNextUpdateAction = UpdateControllerEx.instance.AddUpdateAction<UpdateAction_DetectRes>(null);
            }
        }
    }
}

/// <summary>
/// Copies each bundled asset bundle not yet in the writable folder and saves the updated file list.
/// It then loads the server config, raises the app download event and always ends the chain with
/// UpdateError_AppNeedUpdate unless an earlier error ended it.
/// </summary>
class UpdateAction_ForceUpdate : UpdateAction
{
    protected override IEnumerator DoAction()
    {
        UpdateControllerEx.instance.OnBeginUpdateEvent(UpdateEvent.UpdateEvent_CopyFile);

    WWWLoader kWWWLoader = null;

        Debug.Log("Start copy .ab to localwrite");





        // The writable filelist.json is preferred because its mStreamFile flags record which files
        // were already copied.
        ABDataInfoDict kLocalFileListJson = JsonHelp.LoadFromJsonFile<ABDataInfoDict>(UpdateFileName.FileList, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);

        // Without it, the bundled list is used with all entries marked uncopied. A load or parse
        // failure gives an empty list, so nothing is copied.
        if (kLocalFileListJson == null)
        {
            Debug.LogWarning("can not find WriteLocalDataNoWWW filelist");
            LoadWWWFileHelp kLoadWWWFileHelp = LoadWWWFileHelp.LoadFile(UpdateFileName.FileList, ArchivePathType.ArchivePath_StreamingData, null);
            yield return kLoadWWWFileHelp.BeginLoad();

            if (kLoadWWWFileHelp.Error == null)
            {
                kLocalFileListJson = JsonHelp.ReadFromJsonString<ABDataInfoDict>(kLoadWWWFileHelp.Text);


                if (kLocalFileListJson == null)
                {
                    kLocalFileListJson = new ABDataInfoDict();
                }

            }
            else
            {
                kLocalFileListJson = new ABDataInfoDict();
            }

            foreach (KeyValuePair<string, ABDataInfo> kvpair in kLocalFileListJson.mkDictABDataInfo)
            {
                kvpair.Value.mStreamFile = true;
            }
        }
       


        bool bCopy = true;
        bool bResetResVer = false;
        int bCopyCount = 0;
        // The first pass only counts, so progress can be shown as a fraction. An entry needs
        // copying if it is flagged as bundled or its file is missing from the writable folder.
        foreach (string key in kLocalFileListJson.mkDictABDataInfo.Keys)
        {
            string Filepath = ArchivePath.GetResFullPath(key, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
            if (kLocalFileListJson.mkDictABDataInfo[key].mStreamFile || (!kLocalFileListJson.mkDictABDataInfo[key].mStreamFile && !File.Exists(Filepath)))
            {
                bCopyCount++;
            }
        }

        int bAlrCopyCount = 0;
        // The second pass uses the same test as the count, so bAlrCopyCount reaches bCopyCount
        // unless a write failure breaks out early. With no entries to copy, the division below
        // never runs.
        foreach (string key in kLocalFileListJson.mkDictABDataInfo.Keys)
        {
            string Filepath = ArchivePath.GetResFullPath(key, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
            if (kLocalFileListJson.mkDictABDataInfo[key].mStreamFile || (!kLocalFileListJson.mkDictABDataInfo[key].mStreamFile && !File.Exists(Filepath)))
            {
                kWWWLoader = ResourceManager.Instance.AsyncLoadFile(key, ArchivePathType.ArchivePath_StreamingData, null, null);
                // Polls the loader once per frame until it finishes.
                while (!kWWWLoader.isDone)
                {
                    yield return null;
                }
                // A failed read of a bundled file skips the write but does not end the step. The
                // entry keeps its flag, and the stored resource version is cleared after the loop.
                if (kWWWLoader.Error != null)
                {
                    Debug.Log(kWWWLoader.Error);
                    bCopy =false;
                    bResetResVer = true;

                }
                else
                {
                    bCopy = true;
                }
                if (bCopy)
                {
                    // Creates the writable root first and then the key's subfolder, so nested
                    // bundle paths can be written.
                    JsonHelp.MakeDirection("", ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
                    JsonHelp.MakeDirection(Path.GetDirectoryName(key), ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
                    Debug.Log("开始拷贝文件：" + Filepath);
                    if (JsonHelp.WriteAllBytes(Filepath, kWWWLoader.Bytes))
                    {
                            // Only a successful write clears the flag, so a later run copies only
                            // what failed.
                            kLocalFileListJson.mkDictABDataInfo[key].mStreamFile = false;
                    }
                    else
                    {
                        OnUpdateEnd(UpdateError.UpdateError_ABCanNotWrite);
                    }
                    Debug.Log("拷贝成功");
                }
                // The loader is released whether or not the copy worked.
                ResourceManager.Instance.UnloadWWWLoader(kWWWLoader, false);
                bAlrCopyCount++;
                // For example, after 3 of 12 files the progress is 3 / 12 = 0.25.
                float SliderCount = (float)bAlrCopyCount / (float)bCopyCount;
                UpdateControllerEx.instance.OnUpdateProgress(SliderCount, bAlrCopyCount, bCopyCount, UpdateEvent.UpdateEvent_CopyFile);
                // A failed write stops the copying at once, and the list is then not saved.
                if (m_bIEnumeratorEnd)
                {
                    break;
                }
            }
        }
        if (!m_bIEnumeratorEnd)
        {
            if (bResetResVer)
            {
                PlayerPrefs.SetString(UpdateControllerDefine.ResVersionKeyName, string.Empty);
                PlayerPrefs.Save();
            }
            // Saves the list with the flags cleared for the files that were copied.
            bool bWriteJson = JsonHelp.SaveToJsonFile<ABDataInfoDict>(kLocalFileListJson, UpdateFileName.FileList, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
            if (!bWriteJson)
            {
                OnUpdateEnd(UpdateError.UpdateError_JsonCanNotWrite);
            }
        }
        Debug.Log("exit copy .ab to localwrite");
        if (!m_bIEnumeratorEnd)
        {




            GameConfig mDownLoad_addr = null;



            // Loads the game config from the server, not the bundled one, and keeps it in
            // m_kDownLoadMiniConfig. A null parse result is stored as it is.
            LoadWWWFileHelp kLoaGameConfig = LoadWWWFileHelp.LoadFile(UpdateFileName.Game_Config, ArchivePathType.ArchivePath_Server, null);
            yield return kLoaGameConfig.BeginLoad();
            if (kLoaGameConfig.Error == null)
            {
                //配置文件
                mDownLoad_addr = JsonHelp.ReadFromJsonString<GameConfig>(kLoaGameConfig.Text);
                UpdateControllerEx.instance.m_kDownLoadMiniConfig = mDownLoad_addr;
            }
            else
            {
                OnUpdateEnd(UpdateError.UpdateError_ReadServerStreamingGameConfigFail);
            }
           

            if (!m_bIEnumeratorEnd)
            {

                UpdateControllerEx.instance.OnBeginUpdateEvent(UpdateEvent.UpdateEvent_DownLoadApp);
                // Progress is reported as complete, with -1 counts and under the SetupUpdateInfo
                // event.
                UpdateControllerEx.instance.OnUpdateProgress(
                    1.0f,
                    -1,
                    -1,
                    UpdateEvent.UpdateEvent_SetupUpdateInfo);

                // If no handler takes the DownLoadApp event, the controller's OpenWeb is called.
                if (!UpdateControllerEx.instance.OnHanderUpdateEvent(UpdateEvent.UpdateEvent_DownLoadApp))
                {
                    UpdateControllerEx.instance.OpenWeb();
                }

                // Ends the chain here with the need-update error, after the event has been raised.
                OnUpdateEnd(UpdateError.UpdateError_AppNeedUpdate);
            }
        }
    }
}
