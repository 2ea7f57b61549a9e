/*
 * Sets the particle system's start rotation to parent yaw plus angle, in radians; yaw 30 with
 * angle 90 gives 120 degrees.
 */
using UnityEngine;

public class EffectDirFix : MonoBehaviour {
    public int angle = 90;
	// Use this for initialization
	void Awake () {
        ParticleSystem temp = transform.GetComponent<ParticleSystem>();
        if (temp && transform.parent)
        {
            temp.startRotation = Mathf.Deg2Rad * (transform.parent.eulerAngles.y + angle);
        }
	}
}
