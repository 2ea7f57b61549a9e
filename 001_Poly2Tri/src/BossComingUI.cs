/*
 * Removes its own object m_lastTime seconds (2) after Awake, using an Invoke by method name.
 */
using UnityEngine;
/// <summary>
/// boss来袭, 任务动画
/// </summary>
public class BossComingUI : MonoBehaviour {
    float m_lastTime = 2.0f;
    void Awake()
    {
        Invoke("DestorySelf", m_lastTime);
    }

    void DestorySelf()
    {
        Destroy(this.gameObject);
    }
}
