/*
 * Letterboxes cameras to a 16:9 area by comparing the screen aspect with 16:9 to get a viewport
 * fraction and centring offset. It applies them to tagged UI and 3D cameras, the main camera and
 * its children, and one named effect camera. Update repeats the whole pass every frame, in edit
 * mode too, re-finding cameras by tag, but the aspect is read only in Awake. GetScaleSize and
 * GetNotScaleSize convert sizes between full-screen and fitted space.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class ScreenScale : Singleton<ScreenScale>
{
	public enum  FitMode
	{
		FitOnWidth,
		FitOnHeight
	}
	private FitMode m_CurMode = FitMode.FitOnHeight;
	private float m_scaleSize;
	private float m_offsetSize;
	private float m_standardAspect = (float)16 / 9;
	private float m_aspect;
	private GameObject[] m_uiCam;
	private GameObject[] m_3dCam;
	private Camera m_yanwuCam;

	public float Scalar
	{
		get { return m_scaleSize; }
	}

	public float OffsetSize
	{
		get { return m_offsetSize; }
	}

	void Awake()
	{
		ms_instance = this;
		Vector2 screenSize = NGUITools.screenSize;
		m_aspect = screenSize.x / screenSize.y;
		ChangeAllCamera();
	}

	void GetAutoScaleValue()
	{
		if (m_aspect < m_standardAspect - .01f)
		{
			// Narrower than 16:9 shrinks the height: 4:3 gives 1.333/1.778 = 0.75 and offset
			// 0.125, a viewport of (0, 0.125, 1, 0.75).
			m_scaleSize = m_aspect/m_standardAspect;
			m_offsetSize = (1 - m_scaleSize) / 2;
			m_CurMode = FitMode.FitOnHeight;
		}
		else
		{
			// Wider shrinks the width: 2:1 gives 0.889 and offset 0.056; exactly 16:9 gives 1 and
			// 0, the full screen.
			m_scaleSize = m_standardAspect/m_aspect;
			m_offsetSize = (1 - m_scaleSize) / 2;
			m_CurMode = FitMode.FitOnWidth;
		}

	}

	[ContextMenu("ChangeAllCamera")]
	public void ChangeAllCamera()
	{
		GetAutoScaleValue();
		m_uiCam = GameObject.FindGameObjectsWithTag("UICamera");
		m_3dCam = GameObject.FindGameObjectsWithTag("3DCamera");
		GameObject cs = GameObject.Find("HeroSkillCameraCurve");
		if ( cs )
		{
			m_yanwuCam = cs.transform.FindChild("CameraYanwu").camera;
		}
		OnUICameraScale();
		OnMainCameraScale();
	}

	private void OnUICameraScale()
	{
		foreach (var uiCam in m_uiCam)
		{
			if (uiCam && uiCam.camera && uiCam.tag == "UICamera")
			{
				CameraScale(uiCam.camera);
				uiCam.camera.orthographicSize = m_scaleSize;
			}
		}

		if (! Singleton<PrimaryGuideUI>.Instance)
		{
			StartCoroutine(WaitSeconds(1));
		}

		PrimaryGuideUI.SetGuideScale(m_scaleSize);
	}

	public IEnumerator WaitSeconds( float time )
	{
		yield return new WaitForSeconds(time);
	}

	private void OnMainCameraScale()
	{
		if (Camera.main)
		{
			CameraScale(Camera.main);
			Camera[] childCam = Camera.main.gameObject.GetComponentsInChildren<Camera>();
			foreach (var cam in childCam)
			{
				// Child cameras copy the main camera's fitted rect instead of being scaled again.
				cam.rect = Camera.main.rect;
			}
		}

		foreach (var cam in m_3dCam)
		{
			if (cam && cam.camera && cam.tag != "UICamera")
			{
				CameraScale(cam.camera);
			}
		}

		if ( m_yanwuCam )
		{
			CameraScale(m_yanwuCam);
		}
	}

	public void CameraScale(Camera cam)
	{
		if (!cam)
		{
			return;
		}

		if (m_CurMode == FitMode.FitOnHeight)
		{
			cam.rect = new Rect(0, m_offsetSize, 1, m_scaleSize);
		}
		else if (m_CurMode == FitMode.FitOnWidth)
		{
			cam.rect = new Rect(m_offsetSize, 0, m_scaleSize, 1);
		}

		if (cam.gameObject.tag == "UICamera")
		{
			cam.orthographicSize = m_scaleSize;
		}
	}

	public Vector2 GetScaleSize(Vector2 notScaleSize)
	{
		Vector2 size = notScaleSize;

		if (m_CurMode == FitMode.FitOnHeight)
		{
			size.y = size.y*m_scaleSize;
		}
		else if (m_CurMode == FitMode.FitOnWidth)
		{
			size.x = size.x*m_scaleSize;
		}

		return size;
	}

	public Vector2 GetNotScaleSize(Vector2 scaleSize)
	{
		Vector2 size = scaleSize;

		if (m_CurMode == FitMode.FitOnHeight)
		{
			// Undoes GetScaleSize: 0.75 on the fitted axis at scale 0.75 returns 1.
			size.y /= m_scaleSize;
		}
		else if (m_CurMode == FitMode.FitOnWidth)
		{
			size.x /= m_scaleSize;
		}

		return size;
	}

	void Update()
	{
		ChangeAllCamera();
	}
}
