/*
 * Keeps one Environment GameObject holding a child per weather type, each named after its
 * WeatherType value. ChangeWeather activates the child whose name matches and deactivates the
 * rest, and SetWeatherEnable turns the whole container on or off.
 */
using UnityEngine;

public class Environment : Singleton<Environment>
{
	public GameObject m_environment;
	
	void Awake()
	{
		// Each new instance replaces ms_instance without a duplicate check.
		ms_instance = this;
		InitEnv();
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	private void InitEnv()
	{
		// Reuses a scene object named Environment if one exists; otherwise it creates an empty
		// one.
		m_environment = GameObject.Find("Environment");
		if (!m_environment) {
			m_environment = new GameObject("Environment");
		}
		m_environment.SetActive(true);
	}
	
	/// <summary>
	/// Builds a Rainy child with rain drop and splash prefabs parented under it; other weather
	/// types add nothing.
	/// </summary>
	private void InitWeatherEffect(WeatherType type)
	{
		switch (type)
		{
		case WeatherType.Rainy:
				if (m_environment) {
					GameObject rainyGo = new GameObject(type.ToString());
					rainyGo.transform.parent = m_environment.transform;
					// Created inactive, so the weather stays hidden until ChangeWeather selects it
					// by name.
					rainyGo.SetActive(false);
					
					GameObject rainDropEffect = ResourceCache.LoadGUIPrefab("Rain/RainBoxes", CacheType.Generic);
					if (rainDropEffect) {
						GameObject rainDrops = (GameObject)Object.Instantiate(rainDropEffect);
						rainDrops.name = "RainDrops";
						rainDrops.transform.parent = rainyGo.transform;
					}
					
					GameObject rainSplashesBigEffect = ResourceCache.LoadGUIPrefab("Rain/RainSplashesBig", CacheType.Generic);
					if (rainSplashesBigEffect) {
						GameObject rainSplashesBig = (GameObject)Object.Instantiate(rainSplashesBigEffect);
						rainSplashesBig.name = "rainSplashesBig";
						rainSplashesBig.transform.parent = rainyGo.transform;
					}
				}
				break;
		default:
			break;
		}
	}
	
	public void ChangeWeather(WeatherType type)
	{
		if (m_environment) {
			// When the container is inactive, the call returns without touching children, so the
			// requested weather is not stored for later.
			if (!m_environment.activeSelf) {
				return;
			}
			for (int i = 0, weatherCount = m_environment.transform.childCount; i < weatherCount; i++) {
				GameObject child = m_environment.transform.GetChild(i).gameObject;
				// Matching is by name. Rainy activates the child named Rainy, and if no child
				// matches, all children are turned off.
				if (child.name != type.ToString()) {
					child.SetActive(false);
				} else {
					child.SetActive(true);
				}
			}
		} else {
			Debug.Log("Environment not exist");
		}
	}
	
	public static void SetWeatherEnable(bool enable)
	{
		// Reads ms_instance directly, so an Awake must already have run.
		if (Environment.ms_instance.m_environment) {
			Environment.ms_instance.m_environment.SetActive(enable);
		}
	}
}
