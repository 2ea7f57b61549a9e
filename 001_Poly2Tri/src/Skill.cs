using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A unit's skill. CreateSkill makes the class named by the four-character skill id (id 0 is the
/// plain attack, NormalMissile), fills its Prop from the skill table and runs Init. The unit calls
/// PreUpdate and Update every frame and hands its events to OnEvent; a cast goes StartSpell,
/// OnSpellActionStart (the spell clip), then OnSpellActionEnd when the clip's event or the skill
/// ends it.
/// </summary>
public class Skill
{
    protected Unit m_unit;
    protected SkillCfgProp m_skillCfgProp;
    protected string m_spellAnimName = string.Empty;
    protected string m_effectSelf = string.Empty;

    private SkillProp m_prop = new SkillProp();
    private float m_cdTime = 0.0f;

    public SkillProp Prop
    {
        get { return m_prop; }
    }

    /// <summary>
    /// The unit that owns the skill and is credited with what it does.
    /// </summary>
    public Unit SkillUnit
    {
        get { return m_unit; }
    }

    public static Skill CreateSkill(int skillId, Unit unit, int skillIdx)
    {
        string typename = skillId == 0 ? "NormalMissile" : XUtil.IDIntToStr(skillId);
        System.Type type = System.Type.GetType(typename);
        // An unknown class name gives null, as an unknown buff does.
        if (type == null || !type.IsSubclassOf(typeof(Skill)))
        {
            return null;
        }
        Skill skill = (Skill)System.Activator.CreateInstance(type);
        skill.m_unit = unit;
        skill.m_skillCfgProp = DataMgr.SkillCfgs.GetCfg(skillId);
        skill.Prop.Set<int>(SkillPropType.id, skillId);
        skill.Prop.Set<int>(SkillPropType.skillIdx, skillIdx);
        // The skill hits with its unit's attack as it stands when the skill is made.
        skill.Prop.Set<float>(SkillPropType.attackNum, unit.Prop.Get<float>(UnitPropType.curAttackNum));
        if (skill.m_skillCfgProp != null)
        {
            skill.Prop.Set<string>(SkillPropType.name, skill.m_skillCfgProp.Get<string>(SkillCfgPropType.sName));
            skill.Prop.Set<string>(SkillPropType.icon, skill.m_skillCfgProp.Get<string>(SkillCfgPropType.sIcon));
            skill.Prop.Set<string>(SkillPropType.description, skill.m_skillCfgProp.Get<string>(SkillCfgPropType.sDescription));
            skill.Prop.Set<string>(SkillPropType.effectFile, skill.m_skillCfgProp.Get<string>(SkillCfgPropType.sEffectFile));
            skill.Prop.Set<float>(SkillPropType.range, skill.m_skillCfgProp.Get<float>(SkillCfgPropType.fRange));
            // The cooldown is in seconds.
            skill.Prop.Set<float>(SkillPropType.cd, (float)skill.m_skillCfgProp.Get<int>(SkillCfgPropType.iCD));
        }
        else
        {
            skill.m_skillCfgProp = new SkillCfgProp();
        }
        skill.Init();
        return skill;
    }

    public virtual void Init()
    {
        InitAnimationAndEffect();
    }

    /// <summary>
    /// The spell clip of the skill's slot and the effect of the skill's row, else the unit's
    /// "_speller" effect of that slot; the effect starts loading now.
    /// </summary>
    public virtual void InitAnimationAndEffect()
    {
        string slot = "0" + Prop.Get<int>(SkillPropType.skillIdx);
        m_spellAnimName = "spell_" + slot + "_flurry";
        m_effectSelf = Prop.Get<string>(SkillPropType.effectFile);
        if (string.IsNullOrEmpty(m_effectSelf))
        {
            m_effectSelf = XUtil.UnitTypeIdToModelName(m_unit.Prop.Get<int>(UnitPropType.id)) + "_speller" + slot;
        }
        ResourceCache.LoadEffect(m_effectSelf);
    }

    public bool IsInCD
    {
        get { return m_cdTime > 0.0f; }
    }

    public void EnterCD()
    {
        m_cdTime = Prop.Get<float>(SkillPropType.cd);
    }

    /// <summary>
    /// Runs the cooldown down with the battle's time, and keeps a cast going while the unit casts.
    /// </summary>
    public void PreUpdate()
    {
        if (m_cdTime > 0.0f)
        {
            m_cdTime -= Battle.GetGameDeltaTime();
        }
        if (m_unit && m_unit.CurState == UnitState.Spell)
        {
            SpellInAction();
        }
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Casts unless the unit is dead, already casting or the skill cools down.
    /// </summary>
    public virtual bool StartSpell()
    {
        if (m_unit.CurState == UnitState.Dead || m_unit.CurState == UnitState.Spell || IsInCD)
        {
            return false;
        }
        AddSpellEffect(m_unit.gameObject);
        EnterCD();
        OnSpellActionStart();
        return true;
    }

    /// <summary>
    /// Plays the spell clip; without it the cast ends at once.
    /// </summary>
    public virtual void OnSpellActionStart()
    {
        if (m_unit.animation && m_unit.animation[m_spellAnimName])
        {
            m_unit.CurState = UnitState.Spell;
            m_unit.PlayUnitAnimation(m_spellAnimName, WrapMode.Once);
        }
        else
        {
            OnSpellActionEnd();
        }
    }

    /// <summary>
    /// The cast is over: the unit goes back to what it did before.
    /// </summary>
    public virtual void OnSpellActionEnd()
    {
        if (m_unit && m_unit.CurState == UnitState.Spell)
        {
            m_unit.CurState = UnitState.Idle;
        }
    }

    public virtual void SpellInAction()
    {
    }

    public virtual void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
    }

    /// <summary>
    /// The skill's effect (or the named one) on the target, as XUtil.AddEffect puts it.
    /// </summary>
    public GameObject AddSpellEffect(GameObject target, bool setLayer = true, string effectName = "")
    {
        if (string.IsNullOrEmpty(effectName))
        {
            effectName = m_effectSelf;
        }
        if (string.IsNullOrEmpty(effectName) || !target)
        {
            return null;
        }
        return XUtil.AddEffect(target, ResourceCache.LoadEffect(effectName), "Origin Ref", setLayer);
    }

    /// <summary>
    /// A monster the skill brought into the battle shows its life bar.
    /// </summary>
    public void OnSpellEffectTarget(Monster monster)
    {
        if (monster)
        {
            monster.AddLifeBar();
        }
    }

    /// <summary>
    /// The buff, from the skill's unit, on every live monster within the range (given squared).
    /// </summary>
    public void AddBuffToMonster(int buffId, float rangeSqrt)
    {
        if (!m_unit || buffId == 0)
        {
            return;
        }
        foreach (Monster monster in new List<Monster>(Singleton<EnemySpawner>.Instance.LiveEnemyList))
        {
            if (monster.CurState == UnitState.Dead)
            {
                continue;
            }
            if (Vector3.SqrMagnitude(monster.transform.position - m_unit.transform.position) <= rangeSqrt)
            {
                monster.AddBuff(buffId, m_unit);
            }
        }
    }

    protected static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        return Object.Instantiate(original, position, rotation);
    }

    protected static void Destroy(Object obj)
    {
        Object.Destroy(obj);
    }
}
