/*
 * Monster skills built on the Skill base class. Each Update override decides when to call
 * StartSpell: either when the cooldown is over, or when health falls below a configured fraction.
 * StartSpell then goes through OnSpellActionStart to play the spell animation. OnSpellActionEnd
 * applies the result, or starts a timed phase that Update later finishes. OnEvent hooks can change
 * incoming damage while a skill phase is active. Per-cast state is kept in flags such as
 * m_isInSkillTime, m_isUsingMagic and m_isSpelling, which Update and OnEvent read each time they
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class SB17 : Skill
{
    private float m_monsterMaxHp = 0;
    /// <summary>
    /// Found by scene path in Init. OnSpellActionEnd and RestHero swap its culling mask against
    /// Camera.main's.
    /// </summary>
    private Camera m_heroCamera;
    /// <summary>
    /// True from OnSpellActionEnd until the m_lastTime countdown in Update reaches zero, or until
    /// the unit dies.
    /// </summary>
    private bool m_isInSkillTime = false;
    /// <summary>
    /// Remaining seconds of the pull phase. It is reloaded from xData1 on every cast, so each cast
    /// gets the full duration.
    /// </summary>
    private float m_lastTime;
    private string m_missileEffect;
    private string m_missileHitEffect;
    /// <summary>
    /// The config values are read before base.Init runs.
    /// </summary>
    public override void Init()
    {
        m_monsterMaxHp = m_unit.GetCurMaxHp();
        m_heroCamera = GameObject.Find("AllCamera/MainCamera/Hero_camera").GetComponent<Camera>();
        m_lastTime = (float)m_skillCfgProp.Get<float>(SkillCfgPropType.xData1);
        m_missileEffect = "UB04_missile01";
        m_missileHitEffect = "UB04_hit02";
        base.Init();
    }

    /// <summary>
    /// Loads the missile and hit effects by name ahead of the cast. InitMissileEffect and
    /// OnSpellActionEnd ask for them again.
    /// </summary>
    public override void InitAnimationAndEffect()
    {
        base.InitAnimationAndEffect();
        this.m_spellAnimName = "spell_01_flurry";
        ResourceCache.LoadEffect(m_missileEffect, string.Empty);
        ResourceCache.LoadEffect(m_missileHitEffect, string.Empty);
    }

    /// <summary>
    /// Without an animation component or the clip, it logs and calls OnSpellActionEnd at once, so
    /// the pull still happens with no animation.
    /// </summary>
    public override void OnSpellActionStart()
    {
        if (m_unit.animation
        && m_unit.animation[m_spellAnimName])
        {
            m_unit.CurState = UnitState.Spell;
            m_unit.PlayUnitAnimation(m_spellAnimName, WrapMode.Once);
        }
        else
        {
            Debug.Log(m_unit.gameObject.name + ": NO [" + m_spellAnimName + "] animation");
            OnSpellActionEnd();
        }

    }
    public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
    }

    /// <summary>
    /// The Spell-state guard stops a second cast while the first is still animating. It returns
    /// true only when a cast actually begins.
    /// </summary>
    public override bool StartSpell()
    {
        if (m_unit.CurState != UnitState.Spell)
        {
            Debug.Log("正在施放技能SB17: 黑暗魔钩");
            OnSpellActionStart();
            StartSpellSkill();
            return true;
        }
        return false;
    }

    private void StartSpellSkill()
    {
        InitMissileEffect();
    }

    /// <summary>
    /// Builds a missile from the effect prefab. The prefab's own position is used as an offset and
    /// rotated into the unit's facing. The spawn height is fixed at 0.8 plus that offset's y. The
    /// prefab's euler angles are added to the unit's.
    /// </summary>
    private void InitMissileEffect()
    {
        GameObject missileObj = ResourceCache.LoadEffect(m_missileEffect, string.Empty);
        if (null == missileObj)
        {
            return;
        }
        // Example: a prefab placed at (0,0,1) on a unit facing +X gives an offset of (1,0,0), so
        // the missile spawns one unit ahead at height 0.8.
        Vector3 posOffset = m_unit.transform.rotation * missileObj.transform.position;
        Vector3 eurlAng = m_unit.transform.rotation.eulerAngles;
        Vector3 missileAng = missileObj.transform.rotation.eulerAngles;
        Vector3 missilePos = new Vector3(m_unit.transform.position.x, 0.8f, m_unit.transform.position.z) + posOffset;
        Missile missile = Missile.CreateMissile(missileObj, missilePos, Quaternion.Euler(eurlAng + missileAng));
        missile.FromType = MissileFromType.Monster;
        missile.EmmitUnit = m_unit;
        missile.Init(m_unit.transform.forward);
        // The detection collider is switched off. What happens to the hero is applied in
        // OnSpellActionEnd, not through a missile collision.
        BoxCollider detectCol = missile.GetComponent<BoxCollider>();
        if (detectCol)
        {
            detectCol.enabled = false;
        }
    }

    /// <summary>
    /// Starts the cooldown, then moves the hero in front of the monster, buffs it, shrinks it and
    /// changes the camera masks. base.OnSpellActionEnd is not called here. It runs later in
    /// EndSpellSkill, once the timer in Update runs out.
    /// </summary>
    public override void OnSpellActionEnd()
    {
        EnterCD();
        this.AddSpellEffect(Battle.Instance.m_hero.gameObject);

        GameObject missileHitObj = ResourceCache.LoadEffect(m_missileHitEffect, string.Empty);
        XUtil.AddEffect(m_unit.gameObject, missileHitObj, "Chest Ref");

        // Y is zeroed so a tilted monster does not lift the hero. The vector is not renormalised.
        // Example: forward (0.6,0,0.8) places the hero at +(1.8,0,2.4).
        Vector3 offsetVec = m_unit.transform.forward;
        offsetVec.y = 0;
        Battle.Instance.m_hero.transform.position = m_unit.transform.position + offsetVec * 3;
        Battle.Instance.m_hero.AddBuff(m_skillCfgProp.Get<int>(SkillCfgPropType.iBuffID), m_unit);
        // The hero is given the monster's ANIM_STAND clip name, looped, for the whole phase.
        Battle.Instance.m_hero.GetComponent<Animation>().Play(m_unit.ANIM_STAND);
        Battle.Instance.m_hero.GetComponent<Animation>().wrapMode = WrapMode.Loop;
        Battle.Instance.m_hero.CurState = UnitState.Attack;
        const float scaleNum = 1.5f;
        Battle.Instance.m_hero.transform.localScale = new Vector3(scaleNum, scaleNum, scaleNum);
        // 1 << layer makes a single-bit mask. The hero camera draws only the "taizi" layer and the
        // main camera draws everything else.
        m_heroCamera.cullingMask = 1 << LayerMask.NameToLayer("taizi");
        Camera.main.cullingMask = ~(1 << LayerMask.NameToLayer("taizi"));

        m_lastTime = (float)m_skillCfgProp.Get<float>(SkillCfgPropType.xData1);
        m_unit.GetComponent<Animation>().Play(m_unit.ANIM_STAND);
        m_unit.GetComponent<Animation>().wrapMode = WrapMode.Loop;
        m_isInSkillTime = true;
    }

    /// <summary>
    /// The hero is restored before the base end step, so the cast is only marked finished after the
    /// hero is back in place.
    /// </summary>
    private void EndSpellSkill()
    {
        RestHero();
        m_isInSkillTime = false;
        base.OnSpellActionEnd();
    }

    /// <summary>
    /// Returns the hero to the HeroOrgPos marker and calls Battle.BeDamage with the configured
    /// amount. It then restores the 3.3 scale and the Idle state. The camera masks now also route
    /// the "Hero" layer to the hero camera.
    /// </summary>
    private void RestHero()
    {
        GameObject heroOrgPosObj = GameObject.Find("UnitPosition/HeroOrgPos");
        Battle.Instance.m_hero.transform.position = heroOrgPosObj.transform.position;
        // Amount = attackNum * fDamagePercent + fDamageFix. Example: 100 * 1.5 + 20 = 170.
        Battle.BeDamage(m_unit, Prop.Get<float>(SkillPropType.attackNum) * m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent) + m_skillCfgProp.Get<float>(SkillCfgPropType.fDamageFix));
		m_heroCamera.cullingMask = ((1 << LayerMask.NameToLayer("taizi")) | (1 << LayerMask.NameToLayer("Hero")));
        Camera.main.cullingMask = ~((1 << LayerMask.NameToLayer("taizi")) | (1 << LayerMask.NameToLayer("Hero")));
		const float scaleNum = 3.3f;
        Battle.Instance.m_hero.transform.localScale = new Vector3(scaleNum, scaleNum, scaleNum);
        Battle.Instance.m_hero.CurState = UnitState.Idle;
    }

    private void OnSkillTrigger(float damage)
    {
    }

    /// <summary>
    /// On death during the phase, RestHero still runs so the hero and the cameras are restored.
    /// base.OnSpellActionEnd is skipped in that case.
    /// </summary>
    public override void Update()
    {
        if (m_unit.CurState == UnitState.Dead)
        {
            if (m_isInSkillTime)
            {
                RestHero();
                m_isInSkillTime = false;
            }
            return;
        }
        if (m_isInSkillTime)
        {
            // Counts down with Battle's game delta rather than Time.deltaTime.
            m_lastTime -= Battle.GetGameDeltaTime();
            if (m_lastTime <= 0)
            {
                m_isInSkillTime = false;
                EndSpellSkill();
            }
        }

        // EnterCD only happens in OnSpellActionEnd. Until then, StartSpell is held back only by
        // its Spell-state check.
        if (!this.IsInCD)
        {
            StartSpell();
        }
    }

}

/// <summary>
/// 暴君之怒
/// </summary>
public class SB18 : Skill
{
    private float m_monsterMaxHp = 0;
    /// <summary>
    /// Health fractions, sorted ascending so index 0 is checked first. Each entry fires once and is
    /// then removed. Init adds a single entry, from xData1.
    /// </summary>
    private List<float> m_lowHpTrigger = new List<float>();
    private Camera m_heroCamera;
    private int m_ladyNum;//小人数量
    private float m_ladyHp;//小人血量
    private float m_ladyToAddHp;//怪物回血量
    /// <summary>
    /// Seconds the effect object lives and the healing lasts. m_curLastTime counts down from this
    /// value and is reset to it in EndSpellSkill.
    /// </summary>
    private float m_maxLastTime = 5;//技能持续时间
    private bool m_isInSkillTime = false;
    /// <summary>
    /// Set once the first low-health trigger fires. From then on Update recasts whenever the
    /// cooldown ends, instead of checking health.
    /// </summary>
    private bool m_isSpelled = false;
    private float m_curLastTime;

    private GameObject m_effectObj;
    /// <summary>
    /// Entries from earlier casts stay in the list. Destroyed ones compare equal to null in Unity
    /// and are skipped when counting healers.
    /// </summary>
    private List<GameObject> m_ladyObj = new List<GameObject>();
    public override void Init()
    {
		// base.Init runs first here, unlike SB17.
		base.Init();
        m_monsterMaxHp = m_unit.GetCurMaxHp();
        m_heroCamera = GameObject.Find("AllCamera/MainCamera/Hero_camera").GetComponent<Camera>();
        m_lowHpTrigger.Add((float)m_skillCfgProp.Get<float>(SkillCfgPropType.xData1));
        m_ladyNum = m_skillCfgProp.Get<int>(SkillCfgPropType.xData2);
        // xData3 and xData4 are read as int and stored as float.
        m_ladyHp = m_skillCfgProp.Get<int>(SkillCfgPropType.xData3);
        m_ladyToAddHp = m_skillCfgProp.Get<int>(SkillCfgPropType.xData4);
        m_curLastTime = m_maxLastTime;
        m_lowHpTrigger.Sort();
    }

    public override void InitAnimationAndEffect()
    {
        base.InitAnimationAndEffect();
    }

    /// <summary>
    /// Skill time starts even when no animation can play. The clip loops because the phase is timed
    /// by m_curLastTime, not by the animation.
    /// </summary>
    public override void OnSpellActionStart()
    {
        if (m_unit.animation
        && m_unit.animation[m_spellAnimName])
        {
            m_unit.CurState = UnitState.Spell;
            m_unit.PlayUnitAnimation(m_spellAnimName, WrapMode.Loop);
        }
        m_isInSkillTime = true;
    }

    /// <summary>
    /// Left empty. The end of this skill is driven by the timer through EndSpellSkill.
    /// </summary>
    public override void OnSpellActionEnd()
    {
 

    }
    public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
    }

    /// <summary>
    /// Attaches the self effect at "Origin Ref" and schedules its destruction after m_maxLastTime.
    /// It registers the effect's animated children as healers, then enters the cooldown before
    /// starting the action.
    /// </summary>
    public override bool StartSpell()
    {
        if (m_unit.CurState != UnitState.Spell)
        {
            Debug.Log("正在施放技能SB18: 暴君之怒");
            GameObject effectPre = ResourceCache.LoadEffect(m_effectSelf, string.Empty);
            m_effectObj = XUtil.AddEffect(m_unit.gameObject, effectPre, "Origin Ref");
            DelayDestroy.Destroy(m_effectObj, m_maxLastTime);
            InitLadyObj(m_effectObj);
            EnterCD();
            OnSpellActionStart();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Every child with an Animation component, inactive ones included, becomes a healer and gets a
    /// LadyEffect initialised with m_ladyHp.
    /// </summary>
    private void InitLadyObj(GameObject effectObj)
    {
        Animation[] anis = effectObj.transform.GetComponentsInChildren<Animation>(true);
        foreach (Animation ani in anis)
        {
            m_ladyObj.Add(ani.gameObject);
            LadyEffect kLadyEffect = ani.gameObject.AddComponent<LadyEffect>();
            kLadyEffect.InitLadyEffect(m_ladyHp);
        }
    }
    private void EndSpellSkill()
    {
        m_isInSkillTime = false;
        m_curLastTime = m_maxLastTime;
        base.OnSpellActionEnd();
    }

    private void OnSkillTrigger(float damage)
    {
    }

    /// <summary>
    /// There are three modes. During the phase it heals per living healer. After the first trigger
    /// it recasts on cooldown. Before that it watches the health thresholds.
    /// </summary>
    public override void Update()
    {
        if (m_unit.CurState == UnitState.Dead)
        {
            // Removes the effect object early if the monster dies mid-phase.
            if (m_effectObj)
            {
                GameObject.Destroy(m_effectObj);
            }
            return;
        }
        if (m_isInSkillTime)
        {
            m_curLastTime -= Time.deltaTime;
            if (m_curLastTime <= 0)
            {
                EndSpellSkill();   
                return;
            }
            if (m_ladyObj.Count > 0)
            {
                float addHp = 0;
                // Example: m_ladyToAddHp 10 per second, 3 living healers and a 0.02 s frame give
                // 0.6 hp this frame, or 30 hp per second.
                float haveAddHp = m_ladyToAddHp * Time.deltaTime;
                for (int index = 0; index < m_ladyObj.Count; index ++)
                {
                    if (null == m_ladyObj[index])
                    {
                        continue;
                    }
                    addHp += haveAddHp;
                }
                float curMonHp = m_unit.Prop.Get<float>(UnitPropType.curHp);
                m_unit.SetCurHp(curMonHp + addHp);
            }
        }
        else if(m_isSpelled)
        {
            //技能cd完成重新触发
            if (!this.IsInCD)
            {
                StartSpell();
            }
        }
        else if (m_lowHpTrigger.Count > 0)
        {
            // Health is clamped at zero before the ratio. Example: 300 / 1000 = 0.3, which fires a
            // threshold of 0.5.
            float curHp = Mathf.Max(m_unit.GetCurHp(), 0f);
            float hpPer = curHp / m_monsterMaxHp;
            if (hpPer < m_lowHpTrigger[0])
            {
                m_lowHpTrigger.RemoveAt(0);
                StartSpell();
                m_isSpelled = true; 
            }
        }
    }
}

public class SB19 : Skill
{
    private float m_monsterMaxHp = 0;
	private bool m_isInSkillTime = false;
	private float m_buffLastTime = 0f;
    /// <summary>
    /// Fraction of incoming damage removed while the buff is active. Overwritten from xData2 in
    /// Init.
    /// </summary>
    private float m_reductionPer = 1f;//伤害减免
    public override void Init()
    {
        m_monsterMaxHp = m_unit.GetCurMaxHp();
		m_buffLastTime = (float)m_skillCfgProp.Get<float>(SkillCfgPropType.xData1);
        m_reductionPer = (float)m_skillCfgProp.Get<float>(SkillCfgPropType.xData2);
		base.Init();
    }
    public override void InitAnimationAndEffect()
    {
        base.InitAnimationAndEffect();
        this.m_spellAnimName = "spell_01_flurry";
    }

    public override void OnSpellActionStart()
    {
        if (m_unit.animation
        && m_unit.animation[m_spellAnimName])
        {
            m_unit.CurState = UnitState.Spell;
            m_unit.PlayUnitAnimation(m_spellAnimName, WrapMode.Once);
        }
        else
        {
            Debug.Log(m_unit.gameObject.name + ": NO [" + m_spellAnimName + "] animation");
            OnSpellActionEnd();
        }

    }

    /// <summary>
    /// Runs base.OnSpellActionEnd first, then starts the buff timer. Without an animation this
    /// happens straight from OnSpellActionStart.
    /// </summary>
    public override void OnSpellActionEnd()
    {
        base.OnSpellActionEnd();
		m_buffLastTime = (float)m_skillCfgProp.Get<float>(SkillCfgPropType.xData1);
		m_isInSkillTime = true;
    }

    public override bool StartSpell()
    {
        if (m_unit.CurState != UnitState.Spell)
        {
            Debug.Log("正在施放技能SB19: 防*怒狮金甲");
            AddSpellEffect(m_unit.gameObject);
            EnterCD();
            OnSpellActionStart();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Example: 200 damage with a reduction of 0.3 becomes 140. A reduction of 1 blocks all of it.
    /// </summary>
    public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
        if (type == GameEvent.BeDamage)
        {
            if (m_isInSkillTime)
            {
                damage = damage * (1f - m_reductionPer);
            }
        }
    }

    private void OnSkillTrigger(float damage = 0)
    {
    }

    /// <summary>
    /// While the buff runs, Update returns early, so the cooldown check and any recast wait until
    /// the buff expires.
    /// </summary>
    public override void Update()
    {
        if (m_unit.CurState == UnitState.Dead)
        {
            return;
        }
        if (m_isInSkillTime)
        {
			m_buffLastTime -= Battle.GetGameDeltaTime();
			if (m_buffLastTime <= 0)
            {
                m_isInSkillTime = false;
            }
            return;
        }
        if (!this.IsInCD)
        {
            StartSpell();
        }
    }
}

/// <summary>
/// 天下无敌
/// </summary>
public class SB20 : Skill
{
	private float m_monsterMaxHp = 0;
	/// <summary>
	/// True from StartSpell until OnSpellActionEnd. While set, incoming damage is zeroed and Update
	/// heals the unit.
	/// </summary>
	private bool m_isUsingMagic = false;
	private List<float> m_lowHpTrigger = new List<float>();
	/// <summary>
	/// Monster id the unit turns into. Its model is loaded in InitAnimationAndEffect.
	/// </summary>
	private int m_changeToID;
    private float m_animLastTime;
    private float m_addHp;
	public override void Init()
	{
		m_monsterMaxHp = m_unit.GetCurMaxHp();
		m_lowHpTrigger.Add((float)m_skillCfgProp.Get<float>(SkillCfgPropType.xData1));
		m_lowHpTrigger.Sort();
		m_changeToID = m_skillCfgProp.Get<int>(SkillCfgPropType.xData2);
        base.Init();
        
        if (m_unit.animation[m_spellAnimName])
        {
            m_animLastTime = m_unit.animation[m_spellAnimName].length;
        }
    }

    public override void InitAnimationAndEffect()
    {
        base.InitAnimationAndEffect();
		ResourceCache.LoadModel(XUtil.IDIntToStr(m_changeToID));
    }

    /// <summary>
    /// No EnterCD and no Update caller. The only trigger is the health threshold checked in
    /// OnSkillTrigger.
    /// </summary>
    public override bool StartSpell()
    {
        if (m_unit.CurState != UnitState.Spell)
        {
			Debug.Log("正在施放技能SB20: 天下无敌");
            m_isUsingMagic = true;
            AddSpellEffect(m_unit.gameObject);
            OnSpellActionStart();
            return true;
        }
        return false;
    }

    public override void OnSpellActionStart()
    {
        if (m_unit.animation
        && m_unit.animation[m_spellAnimName])
        {
            m_unit.CurState = UnitState.Spell;
            m_unit.PlayUnitAnimation(m_spellAnimName, WrapMode.Once);
            // Stores the missing health at cast start. Update adds it back per second. Example:
            // max 1000 and current 1 gives 999 hp/s.
            m_addHp = m_unit.Prop.Get<float>(UnitPropType.curMaxHp) - m_unit.Prop.Get<float>(UnitPropType.curHp);
        }
        else
        {
            Debug.Log(m_unit.gameObject.name + ": NO [" + m_spellAnimName + "] animation");
            OnSpellActionEnd();
        }
    }

    /// <summary>
    /// Replaces the unit with a new monster of m_changeToID at the same level. The replacement goes
    /// into the same LiveEnemyList slot, so the list order is kept. It is spawned at the old
    /// position and path node. m_unit is then repointed, so later calls of this skill act on the
    /// replacement.
    /// </summary>
    public override void OnSpellActionEnd()
    {
        (m_unit as Monster).DestroyModelSelf();
        int monsterIndex = Singleton<EnemySpawner>.Instance.LiveEnemyList.IndexOf(m_unit as Monster);
        EquipedUnit equipedUnit = new EquipedUnit(0, m_changeToID, m_unit.Prop.Get<int>(UnitPropType.curLevel), 0, 0);
        Monster changedUnit = Monster.CreateMonster(equipedUnit);
        m_unit.Clone(changedUnit);
        Singleton<EnemySpawner>.Instance.LiveEnemyList[monsterIndex] = changedUnit;
        if (changedUnit)
        {  
            changedUnit.SpanwerToBattle(m_unit.transform.position, (m_unit as Monster).PathNodeIdx, AI_MOVE_TYPE.AI_MOVE_SIMPLE, false, changedUnit.CurrentNode);
            m_unit = changedUnit;
        }
        m_isUsingMagic = false;
		base.OnSpellActionEnd();
    }
	/// <summary>
	/// The threshold check runs before the zeroing. If it starts the spell, m_isUsingMagic is
	/// already true when it is tested, so the hit that triggered it is also cancelled.
	/// </summary>
	public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
	{
		if (type == GameEvent.BeDamage)
		{
			OnSkillTrigger(damage);
            if (m_isUsingMagic)
            {
                damage = 0;
                return;
            }
		}
	}
	/// <summary>
	/// Projects health after this hit. If the hit would be lethal, health is set to 1 so the
	/// transformation can run. Example: max 1000, threshold 0.3, current 250, damage 300 gives 0,
	/// which is below 0.3, so health becomes 1 and the spell starts.
	/// </summary>
	private void OnSkillTrigger(float damage = 0)
	{
		if (m_lowHpTrigger.Count > 0)
		{
			float curHp = Mathf.Max(m_unit.GetCurHp() - damage, 0f);
			float hpPer = curHp / m_monsterMaxHp;
			if (hpPer < m_lowHpTrigger[0])
			{
				if (curHp <= 0)
				{
					m_unit.Prop.Set<float>(UnitPropType.curHp, 1f);
				}
				m_lowHpTrigger.RemoveAt(0);
				StartSpell();
			}
		}
	}
	/// <summary>
	/// Heals with Time.deltaTime and does no death check, unlike the other Update overrides.
	/// </summary>
	public override void Update()
	{
        if (m_isUsingMagic)
        {
            float curHp = m_unit.Prop.Get<float>(UnitPropType.curHp);
            curHp += m_addHp * Time.deltaTime;
            m_unit.Prop.Set<float>(UnitPropType.curHp, curHp);
        }
	}
}

/// <summary>
/// 战鬼之怒
/// </summary>
public class SB21 : Skill
{
    private float m_monsterMaxHp = 0;
    private List<float> m_lowHpTrigger = new List<float>();
    /// <summary>
    /// Set when the threshold fires. The next BeDamage event uses it to close the base spell action
    /// once.
    /// </summary>
    private bool m_isSpelling = false;
    public override void Init()
    {
        m_monsterMaxHp = m_unit.GetCurMaxHp();
        m_lowHpTrigger.Add((float)m_skillCfgProp.Get<float>(SkillCfgPropType.xData1));
        m_lowHpTrigger.Sort();
        base.Init();
    }
    public override void OnSpellActionStart()
    {
        if (m_unit.animation
        && m_unit.animation[m_spellAnimName])
        {
            m_unit.CurState = UnitState.Spell;
            m_unit.PlayUnitAnimation(m_spellAnimName, WrapMode.Once);
        }
        else
        {
            Debug.Log(m_unit.gameObject.name + ": NO [" + m_spellAnimName + "] animation");
            OnSpellActionEnd();
        }
    }

    /// <summary>
    /// Calls Battle.BeDamage with curAttackNum * fDamagePercent + fDamageFix, then finishes the
    /// base action.
    /// </summary>
    public override void OnSpellActionEnd()
    {
        Battle.BeDamage(m_unit, m_unit.Prop.Get<float>(UnitPropType.curAttackNum) * m_skillCfgProp.Get<float>(SkillCfgPropType.fDamagePercent) + m_skillCfgProp.Get<float>(SkillCfgPropType.fDamageFix));
        base.OnSpellActionEnd();
    }

    public override bool StartSpell()
    {
        if (m_unit.CurState != UnitState.Spell)
        {
            Debug.Log("正在施放技能SB21: 战鬼之怒");
            AddSpellEffect(m_unit.gameObject);
            EnterCD();
            OnSpellActionStart();
            return true;
        }
        return false;
    }
    public override void OnEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
        if (type == GameEvent.BeDamage)
        {
            OnSkillTrigger(damage);
        }
    }

    /// <summary>
    /// Calls base.OnSpellActionEnd directly rather than the override above, so the first hit after
    /// the trigger does not repeat the BeDamage call.
    /// </summary>
    private void OnSkillTrigger(float damage = 0)
    {
        if (m_isSpelling)
        {
            base.OnSpellActionEnd();
            m_isSpelling = false;
        }
    }

    public override void Update()
    {
        if (m_unit.CurState == UnitState.Dead)
        {
            return;
        }
        // Health is checked every frame, while SB20 only checks when a hit arrives.
        if (m_lowHpTrigger.Count > 0)
        {
            float curHp = Mathf.Max(m_unit.GetCurHp(), 0f);
            float hpPer = curHp / m_monsterMaxHp;
            if (hpPer < m_lowHpTrigger[0])
            {
                m_lowHpTrigger.RemoveAt(0);
                m_isSpelling = true;
                StartSpell();
            }
        }
    }
}
