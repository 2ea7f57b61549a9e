/*
 * Startup component: Awake stores this instance in a static field. Start turns off the sibling
 * CameraUI while UpdateManager runs the update check, then turns it back on and calls ChangToLogin
 * once completion is reported.
 */
using UnityEngine;

public class UpdateMain : MonoBehaviour 
{
    public static UpdateMain m_kUpdateMain = null;

    void Awake()
    {
        m_kUpdateMain = this;
    }
	// Use this for initialization
	void Start () 
    {
        //升级ui展示
        CheckAppUpdateFirst();
	}

    /// <summary>
    /// 游戏界面最开始的更新
    /// </summary>
    public void CheckAppUpdateFirst()
    {
        GetComponent<CameraUI>().enabled = false;
        UpdateManager.instance.CheckAppUpdate(OnAppUpdateUICompleteFirst);
    }
    public void OnAppUpdateUICompleteFirst(UpdateError eUpdateError)
    {
        // The error argument is ignored here.
        GetComponent<CameraUI>().enabled = true;
        GetComponent<CameraUI>().ChangToLogin();
    }

    /// <summary>
    /// 手动更新资源包
    /// </summary>
    public void CheckAppUpdateManual()
    {
        
    }
    public void OnAppUpdateUICompleteManual(UpdateError eUpdateError)
    {
       
    }
}
