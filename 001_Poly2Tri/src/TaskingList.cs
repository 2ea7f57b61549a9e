/*
 * Shows two tabbed task lists, daily and achievement, each in its own panel and grid, with
 * TaskingItem rows cloned from a template child. Each tab handler toggles the button states and
 * panels, then walks the matching task dictionary. It fills rows by position through AddGridChild
 * and trims the leftovers with DeleteUnnecessaryChild. The refresh button appears only on the
 * daily tab; it requests new daily tasks and redraws that list when the reply callback fires.
 */
using UnityEngine;

public class TaskingList : MonoBehaviour {
	
	public GameObject 			m_renwutiao;
	
	private Transform 	      m_achieveGrid;
	private Transform 	      m_everyDayGrid;
	
	private UIPanel			      m_plane;

	private Vector3 		      m_originalPos;
	private Vector2 		      m_originalOffset;

	private Transform 	      m_panelEveryday;
	private Transform 	      m_panelAchieve;

	private Transform 	      m_btnEveryday;	
	private Transform         m_btnChengjiu;

    private Transform         m_refreashInfo;

    void Awake()
    {
        m_refreashInfo = transform.Find("bk/Refresh_information");
		// Replaces any inspector-assigned value with the scene's Renwutiaomu child, which serves
		// as the row template.
		m_renwutiao = transform.Find("Renwutiaomu").gameObject;
		m_plane = transform.Find("PanelAchieve").GetComponent<UIPanel>();
		
		m_achieveGrid = transform.Find("PanelAchieve/Task_grid");
		m_everyDayGrid = transform.Find("PanelEveryday/Task_grid");
		
		m_panelAchieve = transform.Find("PanelAchieve");
		m_panelEveryday = transform.Find("PanelEveryday");
		
		m_btnEveryday = transform.Find("bk/btn_everyday");
 		m_btnChengjiu = transform.Find("bk/btn_chengjiu");
		
		m_originalPos = m_plane.transform.localPosition;
		m_originalOffset = m_plane.clipOffset;

        Transform refreshBtn = m_refreashInfo.Find("btn_refresh");
		UIEventListener.Get(refreshBtn.gameObject).onClick += OnRefreshBtn_Click;
		UIEventListener.Get(m_btnEveryday.gameObject).onClick	+= OnEverydayBtn_Click;
		UIEventListener.Get(m_btnChengjiu.gameObject).onClick	+= OnAchieveBtn_Click;

        // The starting button states match those set by ShowEveryDayTask.
        ButtonState.SetButtonState(m_btnEveryday, false);
        ButtonState.SetButtonState(m_btnChengjiu, true);
    }

    void OnRefreshBtn_Click(GameObject go)
    {
        // The callback is set before the request is sent, so OnRefreshTaskRet runs when the
        // refresh completes. It rebuilds the daily list and redraws it.
        if (Task.CanRefreshEveryDayTask(true))
        {
            NetRefreshTask.RefreshFinishFunc = OnRefreshTaskRet;
            NetRefreshTask.RefreshTask(200);
        }
    }

    void OnRefreshTaskRet()
    {
        Task.InitEveryDayTaskList();
        ShowEveryDayTask();
    }

	public void OnEverydayBtn_Click(GameObject go)
	{
		ShowEveryDayTask();
	}

	/// <summary>
	/// The tab buttons are set with false on the active tab and true on the other one. Rows are
	/// reused by position, and extra rows from a longer earlier list are removed here.
	/// </summary>
	public void ShowEveryDayTask() 
	{
        ButtonState.SetButtonState(m_btnEveryday, false);
        ButtonState.SetButtonState(m_btnChengjiu, true);
        m_refreashInfo.gameObject.SetActive(true);
		m_panelAchieve.gameObject.SetActive(false);
		m_panelEveryday.gameObject.SetActive(true);
		int i = 0;

		foreach(System.Collections.Generic.KeyValuePair<int, Task> kvp in Task.EveryActiveDayTaskList) 
		{
			AddGridChild(0, i, kvp.Value);
            i++;
		}
		DeleteUnnecessaryChild(i);
	}
	
	public void OnClearAchieveChild()
	{	
		Transform achieveTrans = m_panelAchieve.Find("Task_grid");
		
		// Destroy is deferred until the end of the frame, so childCount and the indexes stay
		// stable across the loop.
		for(int i = 0; i < achieveTrans.childCount; i++)
		{
			GameObject go = achieveTrans.GetChild(i).gameObject;
			
			if(go)
			{	
				Destroy(go);
			}
		}
	}

