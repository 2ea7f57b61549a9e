/*
 * Hero shooting skills that resolve a missile hit in MissileDamage. Each one reads attackNum from
 * Prop, scales it by the hero's ChangeShowBuffLevel, passes it to Monster.SetDamage, then adds hit
 * effects and plays the attacker's hit sound. SD02 damages the monster struck and can fan copies
 * of a missile sideways. SD03 and SD04 damage every live monster within a horizontal radius of the
 * impact, and SD04 also applies a buff. SD05 damages the monster struck and buffs it.
 */
using UnityEngine;

/// <summary>
/// 主角相关射击技能
/// </summary>
public class SD02 : TowerSkill
{
    public override void Init()
    {
        base.Init();
    }

    public override void SetMissile(Missile missile)
    {
        base.SetMissile(missile);
    }

    /// <summary>
    /// Any positive ChangeShowBuffLevel doubles the damage here (40 becomes 80), while the other
    /// skills use 1.5 only at level 2. The damage material is set only when SetDamage returns true,
    /// but the spark effect is added either way.
    /// </summary>
    public override void MissileDamage(Missile missile, Unit Attacker, Unit beAttacker)
    {
		if (null == Attacker || null == beAttacker)
		{
			return;
		}
        m_fAttackNum = (float)Prop.Get<float>(SkillPropType.attackNum);
        if (Battle.Instance.m_hero.ChangeShowBuffLevel > 0)
        {
            m_fAttackNum *= 2f;
        }
		//主角攻击怪物
		Monster monster = beAttacker as Monster;
		if (monster)
		{
			// Damage is credited to missile.EmmitUnit, not to Attacker.
			if (monster.SetDamage(missile.EmmitUnit, m_fAttackNum))
			{
				monster.SetDamageMaterial();
			}
			//增加火星效果
			GameObject hitObj = Attacker.LoadUnitEffect("_hit01");
			GameObject unitEffect = XUtil.AddEffectWithDeadTime(beAttacker.gameObject, hitObj, "Chest Ref", 2f);
            Battle.AddChildToEffects(unitEffect);
		}
		//增加点击的音效
        AudioSystem.PlayMusic(Attacker.GetBeAttackedAudio());
    }
    /// <summary>
    /// Spawns level copies spread along the horizontal perpendicular of the missile, dist apart and
    /// centred on the original. The middle slot is skipped because the original already occupies
    /// it.
    /// </summary>
    public void CloneMissile(Missile missile, int level, float dist)
    {
        Vector3 perpendicular = Vector3.Cross(missile.transform.forward, Vector3.up);
        perpendicular.Normalize();
        const int factor = 1;
        for (int index = 0; index < level + factor; index++)
        {
            if (index == (level + factor) / 2)
            {
                continue;
            }
            // Example: level 2, dist 0.5. The loop runs 0..2 and skips index 1, giving offsets
            // -0.5 and +0.5.
            float scale = (-dist) * (level / 2f) + index * dist;
            GameObject cloneObj = Instantiate(missile.gameObject, missile.transform.position + perpendicular * scale, missile.transform.rotation) as GameObject;
            Battle.AddChildToMissiles(cloneObj);
            Missile cloneMissile = cloneObj.GetComponent<Missile>();
            if (cloneMissile)
            {
                cloneMissile.AttackNum = missile.AttackNum;
                cloneMissile.ShotScope = missile.ShotScope;
                cloneMissile.Valocity = missile.Valocity;
                cloneMissile.FromType = missile.FromType;
                // The copies keep the original's attack, scope, speed and direction, but are
                // emitted by SkillUnit.
                cloneMissile.EmmitUnit = SkillUnit;
                cloneMissile.Init(missile.Dir);
            }
        }
    }
}

