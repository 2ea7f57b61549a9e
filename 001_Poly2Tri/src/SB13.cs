/*
 * A boss skill that repeatedly summons a configured number of wolf monsters whenever its cooldown
 * is over, and removes them all when the caster dies. Init reads the count, monster ID and level
 * from config and preloads the model. Each cast passes through StartSpell, which enters cooldown,
 * then through the animation to OnSpellActionEnd. Each wolf starts at a random spawner start node
 * and uses that same index as its path index. Its GameObject is kept in m_wolfObj so that Update
 * can destroy it later.
 */
using System.Collections.Generic;
using System;
using UnityEngine;




//召唤血狼
public class SB13 : Skill
{ 
    private int m_wolfID;
    private int m_wolfLevel;
    private int m_wolfNum;

    private List<GameObject> m_wolfObj=new List<GameObject>();

    public SB13()
    {
    }
    public override void Init()
    {
        m_wolfNum = m_skillCfgProp.Get<int>(SkillCfgPropType.xData1);
        m_wolfID = m_skillCfgProp.Get<int>(SkillCfgPropType.xData2);
        m_wolfLevel = m_skillCfgProp.Get<int>(SkillCfgPropType.xData3);

        GameObject wolf = ResourceCache.LoadModel(m_wolfID);
        base.Init();
    }

    public override void InitAnimationAndEffect()
    {
        base.InitAnimationAndEffect();
        m_effectSelf = "UB03_speller01";//预载
        GameObject effect = ResourceCache.LoadEffect(m_effectSelf);//Boss采用了自制特效
        m_spellAnimName = "spell_01_flurry";
    }
    public override void OnSpellActionStart()
    {
        //模型动画播放
        if (null != m_unit.animation && null != m_unit.animation[m_spellAnimName])
        {
            m_unit.CurState = UnitState.Spell;
            m_unit.PlayUnitAnimation(m_spellAnimName, WrapMode.Once);
            return;
        }
        Debug.Log(m_unit.gameObject.name + ": NO [" + m_spellAnimName + "] animation");
        OnSpellActionEnd();//播放失败默认施放完成
    }
    public override void OnSpellActionEnd()
    {
        // This one EquipedUnit is passed to every CreateMonster call in the loop.
        EquipedUnit monsterEquip = new EquipedUnit(0,m_wolfID, m_wolfLevel,0,0);

        for (int i = 0; i < m_wolfNum; ++i)
        { 
            Monster monsters = Monster.CreateMonster(monsterEquip);
            if (monsters)
            {       
                m_wolfObj.Add(monsters.gameObject);     
                int idx = UnityEngine.Random.Range(0, Singleton<EnemySpawner>.Instance.m_startNode.Count);
                monsters.SpanwerToBattle(Singleton<EnemySpawner>.Instance.m_startNode[idx].transform.position, idx, AI_MOVE_TYPE.AI_MOVE_SIMPLE, false, null);

                //添加 怪物碰撞器需要按照模型比例缩放
                BoxCollider monsterBox = monsters.GetComponent<BoxCollider>();
                if (monsterBox)
                {
                    // At localScale.x 2, a size of (2, 2, 2) and a centre of (0, 1, 0) become (1,
                    // 1, 1) and (0, 0.5, 0); the x scale alone is used for all axes.
                    monsterBox.size /= monsters.transform.localScale.x;
                    monsterBox.center /= monsters.transform.localScale.x;
                }
            }
        }

        base.OnSpellActionEnd();
    }

    public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
    }

    public override bool StartSpell()
    {
        if (m_unit.CurState != UnitState.Spell)
        {
            Debug.Log("正在施放技能SB13: 召唤血狼");
            AddSpellEffect(m_unit.gameObject, false);//施放特效
            EnterCD();
            OnSpellActionStart();
            return true;
        }
        return false;
    }

    private void OnSkillTrigger(float damage)
    {
       
    }

    public override void Update()
    {
        if (m_unit.CurState == UnitState.Dead)
        {
            foreach (GameObject wolf in m_wolfObj)
            {
                // Entries may already be destroyed, so each one is checked before Destroy.
                if (wolf)
                {
                    GameObject.Destroy(wolf);
                }
            }
            m_wolfObj.Clear();
            return;
        }
        // There is no health gate: the skill casts again each time the cooldown ends.
        if (!IsInCD)
        {
            StartSpell();
        }   
    }
}
