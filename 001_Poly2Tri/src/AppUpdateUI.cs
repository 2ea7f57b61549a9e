/*
 * Shows update progress and prompts for the UpdateControllerEx singleton. Init caches child
 * widgets found by name and wires two buttons, and ShowAndBeginUpdate hands five handlers to the
 * controller before it starts the run. The handlers write progress, status text and a
 * quit-or-proceed prompt. The right button answers the prompt by setting a decision field or
 * calling OpenWeb. Success hides the screen, detaches the handlers and calls the stored callback;
 * failure keeps the screen up so Escape can quit.
 */
using UnityEngine;

public enum UpdateBtn
{
	/// <summary>
	/// Set at the start of each run. Like the unnamed default value 0, it matches no right-button
	/// branch, so a click in this state only hides the panel.
	/// </summary>
	NoInit = -1,
	AppUpdate = 1,			//大版本更新
	ResUpdate = 2,			//检测到资源更新，wifi != 监测
	AppDownload = 3,		//大版本更新下载，2g/3g/4g
	ResDelete = 4,			//删除碎片资源
}
public class AppUpdateUI : MonoBehaviour
{
	private UISlider m_Slider;
    private UILabel m_CountLabel;
    private UILabel m_DesLabel;
	private GameObject m_MianBan;
	private UIButton m_LeftBtn;
	private UIButton m_RightBtn;
	private UILabel m_ConnLabel;
	private UpdateBtn m_UpdateBtn;
    /// <summary>
    /// Called only when a run ends with UpdateError_OK.
    /// </summary>
    private UpdateControllerEx.FNOnUpdateEnd m_fnAppUpdateUIComplete;
    //保存是否更新过程出现过错误
    UpdateError m_eUpdateError;
	
	public void Init() 
	{
		// Init must run before ShowAndBeginUpdate because the handlers use these fields. m_MianBan
		// is dereferenced below, so the prefab needs a descendant named mianban.
		m_CountLabel = UP_FindChildInGameObject<UILabel>(gameObject, "countLabel");
        m_DesLabel = UP_FindChildInGameObject<UILabel>(gameObject, "updateLabel");
        m_Slider = UP_FindChildInGameObject<UISlider>(gameObject, "updateslider");
		m_LeftBtn = UP_FindChildInGameObject<UIButton>(gameObject, "left_Btn");
		m_RightBtn = UP_FindChildInGameObject<UIButton>(gameObject, "right_Btn");
		m_ConnLabel = UP_FindChildInGameObject<UILabel>(gameObject, "connectDesLabel");
		m_MianBan = UP_FindChildInGameObject(gameObject,"mianban");
		m_MianBan.SetActive(false);

		UIEventListener.Get(m_LeftBtn.gameObject).onClick = LeftButton_OnClick;
		UIEventListener.Get(m_RightBtn.gameObject).onClick = RightButton_OnClick;
	}
    public void ShowAndBeginUpdate(UpdateControllerEx.FNOnUpdateEnd fnAppUpdateUIComplete)
    {
		m_UpdateBtn = UpdateBtn.NoInit;
		m_eUpdateError = UpdateError.UpdateError_OK;
        //进度条每个时间调度的时候都会调用这个函数，切换内容不会，还需要对其重新赋值
        UpdateControllerEx.instance.m_fnBeginUpdateEvent = SelfFNOnBeginUpdateEvent;
        UpdateControllerEx.instance.m_fnUpdateProgress = SelfFNOnUpdateProgress;
        UpdateControllerEx.instance.m_fnUpdateEnd = SelfFNOnUpdateEnd;
        UpdateControllerEx.instance.m_fnHanderUpdateEvent = SelfFNHanderUpdateEvent;
		UpdateControllerEx.instance.m_fnOnNoWifiUpdateEvent = SelfFNNoWifiUpdateEvent;
        m_fnAppUpdateUIComplete = fnAppUpdateUIComplete;

        gameObject.SetActive(true);

        // Handlers are assigned first so that events raised as the run starts already reach this
        // screen.
        UpdateControllerEx.instance.BeginUpdate();
    }

    public void HideAppUpdate()
    {
		// Detached so the controller stops calling into the hidden screen; ShowAndBeginUpdate
		// assigns them again.
		UpdateControllerEx.instance.m_fnBeginUpdateEvent = null;
		UpdateControllerEx.instance.m_fnUpdateProgress = null;
		UpdateControllerEx.instance.m_fnUpdateEnd = null;
		UpdateControllerEx.instance.m_fnHanderUpdateEvent = null;
		UpdateControllerEx.instance.m_fnOnNoWifiUpdateEvent = null;
		
        gameObject.SetActive(false);
    }
	
	void Update () 
	{
        //更新结束且出现错误时，按返回键退出
        if(UpdateControllerEx.instance.bUpdating == false && Input.GetKey(KeyCode.Escape) && m_eUpdateError != UpdateError.UpdateError_OK)
        {
            Application.Quit();
        }
	}	
	
    public void SelfFNOnBeginUpdateEvent(UpdateEvent eUpdateEvent)
    {
        m_DesLabel.text = UpdateEventDes.UpdateEventDic[eUpdateEvent];
    }

