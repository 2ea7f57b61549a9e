/*
 * Handles a tower skill missile hit by loading chained lightning onto the missile object when the
 * target is a monster. It adds or reuses a trigger BoxCollider, a TowerMissileCollider holding the
 * attacker and the damage, and a LightingEffect, then starts the effect's search. Damage is the
 * skill's attackNum scaled by the hero's ChangeShowBuffLevel, and that level also adds to the
 * chain count.
 */
using UnityEngine;

public class SD06 : TowerSkill
{
    /// <summary>
    /// Base number of chain jumps given to LightingEffect.Init; the hero's buff level is added to
    /// it.
    /// </summary>
    public int m_ejectionNumber;
    public float m_ejectionDist;

    public override void Init()
    {
        base.Init();
    }

    public override void MissileDamage(Missile missile, Unit Attacker, Unit beAttacker)
    {
        if (!Attacker)
        {
            return;
        }

        m_fAttackNum = Prop.Get<float>(SkillPropType.attackNum);

        //增伤
        int nChangeShowBuffLevel = Singleton<Battle>.Instance.m_hero.ChangeShowBuffLevel;
        float pctVal = 1;
        // Level 1 gives 1.5x and level 2 gives 2x, and any other level keeps 1x, so attackNum 40
        // at level 1 yields 60 damage.
        switch (nChangeShowBuffLevel)
        {
            case 1:
                pctVal = 1.5f;
                break;
            case 2:
                pctVal = 2;
                break;
            default:
                break;
        }
        float Dam = m_fAttackNum * pctVal;

        if (!beAttacker)
        {
            return;
        }

        Monster monster = beAttacker as Monster;
        if (monster)
        {

            //add lighting path
            BoxCollider boxCollider = missile.gameObject.GetComponent<BoxCollider>();
            if (!boxCollider)
            {
                boxCollider = missile.gameObject.AddComponent<BoxCollider>();
            }
            // The collider is set as a trigger so it reports overlaps without physical collision.
            boxCollider.isTrigger = true;

            TowerMissileCollider boxcoll = missile.gameObject.GetComponent<TowerMissileCollider>();
            // Init runs only when the component is first added, so a reused TowerMissileCollider
            // keeps the attacker and damage from its first setup.
            if (!boxcoll)
            {
                boxcoll = missile.gameObject.AddComponent<TowerMissileCollider>();
                boxcoll.Init(Attacker, Dam, false);
            }

            LightingEffect LightingEffect = missile.gameObject.GetComponent<LightingEffect>();
            // As with the collider, Init runs only on first add, while StartToFinding runs on
            // every hit.
            if (!LightingEffect)
            {
                LightingEffect = missile.gameObject.AddComponent<LightingEffect>();
                LightingEffect.Init(m_ejectionNumber + nChangeShowBuffLevel, missile, beAttacker);
            }

            LightingEffect.StartToFinding();


            // The struck monster takes direct damage here only when the collider is in range mode
            // or its m_AttackNum is below 1.
            if (boxcoll.m_isRangeDamage || boxcoll.m_AttackNum < 1)
            {
                if (monster.SetDamage(Attacker, Dam))
                {
                    monster.SetDamageMaterial();
                }
            }
        }
        // The attacker's be-attacked sound plays for any present target, monster or not.
        AudioSystem.PlayMusic(Attacker.GetBeAttackedAudio(), 0f, false);
    }
}
