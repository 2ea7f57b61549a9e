/*
 * Freezes the attached unit's actions and animation and shows the quick-click UI until the left
 * mouse button has been pressed xData1 times or the base update ends the buff; OnEnd undoes all
 * three.
 */
using UnityEngine;

public class BD11 : Buff
{
    private int m_clickNum = 0;
    private int m_needToClickNum = 1;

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
            m_clickNum += 1;
        }
        // The click is counted before this check, so the frame of the last required click already
        // ends the buff.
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
