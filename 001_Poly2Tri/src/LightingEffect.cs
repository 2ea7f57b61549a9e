/*
 * Chains a missile from enemy to enemy. Init records the first hit, and each StartToFinding call
 * lets the next Update pick one new live, unvisited enemy. That Update steers the missile toward
 * the enemy on the horizontal plane and spends one ejection. When no target is found, the effect's
 * GameObject is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightingEffect : MonoBehaviour
{
	public int m_ejectionNumber;
	public Missile m_missile;
	private List<Unit> m_enemyList = new List<Unit>();
	private Unit m_nextUnit;
	private bool m_isInFinding;
	private Vector3 m_noDamagePos;

	public void Init(int attackNum, Missile missile, Unit obj)
	{
		m_ejectionNumber = attackNum;
		m_missile = missile;
		m_enemyList.Add(obj);
		// Enemies whose z lies beyond this scene point are never chosen.
		m_noDamagePos = GameObject.Find("UnitPosition/NoDamagePos").transform.position;
	}

	void Update()
	{
		// The flag starts false, so the first Update after Init already searches.
		if (!m_isInFinding)
		{
			m_isInFinding = true;
			if (!FindNextTarget())
			{
				Destroy(gameObject);
				return;
			}
			Vector3 dir = m_nextUnit.transform.position - transform.position;
			m_missile.Dir = new Vector3(dir.x, 0, dir.z);
		}
	}

	bool FindNextTarget()
	{
	    if (m_ejectionNumber > 0)
	    {
	        int current = 0;
	        int countMax = EnemySpawner.Instance.LiveEnemyList.Count;
	        // Stops once no more than one live enemy lies outside the already-hit list; the hit
	        // list can hold enemies that are no longer live, so the count is approximate.
	        while (countMax - m_enemyList.Count > 1)
	        {
	            // Fifty failed random draws end the search even if a valid enemy remains.
	            if (current >= 50)
	            {
	                return false;
	            }

	            Unit enemy = EnemySpawner.Instance.LiveEnemyList[Random.Range(0, countMax)];
	            if (enemy.transform.position.z > m_noDamagePos.z)
	            {
	                current++;
	            }
	            else
	            {
	                if (enemy.CurState != UnitState.Dead && !m_enemyList.Contains(enemy))
	                {
	                    m_ejectionNumber--;
	                    m_enemyList.Add(enemy);
	                    m_nextUnit = enemy;
	                    return true;
	                }
	                current++;
	            }
	        }
	    }
		return false;
	}

	public void StartToFinding()
	{
		m_isInFinding = false;
	}
}
