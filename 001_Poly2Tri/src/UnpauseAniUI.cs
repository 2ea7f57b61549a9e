/*
 * Shows a 3-2-1 countdown each time it is enabled, then hides itself and lifts the settings pause.
 */
using UnityEngine;

public class UnpauseAniUI : MonoBehaviour 
{
	private float m_timeAtLastFrame;
	private UILabel m_label;
	private float m_time = 3;
	private int m_curNumber = 3;
	private int m_nextNumber = 2;

	void  Awake()
	{
		m_label = this.transform.Find("label").GetComponent<UILabel>();
	}

	void OnEnable()
	{
		// Uses unscaled real time, so the countdown runs regardless of Time.timeScale.
		m_timeAtLastFrame = Time.realtimeSinceStartup;
		
		m_curNumber = 3;
		m_nextNumber = m_curNumber - 1;
	}

	void Update () 
	{
		float time = m_time - (Time.realtimeSinceStartup - m_timeAtLastFrame);

		if (time <= 0)
		{
			this.gameObject.SetActive(false);
			Singleton<Battle>.Instance.GameUnpause(GamePauseType.GamePause_Setting, false);
			
			return;
		}
		
		// With m_time at 3, the label reads 3 until 2 seconds remain, then 2, then 1 once under a
		// second remains. At 0 the object hides.
		if (time <= m_nextNumber)
		{
			m_curNumber --;
			m_nextNumber --;
		}
		m_label.text = m_curNumber.ToString();
	}

	/// <summary>
	/// Activating the unpauseAni child of BattleUI starts the countdown through OnEnable.
	/// </summary>
	public static void UnpauseAniUIShow()
	{
		Transform tran = Singleton<BattleUI>.Instance.transform.Find("unpauseAni");
		if (tran)
		{
			tran.gameObject.SetActive(true);
		}
	}
}
