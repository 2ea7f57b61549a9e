/*
 * Buff whose Init reads xData1 from config and sets the attached unit's AttackSpeed attribute with
 * it.
 */
using UnityEngine;

public class BD10 : Buff
{
    private float m_addAttackSpeedPer = 0.5f;

    public override bool Init()
    {
        m_addAttackSpeedPer = m_buffCfgProp.Get<float>( BuffCfgPropType.xData1 );
        AttrHolder.SetUnitAttr( UnitAttrType.AttackSpeed, new UnitAttr( 0, m_addAttackSpeedPer ) );
        return true;
    }
}
