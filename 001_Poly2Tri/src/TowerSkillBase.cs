/*
 * Base for tower skills, holding an attack value, a buff id and a missile, with an empty per-frame
 * Update and a MissileDamage hook that does nothing here and that subclasses override to apply
 * hits.
 */
using UnityEngine;
/// <summary>
/// 转职技能基类
/// </summary>
public class TowerSkill : Skill
{
    /// <summary>
    /// 攻击力数值
    /// </summary>
    public float m_fAttackNum;
    public int m_iBuffID;
    public Missile m_kTowerMissile;
    
    public override void Update()
    {
               
    }
    public virtual void SetMissile(Missile missile)
    {
        m_kTowerMissile = missile;
    }
    public virtual void MissileDamage(Missile missile, Unit Attacker, Unit beAttacker)
    {
        
    }
}
