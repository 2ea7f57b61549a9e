/*
 * Fires a callback once any live enemy comes within 5 units of this object, comparing squared
 * distances, then removes itself; with no callback set it keeps checking.
 */
using UnityEngine;

public class GuideTrigger : MonoBehaviour
{
    private float m_radio = 5.0f;
    private float m_radioSqrt;

    [HideInInspector]
    public delegate void TriggerFuncDelegate();
    public TriggerFuncDelegate triggerFunc;

    void Awake()
    {
        m_radioSqrt = m_radio * m_radio;
    }

    void Update()
    {
        if (!EnemySpawner.Instance)
        {
            return;
        }

        foreach (Monster mon in EnemySpawner.Instance.LiveEnemyList)
        {
            if ((mon.transform.position - transform.position).sqrMagnitude < m_radioSqrt)
            {
                if (triggerFunc != null)
                {
                    triggerFunc();
                    Destroy(this);
                    break;
                }
            }
        }
    }
}
