/*
 * Returns objects to InstanceCachePool. The static Destroy hands an object over at once for a zero
 * or negative time; otherwise it attaches a fresh DelayDestroy that waits m_time seconds after
 * Start.
 */
using UnityEngine;

public class DelayDestroy : MonoBehaviour
{
	public float m_time;
	
	void Start()
	{
		Invoke("DoDelayDestroy", m_time);
	}
	
	private void DoDelayDestroy()
	{
		Object.Destroy(this);
		InstanceCachePool.DelObject(this.gameObject);
	}
	
	static public void Destroy(GameObject go, float durTime = 0.0f)
	{
		if (go) {
			DelayDestroy dd = go.GetComponent<DelayDestroy>();
			// An existing timer is removed first, so only the newest delay applies.
			if (dd) {
				Object.Destroy(dd);
			}
			
			if (durTime <= 0.0f) {
				InstanceCachePool.DelObject(go);
			} else {
				dd = go.AddComponent<DelayDestroy>();
				if (dd) {
					dd.m_time = durTime;
				}
			}
		}
	}
}
