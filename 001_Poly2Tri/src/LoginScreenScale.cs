/*
 * Re-applies the camera aspect fitting when a ScreenScale instance already exists.
 */
using UnityEngine;

public class LoginScreenScale : MonoBehaviour
{
	void Awake()
	{
		if (ScreenScale.Instance)
		{
			ScreenScale.Instance.ChangeAllCamera();
		}
	}
}
