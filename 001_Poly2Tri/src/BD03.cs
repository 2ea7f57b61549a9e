/*
 * Buff whose Init sets the attached unit's MoveSpeed attribute from config value xData1 and its
 * AttackNum attribute from a fixed 0.5.
 */
using UnityEngine;

public class BD03 : Buff
{
    private float m_addSpeedPer = 1.0f;
    private float m_addAttackNumPer = 0.5f;

    public override bool Init()
    {
        m_addSpeedPer = m_buffCfgProp.Get<float>( BuffCfgPropType.xData1 );
        AttrHolder.SetUnitAttr( UnitAttrType.MoveSpeed, new UnitAttr( 0, m_addSpeedPer ) );
        AttrHolder.SetUnitAttr( UnitAttrType.AttackNum, new UnitAttr( 0, m_addAttackNumPer ) );
        return true;
    }
}
