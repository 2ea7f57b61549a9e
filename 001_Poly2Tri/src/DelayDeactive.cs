/*
 * Turns its GameObject off m_time seconds after enable, but only once m_inited is set. The timer
 * is never cancelled here; EffectDeadTimeReset does that.
 */
using UnityEngine;

public class DelayDeactive : MonoBehaviour
{
	public float m_time;
	public bool m_inited = false;

	private void OnEnable()
	{
		if (m_inited) {
			Invoke("DeactiveDelay", m_time);
		}
	}
	
	private void DeactiveDelay()
	{
		if (gameObject.activeSelf) {
			gameObject.SetActive(false);
		}
	}
}
