/*
 * On Awake, passes this object's Camera to ScreenScale.Instance for scaling, and does nothing if
 * either one is missing.
 */
using UnityEngine;

public class CameraScale : MonoBehaviour
{
    void Awake()
    {
        if (ScreenScale.Instance != null)
        {
            Camera cam = transform.GetComponent<Camera>();
            if (cam != null)
            {
                ScreenScale.Instance.CameraScale(cam);
            }
        }
    }
}
