/*
 * Singleton of graphics and gameplay toggles, all set to true in Awake. The outline, dissolve and
 * shake setters only store a flag. The weather, SSAO and bloom setters also apply the change at
 * once, the last two by finding the BloomCamera object and toggling an effect component looked up
 * by type name.
 */
using UnityEngine;

public class XHeroGameConfig : Singleton<XHeroGameConfig>
{
	private bool m_enableOutLine;
	private bool m_isDeadWithDissolve;
	private bool m_enableCameraShake;
	private bool m_weatherSystem;
	private bool m_enableSSAO;
	private bool m_enableBloom;

	public bool IsEnableOutLine
	{
		get { return m_enableOutLine; }
		set { m_enableOutLine = value; }
	}

	public bool IsDeadWithDissolve
	{
		get { return m_isDeadWithDissolve; }
		set { m_isDeadWithDissolve = value; }
	}

	public bool IsCameraShake
	{
		get { return m_enableCameraShake; }
		set { m_enableCameraShake = value; }
	}

	public bool WeatherSystem
	{
		get { return m_weatherSystem; }
		set
		{
			m_weatherSystem = value;
			Environment.SetWeatherEnable(m_weatherSystem);
		}
	}

	public bool EnableSSAO
	{
		get { return m_enableSSAO; }
		set
		{
			m_enableSSAO = value;
			GameObject bloom = GameObject.Find("Camera/BloomCamera");
			if (bloom)
			{
				// Does nothing if the camera or the component is absent, but the flag is still
				// stored.
				MonoBehaviour ssaoEffect = (MonoBehaviour)bloom.GetComponent("SSAOEffect");
				if (ssaoEffect)
				{
					ssaoEffect.enabled = m_enableSSAO;
				}
			}
		}
	}

	public bool EnableBloom
	{
		get { return m_enableBloom; }
		set
		{
			m_enableBloom = value;
			GameObject bloom = GameObject.Find("Camera/BloomCamera");
			if (bloom)
			{
				MonoBehaviour bloomEffect = (MonoBehaviour)bloom.GetComponent("MobileBloom");
				if (bloomEffect)
				{
					bloomEffect.enabled = m_enableBloom;
				}
			}
		}
	}

	void Awake()
	{
		ms_instance = this;
		InitConfig();
	}

	private void InitConfig()
	{
		// Fields are set directly, so no scene effect is touched here.
		m_enableOutLine = true;
		m_isDeadWithDissolve = true;
		m_enableCameraShake = true;
		m_weatherSystem = true;
		m_enableSSAO = true;
		m_enableBloom = true;
	}
}
