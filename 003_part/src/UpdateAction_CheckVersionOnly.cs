/*
 * Decides whether the client needs an update by comparing server versions with local state. It
 * starts two concurrent downloads of the server's game-version and resource-version JSON. It
 * stores both on the UpdateControllerEx singleton. It checks the app version first, then compares
 * the resource version with the one saved in PlayerPrefs. Every path that finishes the comparison
 * sets bNeedUpdate and m_bIEnumeratorEnd. Each later stage runs only while m_bIEnumeratorEnd is
 * still false.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 客户端主要的检查类，检查资源和版本号
/// </summary>
public class UpdateAction_CheckVersionOnly : UpdateAction
{
    /// <summary>
    /// DoAction的继承方法
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator DoAction()
    {
        // Without the game config nothing is downloaded, and every later block is skipped through
        // m_bIEnumeratorEnd.
        if (UpdateControllerEx.instance.m_kGameConfig == null)
        {
            Debug.Log("UpdateControllerEx.instance.m_kGameConfig不存在");
            m_bIEnumeratorEnd = true;
        }

        /// 获取服务端最新的Appversion和Resversion的版本
        if (!m_bIEnumeratorEnd) {
            LoadWWWFileHelp kLoadWWWServerGameVersion = LoadWWWFileHelp.LoadFile(UpdateFileName.Game_Version, ArchivePathType.ArchivePath_Server);

            LoadWWWFileHelp kLoadWWWServerABDataVer = LoadWWWFileHelp.LoadFile(UpdateFileName.ABDataVerName, ArchivePathType.ArchivePath_ServerData);

            // Both requests are started before either is awaited, so the two files download in
            // parallel. Awaiting one coroutine and then the other costs about as long as the
            // slower download.
            Coroutine kCoLoadWWWServerGameVersion = kLoadWWWServerGameVersion.BeginLoad();
            
            Coroutine kCoLoadWWWServerABDataVer = kLoadWWWServerABDataVer.BeginLoad();

            yield return kCoLoadWWWServerGameVersion;
            // A failed download and a response that parses to null or has no mAppVersion both
            // report the same error.
            if (kLoadWWWServerGameVersion.Error == null)
            {
                GameVersion kLastGameVersion = JsonHelp.ReadFromJsonString<GameVersion>(kLoadWWWServerGameVersion.Text);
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

            if (!m_bIEnumeratorEnd)
            {
                // The second download has already been running; the yield only waits for it to
                // finish if it has not yet done so.
                yield return kCoLoadWWWServerABDataVer;
                if (kLoadWWWServerABDataVer.Error == null)
                {
                    ABDataVer kLastResVersion = JsonHelp.ReadFromJsonString<ABDataVer>(kLoadWWWServerABDataVer.Text);
                    // An empty mResVer is rejected as well as a null one, so the PlayerPrefs
                    // comparison below always has a non-empty server value.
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
            }
        }


        /// 如果没有中断，则比较Appversion
        ///  Appversion有变化则需要强制更新客户端
        if (!m_bIEnumeratorEnd) {
            // An app update takes priority; the resource check is skipped because
            // m_bIEnumeratorEnd is now true.
            if (UpdateControllerEx.instance.NeedUpdateApp()) {
                UpdateControllerEx.instance.bNeedUpdate = true;
                m_bIEnumeratorEnd = true;
            }
        }
        /// 如果没有中断，则比较Resversion
        ///  Resversion有变化则需要进行资源更新
        if (!m_bIEnumeratorEnd) {
            // GetString returns an empty string when the key was never saved. On a first run that
            // never matches the non-empty server version, so bNeedUpdate becomes true.
            string szResVersion = PlayerPrefs.GetString(UpdateControllerDefine.ResVersionKeyName);
            if (szResVersion != UpdateControllerEx.instance.kServerABDataVer.mResVer)
            {
                //获取下载的列表
                UpdateControllerEx.instance.bNeedUpdate = true;
                m_bIEnumeratorEnd = true;
            }
            else
            {
                //改版本资源无需下载
                UpdateControllerEx.instance.bNeedUpdate = false;
                m_bIEnumeratorEnd = true;
            }
        }
    }
}
