/*
 * Health bar that follows a unit on screen and shows current HP over max HP on a UISlider. It
 * destroys itself shortly after the ratio reaches 0 or the unit is gone.
 */
using UnityEngine;

public class UI_lifeBar : MonoBehaviour 
{
	public Unit m_unit;

	public void UIInit(Transform target,Unit unit)
	{
		m_unit = unit;
		UIFollowTarget follow = this.gameObject.AddComponent<UIFollowTarget>();
		if (follow != null)
		{
			follow.target = target;
			follow.uiCamera = UICamera.mainCamera;
			follow.gameCamera = Camera.main;
			follow.disableIfInvisible = false;
		}
	}

	void Update()
	{
		UpdateUIData();
	}

	public void UpdateUIData()
	{
		float value = 0;
		if (m_unit != null)
		{
			float maxHp = m_unit.GetCurMaxHp();
			float curHp = m_unit.GetCurHp();
			// For example, 30 of 120 HP gives 0.25.
			value = curHp / maxHp;
		}

		UISlider sprite = this.gameObject.GetComponent<UISlider>();
		if (sprite != null)
		{
			sprite.value = value;
		}

		if (value <= 0)
		{
			// With the unit dropped, later frames keep the value at 0 until the delayed destroy
			// runs.
			m_unit = null;
			UIFollowTarget followGameObject = this.gameObject.GetComponent<UIFollowTarget>();
			if (followGameObject != null)
			{
				GameObject.Destroy(followGameObject,0.1f);
			}
			GameObject.Destroy(this.gameObject,0.1f);
		}
	}
}
