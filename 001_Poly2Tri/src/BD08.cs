/*
 * Buff whose Init sets the attached unit's MoveSpeed attribute using a fixed value of 1.0.
 */
using UnityEngine;

public class BD08 : Buff
{
    private float m_addSpeedPer = 1.0f;
    public override bool Init()
    {
        AttrHolder.SetUnitAttr(UnitAttrType.MoveSpeed, new UnitAttr(0, m_addSpeedPer));
        return true;
    }
}
