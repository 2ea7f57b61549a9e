/*
 * Widens the attached camera's field of view by 0.3 each frame, not scaled by time, until it
 * passes 80. The value saved in OnEnable is restored on disable or destroy.
 */
using UnityEngine;

/// <summary>
/// 摄像机视野逐渐拉大
/// </summary>
public class CamFovChange : MonoBehaviour {

	Camera cam_yanwu;
	private float m_startFov;
	float fov_speed = 0.3f;
	void Awake ()
	{
		cam_yanwu=gameObject.GetComponent<Camera>();
	}
	
	void OnEnable()
	{
		if (cam_yanwu)
		{
			m_startFov = cam_yanwu.fieldOfView;
		}
	}
	// Update is called once per frame
	void Update () 
	{
		if (cam_yanwu && cam_yanwu.fieldOfView <= 80)
		{
			cam_yanwu.fieldOfView += fov_speed;
		}
	}

	void OnDisable()
	{
		if (cam_yanwu)
		{
			cam_yanwu.fieldOfView = m_startFov;
		}
	}

	void OnDestroy()
	{
		if (cam_yanwu)
		{
			cam_yanwu.fieldOfView = m_startFov;
		}
	}
}
