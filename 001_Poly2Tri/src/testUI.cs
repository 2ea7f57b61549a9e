/*
 * Overlay that, about once a second, writes the frame rate, live enemy count and missile count to
 * a label. Its button handlers each flip one XHeroGameConfig rendering or effect flag and show the
 * new state in a tip.
 */
using UnityEngine;

public class testUI : MonoBehaviour 
{
	UILabel m_fps;
	float m_time;
	int m_count;

	void Awake()
	{
		m_count = 0;
		m_time = 0;
		m_fps = transform.Find("label_fps").GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_count++;
		m_time += Time.deltaTime;
		
		if(m_time > 1)
		{
			// Frames are counted over just over one second and scaled by Time.timeScale. For
			// example, 61 frames in 1.01 s at scale 1 gives ceil(60.4) = 61.
			m_fps.text = "FPS:" + Mathf.Ceil(m_count / m_time * Time.timeScale);
			// The enemy and missile counts are appended only when those singletons exist.
			if (Singleton<EnemySpawner>.Instance)
			{
				m_fps.text += "  MON: " +Singleton<EnemySpawner>.Instance.LiveEnemyList.Count;
			}
			if(Singleton<Battle>.Instance)
			{
				m_fps.text += "  MISSILE: " + Singleton<Battle>.Instance.GetMissileCount();
			}
			// Resets both counters so each reading covers only the last interval.
			m_count = 0;
			m_time = 0;
		}
	}

	void Btn0_Click(GameObject obj)
	{
		// Each BtnN_Click flips one flag. The tip shows the feature's name followed by its new on
		// or off state.
		Singleton<XHeroGameConfig>.Instance.EnableSSAO = !Singleton<XHeroGameConfig>.Instance.EnableSSAO;
		XUtil.ShowErrorTip("SSAO " + (Singleton<XHeroGameConfig>.Instance.EnableSSAO?"开":"关"));
	}

	void Btn1_Click(GameObject obj)
	{
		Singleton<XHeroGameConfig>.Instance.IsEnableOutLine = !Singleton<XHeroGameConfig>.Instance.IsEnableOutLine;
		XUtil.ShowErrorTip("勾边 " + (Singleton<XHeroGameConfig>.Instance.IsEnableOutLine?"开":"关"));
	}

	void Btn2_Click(GameObject obj)
	{
		Singleton<XHeroGameConfig>.Instance.IsCameraShake = !Singleton<XHeroGameConfig>.Instance.IsCameraShake;
		XUtil.ShowErrorTip("震动 " + (Singleton<XHeroGameConfig>.Instance.IsCameraShake?"开":"关"));
	}

	void Btn3_Click(GameObject obj)
	{
		Singleton<XHeroGameConfig>.Instance.WeatherSystem = !Singleton<XHeroGameConfig>.Instance.WeatherSystem;
		XUtil.ShowErrorTip("天气 " + (Singleton<XHeroGameConfig>.Instance.WeatherSystem?"开":"关"));
	}

	void Btn4_Click(GameObject obj)
	{
		Singleton<XHeroGameConfig>.Instance.IsDeadWithDissolve = !Singleton<XHeroGameConfig>.Instance.IsDeadWithDissolve;
		XUtil.ShowErrorTip("溶解 " + (Singleton<XHeroGameConfig>.Instance.IsDeadWithDissolve?"开":"关"));
	}

	void Btn5_Click(GameObject obj)
	{
		Singleton<XHeroGameConfig>.Instance.EnableBloom = !Singleton<XHeroGameConfig>.Instance.EnableBloom;
		XUtil.ShowErrorTip("Bloom " + (Singleton<XHeroGameConfig>.Instance.EnableBloom?"开":"关"));
	}
}
