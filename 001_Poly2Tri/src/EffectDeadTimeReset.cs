/*
 * Replaces DeadTime components in an effect's hierarchy with DelayDeactive timers, copying their
 * deadTime field by reflection, so the effect can be reused. Enabling the root reactivates
 * children that those timers switched off, and disabling the root cancels timers still pending.
 */
using UnityEngine;
using System.Reflection;

public class EffectDeadTimeReset : MonoBehaviour
{
	public DelayDeactive[] m_delayDeactives;


	void OnEnable()
	{
		if (m_delayDeactives != null) {
			foreach (DelayDeactive dd in m_delayDeactives) {
				// Reactivating a child fires its OnEnable, which restarts its timer because
				// m_inited is true.
				if (dd != null && !dd.gameObject.activeSelf) {
					dd.gameObject.SetActive(true);
				}
			}
		}
	}

	void OnDisable()
	{
		if (m_delayDeactives != null) {
			foreach (DelayDeactive dd in m_delayDeactives) {
				if (dd != null && dd.gameObject.activeSelf) {
					dd.CancelInvoke("DeactiveDelay");
				}
			}
		}
	}

	static public void AddEffectDeadTimeReset(GameObject go)
	{
		// The type is looked up by name in Assembly-UnityScript; if it is absent, nothing is
		// added.
		System.Type deadTimeType = System.Type.GetType("DeadTime, Assembly-UnityScript");
		if (deadTimeType == null) {
			return;
		}
		Component[] cptArray = go.transform.GetComponentsInChildren(deadTimeType, true);
		if (cptArray.Length > 0) {
			EffectDeadTimeReset edtr = go.AddComponent<EffectDeadTimeReset>();
			edtr.m_delayDeactives = new DelayDeactive[cptArray.Length];
			for (int i = 0; i < cptArray.Length; i++) {
				FieldInfo fi = cptArray[i].GetType().GetField("deadTime");
				float fDeadTime = (float)fi.GetValue(cptArray[i]);
				Object.Destroy(cptArray[i]);
				DelayDeactive dd = cptArray[i].gameObject.AddComponent<DelayDeactive>();
				dd.m_time = fDeadTime;
				dd.m_inited = true;
				// AddComponent's own OnEnable ran while m_inited was still false and scheduled
				// nothing, so the first timer is started explicitly here.
				dd.Invoke("DeactiveDelay", fDeadTime);
				edtr.m_delayDeactives[i] = dd;
			}
		}
	}
}
