using UnityEngine;

/// <summary>
/// The plain attack of a unit whose row names no attack skill: each missile hit deals the
/// missile's attack to the monster it hits.
/// </summary>
public class NormalMissile : TowerSkill
{
    public override void MissileDamage(Missile missile, Unit Attacker, Unit beAttacker)
    {
        Monster monster = beAttacker as Monster;
        if (!monster || !missile)
        {
            return;
        }
        if (monster.SetDamage(missile.EmmitUnit, missile.AttackNum))
        {
            monster.SetDamageMaterial();
        }
    }
}
