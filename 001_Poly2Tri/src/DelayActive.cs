/*
 * Turns its GameObject off DelayTime seconds after each enable; disabling cancels the pending
 * timer.
 */
using UnityEngine;

public class DelayActive : MonoBehaviour 
{
	public float DelayTime;

	void OnEnable()
	{
		Invoke("SetActiveFalse", DelayTime);
	}

	void OnDisable()
	{
		CancelInvoke("SetActiveFalse");
	}

	private void SetActiveFalse()
	{
		this.gameObject.SetActive(false);
	}
}
