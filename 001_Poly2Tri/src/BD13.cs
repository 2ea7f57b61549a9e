/*
 * Freezes its unit's actions and Animation and shows the quick-click UI while it lasts; clicks are
 * counted, but only the lifetime checked in base.Update ends it, and OnEnd restores the unit.
 */
using UnityEngine;

public class BD13 : Buff
{
    int m_clickNum = 0;
    public BD13()
    {        
    }

    public override bool Init()
    {
        m_clickNum = 0;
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
        return base.Update();
    }

    public override void OnEnd()
    {
        base.OnEnd();
        m_attachUnit.UseAction = true;
        m_attachUnit.gameObject.GetComponent<Animation>().enabled = true;
        QuickClickUI.CloseQuickClick();
    }
}
