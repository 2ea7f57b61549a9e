/*
 * Runs one skill cast for the Unit on the same GameObject. Spell records the position, direction
 * and callback, marks the unit as spelling, and copies the skill's config entries into Prop. It
 * then calls InitSkillEffect, which spawns the visual effect and returns its duration, and starts
 * the DelayDamage coroutine with that duration. After waiting, DelayDamage applies damage, returns
 * the unit to Idle, runs the end callback and schedules OnSkillDestroy to remove this component.
 * The private fields at the bottom carry state from Spell through both later steps, so Spell must
 * run first.
 */
using System.Collections;
using UnityEngine;

public class HeroSkill: MonoBehaviour
{
    public delegate void OnHeroSkillEnd();
    /// <summary>
    /// Optional callback passed to Spell; it runs once damage has been applied, and may stay null.
    /// </summary>
    private OnHeroSkillEnd m_onHeroSkillEnd = null;

    HeroSkillProp m_prop = new HeroSkillProp();
    public HeroSkillProp Prop
    {
        get { return m_prop; }
    }
    private int m_id = 0;
    public int SkillId
    {
        get { return m_id; }
        set { m_id = value; }
    }

    public void Spell(Vector3 pos, int id, Quaternion dir, float extraDamage = 0.0f, OnHeroSkillEnd onHeroSkillEnd = null)
    {
        m_onHeroSkillEnd = onHeroSkillEnd;
        SkillId = id;
        m_spellPos = pos;
        m_spellDir = dir;
        m_extraDamage = extraDamage;
        m_unit = gameObject.GetComponent<Unit>();
        // Unity's bool conversion is false for a missing or destroyed component. Without a Unit
        // the cast stops here: no state change, no config load and no coroutine.
        if (!(bool)m_unit)
        {
            return;
        }

        m_unit.CurState = UnitState.Spell;

        // 初始化变量
        m_skillCfgProp = DataMgr.SkillCfgs.GetCfg(SkillId);
        Prop.Set(HeroSkillPropType.id, SkillId);
        Prop.Set(HeroSkillPropType.name, m_skillCfgProp.Get<string>(SkillCfgPropType.sName));
        Prop.Set(HeroSkillPropType.description, m_skillCfgProp.Get<string>(SkillCfgPropType.sDescription));
        Prop.Set(HeroSkillPropType.effectFile, m_skillCfgProp.Get<string>(SkillCfgPropType.sEffectFile));
        Prop.Set(HeroSkillPropType.range, m_skillCfgProp.Get<float>(SkillCfgPropType.fRange));

        // 初始化技能特效
        float skillCostTime = InitSkillEffect();

        // The effect duration sets the damage timing. A skill id that matches neither configured
        // skill gets 0, so damage is applied at once.
        StartCoroutine(DelayDamage(skillCostTime));
    }

    private IEnumerator DelayDamage(float durTime )
    {
        // Assigns a third of the duration to both locals. For a 6 s effect the wait is 2 s, and
        // durTime also becomes 2.
        float damageDelay = durTime = durTime / 3;
        yield return new WaitForSeconds(damageDelay);

        float scope = Prop.Get<float>(HeroSkillPropType.range);
        float distance = 0;
        // Heroes and towers hit every live enemy in range. A monster caster instead sends its
        // damage through Battle.BeDamage.
        if (m_unit is Hero || m_unit is Tower)
        {
            int num = 0;
            // Damage is attack × percent + fixed. For example, attack 100, percent 1.5 and fix 20
            // give 170.
            float damage = m_unit.Prop.Get<float>(UnitPropType.curAttackNum) * m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent) + m_skillCfgProp.Get<float>(SkillCfgPropType.fDamageFix);
            foreach (Monster li in Singleton<EnemySpawner>.Instance.LiveEnemyList)
            {
                // Copying each enemy's height into the spell position makes the range test
                // horizontal only, so height differences never push an enemy out of range.
                m_spellPos.y = li.transform.position.y;
                distance = Vector3.Distance(li.transform.position, m_spellPos);
                if (distance <= scope && li.IsInDamageZone())
                {
                    // Counts enemies in range and in the damage zone, whether or not SetDamage
                    // accepts the hit.
                    ++num;
                    if (li.SetDamage(m_unit, damage))
                    {
                        XUtil.AddEffectWithDeadTime(li.gameObject, m_hitEffect, "Chest Ref", 2.0f);
                    }
                }
            }
                        
            // A hero gains its configured energy once per cast, and only when at least one enemy
            // was in range.
            if (num > 0 && m_unit is Hero)
                Singleton<TowerChangeUI>.Instance.AddHeroEnergy(m_unit.UnitCfg.Get<float>(UnitCfgPropType.fEnergy));
        }
        else if (m_unit is Monster)
        {
            Battle.BeDamage(m_unit, m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent) + m_extraDamage);
        }

        // The unit may have been destroyed during the wait, so it is checked again before its
        // state is reset.
        if ((bool)m_unit)
        {
            m_unit.CurState = UnitState.Idle;
        }

        if (m_onHeroSkillEnd != null)
        {
            m_onHeroSkillEnd();
        }

        Invoke("OnSkillDestroy", durTime - damageDelay);
    }

    private float InitSkillEffect()
    {
        Vector3 RotDir = m_spellDir.eulerAngles;
        string strSkillEffectName = "_skill01_hit01";
        // The second skill uses the "_bkill01_hit01" effect at the world origin with no added
        // rotation. The first skill keeps the given position and direction.
        if (SkillId == m_unit.UnitCfg.Get<int>(UnitCfgPropType.iSkill2))
        {
            strSkillEffectName = "_bkill01_hit01";
            m_spellPos = Vector3.zero;
			RotDir = Vector3.zero;
        }
        else if (SkillId == m_unit.UnitCfg.Get<int>(UnitCfgPropType.iSkill1))
        {

        }
        else
        {
            // Any other skill id loads no effect, so m_hitEffect stays unset.
            return 0.0f;
        }

        // Default duration of 5 s. NewEffect takes it by ref and may replace it.
        float durTime = 5.0f;
        m_skillEffect = (GameObject)m_unit.LoadUnitEffect(strSkillEffectName);

        if ((bool)m_skillEffect)
        {
            Vector3 add = m_skillEffect.transform.rotation.eulerAngles;
            // Adds the spell direction's Euler angles to the prefab's own rotation, so the
            // prefab's authored orientation is kept.
            GameObject effect = InstanceCachePool.NewEffect(m_skillEffect, m_spellPos, Quaternion.Euler(add + RotDir), ref durTime);

            // effect size         
            float scale = 1.0f;
            // With a scale of 1 the spawned effect keeps the prefab's local scale.
            effect.transform.localScale = m_skillEffect.transform.localScale * scale;

            // set property
            Prop.Set(HeroSkillPropType.time, durTime);

            //play skill audio
            string audioName = m_skillCfgProp.Get<string>(SkillCfgPropType.sAudioName);
            AudioSystem.PlayMusic(audioName, 0, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
        }

        // The hit effect shown on damaged enemies loads the same effect name as the cast effect.
        m_hitEffect = (GameObject)m_unit.LoadUnitEffect(strSkillEffectName);
        return durTime;
    }

    private void OnSkillDestroy()
    {
        // Removes only this component; the GameObject and its Unit stay.
        Destroy(this);
    }

    private SkillCfgProp m_skillCfgProp;
    private GameObject m_hitEffect;
    private GameObject m_skillEffect;
    private Vector3 m_spellPos;
    private Quaternion m_spellDir;
    private Unit m_unit;
    private float m_extraDamage;
}
