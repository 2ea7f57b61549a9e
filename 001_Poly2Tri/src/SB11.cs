/*
 * A boss skill that summons a grid of UB27 monsters around the caster each time its health ratio
 * crosses 0.75, 0.5 and 0.25 in turn. OnSkillTrigger runs every frame from Update and also on each
 * BeDamage event, where it subtracts the incoming damage from current health. A threshold is
 * removed only when StartSpell actually casts, so a skipped cast is retried later. Casting enters
 * cooldown, and OnSpellActionEnd places the summons on path indices near the caster's own.
 */
using System.Collections.Generic;
using UnityEngine;

//血尸召唤
public class SB11 : Skill
{
    private string m_summonUnit;
    private int m_num;   
    private int m_diatance;
    private List<float> m_lowHpTrigger;
    private float m_monsterMaxHp;
    public SB11()
    {
        m_summonUnit = "UB27";
        m_num = 9;
        m_diatance = 2;
        m_lowHpTrigger = new List<float>()
        {
            0.75f,
            0.5f,
            0.25f
        };

    }

    public override void Init()
    {
        m_monsterMaxHp = m_unit.GetCurMaxHp();        
        base.Init();
    }

    public override void InitAnimationAndEffect()
    {
        m_spellAnimName = "spell_01_flurry";
        m_effectSelf = "UB16_spller01";
        ResourceCache.LoadEffect(m_effectSelf);//资源缓存加载检查
    }



    public override void OnSpellActionEnd()
    {
        base.OnSpellActionEnd();

        Monster monster = m_unit as Monster;
        if (monster == null) return;

        int  idx = monster.PathNodeIdx;
        Vector3 pos = monster.transform.position;
        pos.x -= m_diatance;
        pos.z -= m_diatance;

        // With m_num 9 this gives a 3 × 3 grid starting 2 units back on x and z, so the offsets
        // are -2, 0 and +2 on each axis.
        int line_num = m_num / 3;
        for (int i = 0; i < line_num; ++i)
        {
            for (int j = 0; j < line_num; ++j)
            {
                // Each row i sits one path node behind the caster, and indices outside 0..6 are
                // skipped; with PathNodeIdx 1 only rows 0 and 1 spawn, giving six monsters.
                int spawn_idx = idx - i;
                if (spawn_idx > 6 || spawn_idx < 0) continue;
                // The summon level is 1 plus the current round number; after spawning, curLevel is
                // overwritten with the caster's level.
                EquipedUnit equipedUnit = new EquipedUnit(0, XUtil.IDStrToInt(m_summonUnit), 1 + Singleton<EnemySpawner>.Instance.RoundNumber, 0, 0);

                Monster summonMonster = Monster.CreateMonster(equipedUnit);
                if (summonMonster)
                {
                    Vector3 newPos = pos;
                    newPos.x += i * m_diatance;
                    newPos.z += j * m_diatance;

                    summonMonster.SpanwerToBattle(newPos, spawn_idx, AI_MOVE_TYPE.AI_MOVE_SIMPLE, true, null);
                    summonMonster.Prop.Set<int>(UnitPropType.curLevel, m_unit.Prop.Get<int>(UnitPropType.curLevel));

                    summonMonster.Summon = true;
                    OnSpellEffectTarget(summonMonster);//召唤物家血条
                }
                else if (Singleton<BattleUI>.Instance != null)
                {
                    Singleton<Battle>.Instance.MultiHitNum++;
                }
            }
        }

    }

    public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
        if (type == GameEvent.BeDamage)
        {
            OnSkillTrigger(damage);
        }
    }

    public override bool StartSpell()
    {
        if (m_unit.CurState != UnitState.Dead
            && m_unit.CurState != UnitState.Spell)
        {
            if (!IsInCD)
            {
                Debug.Log("正在施放技能SB11: 召唤尸兵");
                AddSpellEffect(m_unit.gameObject, false);//原技能添加
                EnterCD();
                OnSpellActionStart();
                return true;
            }
        }

        return false;
    }

    private void OnSkillTrigger(float damage=0)
    {
        if (!IsInCD)
        {
            float currHp = Mathf.Max(m_unit.GetCurHp() - damage, 0f);
            float rate = currHp / m_monsterMaxHp;

            if (m_lowHpTrigger.Count > 0)
            {
                // Only the first remaining threshold is checked per call, so a drop from 80% to
                // 10% casts once, and the later thresholds wait for the cooldown to end.
                if (rate < m_lowHpTrigger[0]
                && m_unit != null
                && m_unit.CurState != UnitState.Dead)
                {
                    if (StartSpell())
                    {
                        m_lowHpTrigger.RemoveAt(0);
                    }
                }
            }
            
        }
    }

    public override void Update()
    {
        OnSkillTrigger();
    }

}
