/*
 * Brings local resource bundles in line with the server's file list. DoAction fetches the server
 * resource version and loads the saved local file list. It decides whether the server file list
 * must be fetched, then queues UpdateAction_LoadABDependInfo. LoadFileListFromServer diffs the
 * local and server lists into download and remove sets, asks the player before using a carrier
 * network, and hands off to RealResUpdate. RealResUpdate deletes stale bundles with RemoveAB, then
 * runs RealDownLoadRes, which keeps a limited number of downloads active. The new resource version
 * goes into PlayerPrefs only after those steps succeed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class UpdateAction_DetectRes : UpdateAction
{
    /// <summary>
    /// Caps both the WWW loader manager's concurrent loads and the number of DownResWrap entries
    /// active at once in RealDownLoadRes.
    /// </summary>
    private int m_nMaxDownLoadCount = 5;
    /// <summary>
    /// Downloads currently in flight; RealDownLoadRes refills it and drains it each frame.
    /// </summary>
    private List<DownResWrap> m_kDownResWrapList = new List<DownResWrap>();
    /// <summary>
    /// Holds wrappers that finished during one pass, so they can be removed after the foreach over
    /// m_kDownResWrapList ends. Removing them inside that loop would invalidate its enumerator.
    /// </summary>
    private List<DownResWrap> m_kRemoveDownResWrapList = new List<DownResWrap>();
    protected override IEnumerator DoAction()
    {
        UpdateControllerEx.instance.OnBeginUpdateEvent(UpdateEvent.UpdateEvent_DetectRes);

        LoadWWWFileHelp kLoadWWWServerABDataVer = LoadWWWFileHelp.LoadFile(UpdateFileName.ABDataVerName, ArchivePathType.ArchivePath_ServerData);
        Coroutine kCoLoadWWWServerABDataVer = kLoadWWWServerABDataVer.BeginLoad();

        // The server version is fetched again here, because the download list must be judged
        // against the current server resource version.
        yield return kCoLoadWWWServerABDataVer;
        if (kLoadWWWServerABDataVer.Error == null)
        {
            ABDataVer kLastResVersion = JsonHelp.ReadFromJsonString<ABDataVer>(kLoadWWWServerABDataVer.Text);
            if (kLastResVersion == null || kLastResVersion.mResVer == null || kLastResVersion.mResVer == string.Empty)
            {
                OnUpdateEnd(UpdateError.UpdateError_ReadServerResVerFail);
            }
            else
            {
                Debug.Log("得到服务端的Resversion:" + kLastResVersion.mResVer);
                UpdateControllerEx.instance.kServerABDataVer = kLastResVersion;
            }
        }
        else
        {
            OnUpdateEnd(UpdateError.UpdateError_ReadServerResVerFail);
        }

        if (!m_bIEnumeratorEnd)
        {
            // Reads the file list saved in the writable data directory without WWW; it is null
            // when no such list could be loaded.
            UpdateControllerEx.instance.mLocalDataListInfo = JsonHelp.LoadFromJsonFile<ABDataInfoDict>(UpdateFileName.FileList, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);

            //没有下载数据，只有Streamming，以至于本地具有上次的配置
            bool bReadOnlyNoFileList = false;
            // bReadOnlyNoFileList becomes true only when the streaming list is null or empty and
            // the saved local list has at least one entry flagged mStreamFile. It is passed on to
            // GetDiff.
            if (UpdateControllerEx.instance.mLocalStreamDataListInfo == null ||
                UpdateControllerEx.instance.mLocalStreamDataListInfo.mkDictABDataInfo.Count == 0)
            {
                if (UpdateControllerEx.instance.mLocalDataListInfo != null)
                {
                    foreach (KeyValuePair<string, ABDataInfo> kv in UpdateControllerEx.instance.mLocalDataListInfo.mkDictABDataInfo)
                    {
                        if (kv.Value.mStreamFile)
                        {
                            //上次的更新过程没有下载过所有原件，使用客户端自带的Json作为资源配置
                            bReadOnlyNoFileList = true;
                            break;
                        }
                    }
                }
            }

            GameVersion kServerGameVersion = UpdateControllerEx.instance.kServerGameVersion;

            string szResVersion = PlayerPrefs.GetString(UpdateControllerDefine.ResVersionKeyName);
            // A different saved version always forces the server file list to be fetched and
            // diffed.
            if (szResVersion != UpdateControllerEx.instance.kServerABDataVer.mResVer)
            {
                //强制重新检查FileList下载替换
                Debug.Log("资源号不同");
                yield return StartCoroutine(LoadFileListFromServer(bReadOnlyNoFileList));
            }
            else
            {
                Debug.Log("开始检查");
                // With matching versions the list is still refetched if the local list is missing,
                // if it still refers to streaming files, or if DataListInfo.CheckAllRes reports a
                // problem with it.
                if (UpdateControllerEx.instance.mLocalDataListInfo == null || bReadOnlyNoFileList)
                {
                    //强制重新检查FileList下载替换
                    yield return StartCoroutine(LoadFileListFromServer(bReadOnlyNoFileList));
                }
                else
                {
                    //检测是否有文件被删除
                    if (!DataListInfo.CheckAllRes(UpdateControllerEx.instance.mLocalDataListInfo))
                    {
                        //强制重新检查FileList下载替换
                        yield return StartCoroutine(LoadFileListFromServer(bReadOnlyNoFileList));
                    }
                }
            }
        }

        if (!m_bIEnumeratorEnd)
        {
            // The next action is queued only when nothing above ended the update.
            m_kNextUpdateAction = UpdateControllerEx.instance.AddUpdateAction<UpdateAction_LoadABDependInfo>();
        }
    }

    /// <summary>
    /// Fetches the server file list and diffs it against the local list. It then either runs the
    /// update or, when there is nothing to change, just records the server resource version.
    /// </summary>
    public IEnumerator LoadFileListFromServer(bool bReadOnlyNoFileList)
    {
        Debug.Log("开始检查需要资源更新");
        UpdateControllerEx.instance.OnBeginUpdateEvent(UpdateEvent.UpdateEvent_DetectRes);

        // Points ResourceManager's web base path at the data server before any bundle downloads
        // start.
        ResourceManager.Instance.SetWebBasePath(UpdateControllerEx.instance.m_kGameConfig.mDataSvrAddr);

        LoadWWWFileHelp kLoadWWWFileHelp = LoadWWWFileHelp.LoadFile(UpdateFileName.FileList, ArchivePathType.ArchivePath_ServerData);

        yield return kLoadWWWFileHelp.BeginLoad();
        if (kLoadWWWFileHelp.Error == null)
        {
            ABDataInfoDict kServerABDataInfoDict = JsonHelp.ReadFromJsonString<ABDataInfoDict>(kLoadWWWFileHelp.Text);
            if (kServerABDataInfoDict != null)
            {
                UpdateControllerEx.instance.mServerDataListInfo = kServerABDataInfoDict;
            }
            else
            {
                OnUpdateEnd(UpdateError.UpdateError_ReadServerFileList);
            }
        }
        else
        {
            OnUpdateEnd(UpdateError.UpdateError_ReadServerFileList);
        }

        if (!m_bIEnumeratorEnd)
        {
            // This only logs; the code continues to GetDiff whatever the check finds.
            if (UpdateControllerEx.instance.mServerDataListInfo == null)
            {
                Debug.Log("这个怎么可能是空的！！！");
            }

            // GetDiff receives these dictionaries by ref, so each one is created here when null.
            // That lets the counts and loops below read them.
            if (UpdateControllerEx.instance.mLocalDataListInfo == null)
            {
                UpdateControllerEx.instance.mLocalDataListInfo = new ABDataInfoDict();
            }

            if (UpdateControllerEx.instance.mDownLocalDataListInfo == null)
            {
                UpdateControllerEx.instance.mDownLocalDataListInfo = new ABDataInfoDict();
            }

            if (UpdateControllerEx.instance.mRemoveLocalDataListInfo == null)
            {
                UpdateControllerEx.instance.mRemoveLocalDataListInfo = new ABDataInfoDict();
            }
            Debug.Log("begin diff : " + Time.realtimeSinceStartup);
            // Fills mDownLocalDataListInfo with entries to fetch and mRemoveLocalDataListInfo with
            // entries to drop, based on the local list, the server list and bReadOnlyNoFileList.
            DataListInfo.GetDiff(ref UpdateControllerEx.instance.mDownLocalDataListInfo, ref UpdateControllerEx.instance.mRemoveLocalDataListInfo, UpdateControllerEx.instance.mLocalDataListInfo, UpdateControllerEx.instance.mServerDataListInfo, bReadOnlyNoFileList);
            Debug.Log("end diff : " + Time.realtimeSinceStartup);
            Debug.Log("需要下载的数量：" + UpdateControllerEx.instance.mDownLocalDataListInfo.mkDictABDataInfo.Count);
            Debug.Log("需要删除的数量：" + UpdateControllerEx.instance.mRemoveLocalDataListInfo.mkDictABDataInfo.Count);
            // downloadsize is the byte total of the entries to download, the same sum
            // GetDownloadFileSize computes. Here it only decides whether the carrier-network
            // prompt is needed.
            uint downloadsize = 0;
            foreach (string key in UpdateControllerEx.instance.mDownLocalDataListInfo.mkDictABDataInfo.Keys)
            {
                downloadsize += UpdateControllerEx.instance.mDownLocalDataListInfo.mkDictABDataInfo[key].mSize;
            }
            int Downloadnum = UpdateControllerEx.instance.mDownLocalDataListInfo.mkDictABDataInfo.Count;
            int Removenum = UpdateControllerEx.instance.mRemoveLocalDataListInfo.mkDictABDataInfo.Count;
            //更新文件列表
            if (Downloadnum != 0 || Removenum != 0)
            {
                // The player is asked only on a carrier network and only when there are bytes to
                // download. Wi-Fi, or removals alone, go straight to RealResUpdate.
                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork && downloadsize >0) // 处于非WiFi环境状态
                {
                    // Converts bytes to megabytes for the prompt; 5,242,880 bytes gives 5.0.
                    float nRealSize = ((float)GetDownloadFileSize()) / 1024.0f / 1024.0f;
                    // A false return goes straight to the update. A true return makes the code
                    // wait for m_DecideDownload.
                    bool IsNotqueRen = UpdateControllerEx.instance.OnNoWifiUpdateEvent(UpdateEvent.UpdateEvent_DownLoadRes, nRealSize);
                    if (!IsNotqueRen){
                        yield return StartCoroutine(RealResUpdate(Removenum, Downloadnum));
                    }
                    else{
                        // Polls once per frame until the player's choice moves m_DecideDownload
                        // away from WAIT.
                        while (UpdateControllerEx.instance.m_DecideDownload == DownloadResChoose.WAIT)
                        {
                            yield return null;
                        }
                        // EXIT quits the application; any other non-WAIT choice goes on with the
                        // update.
                        if (UpdateControllerEx.instance.m_DecideDownload == DownloadResChoose.EXIT)
                        {
                            //退出游戏
                            Debug.Log("应该已经退出游戏了");
                            Application.Quit();
                        }
                        else{
                            yield return StartCoroutine(RealResUpdate(Removenum, Downloadnum));

                        }
                    }
                }
                else{
                    yield return StartCoroutine(RealResUpdate(Removenum, Downloadnum));
                }
            }
            else
            {
                //尝试修改PlayerPrefs里的ResVersionKeyName
                PlayerPrefs.SetString(UpdateControllerDefine.ResVersionKeyName, UpdateControllerEx.instance.kServerABDataVer.mResVer);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Removals run before downloads, and the new version is saved only at the end. If the update
    /// stops partway, PlayerPrefs keeps the old version, so DoAction sees a mismatch next time and
    /// diffs again.
    /// </summary>
    public IEnumerator RealResUpdate(int Removenum,int Downloadnum)
    {
        if (Removenum != 0)
        {
            RemoveAB();
        }
        if (!m_bIEnumeratorEnd)
        {
            if (Downloadnum != 0)
            {
                // The flag is set to true before the download; after it, the flag decides between
                // saving the version and reporting UpdateError_DownLoadAB.
                m_bDownLoadSuccess = true;
                yield return StartCoroutine(RealDownLoadRes());
            }
            if (!m_bIEnumeratorEnd)
            {
                if (m_bDownLoadSuccess)
                {
                    //尝试修改PlayerPrefs里的ResVersionKeyName
                    PlayerPrefs.SetString(UpdateControllerDefine.ResVersionKeyName, UpdateControllerEx.instance.kServerABDataVer.mResVer);
                    PlayerPrefs.Save();
                }
                else
                {
                    OnUpdateEnd(UpdateError.UpdateError_DownLoadAB);
                }
            }
        }
    }

    /// <summary>
    /// Sums mSize over the pending download entries; a null list or dictionary gives 0. The uint
    /// sum wraps past uint.MaxValue under C#'s default unchecked arithmetic.
    /// </summary>
    public uint GetDownloadFileSize()
    {
        uint kSumDownSize = 0;

        if (UpdateControllerEx.instance.mDownLocalDataListInfo != null)
        {
            if (UpdateControllerEx.instance.mDownLocalDataListInfo.mkDictABDataInfo != null)
            {
                foreach (KeyValuePair<string, ABDataInfo> kv in UpdateControllerEx.instance.mDownLocalDataListInfo.mkDictABDataInfo)
                {
                    kSumDownSize += kv.Value.mSize;
                }
            }
        }

        return kSumDownSize;
    }

    /// <summary>
    /// Deletes stale bundles, removes their entries from the local file list, reports progress
    /// after each one, and then saves the list once.
    /// </summary>
    public void RemoveAB()
    {
        UpdateControllerEx.instance.OnBeginUpdateEvent(UpdateEvent.UpdateEvent_RemoveRes);
        int abcount = 0;
        float Progress = 0;
        foreach (string key in UpdateControllerEx.instance.mRemoveLocalDataListInfo.mkDictABDataInfo.Keys)
        {
            // Only entries not flagged mStreamFile have their file deleted from the writable data
            // path. Flagged entries only lose their list entry.
            if (!UpdateControllerEx.instance.mLocalDataListInfo.mkDictABDataInfo[key].mStreamFile)
            {
                //from onlinedata to update
                string szDelAssetBundle = ArchivePath.GetResFullPath(key, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
                System.IO.File.Delete(szDelAssetBundle);
            }
            UpdateControllerEx.instance.mLocalDataListInfo.mkDictABDataInfo.Remove(key);
            abcount += 1;
            // Progress is the fraction of removals done: with 4 entries it reports 0.25, 0.5, 0.75
            // and 1.0.
            Progress = (float)abcount / (UpdateControllerEx.instance.mRemoveLocalDataListInfo.mkDictABDataInfo.Count);
            UpdateControllerEx.instance.m_fnUpdateProgress(Progress, abcount, UpdateControllerEx.instance.mRemoveLocalDataListInfo.mkDictABDataInfo.Count, UpdateEvent.UpdateEvent_RemoveRes);
        }
        // The shortened list is written back so the saved file list matches the bundles left on
        // disk.
        bool bWriteJson = JsonHelp.SaveToJsonFile<ABDataInfoDict>(UpdateControllerEx.instance.mLocalDataListInfo, UpdateFileName.FileList, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
        if (!bWriteJson)
        {
            OnUpdateEnd(UpdateError.UpdateError_JsonCanNotWrite);
        }
    }
    /// <summary>
    /// Downloads every pending entry with at most m_nMaxDownLoadCount active at once, checking
    /// progress once per frame. The local file list is saved to disk at checkpoints and again at
    /// the end.
    /// </summary>
    public IEnumerator RealDownLoadRes()
    {
        ResourceManager.Instance.kWWWLoaderManager.SetMaxLoadingCount(m_nMaxDownLoadCount);
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) // 处于非WiFi状态
        {
            UpdateControllerEx.instance.OnBeginUpdateEvent(UpdateEvent.UpdateEvent_DownLoadRes);
        }
        else
        {
            UpdateControllerEx.instance.OnBeginUpdateEvent(UpdateEvent.UpdateEvent_DownLoadResOnWifi);
        }
        Debug.Log("开始下载资源");
        float fTotalDownCount = 0;
        float fSumDowningCount = 0;
        float fRealDownCount = 0;

        int nDownLoadCount = 0;
        int nDownLoadBytes = 0;
        float nRealSize = ((float)GetDownloadFileSize()) / 1024.0f / 1024.0f;
        // Sends an initial zero-progress report with the total size in megabytes.
        UpdateControllerEx.instance.OnUpdateProgress(0, 0, nRealSize, UpdateEvent.UpdateEvent_DownLoadResOnWifi);

        //临时字典
        Dictionary<string, ABDataInfo> kTmpDictABDataInfo = new Dictionary<string, ABDataInfo>();
        // The pending queue is a copy, so entries can be taken off it without changing
        // mDownLocalDataListInfo, which GetDownloadFileSize still reads.
        foreach (KeyValuePair<string, ABDataInfo> kv in UpdateControllerEx.instance.mDownLocalDataListInfo.mkDictABDataInfo)
        {
            kTmpDictABDataInfo.Add(kv.Key, kv.Value);
        }
        m_kDownResWrapList.Clear();
        // The loop ends only when nothing is pending and nothing is in flight, or when a break
        // ends it early.
        while ((kTmpDictABDataInfo.Count > 0) || (m_kDownResWrapList.Count > 0))
        {
            //存Json文件
            if (nDownLoadCount >= 50 || nDownLoadBytes > (1024 * 1024 * 2.5f))
            {
                bool bWriteJson = JsonHelp.SaveToJsonFile<ABDataInfoDict>(UpdateControllerEx.instance.mLocalDataListInfo, UpdateFileName.FileList, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
                if (!bWriteJson)
                {
                    //出错了，写配置文件失败
                    OnUpdateEnd(UpdateError.UpdateError_JsonCanNotWrite);
                    break;
                }
                else
                {
                    nDownLoadCount = 0;
                    nDownLoadBytes = 0;
                }
            }

            //添加新的下载任务
            while ((true))
            {
                if (kTmpDictABDataInfo.Count > 0)
                {
                    if (m_kDownResWrapList.Count < m_nMaxDownLoadCount)
                    {
                        //添加一个新的下载任务
                        string szKey = null;
                        // Takes the first entry the dictionary yields. The enumeration stops
                        // before the key is removed, because changing a Dictionary during foreach
                        // would throw.
                        foreach (KeyValuePair<string, ABDataInfo> kv in kTmpDictABDataInfo)
                        {
                            szKey = kv.Key;
                            m_kDownResWrapList.Add(new DownResWrap(kv.Key, kv.Value));
                            break;
                        }
                        if (szKey != null)
                        {
                            kTmpDictABDataInfo.Remove(szKey);
                        }
                    }
                    else
                    {
                        //下载任务已达到极限
                        break;
                    }
                }
                else
                {
                    //没有任务
                    break;
                }
            }

            m_kRemoveDownResWrapList.Clear();
            fSumDowningCount = 0;

            //核实下载情况
            foreach (DownResWrap kDownResWrap in m_kDownResWrapList)
            {
                // CheckDown returning true means the wrapper has finished; its bytes move from the
                // in-flight total to the completed total.
                if (kDownResWrap.CheckDown())
                {
                    //说明已经下载成功
                    nDownLoadCount++;
                    nDownLoadBytes += (int)kDownResWrap.m_fDownCount;

                    fTotalDownCount += kDownResWrap.m_fDownCount;
                    m_kRemoveDownResWrapList.Add(kDownResWrap);
                    // A finished wrapper that carries an error ends the update. The
                    // m_bIEnumeratorEnd check below then leaves the loop after this pass.
                    if (kDownResWrap.m_eUpdateError != UpdateError.UpdateError_OK)
                    {
                        OnUpdateEnd(kDownResWrap.m_eUpdateError);
                    }
                }
                else
                {
                    fSumDowningCount += kDownResWrap.m_fDownCount;
                }
            }
            foreach (DownResWrap kDownResWrap in m_kRemoveDownResWrapList)
            {
                m_kDownResWrapList.Remove(kDownResWrap);
            }

            fRealDownCount = fTotalDownCount + fSumDowningCount;
            // Progress is megabytes done, counting completed and in-flight bytes, divided by total
            // megabytes. For example, 2.5 MB done plus 1 MB in flight out of 10 MB gives 0.35.
            float fSliderCount = fRealDownCount / 1024.0f / 1024.0f / nRealSize;

            UpdateControllerEx.instance.OnUpdateProgress(fSliderCount, fRealDownCount / 1024.0f / 1024.0f, nRealSize, UpdateEvent.UpdateEvent_DownLoadResOnWifi);
            if (m_bIEnumeratorEnd)
            {
                break;
            }
            else
            {
                // Waits one frame so the downloads can advance before the next check.
                yield return null;
            }
        }

        // Runs after normal completion and after a break, so progress made before an error is
        // still saved.
        bool bWriteJson2 = JsonHelp.SaveToJsonFile<ABDataInfoDict>(UpdateControllerEx.instance.mLocalDataListInfo, UpdateFileName.FileList, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
        if (!bWriteJson2)
        {
            //出错了，写配置文件失败
            OnUpdateEnd(UpdateError.UpdateError_JsonCanNotWrite);
        }

        Debug.Log("exit resource download");
        Debug.Log("exit resource update");
    }


}
