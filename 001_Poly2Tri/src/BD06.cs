/*
 * Freezes the attached unit while active: Init turns off its actions and its Animation component,
 * and OnEnd turns both back on.
 */
using UnityEngine;

public class BD06 : Buff
{
    public override bool Init()
    {
        m_attachUnit.UseAction = false;
        m_attachUnit.gameObject.GetComponent<Animation>().enabled = false;
        return true;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        m_attachUnit.UseAction = true;
        m_attachUnit.gameObject.GetComponent<Animation>().enabled = true;
    }
}
