/*
 * A persistent singleton MonoBehaviour runs the game's update sequence and a resumable app-package
 * download. BeginUpdate, CheckVersion and LoadABDependDict each set a mode and start the DoUpdate
 * coroutine, which is guarded by m_bUpdating. DoUpdate chains UpdateAction components, starting
 * with UpdateAction_Begin. It waits on each action and asks it for the next one until the chain
 * ends or an action reports an error, then fires the end callback. The public version and
 * data-list fields are the shared state those actions read and fill. HttpDownload fetches the
 * package over HTTP with a Range request, persists its byte offset in PlayerPrefs between chunks,
 * then installs it and quits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System;

public class UpdateControllerEx : MonoBehaviour
{
    public delegate void FNOnBeginUpdateEvent(UpdateEvent eUpdateEvent);
    public delegate void FNOnUpdateProgress(float progress, float alrLoadCount, float Loadcount, UpdateEvent alupdateEvent);
    public delegate void FNOnUpdateEnd(UpdateError eError);
    /// <summary>
    /// The host's true or false is passed back to whoever raised the event. With no handler, the
    /// answer is false.
    /// </summary>
    public delegate bool FNOnHanderUpdateEvent(UpdateEvent eUpdateEvent);
    /// <summary>
    /// A true result means the host has shown a prompt and will later set m_HttpDecideDownload.
    /// HttpDownload waits on that field.
    /// </summary>
    public delegate bool FNOnNoWifiUpdateEvent(UpdateEvent eUpdateEvent, float FileSize);

    /// <summary>
    /// 单例
    /// </summary>
    private static UpdateControllerEx mInst = null;
    /// <summary>
    /// 游戏配置
    /// </summary>
    public GameConfig m_kGameConfig;
    /// <summary>
    /// OpenWeb only starts the download when this is set, but the download URL itself is read from
    /// m_kGameConfig.mAndroidMiniAddr.
    /// </summary>
    public GameConfig m_kDownLoadMiniConfig;
    /// <summary>
    /// 本地zip更新描述
    /// </summary>
    public ABDataInfoDict mLocalStreamDataListInfo = null;
    /// <summary>
    /// 本地更新描述
    /// </summary>
    public ABDataInfoDict mLocalDataListInfo = null;
    /// <summary>
    /// 服务器端更新配置
    /// </summary>
    public ABDataInfoDict mServerDataListInfo = null;
    /// <summary>
    /// 服务器端要求下载的
    /// </summary>
    public ABDataInfoDict mDownLocalDataListInfo = null;
    /// <summary>
    /// 要移除的
    /// </summary>
    public ABDataInfoDict mRemoveLocalDataListInfo = null;
    /// <summary>
    /// 服务器端游戏版本 用来对比当前apk版本
    /// </summary>
    public GameVersion kServerGameVersion;
    /// <summary>
    /// 本地游戏版本
    /// </summary>
    public GameVersion kLocalGameVersion;
    /// <summary>
    /// 服务器端运行时的ABver
    /// </summary>
    public ABDataVer kServerABDataVer;
    /// <summary>
    /// 本地运行时ABver
    /// </summary>
    public ABDataVer kLocalABDataVer;

    protected bool m_bOpenWeb = true;
    protected bool m_bUpdateRes = true;
    public bool m_bUpdateApp = true;

    /// <summary>
    /// 开始Update通知
    /// </summary>
    public FNOnBeginUpdateEvent m_fnBeginUpdateEvent;
    /// <summary>
    /// Update进度通知
    /// </summary>
    public FNOnUpdateProgress m_fnUpdateProgress;
    /// <summary>
    /// Update结束通知
    /// </summary>
    public FNOnUpdateEnd m_fnUpdateEnd;
    /// <summary>
    /// 处理Update事件通知
    /// </summary>
    public FNOnHanderUpdateEvent m_fnHanderUpdateEvent;
    /// <summary>
    /// Wifi环境通知
    /// </summary>
    public FNOnNoWifiUpdateEvent m_fnOnNoWifiUpdateEvent;
    /// <summary>
    /// 正在Update中
    /// </summary>
    protected bool m_bUpdating = false;
    /// <summary>
    /// Fills the error and event description tables. Awake runs as soon as the instance getter adds
    /// this component.
    /// </summary>
    void Awake()
    {
        UpdateErrorDes.UpdateErrorDicInit();
        UpdateEventDes.UpdateEventDicInit();
    }
    private UpdateMode m_eUpdateMode;
    /// <summary>
    /// UpdateImpl sets this to true at every start. CheckVersionEnd reads it to log whether an
    /// update is needed.
    /// </summary>
    private bool m_bNeedUpdate = false;

    public UpdateMode eUpdateMode
    {
        get
        {
            return m_eUpdateMode;
        }
        set
        {
            m_eUpdateMode = value;
        }
    }

    public bool bNeedUpdate
    {
        get
        {
            return m_bNeedUpdate;
        }
        set
        {
            m_bNeedUpdate = value;
        }
    }
    public bool bOpenWeb
    {
        get
        {
            return m_bOpenWeb;
        }
        set
        {
            m_bOpenWeb = value;
        }
    }

    public bool bUpdateRes
    {
        get
        {
            return m_bUpdateRes;
        }
        set
        {
            m_bUpdateRes = value;
        }
    }
    /// <summary>
    /// Read-only from outside. It is true from UpdateImpl until DoUpdate has finished its chain.
    /// </summary>
    public bool bUpdating
    {
        get
        {
            return m_bUpdating;
        }
    }

    public void OnBeginUpdateEvent(UpdateEvent eUpdateEvent)
    {
        if (m_fnBeginUpdateEvent != null)
        {
            m_fnBeginUpdateEvent(eUpdateEvent);
        }
    }

    /// <summary>
    /// The -1 defaults mark counts that were not supplied. HttpDownload passes megabytes here.
    /// </summary>
    public void OnUpdateProgress(float progress , float alrLoadCount = -1, float Loadcount = -1, UpdateEvent alupdateEvent = UpdateEvent.UpdateEvent_SetupUpdateInfo)
    {
        if (m_fnUpdateProgress != null)
        {
            m_fnUpdateProgress(progress, alrLoadCount, Loadcount, alupdateEvent);
        }
    }

    public void OnUpdateEnd(UpdateError eError)
    {
        if (m_fnUpdateEnd != null)
        {
            m_fnUpdateEnd(eError);
        }
    }

    public bool OnHanderUpdateEvent(UpdateEvent eUpdateEvent)
    {
        bool bReuslt = false;
        if (m_fnHanderUpdateEvent != null)
        {
            bReuslt = m_fnHanderUpdateEvent(eUpdateEvent);
        }
        return bReuslt;
    }
    public bool OnNoWifiUpdateEvent(UpdateEvent eUpdateEvent ,float FileSize)
    {
        bool bReuslt = false;
        if (m_fnOnNoWifiUpdateEvent != null)
        {
            bReuslt = m_fnOnNoWifiUpdateEvent(eUpdateEvent , FileSize);
        }
        return bReuslt;
    }

    /// <summary>
    /// 单例
    /// </summary>
    public static UpdateControllerEx instance
    {
        // Lazily creates a GameObject named "UpdateCon" that survives scene loads, and adds this
        // component to it. mInst is assigned only here, so a copy of this component created any
        // other way is not the singleton.
        get
        {
            if (mInst == null)
            {
                GameObject go = new GameObject("UpdateCon");
                DontDestroyOnLoad(go);
                mInst = go.AddComponent<UpdateControllerEx>();
            }
            return mInst;
        }
    }

    protected IEnumerator DoUpdate()
    {
        // Cleared at each run, so the end callback reports only errors from this run.
        m_eUpdateError = UpdateError.UpdateError_OK;
        UpdateAction pkUpdateAction = AddUpdateAction<UpdateAction_Begin>();
        while (pkUpdateAction != null)
        {
            // Waits for whatever BeginAction returns. The chain moves on only when the action's
            // own updateError is OK; any other value stops the loop.
            yield return pkUpdateAction.BeginAction();
            if (pkUpdateAction.updateError == UpdateError.UpdateError_OK)
            {
                pkUpdateAction = pkUpdateAction.GetNextUpdateAction();
            }
            else
            {
                break;
            }
        }
        // 还原最大下载数
        ResourceManager.Instance.kWWWLoaderManager.SetMaxLoadingCount(1);
        // Cleared before OnUpdateEnd runs, so the end callback may start a new update without
        // hitting the "already in Update" guard.
        m_bUpdating = false;
        OnUpdateEnd(m_eUpdateError);
        Debug.Log("DoUpdate End" + m_eUpdateError);
    }

    /// <summary>
    /// Each action is added as a component on the singleton's GameObject and initialised with
    /// param. This method does not remove it afterwards.
    /// </summary>
    public T AddUpdateAction<T>(object param = null) where T : UpdateAction
    {
         T pkUpdateAction = (T)mInst.gameObject.AddComponent<T>(); 
         pkUpdateAction.Init(param);
         return pkUpdateAction;
    }

    public void BeginUpdate()
    {
        // Clears the loader's queue first. It keeps whatever m_fnUpdateEnd was set earlier, while
        // CheckVersion and LoadABDependDict replace it.
        ResourceManager.Instance.kWWWLoaderManager.ClearAll(true);
        m_eUpdateMode = UpdateMode.UpdateMode_Normal;
        UpdateImpl();
    }

    public void CheckVersion(FNOnUpdateEnd fnUpdateEnd)
    {
        m_fnUpdateEnd = fnUpdateEnd;
        m_eUpdateMode = UpdateMode.UpdateMode_CheckVersionOnly;
        UpdateImpl();
    }

    public void LoadABDependDict(FNOnUpdateEnd fnUpdateEnd)
    {
        m_fnUpdateEnd = fnUpdateEnd;
        m_eUpdateMode = UpdateMode.UpdateMode_LoadABDependDictOnly;
        UpdateImpl();
    }

    /// <summary>
    /// Only one run at a time. A call made while one is in progress just logs a warning.
    /// </summary>
    protected void UpdateImpl()
    {
        if (m_bUpdating)
        {
            Debug.LogWarning("already in Update");
            return;
        }

        m_bUpdating = true;
        m_bNeedUpdate = true;
        StartCoroutine(DoUpdate());
    }

    /// <summary>
    /// Only logs whether an update is needed. On error it does nothing.
    /// </summary>
    public void CheckVersionEnd(UpdateError eError)
    {
        if (eError == UpdateError.UpdateError_OK)
        {
            if (instance.bNeedUpdate == true)
            {
                Debug.Log("need update");
            }
            else
            {
                Debug.Log("not need update");
            }
        }
        else
        {
        }
    }

    /// <summary>
    /// Starts HttpDownload, but only when m_kDownLoadMiniConfig is set.
    /// </summary>
    public void OpenWeb()
    {
        
        if(m_kDownLoadMiniConfig != null)
        {
            StartCoroutine(HttpDownload());    
        }
        
    }
    private int m_HttpDownLoadCount = 0;
    /// <summary>
    /// Retry limit for exceptions raised while connecting. The count rises on each exception:
    /// failures 1 to 3 start a new coroutine, and the 4th logs "HttpConnectFail!!!" and stops.
    /// </summary>
    private int m_HttpDownLoadRepat = 3;
    public DownloadResChoose m_DecideDownload = DownloadResChoose.WAIT;
    /// <summary>
    /// Polled by HttpDownload after a mobile-data prompt. WAIT keeps it waiting, EXIT quits, and
    /// any other value lets the download go on.
    /// </summary>
    public DownloadResChoose m_HttpDecideDownload = DownloadResChoose.WAIT;
    public UpdateError m_eUpdateError = UpdateError.UpdateError_OK;
    /// <summary>
    /// bIsContinue marks this coroutine as finished with no download of its own, whether it was
    /// handed over to a restarted coroutine, failed, or already installed. Every later stage is
    /// skipped once it is true.
    /// </summary>
    private IEnumerator HttpDownload()
    {
        Debug.Log("开始下载app");
        bool bIsContinue = false;
        HttpWebRequest pkHttpWebRequest = null;
        HttpWebResponse pkHttpWebResponse = null;
        byte[] byDownloadContent = null;
        int iupdateposition = 0;
        int iToltalSize = 0;
        int iDownloadposition = 0;
        string szServerAppPath = m_kGameConfig.mAndroidMiniAddr;
        // The partial package is written to a fixed name under the writable data path, so a later
        // run can resume it.
        string szCacheAppPath = string.Format("{0}/TempMini.apk", ArchivePath.WriteLocalDataNoWWWPath);
        try
        {
            int iDownloadAppComplete = PlayerPrefs.GetInt(UpdateControllerDefine.DownloadAppCompleteKeyName);
            // Fast path: a finished download for the same server app version is installed at once,
            // and the application quits.
            if(iDownloadAppComplete == 1  && File.Exists(szCacheAppPath) && PlayerPrefs.GetInt(UpdateControllerDefine.LastDownloadAppVerKeyName) == kServerGameVersion.mAppVersion.GetBaseInt())
            {
                UpdateNativePlugin.InstallApp(szCacheAppPath);
                bIsContinue = true;
                Application.Quit();
            }
            else
            {
                // The complete flag stays 0 until the whole file has been written.
                PlayerPrefs.SetInt(UpdateControllerDefine.DownloadAppCompleteKeyName, 0);
                // The saved byte offset. PlayerPrefs.GetInt gives 0 when the key has never been
                // set.
                iupdateposition = PlayerPrefs.GetInt(UpdateControllerDefine.DownloadAppKeyName);
                // An offset of 0 with a leftover file means the partial data cannot be trusted, so
                // the file is removed.
                if(iupdateposition == 0 && File.Exists(szCacheAppPath))
                {
                    File.Delete(szCacheAppPath);
                }
                // A partial file from a different server app version is discarded and the download
                // restarts at byte 0.
                if(iupdateposition > 0 && File.Exists(szCacheAppPath) && PlayerPrefs.GetInt(UpdateControllerDefine.LastDownloadAppVerKeyName) != kServerGameVersion.mAppVersion.GetBaseInt())
                {
                    File.Delete(szCacheAppPath);
                    PlayerPrefs.SetInt(UpdateControllerDefine.DownloadAppKeyName, 0);
                    iupdateposition = 0;
                }
                // Records which version the partial file belongs to, for the check above on the
                // next run.
                PlayerPrefs.SetInt(UpdateControllerDefine.LastDownloadAppVerKeyName, kServerGameVersion.mAppVersion.GetBaseInt());
                // An offset was saved but the file is gone, so the download starts over and the
                // file is recreated.
                if(iupdateposition > 0 && !File.Exists(szCacheAppPath))
                {
                    iupdateposition = 0;
                }
                pkHttpWebRequest = WebRequest.Create(new Uri(Uri.EscapeUriString(szServerAppPath))) as HttpWebRequest;
                // Asks the server only for bytes from the saved offset onward. For example, offset
                // 3,000,000 with a reply ContentLength of 7,000,000 gives iToltalSize 10,000,000.
                pkHttpWebRequest.AddRange(iupdateposition);
                if(pkHttpWebRequest != null)
                {
                    pkHttpWebResponse = pkHttpWebRequest.GetResponse() as HttpWebResponse;    
                }
                if(pkHttpWebRequest == null || pkHttpWebResponse == null)
                {
                    bIsContinue = true;
                }
                iToltalSize = (int)pkHttpWebResponse.ContentLength + iupdateposition;
            }
        }
        catch (Exception ex)
        {
            // Each retry starts a fresh HttpDownload coroutine, which re-reads the saved offset
            // and resumes from it.
            m_HttpDownLoadCount++;
            if(m_HttpDownLoadCount <= m_HttpDownLoadRepat)
            {
                bIsContinue = true;
                StartCoroutine(HttpDownload());
            }
            else
            {
                Debug.Log("HttpConnectFail!!!");
                bIsContinue = true;
            }
        }
        // Asks the host only on a carrier data network, passing the size in megabytes. For
        // example, 10,485,760 bytes gives 10.0. With no handler, or a false answer, the download
        // goes ahead without waiting.
        if(!bIsContinue && Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            float nRealSize = iToltalSize / (1024f * 1024f);
            if(instance.OnNoWifiUpdateEvent(UpdateEvent.UpdateEvent_DownLoadHttpApp, nRealSize))
            {
                while(instance.m_HttpDecideDownload == DownloadResChoose.WAIT)
                {
                    yield return null;
                }
                if(instance.m_HttpDecideDownload == DownloadResChoose.EXIT)
                {
                    Debug.Log("应该已经退出游戏了");
                    bIsContinue = true;
                    Application.Quit();
                }
            }
        }
        if(!bIsContinue)
        {
            // Reads in 64 KB chunks.
            byDownloadContent = new byte[64 * 1024];
            Stream pkStream = pkHttpWebResponse.GetResponseStream();
            if(pkStream == null)
            {
                bIsContinue = true;
            }
            bool bConnectFail = false;

            // Each pass reads one chunk, writes it at the current offset, saves progress and
            // yields a frame. A read that throws counts as 0 bytes read.
            while(true)
            {
               
               if(!bConnectFail)
               {
                   try
                   {
                       iDownloadposition = pkStream.Read(byDownloadContent, 0, 64 * 1024);
                   }
                   catch (Exception)
                   {
                       iDownloadposition = 0;
                   }
               }
               else
               {
                   // After a failed read, the URL is polled once per frame. When it answers, this
                   // coroutine closes its stream and hands over to a new one, which resumes from
                   // the saved offset.
                   if(GetUrl(szServerAppPath))
                   {
                        bIsContinue = true;
                        if(pkStream != null)
                        {
                            pkStream.Close();
                        }
                        pkHttpWebResponse.Close();
                        StartCoroutine(HttpDownload());
                        break;
                   }
                   yield return 0;
                   continue;
               }
               Debug.Log("iDownloadposition:" + iDownloadposition);
               // Zero bytes read at the full length means the download is done. Zero bytes read
               // short of the full length means the connection dropped.
               if(iDownloadposition <= 0 && iupdateposition == iToltalSize)
               {
                   break;
               }
               else if(iDownloadposition <= 0)
               {
                   bConnectFail = true;
                   yield return 0;
                   continue;
               }
               string szDirectoryName = Path.GetDirectoryName(szCacheAppPath);
               if (!Directory.Exists(szDirectoryName))
               {
                   Directory.CreateDirectory(szDirectoryName);
               }
               // The file is reopened for every chunk, and the write starts at the current offset,
               // so bytes already on disk are kept when resuming.
               var fs = new FileStream(szCacheAppPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
               try
               {
                   fs.Position = iupdateposition;
                   fs.Write(byDownloadContent, 0, iDownloadposition);
                   fs.Flush();
                   fs.Close();
                   iupdateposition += iDownloadposition;
                   // For example, 5,242,880 of 10,485,760 bytes reports 0.5, 5.0 MB and 10.0 MB.
                   // The event is always DownLoadResOnWifi here.
                   OnUpdateProgress((float)iupdateposition / iToltalSize, (float)iupdateposition / (1024f * 1024f), iToltalSize / (1024f * 1024f), UpdateEvent.UpdateEvent_DownLoadResOnWifi);
                   // The offset is saved after every chunk, so an interrupted run resumes from the
                   // last chunk written.
                   PlayerPrefs.SetInt(UpdateControllerDefine.DownloadAppKeyName, iupdateposition);
               }
               finally
               {
                   if (fs != null)
                   {
                       fs.Dispose();
                   }
               }
                yield return 0;

            }
            if(pkStream != null)
            {
                pkStream.Close();
            }
        }
        if(pkHttpWebResponse != null)
        {
            pkHttpWebResponse.Close();
        }
        if(!bIsContinue && iToltalSize <= iupdateposition)
        {
            PlayerPrefs.SetInt(UpdateControllerDefine.DownloadAppKeyName, 0);
            PlayerPrefs.SetInt(UpdateControllerDefine.DownloadAppCompleteKeyName, 1);
            UpdateNativePlugin.InstallApp(szCacheAppPath);
            Application.Quit();
        }
        Debug.Log("已经退出下载");
        yield return 0;
    }
    /// <summary>
    /// Returns true if the URL answers a request without throwing. Any exception gives false.
    /// </summary>
    private bool GetUrl(string szUrl)
    {
        HttpWebRequest pkHttpWebRequest = WebRequest.Create(new Uri(szUrl)) as HttpWebRequest;
        try
        {
            HttpWebResponse pkHttpWebResponse = pkHttpWebRequest.GetResponse() as HttpWebResponse;
            pkHttpWebResponse.Close();
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Compares the base integers of local and server app versions first, then their build
    /// integers.
    /// </summary>
    public bool NeedUpdateApp()
    {
        GameVersion kLocalVersion = instance.kLocalGameVersion;
        GameVersion kServerVersion = instance.kServerGameVersion;

        // With mNotEqualUpdate set, any difference in base or build counts, even when the local
        // version is newer.
        bool bDebug = kServerVersion.mNotEqualUpdate;

        int iLocalAppVersion = kLocalVersion.mAppVersion.GetBaseInt();
        int iServerAppVersion = kServerVersion.mAppVersion.GetBaseInt();
        int iLocalBuildVersion = kLocalVersion.mAppVersion.GetBuildInt();
        int iServerBuildVersion = kServerVersion.mAppVersion.GetBuildInt();
        bool bNeedUpdateApp = false;

        Debug.Log("NeedUpdateApp " + "kLocalGameVersion " + kLocalVersion.mAppVersion.GetTxt() + " kServerGameVersion " + kServerVersion.mAppVersion.GetTxt());

        if (bDebug)
        {
            if( iLocalAppVersion != iServerAppVersion || iLocalBuildVersion != iServerBuildVersion)
            {
                bNeedUpdateApp = true;
            }
        }
        else
        {
            // Otherwise only a newer server counts. For example, local 102 build 5 against server
            // 102 build 7 is true, and local 103 against server 102 is false.
            if (iLocalAppVersion < iServerAppVersion)
            {
                bNeedUpdateApp = true;
            }
            else if (iLocalAppVersion == iServerAppVersion && iLocalBuildVersion < iServerBuildVersion)
            {
                bNeedUpdateApp = true;
            }
        }
        return bNeedUpdateApp;
    }
}
