/*
 * Freezes the attached unit's actions and animation until the left mouse button has been pressed
 * xData1 times or the base buff update ends it; OnEnd restores both.
 */
using UnityEngine;

public class BD09 : Buff
{
    private int m_clickNum = 0;
    private int m_needToClickNum = 1;

    public override bool Init()
    {
        m_clickNum = 0;
        m_needToClickNum = m_buffCfgProp.Get<int>(BuffCfgPropType.xData1);
        m_attachUnit.UseAction = false;
        m_attachUnit.gameObject.GetComponent<Animation>().enabled = false;
        return true;
    }

    public override bool Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_clickNum += 1;
        }
        // With xData1 = 3, the third click raises the count to 3, so this returns false and the
        // buff ends.
        return base.Update() && m_clickNum < m_needToClickNum;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        m_attachUnit.UseAction = true;
        m_attachUnit.gameObject.GetComponent<Animation>().enabled = true;
    }
}
