/*
 * Lazily built singleton whose constructor instantiates the AppUpdateUI prefab from Resources,
 * hides it, runs Init once and keeps it across scene loads. CheckAppUpdate shows that screen and
 * starts the update on Android and iOS players. On other platforms it passes the completion
 * callback straight to UpdateControllerEx.LoadABDependDict.
 */
using UnityEngine;

/// <summary>
/// Updatemager可以检查APP升级，资源升级
/// </summary>
class UpdateManager
{
    protected static UpdateManager mInst = null;

    public GameObject m_kHoldUpdateUI = null;

    /// <summary>
    /// 升级ui
    /// </summary>
    public AppUpdateUI m_kAppUpdateUI = null;

    protected UpdateManager()
    {
        Debug.Log("UpdateManager");
        m_kHoldUpdateUI = GameObject.Instantiate(Resources.Load("UpdateUI/AppUpdateUI")) as GameObject;
        m_kAppUpdateUI = m_kHoldUpdateUI.GetComponent<AppUpdateUI>();
        m_kHoldUpdateUI.SetActive(false);

        m_kAppUpdateUI.Init();

        GameObject.DontDestroyOnLoad(m_kHoldUpdateUI);
    }

    public static UpdateManager instance
    {
        get
        {
            if (mInst == null)
            {
                // The constructor calls Unity object APIs, so the first access must happen on
                // Unity's main thread.
                mInst = new UpdateManager();
            }
            return mInst;
        }
    }

    /// <summary>
    /// 检查app或者res是否更新, 
    /// Android和iOS设备显示更新界面，其他平台直接加载资源依赖
    /// </summary>
    public void CheckAppUpdate(UpdateControllerEx.FNOnUpdateEnd fnAppUpdateUIComplete)
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            kAppUpdateUI.ShowAndBeginUpdate(fnAppUpdateUIComplete);
        }
        else
        {
            UpdateControllerEx.instance.LoadABDependDict(fnAppUpdateUIComplete);
        }
    }

    public AppUpdateUI kAppUpdateUI
    {
        get
        {
            return m_kAppUpdateUI;
        }
    }
}
