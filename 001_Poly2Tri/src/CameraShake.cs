/*
 * Shakes the object by sine offsets on its local position. ShakeCamera sets strength and frequency
 * and schedules StopShake, and Update applies a fresh offset each frame while shaking.
 * AddCameraOff removes the previous offset before adding the next, so applying zero restores the
 * base position.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    [HideInInspector]
    public float m_shakeFrequence;//震动频率   
    [HideInInspector]
    public float m_shakeStrength;//震动幅度   
    [HideInInspector]
    public float m_duationTime;//震动持续时间

    private bool isShaking;
    private Vector3 deltaDist = Vector3.zero;//单次偏差距离

    void Awake()
    {
        isShaking = false;
    }

    void Update()
    {
        ShakeUpdate();
    }

    public void ShakeCamera(float deltT, float shakeFrequence = 10, float shakeStrength = 3)
    {
        // Strength is given in hundredths: the default 3 becomes 0.03.
        m_shakeStrength = shakeStrength / 100;
        m_shakeFrequence = shakeFrequence;
        isShaking = true;
        // A repeated call restarts the timer, so overlapping shakes end deltT after the latest
        // call.
        if (IsInvoking("StopShake"))
        {
            CancelInvoke("StopShake");
        }
        Invoke("StopShake", deltT);
    }

    void ShakeUpdate()
    {
        if (isShaking)
        {
            float shakeTemp = m_shakeFrequence * Time.fixedTime;
            float shakeTempX = shakeTemp * 1.2f;
            float shakeTempY = shakeTemp * 0.9f;

            float shakeScaleZ = Mathf.Sin(shakeTemp * Mathf.PI * 2);
            float shakeScaleX = Mathf.Sin(shakeTempX * Mathf.PI * 2);
            float shakeScaleY = Mathf.Sin(shakeTempY * Mathf.PI * 2);

            // Local x uses the base frequency and y 1.2 times it, both at 0.15 of the strength; z
            // uses 0.9 times it at full strength.
            AddCameraOff(new Vector3(shakeScaleZ * m_shakeStrength * 0.15f,
                shakeScaleX * m_shakeStrength * 0.15f,
                shakeScaleY * m_shakeStrength));
        }
    }

    void StopShake()
    {
        if (isShaking)
        {
            AddCameraOff(Vector3.zero);
        }
        isShaking = false;
    }

    void AddCameraOff(Vector3 off)
    {
        transform.localPosition -= deltaDist;
        deltaDist = off;
        transform.localPosition += deltaDist;
    }
}
