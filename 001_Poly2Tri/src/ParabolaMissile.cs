/*
 * A Missile that flies along a gravity arc. CreateMissile clones the prefab, parents and activates
 * it, adds this component and passes start and target to the Parabola. Each Update then sets the
 * position from the arc and destroys the missile once it is off-screen.
 */
using UnityEngine;

public class ParabolaMissile : Missile
{
	private float m_gravity = 9.8f;
	Parabola m_parabola = new Parabola();

	public static new ParabolaMissile CreateMissile(Object original, Vector3 position, Quaternion rotation, Vector3 targetPos)
	{
		GameObject go = CreateInstance(original, position, rotation);
		Battle.AddChildToMissiles(go);
		go.transform.localScale = ((GameObject)original).transform.localScale;
		go.SetActive(true);
		ParabolaMissile mis = go.AddComponent<ParabolaMissile>();

		mis.preInit(position, targetPos);
		return mis;
	}
	protected override void preInit(Vector3 oriPos, Vector3 targetPos)
	{
		m_parabola.Init(oriPos, targetPos, m_valocity, m_gravity);
	}
	public override void  Init(Vector3 direction)
	{
		base.Init(direction);
	}
	void  Update()
	{
		transform.position = m_parabola.OnUpdate(Time.deltaTime);
		if (!IsVisible()) 
		{
			DestroyInstance();
		}
	}
}
