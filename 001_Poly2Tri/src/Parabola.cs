/*
 * Moves a point from start toward target along an arc y = a·x² + b·x, where x is the distance
 * travelled; the arc is zero at both ends and highest halfway.
 */
using UnityEngine;

public class Parabola
{
	private Vector3 m_startPos;
	private Vector3 m_targetPos;
	private Vector3 m_direction;
	private float m_aInFormula;
	private float m_bInFormula;
	private float m_valocity;
	private float m_xWeight;
	private float m_yWeight;

	public void Init(Vector3 startPos, Vector3 targetPos, float valocity, float m_accelerate)
	{
		m_startPos = startPos;
		m_targetPos = targetPos;
		m_valocity = valocity;
		m_direction = m_targetPos - m_startPos;
		m_direction.Normalize();

		float horizentalDis = Vector3.Magnitude(m_targetPos - m_startPos);
		// Half the flight time: distance 10, speed 5 and gravity 9.8 give t = 1, peak 4.9, a =
		// -0.196 and b = 1.96, so y at x = 5 is 4.9.
		float fRunningTime = horizentalDis / valocity / 2;

		float fh = m_accelerate * fRunningTime * fRunningTime / 2;

		m_aInFormula = -4 * fh / (horizentalDis * horizentalDis);
		m_bInFormula = (4 * fh) / horizentalDis;
	}

	public Vector3 OnUpdate(float deltaTime)
	{
		// x is not clamped, so once past the target distance y turns negative.
		m_xWeight += m_valocity * deltaTime;
		m_yWeight = m_aInFormula * m_xWeight * m_xWeight + m_bInFormula * m_xWeight;
		Vector3 pos_preupdate = m_direction * m_xWeight;
		Vector3 pos = m_startPos + pos_preupdate + new Vector3(0, m_yWeight, 0);
		return pos;
	}

	public void OnReset()
	{
		m_xWeight = 0;
	}
}