/// <summary>
/// 主角相关剑塔技能
/// </summary>
public class SD03 : TowerSkill
{
    private float m_damageRange;
    /// <summary>
    /// Rebuilt for each missile in SetMissile from the skill id. It tracks pass-through state.
    /// </summary>
    private JianTaSkill m_kJianTaSkill = new JianTaSkill();
    public override void Init()
    {
        base.Init();
        m_damageRange = (float)m_skillCfgProp.Get<float>(SkillCfgPropType.fRange);
    }
    public override void SetMissile(Missile missile)
    {
        base.SetMissile(missile);
        m_kJianTaSkill.Init(missile.gameObject, Prop.Get<int>(SkillPropType.id));
    }

    public override void MissileDamage(Missile missile, Unit Attacker, Unit beAttacker)
    {
        if (null == Attacker)
        {
            return;
        }
        // Pass-through missiles survive until LeftThroughNum reaches zero. Others are destroyed on
        // the first hit. Unity defers Destroy to the end of the frame, so the transform below can
        // still be read.
        if (m_kJianTaSkill.m_skillType == JianTaSkillType.Through)
        {
            if (m_kJianTaSkill.LeftThroughNum <= 0)
            {
                Destroy(missile.gameObject);
            }
        }
        else
        {
            Destroy(missile.gameObject);
        }
		m_fAttackNum = (float)Prop.Get<float>(SkillPropType.attackNum);
        //爆炸存在的游戏物体
        GameObject explodeObj = Attacker.LoadUnitEffect("_explode01");
        if (explodeObj)
        {
            GameObject unitEffect = (GameObject)GameObject.Instantiate(explodeObj);
            unitEffect.transform.position = new Vector3(missile.transform.position.x, 0.1f, missile.transform.position.z);
        }
        //计算范围内怪物受到的伤害
        float damageSquare = m_damageRange * m_damageRange;
        int showLevel = Battle.Instance.m_hero.ChangeShowBuffLevel;
        float numberPer = 1f;
        // Only level 2 raises the multiplier, to 1.5.
        switch (showLevel)
        {
            case 1:
                numberPer = 1f;
                break;
            case 2:
                numberPer = 1.5f;
                break;
            default:
                numberPer = 1f;
                break;
        }
        float missileDamage = m_fAttackNum * numberPer;
        foreach (Monster monster in Singleton<EnemySpawner>.Instance.LiveEnemyList)
        {
            //怪物离子弹距离比较近
            Vector3 distance = monster.transform.position - missile.transform.position;
            distance = new Vector3(distance.x, 0f, distance.z);
            float tempSqr = distance.sqrMagnitude;
            if (tempSqr <= damageSquare)
            {
                //怪物能受到爆炸伤害
                if (monster.IsInDamageZone())
                {
					if (monster.SetDamage(Attacker, missileDamage))
					{
						monster.SetDamageMaterial();
						//增加火星效果
						GameObject hitObj = Attacker.LoadUnitEffect("_hit01");
						GameObject unitEffect = XUtil.AddEffectWithDeadTime(monster.gameObject, hitObj, "Chest Ref", 2f);
                        Battle.AddChildToEffects(unitEffect);
					}
                }
            }
        }
		//增加点击的音效
        AudioSystem.PlayMusic(Attacker.GetBeAttackedAudio());
    }
}

/// <summary>
/// 主角相关毒药技能
/// </summary>
public class SD04 : TowerSkill
{
    public float m_damageRange;
    public float m_duration;
    public float m_damageOverTime;
    public override void Init()
    {
        base.Init();
        m_damageRange = (float)m_skillCfgProp.Get<float>(SkillCfgPropType.fRange);
        m_iBuffID = m_skillCfgProp.Get<int>(SkillCfgPropType.iBuffID);
    }

