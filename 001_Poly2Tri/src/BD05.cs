/*
 * Periodic healing buff: each time its countdown falls below zero, it adds m_regenNum to the
 * attached unit's current HP and restarts the countdown from config value xData1.
 */
using UnityEngine;

public class BD05 : Buff
{
    private float m_haloTime = 0.0f;
    public float m_scopeSqrt = 0.0f;
    public float m_regenNum = 0.0f;

    public override bool Init()
    {
        m_haloTime = 0;
        return true;
    }

    public override bool Update()
    {
        if (!m_isNoDead && m_lifeTime <= 0)
        {
            return false;
        }

        // The countdown starts at 0 from Init, so the first Update already heals.
        m_haloTime -= Battle.GetGameDeltaTime();
        if (m_haloTime < 0)
        {
            float prop = m_attachUnit.GetCurHp() + m_regenNum;
            m_attachUnit.SetCurHp(prop);
            m_haloTime = m_buffCfgProp.Get<int>(BuffCfgPropType.xData1);
        }
        return true;
    }
}
