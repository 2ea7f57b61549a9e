/*
 * Restarts every ParticleSystem and Animation under an effect, including inactive ones. Also reads
 * an effect prefab's lifetime from the deadTime field of its DeadTime component by reflection.
 */
using UnityEngine;
using System.Reflection;

public class EffectReplay
{
	static public void Replay(GameObject go)
	{
		ParticleSystem[] easArray = go.GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem eas in easArray) {
			eas.Play();
		}
		
		Animation[] ani = go.GetComponentsInChildren<Animation>(true);
		foreach (Animation anim in ani) {
			anim.Play();
		}
	}

	static public bool GetEffectDeadTime(Object original, GameObject effect, ref float durTime)
	{
		if (effect) {
			// The lifetime is read from original, cast to GameObject; effect only has to be
			// non-null. durTime is left unchanged whenever false is returned.
			Component cpt = ((GameObject)original).GetComponent("DeadTime");
			if (cpt) {
				FieldInfo fi = cpt.GetType().GetField("deadTime");
				if (fi != null) {
					durTime = (float)fi.GetValue(cpt);
					return true;
				}
			}
		}
		return false;
	}
}
