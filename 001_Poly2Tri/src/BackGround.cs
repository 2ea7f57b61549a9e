/*
 * Rescales a background every frame to fit the screen against a 960:540 reference aspect. A
 * coroutine checks once, after a 2 s wait if no ShowDeviceInfo exists yet, and removes child
 * colliders when the screen is not narrower than the reference.
 */
using UnityEngine;
using System.Collections;

public class BackGround : Singleton<BackGround>
{
	private float m_standardAspect = 960.0f/540.0f;
	private Vector3 m_originScale;
	private bool m_isFitOnHeight;
	
    #region external

    void Awake()
    {
        ms_instance = this;
		m_originScale = transform.localScale;

        DontDestroyOnLoad(gameObject);
		OnBackGroundScale();
		
		StartCoroutine( CheckDevice() );
    }
	
	/// <summary>
	/// A screen narrower than the reference shrinks x by screen/reference, e.g. 4:3 gives
	/// 1.333/1.778 = 0.75. Otherwise z shrinks by reference/screen, e.g. 2:1 gives 0.889. The 0.01
	/// margin sends near-matching screens to the second branch, where scale is close to 1.
	/// </summary>
	void OnBackGroundScale()
	{
		float screenAspect = (float)Screen.width / (float)Screen.height;
		float scale = 1.0f;
		m_isFitOnHeight = false;
		if( screenAspect < m_standardAspect - 0.01f)
		{
			scale = screenAspect / m_standardAspect;
			m_isFitOnHeight = true;
		}
		else
		{
			scale = m_standardAspect / screenAspect;
			m_isFitOnHeight = false;
		}
		
		if( m_isFitOnHeight )
		{
			transform.localScale = new Vector3( m_originScale.x * scale, m_originScale.y, m_originScale.z);
		}
		else
		{
			transform.localScale = new Vector3( m_originScale.x, m_originScale.y, m_originScale.z * scale);
		}
	}
	
	void Update()
	{
		OnBackGroundScale();
	}
	
    #endregion

	IEnumerator CheckDevice()
	{
		if ( !ShowDeviceInfo.Instance )	
		{
			yield return new WaitForSeconds(2.0f);			
		}
		
		if ( ShowDeviceInfo.Instance && m_isFitOnHeight == false )
		{
			Collider[] count = this.gameObject.GetComponentsInChildren<Collider>();
			foreach( Collider go in count )
			{
				Destroy(go);
			}
		}
	}
} 