    public void SelfFNOnUpdateProgress(float progress, float alrLoadCount, float Loadcount, UpdateEvent alupdateEvent)
    {
        if (m_Slider != null)
        {
            m_Slider.value = progress;
        }

        //下载资源包进度
        if (m_CountLabel != null && (alrLoadCount != -1 && Loadcount != -1))
        {
            // A -1 in either count skips this block. For example, 3.5 of 12 during a download
            // shows 下载3.50/12.00M. Removal and copy counts are truncated, so 2.9 shows as 2, and
            // other events leave the text as it is.
            if (alupdateEvent == UpdateEvent.UpdateEvent_DownLoadRes || alupdateEvent == UpdateEvent.UpdateEvent_DownLoadResOnWifi)
            {
                m_CountLabel.text = "下载" + alrLoadCount.ToString("0.00") + "/" + Loadcount.ToString("0.00") + "M";
            }
            else if (alupdateEvent == UpdateEvent.UpdateEvent_RemoveRes)
            {
                m_CountLabel.text = "删除" + (int)alrLoadCount + "/" + (int)Loadcount;
            }
            else if (alupdateEvent == UpdateEvent.UpdateEvent_CopyFile)
            {
                m_CountLabel.text = "拷贝" + (int)alrLoadCount + "/" + (int)Loadcount;
            }
        }
    }

    public void SelfFNOnUpdateEnd(UpdateError eError)
    {
        //保存起来
        m_eUpdateError = eError;       

        if (eError == UpdateError.UpdateError_OK)
        {
            m_Slider.value = 1.0f;
        }
        m_DesLabel.text = UpdateErrorDes.UpdateErrorDic[eError];
        // Only success hides the screen, which detaches the handlers, and then calls the
        // completion callback. On failure the error text stays and the callback is not called.
        if (eError == UpdateError.UpdateError_OK)
        {
            HideAppUpdate();

            if(m_fnAppUpdateUIComplete != null)
            {
                m_fnAppUpdateUIComplete(eError);
            }
        }
    }

	public bool SelfFNHanderUpdateEvent(UpdateEvent eUpdateEvent)
	{
        Debug.Log("SelfFNHanderUpdateEvent " + eUpdateEvent);
        // Only UpdateEvent_DownLoadApp opens the prompt, and every event returns true.
        if (eUpdateEvent == UpdateEvent.UpdateEvent_DownLoadApp)
        {
			m_UpdateBtn = UpdateBtn.AppUpdate;
			m_ConnLabel.text = UpdateBoxDes.m_TopApp;
			m_MianBan.SetActive(true);
        }

        return true;
    }
    
    public bool SelfFNNoWifiUpdateEvent(UpdateEvent eUpdateEvent, float FileSize)
    {
		// Each of the two event kinds sets its own mode and message, with FileSize shown to two
		// decimals (5.237 as 5.24), and every event returns true.
		if(eUpdateEvent == UpdateEvent.UpdateEvent_DownLoadRes)
		{
			m_UpdateBtn = UpdateBtn.ResUpdate;
			m_ConnLabel.text = UpdateBoxDes.m_TopResLeft+FileSize.ToString("0.00")+UpdateBoxDes.m_TopResRight;
			m_MianBan.SetActive(true);
		}
		if(eUpdateEvent == UpdateEvent.UpdateEvent_DownLoadHttpApp)
		{
			m_UpdateBtn = UpdateBtn.AppDownload;
			m_ConnLabel.text = UpdateBoxDes.m_TopResLeft+FileSize.ToString("0.00")+UpdateBoxDes.m_TopAppDownloadRight;
			m_MianBan.SetActive(true);
		}
        return true;
    }
	public void LeftButton_OnClick(GameObject go)
	{
		m_MianBan.SetActive(false);
		Application.Quit();
	}

	public void RightButton_OnClick(GameObject go)
	{
		if(m_UpdateBtn == UpdateBtn.AppUpdate)
		{
			UpdateControllerEx.instance.OpenWeb();
		}
		else if(m_UpdateBtn == UpdateBtn.ResUpdate)
		{
			UpdateControllerEx.instance.m_DecideDownload = DownloadResChoose.DR_Yes;
		}
		else if(m_UpdateBtn == UpdateBtn.AppDownload)
		{
			UpdateControllerEx.instance.m_HttpDecideDownload = DownloadResChoose.DR_Yes;
			m_MianBan.SetActive(false);
		}

		// Together with the AppDownload branch above, this leaves the panel hidden in every mode.
		if(m_UpdateBtn != UpdateBtn.AppDownload)
			m_MianBan.SetActive(false);
	}

	/// <summary>
	/// Depth-first search: each direct child's name is checked before that child's subtree is
	/// searched, so a match deep under child 0 wins over a same-named child 1. Returns null for a
	/// null root or when nothing matches.
	/// </summary>
	public static GameObject UP_FindChildInGameObject(GameObject gb, string szName)
	{
		if(gb == null)
			return null;
		
		int childCount = gb.transform.childCount;
		for(int i = 0; i < childCount; i++)
		{
			Transform child = gb.transform.GetChild(i);
			if(child.name == szName)
			{
				return child.gameObject;
			}
			
			GameObject getGb = UP_FindChildInGameObject(child.gameObject, szName);
			if(getGb != null)
			{
				return getGb;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Takes T only from the first match. If that object lacks T, the result is null even when a
	/// later match has it.
	/// </summary>
	public static T UP_FindChildInGameObject<T>(GameObject gb, string szName) where T : Component
	{
		if(gb == null)
			return null;
		
		GameObject findGb = UP_FindChildInGameObject(gb, szName);

		if(findGb != null)
		{
			return findGb.GetComponent<T>();
		}
		
		return null;
	}
}
