/*
 * Freezes its unit's actions and Animation and shows the quick-click UI until the player has
 * clicked xData1 times or the lifetime runs out; OnEnd restores the unit.
 */
using UnityEngine;

public class BD12 : Buff
{
    int m_clickNum = 0;
    int m_needToClickNum = 1;
    public BD12()
    {        
    }

    public override bool Init()
    {
        m_clickNum = 0;
        m_needToClickNum = m_buffCfgProp.Get<int>(BuffCfgPropType.xData1);
        m_attachUnit.UseAction = false;
        m_attachUnit.gameObject.GetComponent<Animation>().enabled = false;
        QuickClickUI.ShowQuickClick();
        return true;
    }

    public override bool Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_clickNum++;
        }
        // With xData1 = 3, the third click makes this false and the buff stops.
        return base.Update() && m_clickNum < m_needToClickNum;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        m_attachUnit.UseAction = true;
        m_attachUnit.gameObject.GetComponent<Animation>().enabled = true;
        QuickClickUI.CloseQuickClick();
    }
}
