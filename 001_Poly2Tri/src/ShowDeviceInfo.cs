/*
 * Collects device facts once in Awake into an enum-indexed property holder. While isShow is set,
 * it prints them in a box at the top left of the screen.
 */
using UnityEngine;

public class DeviceInfoProp : PropHolder
{
	public DeviceInfoProp() : base(typeof(DeviceInfoType), false) {}

	public T Get<T>(DeviceInfoType type)
	{
		// Stores default(T) on the first read of an empty slot; for reference types such as
		// string, that is still null.
		if (Props[(int)type].value == null)
		{
			Props[(int)type].value = default(T);
		}
		return (T)Props[(int)type].value;
	}

	public void Set<T>(DeviceInfoType type, T value)
	{
		Props[(int)type].value = value;
	}
}

public class ShowDeviceInfo : Singleton<ShowDeviceInfo>
{
	public bool isShow;
	private DeviceInfoProp m_prop;
	GUIStyle m_guiStyle;

	public DeviceInfoProp Prop
	{
		get { return m_prop; }
	}

	void Awake()
	{
		ms_instance = this;
		m_prop = new DeviceInfoProp();
		m_prop.Set<string>(DeviceInfoType.DeviceName, SystemInfo.deviceName);
		m_prop.Set<int>(DeviceInfoType.GraphicsDeviceID, SystemInfo.graphicsDeviceID);
		m_prop.Set<string>(DeviceInfoType.GraphicsDeviceName, SystemInfo.graphicsDeviceName);
		// Integer division, so any remainder below 1024 is dropped.
		m_prop.Set<int>(DeviceInfoType.MoemorySize, SystemInfo.systemMemorySize/1024);

		m_guiStyle = new GUIStyle();
		m_guiStyle.alignment = TextAnchor.UpperLeft;

		DeviceType curType = DeviceType.PC;
		// The second assignment replaces the first, so the stored type is always Android.
		curType = DeviceType.Android;

		m_prop.Set<DeviceType>(DeviceInfoType.DeviceType, curType);
	}

	void OnGUI()
	{
		if (isShow)
		{
			// Fixed area of 805 by 105 pixels at (5, 5).
			GUILayout.BeginArea(new Rect(5, 5, 805, 105));
			string info =
				"DeviceType:\t\t" + m_prop.Get<DeviceType>(DeviceInfoType.DeviceType) +
				"\nDeviceName:\t\t" + m_prop.Get<string>(DeviceInfoType.DeviceName) +
				"\nMemorySize:\t\t" + m_prop.Get<int>(DeviceInfoType.MoemorySize) + " MB" + 
				"\nGraphicsDeviceID:\t\t" +m_prop.Get<int>(DeviceInfoType.GraphicsDeviceID) +
				"\nGraphicsDeviceName:\t" + m_prop.Get<string>(DeviceInfoType.GraphicsDeviceName) +
				"\n";

			GUILayout.Box(info, m_guiStyle);
			GUILayout.EndArea();
		}
	}
}
