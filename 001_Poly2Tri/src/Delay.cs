using UnityEngine;

/// <summary>
/// Shows its object delayTime seconds after it starts: until then the children are hidden and the
/// object's collider takes no touch.
/// </summary>
public class Delay : MonoBehaviour
{
	public float delayTime;
	private float m_passTime;

	void Start()
	{
		Show(delayTime <= 0);
	}

	void Update()
	{
		m_passTime += Time.deltaTime;
		if (m_passTime >= delayTime)
		{
			Show(true);
			enabled = false;
		}
	}

	void Show(bool show)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(show);
		}
		if (collider)
		{
			collider.enabled = show;
		}
	}
}