    public void OnAchieveBtn_Click(GameObject go)
    {
        ShowAchieveTask();
    }

    public void ShowAchieveTask() 
	{  
		ButtonState.SetButtonState(m_btnEveryday, true);
		ButtonState.SetButtonState(m_btnChengjiu, false);
        m_refreashInfo.gameObject.SetActive(false);
		m_panelAchieve.gameObject.SetActive(true);
		m_panelEveryday.gameObject.SetActive(false);
		int i = 0;

 		// A task is listed only if it has not been claimed and any prerequisite task is both
 		// finished and claimed.
 		foreach(System.Collections.Generic.KeyValuePair<int, Task> kvp in Task.AchieveTaskList) 
		{
            TaskCfgProp cfg = null;
            
            cfg = DataMgr.TaskCfgs.GetCfg(kvp.Key);
            if (cfg == null)
            {
                // A task missing from config ends the pass before DeleteUnnecessaryChild runs.
                // Rows already filled stay, and later rows are not trimmed.
                return;
            }
            int pretask = cfg.Get<int>(TaskCfgPropType.iPrevTask);
            if (pretask != 0 && !Task.IsThisTaskFinishedAndObtain(pretask))
            {
                continue;
            }
            int isobtain = kvp.Value.Prop.Get<int>(TaskPropType.isobtain);
            if (isobtain == 1)
            {
                continue;
            }
			AddGridChild(1, i, kvp.Value);
            i++;
		}
		DeleteUnnecessaryChild(i);
	}
	
	public void DeleteGridChild()
	{	
		
	}
	
	public void AddGridChild(int type, int pos, Task task)
	{	
		// type 0 fills the daily grid and 1 fills the achievement grid; any other value does
		// nothing.
		if( type == 0 )
		{	
			UIScrollView scrollView = m_panelEveryday.GetComponent<UIScrollView>();
			if( pos < m_everyDayGrid.childCount )
			{	
				TaskingItem item = m_everyDayGrid.GetChild(pos).GetComponent<TaskingItem>();
				// Binding the row's drag component to the panel's scroll view lets a drag on a row
				// scroll the list.
				item.gameObject.GetComponent<UIDragScrollView>().scrollView = scrollView;
				item.InitTaskItem(task);
			}
			else
			{	
				GameObject go = NGUITools.AddChild(m_everyDayGrid.gameObject, m_renwutiao);
				// The clone is activated and placed at minus pos times the row panel's height,
				// e.g. pos 3 with height 120 gives y -360.
				go.SetActive(true);
				UIPanel panel = go.GetComponent<UIPanel>();

				go.transform.localPosition = new Vector3(0, -pos*panel.height, 0);
				TaskingItem item = go.GetComponent<TaskingItem>();
				go.GetComponent<UIDragScrollView>().scrollView = scrollView;
				item.InitTaskItem(task);
			}
		}
		else if( type == 1 )
		{
			UIScrollView scrollView = m_panelAchieve.GetComponent<UIScrollView>();
			if( pos < m_achieveGrid.childCount )
			{	
				TaskingItem item = m_achieveGrid.GetChild(pos).GetComponent<TaskingItem>();
				item.gameObject.GetComponent<UIDragScrollView>().scrollView = scrollView;
				item.InitTaskItem(task);
			}
			else
			{	
				GameObject go = NGUITools.AddChild(m_achieveGrid.gameObject, m_renwutiao);
				go.SetActive(true);
				UIPanel panel = go.GetComponent<UIPanel>();

				go.transform.localPosition = new Vector3(0, -pos*panel.height, 0);
				TaskingItem item = go.GetComponent<TaskingItem>();
				go.GetComponent<UIDragScrollView>().scrollView = scrollView;
				item.InitTaskItem(task);
			}
		}
	}
	
	/// <summary>
	/// Removes the shown grid's rows from index num upward, keeping the first num rows.
	/// </summary>
	public void DeleteUnnecessaryChild(int num)
	{
		// Chooses the grid by which panel is active, so callers must switch panels first, as both
		// Show methods do.
		Transform grid = m_panelAchieve.gameObject.activeSelf ? m_achieveGrid : m_everyDayGrid;
		while (grid.childCount > num)
		{
			Transform extra = grid.GetChild(num);
			// Detaching lowers childCount at once. Destroy alone is deferred, so without this the
			// loop would never end.
			extra.parent = null;
			Destroy(extra.gameObject);
		}
	}
}
