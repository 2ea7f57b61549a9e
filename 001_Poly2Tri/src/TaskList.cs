/*
 * Manages a scrolling grid of TaskItem rows, with two tab buttons and a close button. Callers fill
 * it by position with AddGridChild, which reuses an existing row or instantiates the m_task
 * prefab. They then trim it with DeleteUnnecessaryChild or clear it with DeleteGridChild. Both of
 * those also restore the panel position and clip offset saved in Awake, so the list shows from the
 * top.
 */
using UnityEngine;

public class TaskList : MonoBehaviour 
{	
	private Transform 	    m_grid;
	public GameObject 		m_task;

	private UIPanel			  m_plane;

	private Vector3 		  m_originalPos;
	private Vector2 		  m_originalOffset;
	
	private Transform 	  m_btnEveryDay;
	private Transform     m_btnAchieve;

    void Awake()
    {
		m_plane = transform.Find("Panel").GetComponent<UIPanel>();
		m_grid = transform.Find("Panel/Grid");
		Transform closeBtn = transform.Find("bk/btn_close");
		m_btnEveryDay = transform.Find("bk/btn_item1");
		m_btnAchieve = transform.Find("bk/btn_item2");
			
		UIEventListener.Get(closeBtn.gameObject).onClick	+= BtnClose_OnClick;
		UIEventListener.Get(m_btnAchieve.gameObject).onClick	+= Achieve_OnClick;
		UIEventListener.Get(m_btnEveryDay.gameObject).onClick	+= EveryDay_OnClick;

		m_originalPos = m_plane.transform.localPosition;
		m_originalOffset = m_plane.clipOffset;
    }
	
	public void DeleteGridChild()
	{		
		// The child count is read once. Destroy is deferred to the end of the frame, so the
		// indexes stay valid during the loop.
		for(int i = m_grid.childCount, j = 0; j < i; j++)
		{	
			Transform trans = m_grid.GetChild(j);
			Destroy(trans.gameObject);
		}
		
		m_plane.transform.localPosition = m_originalPos;
		m_plane.clipOffset = m_originalOffset;
		
		// An active SpringPanel would otherwise keep pulling the panel toward its old target.
		SpringPanel sp = m_plane.GetComponent<SpringPanel>();
		if(sp != null)
		{	
			sp.target = m_originalPos;
		}
	}
	
	public void AddGridChild(int pos, int key)
	{
		if( pos < m_grid.childCount )
		{	
			TaskItem item = m_grid.GetChild(pos).GetComponent<TaskItem>();
			item.InitTaskItem(key);
		}
		else
		{	
			GameObject go = NGUITools.AddChild(m_grid.gameObject, m_task);
			UIPanel panel = go.GetComponent<UIPanel>();
			go.name = this.name;
			// New rows stack downward by the row panel's height, e.g. pos 2 with height 100 gives
			// y -200.
			go.transform.localPosition = new Vector3(0, -pos*panel.height, 0);
			TaskItem item = go.GetComponent<TaskItem>();
			item.InitTaskItem(key);
		}
	}
	
	public void DeleteUnnecessaryChild(int num)
	{
		// Runs from the last child down to index num, leaving the first num rows.
		for(int i = m_grid.childCount - 1; i >= num; i--)
		{
			Transform trans = m_grid.GetChild(i);
			Destroy(trans.gameObject);
		}
		
		m_plane.transform.localPosition = m_originalPos;
		m_plane.clipOffset = m_originalOffset;
		
		SpringPanel sp = m_plane.GetComponent<SpringPanel>();
		if(sp != null)
		{	
			sp.target = m_originalPos;
		}
	}
    
    void BtnClose_OnClick(GameObject go)
    {
        this.gameObject.SetActive(false);
    }
	
	public void Achieve_OnClick(GameObject obj)
	{	
		// Each tab handler changes only the state of the other tab's button.
		ButtonState.SetButtonState(m_btnEveryDay, true);
	}
	
	public void EveryDay_OnClick(GameObject obj)
	{
		ButtonState.SetButtonState(m_btnAchieve, true);
	}
}