    public override void MissileDamage(Missile missile, Unit Attacker, Unit beAttacker)
    {
		if (null == Attacker)
		{
			return;
		}
        m_fAttackNum = (float)Prop.Get<float>(SkillPropType.attackNum);
        //爆炸存在的游戏物体
        GameObject explodeObj = Attacker.LoadUnitEffect("_explode01");
		// The explosion is attached to the missile with a 2 s lifetime, then placed on the ground
		// at height 0.1.
		GameObject unitEffect = XUtil.AddEffectWithDeadTime(missile.gameObject, explodeObj, string.Empty, 2f);
		if (unitEffect)
		{
			unitEffect.transform.position = new Vector3(missile.transform.position.x, 0.1f, missile.transform.position.z);
		}

        int showLevel = Battle.Instance.m_hero.ChangeShowBuffLevel;
        float numberPer = 1f;
        switch (showLevel)
        {
            case 1:
                numberPer = 1f;
                break;
            case 2:
                numberPer = 1.5f;
                break;
            default:
                numberPer = 1f;
                break;
        }
        float missileDamage = m_fAttackNum * numberPer;

        //计算范围内怪物受到的伤害
        float damageSquare = m_damageRange * m_damageRange;
        foreach (Monster monster in Singleton<EnemySpawner>.Instance.LiveEnemyList)
        {
            //计算怪物到子弹爆炸中心的距离
            Vector3 distance = monster.transform.position - missile.transform.position;
            // Only x and z are summed, so height differences do not affect the radius test.
            float tempSqr = distance.x * distance.x + distance.z * distance.z;
            if (tempSqr <= damageSquare)
            {
                //能受到爆炸伤害
                if (monster.IsInDamageZone())
                {
                    // The buff and the spark are applied only when SetDamage returns true.
                    if (monster.SetDamage(Attacker, missileDamage))
                    {
                        //增加Buff
                        monster.AddBuff(m_iBuffID, Attacker);
                        //增加火星效果
                        GameObject hitObj = Attacker.LoadUnitEffect("_hit01");
                        GameObject unitEffector = XUtil.AddEffectWithDeadTime(monster.gameObject, hitObj, "Chest Ref", 2f);
                        Battle.AddChildToEffects(unitEffector);
                    }
                }
            }
        }
		//增加点击的音效
        AudioSystem.PlayMusic(Attacker.GetBeAttackedAudio());
    }
}

/// <summary>
/// 主角相关暴击技能
/// </summary>
public class SD05 : TowerSkill
{
    public float m_dizzyTime;
    public override void Init()
    {
        base.Init();
        m_iBuffID = m_skillCfgProp.Get<int>(SkillCfgPropType.iBuffID);
    }

    public override void MissileDamage(Missile missile, Unit Attacker, Unit beAttacker)
    {
		if (null == Attacker)
		{
			return;
		}
        m_fAttackNum = (float)Prop.Get<float>(SkillPropType.attackNum);
        // The effect name is built from the level. Example: level 2 gives "_missile02_hit01".
        GameObject hitObj = Attacker.LoadUnitEffect("_missile0" + (Singleton<Battle>.Instance.m_hero.ChangeShowBuffLevel) + "_hit01");
        GameObject unitEffect = XUtil.AddEffectWithDeadTime(missile.gameObject, hitObj, string.Empty, 2f);
        if (unitEffect)
        {
            unitEffect.transform.position = new Vector3(missile.transform.position.x, 0.1f, missile.transform.position.z);
        }

        int showLevel = Battle.Instance.m_hero.ChangeShowBuffLevel;
        float numberPer = 1f;
        switch (showLevel)
        {
            case 1:
                numberPer = 1f;
                break;
            case 2:
                numberPer = 1.5f;
                break;
            default:
                numberPer = 1f;
                break;
        }
        float missileDamage = m_fAttackNum * numberPer;
        //增加击晕效果
        if (!beAttacker)
        {
            return;
        }
        Monster monster = beAttacker as Monster;
        if (monster)
        {
            // The buff is added only when SetDamage returns true.
            if (monster.SetDamage(Attacker, missileDamage))
            {
                monster.AddBuff(m_iBuffID, Attacker);
            }
        }
        //增加点击的音效
        AudioSystem.PlayMusic(Attacker.GetBeAttackedAudio());
    }
}
