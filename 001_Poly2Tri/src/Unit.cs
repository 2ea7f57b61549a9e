/*
 * Base MonoBehaviour for battle units that keeps all live state in a UnitProp bag: Init looks up
 * the unit's config, derives level-scaled stats as paired original and current values, then builds
 * passive and active skill lists, audio lists, the attack skill, shot points and a shadow plane.
 * Each frame Update runs skills, then buffs, then, only when the dirty flag is set, rebuilds
 * current stats from the originals plus the merged modifiers of all buffs. Damage goes through
 * OnBeDamage, where the attacker's and the victim's skills and buffs can change the amount by
 * reference before HP drops and kill events fire. The class also launches missiles, plays legacy
 * animations (including a coroutine that ignores time scale), flashes renderers on hit and spawns
 * death effects, while subclasses supply targeting, movement, fighting and the damage entry point.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Unit : MonoBehaviour
{
    /// <summary>
    /// Callback type used by Play; it receives the clip name, and inside Unit it hides
    /// System.Action.
    /// </summary>
    public delegate void Action(string clipName);

    /// <summary>
    /// 单位属性
    /// </summary>
    private UnitProp m_prop = new UnitProp();

    public UnitProp Prop
    {
        get { return m_prop; }
    }

    /// <summary>
    /// 单位属性是否发生改变
    /// </summary>
    protected bool m_unitAttrChange = false;
    /// <summary>
    /// Dirty flag set by Init, AddBuff, skill additions and buff expiry; OnUnitAttrRecalculate
    /// clears it after rebuilding current stats.
    /// </summary>
    public bool UnitAttrChange
    {
        get { return m_unitAttrChange; }
        set { m_unitAttrChange = value; }
    }

    /// <summary>
    /// 单位动作事件
    /// </summary>
    private UnitActionDelegate m_unitActions;
    public UnitActionDelegate UnitActions
    {
        get { return m_unitActions; }
        set { m_unitActions = value; }
    }
    public delegate void UnitActionDelegate();

    /// <summary>
    /// 单位当前状态
    /// </summary>
    [SerializeField]
    private UnitState m_curState = UnitState.Idle;
    public UnitState CurState
    {
        get { return m_curState; }
        set { m_curState = value; }
    }

    /// <summary>
    /// 单位是否移除
    /// </summary>
    [SerializeField]
    private bool m_removeFlag = false;
    public bool RemoveFlag
    {
        get { return m_removeFlag; }
        set { m_removeFlag = value; }
    }

    /// <summary>
    /// 单位配置信息
    /// </summary>
    private UnitCfgProp m_unitCfg;
    public UnitCfgProp UnitCfg
    {
        get { return m_unitCfg; }
    }

    /// <summary>
    /// 目标单位
    /// </summary>
    private Vector3 m_targetUnitPos;
    /// <summary>
    /// Returns the target's position captured when TargetUnit was last set to a non-null unit; it
    /// does not follow later movement.
    /// </summary>
    public Vector3 TargetUnittPos
    {
        get { return m_targetUnitPos; }
    }

    private Unit m_targetUnit;
    public Unit TargetUnit
    {
        get { return m_targetUnit; }
        set
        {
            m_targetUnit = value;
            // Assigning null keeps the previously captured position.
            if (m_targetUnit != null)
            {
                m_targetUnitPos = m_targetUnit.transform.position;
            }
        }
    }
    //当前欧拉值
    protected float m_currentEulerY;
    //标准欧拉值
    protected float m_standardEulerY;
    //目标欧拉值
    protected float m_targetEulerY;

    private Vector3 m_targetPoint;
    public Vector3 TargetPoint
    {
        get { return m_targetPoint; }
        set
        {
            m_targetPoint = value;
            // Raised on every assignment, even when the new point equals the old one.
            m_updateTar = true;
        }
    }

    /// <summary>
    /// 更新目标地点时，会更新目标单位（如果地点是目标单位）
    /// </summary>	
    protected bool m_updateTar = true;

	/// <summary>
	/// 动画特效
	/// </summary>
	[HideInInspector]
	public AnimEffect m_animEffect;
	
	/// <summary>
    /// 构造函数
    /// </summary>
    protected Unit()
    {
    }
	[HideInInspector]
	public string ANIM_ATTACK="attack";
	[HideInInspector]
	public string ANIM_WALK="walk";
	[HideInInspector]
	public string ANIM_STAND="fidget";
	[HideInInspector]
	public string ANIM_DEATH="death";
	/// <summary>
	/// Awake swaps this to "yanwu" when the model has no clip under this name.
	/// </summary>
	[HideInInspector]
	public string ANIM_YANWU="spell_01_flurry";

    //单位被攻击相关声音
    private string[] m_beAttackedAudios;
    //单位攻击相关声音
    private string[] m_attackAudios;
    /// <summary>
    /// Called by Init right after FristInit, so overrides can read the filled property bag and
    /// config.
    /// </summary>
    public abstract void PostInit();
    public abstract void UpdateAllTime();
    public abstract void FindTarget();
    public abstract void RotateTo();
    public abstract void MoveTo();
    public abstract void Fight();
    /// <summary>
    /// 受到伤害
    /// </summary>
    /// <param name="param"></param>
    public abstract bool SetDamage(Unit attacker, float damage, int flag = 0);

    private bool m_useAction = true;
    public bool UseAction
    {
        get { return m_useAction; }
        set { m_useAction = value; }
    }

    /// <summary>
    /// 复制一个unit
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public virtual void Clone(Unit unit)
    {
        // Only the current state is copied into the given unit; props, skills and buffs are not.
        unit.CurState = m_curState;
    }

    /// <summary>
    /// 单位加载到场景
    /// </summary>
    public void Awake()
    {
		m_animEffect=new AnimEffect();

        // Uses the legacy Animation component; a unit without one keeps the default clip name.
        if (animation && animation.GetClip(ANIM_YANWU) == null)
        {
            ANIM_YANWU = "yanwu";
        }

    }
    /// <summary>
    /// 获取受击声音播放
    /// </summary>
    /// <returns></returns>
    public string GetBeAttackedAudio()
    {
        // Requires InitAudio to have run; a single name, or an empty config string that Split
        // turns into one empty entry, returns element 0, otherwise Random.Range with ints excludes
        // its upper bound, so three names give index 0, 1 or 2.
        int audioNum = m_beAttackedAudios.Length;
        if (audioNum < 2)
        {
            return m_beAttackedAudios[0];
        }
        else
        {
            return m_beAttackedAudios[UnityEngine.Random.Range(0, audioNum)];
        }
    }
    /// <summary>
    /// 播放技能声音
    /// </summary>
    /// <param name="postFix"></param>
    public void PlaySkillAudio(UnitCfgPropType unitType,SkillCfgPropType skillType)
    {
        // The unit config column holds a skill id, and the sound name comes from that skill's own
        // config column.
        int skillId = UnitCfg.Get<int>(unitType);
        SkillCfgProp skillCfg = DataMgr.SkillCfgs.GetCfg(skillId);
        AudioSystem.PlayMusic(skillCfg.Get<string>(skillType),0,false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
    }
    /// <summary>
    /// 播放攻击声音
    /// </summary>
    /// <param name="postFix"></param>
    public string GetAttackAudio()
    {
        // Same selection as GetBeAttackedAudio over the attack sound list.
        int audioNum = m_attackAudios.Length;
        if (audioNum < 2)
        {
            return m_attackAudios[0];
        }
        else
        {
            return m_attackAudios[UnityEngine.Random.Range(0, audioNum)];
        }
    }

    private Skill m_attackSkill;
    public Skill AttackSkill
    {
        get { return m_attackSkill; }
    }
    private void InitAttackSkill()
    {
        Type skillType = null;
        int skillId = UnitCfg.Get<int>(UnitCfgPropType.iAttackSkill);
        // A non-zero config id is turned into its string form and looked up as a type name; with
        // id 0 the "NormalMissile" type is checked instead.
        if (skillId != 0)
        {
            skillType = Type.GetType(XUtil.IDIntToStr(skillId));
        }
        else
        {
            skillType = System.Type.GetType("NormalMissile");
        }
        if (skillType == null)
        {
            // When no such type exists the unit gets no attack skill and AttackSkill stays null.
            return;
        }
        m_attackSkill = Skill.CreateSkill(skillId,this,0);
    }
    /// <summary>
    /// 单位重置
    /// </summary>
    public virtual void UnitReset()
    {
        // Replacing the whole bag discards HP, stats, skill lists and buffs in one step; config,
        // target and audio fields are left as they were.
        m_prop = new UnitProp();
        UnitActions = null;
        CurState = UnitState.Idle;
    }
    /// <summary>
    /// 初始化单位属性
    /// </summary>
    /// <param name="unitTypeId"></param>
    public virtual void Init(EquipedUnit unitInfo)
    {
        // Marked dirty first so the first OnUpdate rebuilds current stats from the originals plus
        // any buffs.
        UnitAttrChange = true;

        m_unitCfg = DataMgr.UnitCfgs.GetCfg(unitInfo.unitTypeId);
        if (this.UnitCfg == null)
        {
            // With no config the method returns before scale, stats, skills or shadow are set up.
            Debug.Log("NO UnitID: ITEM[" + XUtil.IDIntToStr(unitInfo.itemTypeId) + "], UNIT[" + XUtil.IDIntToStr(unitInfo.unitTypeId) + "]");
            return;
        }

        string modelName =  XUtil.UnitTypeIdToModelName(unitInfo.unitTypeId, 0);
        // Order matters: FristInit fills props, PostInit can then rely on them, and the shadow is
        // added last.
        FristInit(unitInfo,modelName);
        PostInit();
        AddShadow();
    }

	public virtual void AddShadow()
	{
	    Texture2D texture = ResourceCache.LoadAtResource<Texture2D>("Texture/ShadowTex", CacheType.Generic);
	    // No shadow is created when the texture fails to load.
	    if (texture)
	    {
            GameObject plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
		    plane.name = "ShadowPlane";
		    MeshCollider pCollider = plane.GetComponent<MeshCollider>();
		    if (pCollider)
		    {
			    // Removing the collider keeps the shadow plane out of physics and raycasts.
			    Destroy(pCollider);
		    }
		    plane.transform.parent = this.transform;
		    // Centred under the unit, shrunk to 0.15 and lifted 0.1 along its own axis so it sits
		    // just above the ground.
		    plane.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
            plane.transform.localScale = new Vector3(0.15f,0.15f,0.15f);
            plane.transform.Translate(new Vector3(0, 0.1f, 0));

		    Shader shader = Shader.Find("Transparent/Bumped Specular");	
		    if(shader)
		    {
			    // If the shader is missing the plane keeps its default material and gets no shadow
			    // texture.
			    plane.renderer.material.shader = shader;
			    plane.renderer.material.SetTexture("_MainTex",texture);
		    }		
	    }
	}

    public void DelShadow()
    {
        // Relies on the "ShadowPlane" name given in AddShadow; Transform.Find with a plain name
        // checks direct children only.
        Transform shadowPlane = this.transform.Find("ShadowPlane");
        if (shadowPlane)
        {
            Destroy(shadowPlane.gameObject);
        }
    }
    private void FristInit(EquipedUnit unitInfo, string modelName)
    {
        int itemTypeId = unitInfo.itemTypeId;
        int unitTypeId = unitInfo.unitTypeId;
        int level = unitInfo.level;
        int wave = 0;
        int flag = 0;
        if (unitInfo.itemTypeId == 0) //boss,宝箱初始化属性
        {
            EquipedUnit bossInfo = unitInfo;
            wave = bossInfo.wave;
            flag = bossInfo.flag;
        }

        // Uniform scale from config, e.g. 1.5 gives (1.5, 1.5, 1.5).
        float scale = this.UnitCfg.Get<float>(UnitCfgPropType.fScale);
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * scale;

        Prop.Set<int>(UnitPropType.id, unitTypeId);
        Prop.Set<int>(UnitPropType.curLevel, level);
        Prop.Set<int>(UnitPropType.wave, wave);
        Prop.Set<int>(UnitPropType.flag, flag);

        // Each stat uses basic + grow * (level - 1); the max HP has to be set before curHp is
        // copied from it, so the unit starts at full HP.
        InitAttr_Hp(level);
        InitAttr_AttackNum(level);
        InitAttr_AttackSpeed(level);
        InitAttr_MoveSpeed();
        InitAttr_AttackDistance();
        Prop.Set<float>(UnitPropType.curHp, GetCurMaxHp());

        byte[] charBuffer = System.Text.Encoding.ASCII.GetBytes(XUtil.IDIntToStr(itemTypeId));

        // Quality is the second ASCII character of the item id string minus 'A', so 'A' gives 0
        // and 'C' gives 2; a string shorter than two characters throws.
        int quality = charBuffer[1] - (int)'A';
        Prop.Set<int>(UnitPropType.quality, quality);
        Prop.Set<int>(UnitPropType.killScore, this.UnitCfg.Get<int>(UnitCfgPropType.iScore));
        // These steps run after id and curLevel are stored, which LoadUnitEffect and skill
        // creation can read.
        InitSkill();
        InitAudio();
        InitAttackSkill();
        InitSelfEffect();
        InitMissileShotPtNum();

    }
    protected virtual void InitSelfEffect()
    {
      
    }

    /// <summary>
    /// Number of shot points found and the round-robin cursor used by OnMissileLaunch.
    /// </summary>
    private int m_missile_shotPtNum = 0;//射击点个数
    private int m_curmissile_shotPtIdx = 0;
    private void InitMissileShotPtNum()
    {
        // Records the highest index among missile_shot01 and missile_shot02 that exists: only 01
        // gives 1, both give 2, none leaves 0.
        for (int i = 1; i <= 2; i++)
        {
            Transform shotpt = XUtil.GetChildByName(this.transform, "missile_shot0" + i);

            if (shotpt)
            {
                m_missile_shotPtNum = i;
            }
        }
    }

    protected virtual void InitAudio()
    {
        string beAttackedSndStr = this.UnitCfg.Get<string>(UnitCfgPropType.sBeAttackedSnd);
        // Config holds comma-separated names, e.g. "a,b" yields two entries.
        m_beAttackedAudios = beAttackedSndStr.Split(new char[] { ',' });
        string attackSndStr = this.UnitCfg.Get<string>(UnitCfgPropType.sAttackSnd);
        m_attackAudios = attackSndStr.Split(new char[] { ',' });
    }
    protected virtual void InitAttr_AttackNum(int curlevel)
    {
        float basicAttackNum = this.UnitCfg.Get<float>(UnitCfgPropType.fBasicAttackNum);
        float growAttackNum = this.UnitCfg.Get<float>(UnitCfgPropType.fGrowAttackNum);

        // Example: basic 10, grow 2, level 5 gives 10 + 2 * 4 = 18; level 1 gives the basic value.
        float attackNum = basicAttackNum + growAttackNum * (curlevel - 1);
        Prop.Set<float>(UnitPropType.curAttackNum, attackNum);
        // The org value is the base that OnUnitAttrRecalculate restores before applying buffs.
        Prop.Set<float>(UnitPropType.orgAttackNum, attackNum);
    }
    protected virtual void InitAttr_AttackDistance()
    {
        Prop.Set<float>(UnitPropType.attackDist, this.UnitCfg.Get<float>(UnitCfgPropType.fAttackDistance));
    }
    protected virtual void InitAttr_MoveSpeed()
    {
        // Move speed has no level growth; it comes straight from config.
        float orgMoveSpeed = this.UnitCfg.Get<float>(UnitCfgPropType.fMoveSpeed);
        Prop.Set<float>(UnitPropType.orgMoveSpeed, orgMoveSpeed);
        Prop.Set<float>(UnitPropType.curMoveSpeed, orgMoveSpeed);
    }
    protected virtual void InitAttr_AttackSpeed(int curlevel)
    {
        float basicAttackSpeed = this.UnitCfg.Get<float>(UnitCfgPropType.fBasicAttackSpeed);
        float growAttackSpeed = this.UnitCfg.Get<float>(UnitCfgPropType.fGrowAttackSpeed);

        float realAttackSpeed = basicAttackSpeed + growAttackSpeed * (curlevel - 1);
        Prop.Set<float>(UnitPropType.curAttackSpeed, realAttackSpeed);
        Prop.Set<float>(UnitPropType.orgAttackSpeed, realAttackSpeed);

        // The overall attack speed is passed on as the fallback for the single attack speed.
        InitAttr_SingleAttackSpeed(curlevel, realAttackSpeed);
    }
    protected virtual void InitAttr_SingleAttackSpeed(int curlevel, float maxAttackSpeed)
    {
        float basicSingleAttackSpeed = this.UnitCfg.Get<float>(UnitCfgPropType.fBasicSingleAttackSpeed);
        float growSingleAttackSpeed = this.UnitCfg.Get<float>(UnitCfgPropType.fGrowSingleAttackSpeed);

        float realSingleAttackSpeed = basicSingleAttackSpeed + growSingleAttackSpeed * (curlevel - 1);
        // A computed single attack speed of 0 or less falls back to the overall attack speed, e.g.
        // basic 0 and grow 0 with max 1.2 gives 1.2.
        if (realSingleAttackSpeed <= 0.0f)
        {
            realSingleAttackSpeed = maxAttackSpeed;
        }
        Prop.Set<float>(UnitPropType.curSingleAttackSpeed, realSingleAttackSpeed);
        Prop.Set<float>(UnitPropType.orgSingleAttackSpeed, realSingleAttackSpeed);
    }
    protected virtual void InitAttr_Hp(int curlevel)
    {
        float basicHp = this.UnitCfg.Get<float>(UnitCfgPropType.fBasicHp);
        float growHp = this.UnitCfg.Get<float>(UnitCfgPropType.fGrowHp);

        // Only the maximum is set here; FristInit copies it into curHp afterwards.
        float realHp = basicHp + growHp * (curlevel - 1);
        Prop.Set<float>(UnitPropType.curMaxHp, realHp);

        Prop.Set<float>(UnitPropType.orgMaxHp, realHp);
    }

    public void OnDestroy()
    {
        // Every buff gets OnEnd before the subclass hook runs.
        ClearBuff();
        OnUnitDestroy();
    }

    public virtual void OnUnitDestroy() { }

    private void OnAttackEffect(int param)
    {
        // Spawns the unit's "_attack01" effect for 2 seconds, then calls the overridable
        // pre-damage hook with the same parameter.
        GameObject attackEffect = LoadUnitEffect("_attack01");
        XUtil.AddEffectWithDeadTime(this.gameObject, attackEffect, string.Empty, 2.0f);

        OnPreAttackDamage(param);
    }
    public virtual void OnPreAttackDamage(int param) { }


    /// <summary>
    /// 创建技能列表
    /// </summary>
    public virtual void InitSkill()
    {
        // Passive skill first, then active skills in slot order 1 and 2, which is the 1-based
        // index GetSkillByIdx uses.
        AddPassiveSkill(this.UnitCfg.Get<int>(UnitCfgPropType.iPassiveSkill));
        List<int> skillIdList = new List<int>();
        skillIdList.Add(this.UnitCfg.Get<int>(UnitCfgPropType.iSkill1));
        skillIdList.Add(this.UnitCfg.Get<int>(UnitCfgPropType.iSkill2));

        for (int i = 0; i < skillIdList.Count; i++)
        {
            // Ids are passed as read, including 0, and whatever CreateSkill returns is stored;
            // readers of the lists skip null entries.
            AddSkill(skillIdList[i], i + 1);
        }
    }

    /// <summary>
    /// 单位技能更新
    /// </summary>
    public void UpdateSkill()
    {
        List<Skill> skillList = Prop.Get<List<Skill>>(UnitPropType.passiveSkillList);
        // Iterates backwards; PreUpdate sits outside the try, so only exceptions from Update are
        // logged and skipped.
        for (int i = skillList.Count - 1; i >= 0; --i)
        {
            Skill skill = skillList[i];
            if (skill == null)
            {
                continue;
            }

            skill.PreUpdate();
            try
            {
                skill.Update();
            }
            catch (Exception e)
            {
                Debug.LogError("UpdateSkill passiveSkillList Error: SKILLID[" + skill.Prop.Get<int>(SkillPropType.id) + "], " + e.Message);
            }
        }

        skillList = Prop.Get<List<Skill>>(UnitPropType.skillList);
        for (int i = skillList.Count - 1; i >= 0; --i)
        {
            Skill skill = skillList[i];
            if (skill == null)
            {
                continue;
            }
            skill.PreUpdate();
            try
            {
                skill.Update();
            }
            catch (Exception e)
            {
                Debug.LogError("UpdateSkill skillList Error: SKILLID[" + skill.Prop.Get<int>(SkillPropType.id) + "], " + e.Message);
            }
        }
        
    }

    /// <summary>
    /// 单位buff更新
    /// </summary>
    public void UpdateBuff()
    {
        // Backward iteration lets RemoveAt(i) drop an expired buff without shifting entries still
        // to be visited.
        List<Buff> buffList = Prop.Get<List<Buff>>(UnitPropType.buffList);
        for (int i = buffList.Count - 1; i >= 0; --i)
        {
            Buff buff = buffList[i];
            if (buff == null)
            {
                continue;
            }
            buff.PreUpdate();
            try
            {
                // A false result ends the buff, removes it and marks stats dirty so the same
                // frame's recalculation drops its modifiers.
                if (!buff.Update())
                {
                    buff.OnEnd();

                    buffList.RemoveAt(i);
                    UnitAttrChange = true;
                }
            }
            catch (Exception e)
            {
                // An exception from Update or OnEnd is logged and that buff stays in the list.
                Debug.LogError("UpdateBuff Error: BUFFID[" + buff.m_buffId + "], " + e.Message);
            }
        }


    }
    /// <summary>
    /// 被动技能buff相应 伤害为0
    /// </summary>
    /// <param name="type"></param>
    /// <param name="args"></param>
    public void OnBuffEvent(GameEvent type, List<object> args = null)
    {
        float n = 0;
        // Shortcut with no attacker, no victim and a zero damage value passed by reference.
        OnBuffEvent(type, null, null, ref n, 0, args);
    }
    /// <summary>
    /// 被动技能 buff响应 
    /// </summary>
    /// <param name="type"></param>
    /// <param name="attacker"></param>
    /// <param name="beDamageUnit"></param>
    /// <param name="damage"></param>
    /// <param name="flag"></param>
    /// <param name="args"></param>
    public void OnBuffEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {

        List<Buff> buffList = Prop.Get<List<Buff>>(UnitPropType.buffList);
        for (int i = buffList.Count - 1; i >= 0; --i)
        {
            Buff buff = buffList[i];
            if (buff == null)
            {
                continue;
            }
            // Damage is passed by reference through every buff in turn, so changes chain: one
            // halving 100 to 50 and the next subtracting 10 leaves 40.
            buff.OnEvent(type, attacker, beDamageUnit, ref damage, flag);
        }

    }
    /// <summary>
    /// 技能事件 技能响应 伤害为0
    /// </summary>
    /// <param name="type"></param>
    /// <param name="args"></param>
    public void OnSkillEvent(GameEvent type, List<object> args = null)
    {
        float n = 0;
        // Shortcut with no attacker, no victim and a zero damage value passed by reference.
        OnSkillEvent(type, null, null, ref n, 0, args);
    }
    /// <summary>
    /// 主动技能 技能响应
    /// </summary>
    /// <param name="type"></param>
    /// <param name="attacker"></param>
    /// <param name="beDamageUnit"></param>
    /// <param name="damage"></param>
    /// <param name="flag"></param>
    /// <param name="args"></param>
    public void OnSkillEvent(GameEvent type, Unit attacker, Unit beDamageUnit, ref float damage, int flag = 0, List<object> args = null)
    {
        // Passive skills see the event before active skills, each list walked backwards, with
        // damage chained through all of them.
        List<Skill> skillList = Prop.Get<List<Skill>>(UnitPropType.passiveSkillList);
        for (int i = skillList.Count - 1; i >= 0; --i)
        {
            Skill skill = skillList[i];
            if (skill == null)
            {
                continue;
            }
            skill.OnEvent(type, attacker, beDamageUnit, ref damage, flag);
        }

        skillList = Prop.Get<List<Skill>>(UnitPropType.skillList);
        for (int i = skillList.Count - 1; i >= 0; --i)
        {
            Skill skill = skillList[i];
            if (skill == null)
            {
                continue;
            }
            skill.OnEvent(type, attacker, beDamageUnit, ref damage, flag);
        }
    }

    /// <summary>
    /// 添加buff
    /// </summary>
    /// <param name="buffId"></param>
    public Buff AddBuff(int buffId,Unit buffByUnit=null)
    {
        if (buffByUnit == null)
        {
            // Without an explicit source the unit itself is recorded as the buff's origin.
            buffByUnit = this;
        }
        // Id 0 returns null before any config lookup and without touching the dirty flag.
        if (buffId == 0)
        {
            return null;
        }

        BuffCfgProp buffCfg = DataMgr.BuffCfgs.GetCfg(buffId);
        if (buffCfg == null)
        {
            return null;
        }

        // Set before the duplicate check, so refreshing an existing buff also triggers a
        // recalculation.
        UnitAttrChange = true;

        List<Buff> buffList = Prop.Get<List<Buff>>(UnitPropType.buffList);

        //检查当前是否有这个buff
        Buff existBuff = GetBuffByTypeId(buffId);
        // Only one buff per id is kept; a duplicate is refreshed, extended or left unchanged by
        // its refresh type, and null is returned in every duplicate case.
        if (existBuff != null)
        {
            BuffRefreshType type = buffCfg.Get<BuffRefreshType>(BuffCfgPropType.iRefreshType);
            if (type == BuffRefreshType.Refresh)
            {
                float lifeTime = buffCfg.Get<float>(BuffCfgPropType.fLifeTime);
                // Refresh resets to the full duration: with 3s left and a 5s config, it
                // becomes 5s.
                existBuff.m_lifeTime = lifeTime;
            }
            else if (type == BuffRefreshType.AddLifeTime)
            {
                float lifeTime = buffCfg.Get<float>(BuffCfgPropType.fLifeTime);
                // Example: 3 seconds left plus a 5-second config gives 8 seconds.
                existBuff.m_lifeTime += lifeTime;
            }

            return null;
        }
        //创建buff
        existBuff = Buff.CreateBuff(buffId, this,buffByUnit);
        // If CreateBuff returns null nothing is added, though the dirty flag is already set.
        if (existBuff != null)
        {
            buffList.Add(existBuff);
        }

        return existBuff;
    }
    /// <summary>
    /// 添加被动技能
    /// </summary>
    /// <param name="skillId"></param>
    public void AddPassiveSkill(int skillId)
    {
        List<Skill> skillList = Prop.Get<List<Skill>>(UnitPropType.passiveSkillList);
        Skill skill = Skill.CreateSkill(skillId, this, 0);
        // Stored even when CreateSkill returns null, so list positions stay fixed.
        skillList.Add(skill);
        UnitAttrChange = true;
    }
    /// <summary>
    /// 添加主动技能
    /// </summary>
    /// <param name="skillId"></param>
    public void AddSkill(int skillId, int skillIdx)
    {
        List<Skill> skillList = Prop.Get<List<Skill>>(UnitPropType.skillList);
        Skill skill = Skill.CreateSkill(skillId, this, skillIdx);
        // The slot index given to CreateSkill and the position in the list both follow call order.
        skillList.Add(skill);
        UnitAttrChange = true;
    }
    /// <summary>
    /// 清除buff
    /// </summary>
    public void ClearBuff()
    {
        // Ends every buff, then stores null as the buff list.
        List<Buff> buffList = Prop.Get<List<Buff>>(UnitPropType.buffList);
        foreach (Buff buff in buffList)
        {
            if (buff == null)
            {
                continue;
            }
            buff.OnEnd();
        }
        Prop.Set<List<Buff>>(UnitPropType.buffList , null);
    }


    /// <summary>
    /// 获取制定的buff
    /// </summary>
    /// <param name="buffId"></param>
    /// <returns></returns>
    public Buff GetBuffByTypeId(int buffId)
    {
        // Returns the first non-null buff whose id matches.
        List<Buff> buffList = Prop.Get<List<Buff>>(UnitPropType.buffList);
        foreach (Buff buff in buffList)
        {
			if (buff != null)
			{
				 if (buff.m_buffId == buffId)
		            return buff;
			}
           
        }
        return null;
    }

    /// <summary>
    /// 获取制定的主动技能
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public Skill GetSkillByTypeId(int skillId)
    {
        // Passive skills are searched first, so an id present in both lists resolves to the
        // passive one.
        List<Skill> skillList = Prop.Get<List<Skill>>(UnitPropType.passiveSkillList);
        foreach (Skill skill in skillList)
        {
            if (skill == null)
            {
                continue;
            }
            if (skill.Prop.Get<int>(SkillPropType.id) == skillId)
            {
                return skill;
            }
        }
        skillList = Prop.Get<List<Skill>>(UnitPropType.skillList);
        foreach (Skill skill in skillList)
        {
            if (skill == null)
            {
                continue;
            }
            if (skill.Prop.Get<int>(SkillPropType.id) == skillId)
            {
                return skill;
            }
        }
        return null;
    }
    /// <summary>
    /// 获取制定的被动技能
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public Skill GetPassiveSkillByIdx(int skillIdx)
    {
        List<Skill> skillList = Prop.Get<List<Skill>>(UnitPropType.passiveSkillList);

        // 1-based: index 1 is element 0; an index outside the list throws.
        return skillList[skillIdx - 1];
    }

    /// <summary>
    /// 获取主动技能
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public Skill GetSkillByIdx(int skillIdx)
    {
        List<Skill> skillList = Prop.Get<List<Skill>>(UnitPropType.skillList);

        // 1-based: index 1 is the iSkill1 slot added by InitSkill.
        return skillList[skillIdx - 1];
    }
    /// <summary>
    /// 设置当前HP
    /// </summary>
    /// <param name="curHp"></param>
    public virtual void SetCurHp(float curHp)
    {
        float realMaxHp = GetCurMaxHp();
        // Clamped to [0, max], e.g. 120 with max 100 stores 100 and -5 stores 0.
        curHp = Mathf.Max(0.0f, Mathf.Min(curHp, realMaxHp));
        Prop.Set<float>(UnitPropType.curHp, curHp);
    }
    /// <summary>
    /// 获取当前HP
    /// </summary>
    /// <returns></returns>
    public virtual float GetCurHp()
    {
        return Prop.Get<float>(UnitPropType.curHp);
    }
    /// <summary>
    /// 获取当前最大HP
    /// </summary>
    /// <returns></returns>
    public virtual float GetCurMaxHp()
    {
        return Prop.Get<float>(UnitPropType.curMaxHp);
    }
    public virtual void SetCurMaxHp(float curMaxHp)
    {
        Prop.Set<float>(UnitPropType.curMaxHp, curMaxHp);
    }
	
	
    /// <summary>
    /// 单位播放模型动画
    /// </summary>
    /// <param name="animName"></param>
    public void PlayUnitAnimation(string animName, WrapMode wrapMode, bool isCrossFade = false)
    {

        try
        {
            // A unit without an Animation component returns without any log.
            if (!animation) 
            {
                return;
            }

            // The wrap mode is changed on the component even when the clip turns out to be
            // missing.
            animation.wrapMode = wrapMode;
            // A missing clip is logged only for Once, so looping requests for absent clips are
            // silently skipped.
            if (animation[animName])
            {
                if (!isCrossFade)
                {
                    if (!animation.Play(animName))
                    {
                        Debug.Log("PlayUnitAnimation: Play Error [" + animName + "]");
                    }
                }
                else
                {
                    animation.CrossFade(animName);
                }
            }
            else if (wrapMode == WrapMode.Once)
                Debug.Log(this.gameObject.name + ": NO [" + animName + "] animation");
			
        }
        catch (Exception e)
        {
            // Exceptions are shown as an error tip rather than propagated to the caller.
            XUtil.ShowErrorTip("PlayUnitAnimation ERROR: " + e.Message);
        }
    }
    /// <summary>
    /// 获取死亡动画长度
    /// </summary>
    /// <param name="anim"></param>
    /// <returns></returns>
    public float GetDeathAnimationTime(string anim)
    {
        return 0.0f;
    }
    /// <summary>
    /// 单位相应伤害
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="damage"></param>
    /// <param name="flag"></param>
    /// <returns></returns>
    public virtual bool OnBeDamage(Unit attacker, ref float damage, int flag = 0)
    {
        float curHp = GetCurHp();
        // A unit already at 0 HP returns false before any event fires, so later hits on a dead
        // unit cannot raise KillUnit again.
        if (curHp <= 0)
        {
            return false;
        }

        if (attacker)
        {
            // The attacker's Damage handlers adjust the amount first, then the victim's BeDamage
            // handlers see the adjusted value.
            attacker.OnSkillEvent(GameEvent.Damage, attacker, this, ref damage, flag);
            attacker.OnBuffEvent(GameEvent.Damage, attacker, this, ref damage, flag);
        }

        OnSkillEvent(GameEvent.BeDamage, attacker, this, ref damage, flag);
        OnBuffEvent(GameEvent.BeDamage, attacker, this, ref damage, flag);
        // Example: 100 HP and 30 final damage leaves 70; a negative amount heals but SetCurHp caps
        // it at max HP.
        curHp -= damage;
        SetCurHp(curHp);

        // Kill events fire only on the hit that brings HP to 0, attacker's first, then the
        // victim's.
        if (GetCurHp() <= 0)
        {
            if (attacker)
            {
                attacker.OnSkillEvent(GameEvent.KillUnit, attacker, this, ref damage, flag);
                attacker.OnBuffEvent(GameEvent.KillUnit, attacker, this, ref damage, flag);
            }

            OnSkillEvent(GameEvent.BeKilled, attacker, this, ref damage, flag);
            OnBuffEvent(GameEvent.BeKilled, attacker, this, ref damage, flag);
        }

        return true;
    }

    /// <summary>
    /// 发射炮弹处理
    /// </summary>
    /// <param name="missileId"></param>
    /// <param name="missileEmitPt"></param>
    /// <param name="missileEmitRotate"></param>
    /// <param name="targetPoint"></param>
    protected Missile OnMissileLaunch(MissileFromType from, int missileIdx = 0)
    {
        //检查是否有炮弹
        GameObject missilePrefab = LoadUnitEffect("_missile0" + (missileIdx + 1));

        if (missilePrefab == null)
        {
            return null;
        }

        // The prefab's own position is used as an offset, rotated by the unit's facing and added
        // to the unit's ground point (y set to 0).
        Vector3 missileOrgPos = transform.rotation * missilePrefab.transform.position;
        Vector3 unitRotation = transform.rotation.eulerAngles;
        Vector3 missileRotation = missilePrefab.transform.rotation.eulerAngles;

        Vector3 missileEmitPt = new Vector3(transform.position.x, 0, transform.position.z) + missileOrgPos;
        

        Transform shotTransform = null;
        // With two shot points the cursor alternates 01, 02, 01, and a missing child keeps the
        // computed offset point.
        if (m_missile_shotPtNum > 1)
        {
            shotTransform = XUtil.GetChildByName(this.transform, "missile_shot0" + (m_curmissile_shotPtIdx + 1));
            if (shotTransform)
            {
                missileEmitPt = shotTransform.position;
            }
            m_curmissile_shotPtIdx++;
            m_curmissile_shotPtIdx = m_curmissile_shotPtIdx % m_missile_shotPtNum;
        }
        else
        {
            shotTransform = XUtil.GetChildByName(this.transform, "missile_shot01");
            if (shotTransform)
            {
                missileEmitPt = shotTransform.position;
            }
        }

        // Emit points at or below the ground are raised to height 1.
        if (missileEmitPt.y <= 0.0f)
        {
            missileEmitPt.y = 1f;
        }

        Missile missile = null;
        //设置炮弹目标
        if (UnitCfg.Get<MissileType>(UnitCfgPropType.iMissileType) == MissileType.Parabola)
        {
            //玩法单位目前抛物线， 非瞬间击中
            if (this is Tower)
            {
                // Towers aim the arc at their TargetPoint.
                Vector3 targetPoint = TargetPoint;
                missile = ParabolaMissile.CreateMissile(missilePrefab, missileEmitPt, Quaternion.Euler(unitRotation + missileRotation), targetPoint);
            }
            else
            {
                // Other units aim at their own x and y with the tower's z, so the arc runs
                // straight along z toward the tower.
                Vector3 targetPoint = this.transform.position;
                targetPoint.z = Singleton<Battle>.Instance.m_tower.transform.position.z;
                missile = ParabolaMissile.CreateMissile(missilePrefab, missileEmitPt, Quaternion.Euler(unitRotation + missileRotation), targetPoint);
            }
        }
        else if (this.UnitCfg.Get<MissileType>(UnitCfgPropType.iMissileType) != MissileType.HitNow)
        {
            // Every missile type other than Parabola and HitNow gets a plain missile.
            missile = Missile.CreateMissile(missilePrefab, missileEmitPt, Quaternion.Euler(unitRotation + missileRotation));
        }
        else
        {
            // HitNow creates no missile and returns null, as a missing prefab does, so callers
            // must handle null.
            return null;
        }
        // Origin and emitter are set before Init, which launches along the unit's forward vector.
        missile.FromType = from;
        missile.EmmitUnit = this;
        missile.Init(this.transform.forward);

        return missile;
    }

    public void SetDamageMaterial()
    {
        Renderer[] allCom = this.transform.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in allCom)
        {
            // Renderer.material gives each renderer its own material instance, so the glow affects
            // only this unit.
            Material mat = r.material;
            if(mat)
                mat.SetFloat("_Glow", 3.0f);
        }
        // Invoke looks the method up by name, so renaming ChangeBackMatForDamege stops the
        // 0.1-second restore from 3.0 back to 1.0.
        Invoke("ChangeBackMatForDamege", 0.1f);
    }

    private void ChangeBackMatForDamege()
    {
        Renderer[] allCom = this.transform.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in allCom)
        {
            Material mat = r.material;
            if (mat)
                mat.SetFloat("_Glow", 1f);
        }
    }

    public GameObject LoadUnitEffect(string effectPostfix)
    {
        // Uses the id and curLevel props, so it only works after FristInit has stored them.
        return ResourceCache.LoadEffect(Prop.Get<int>(UnitPropType.id), Prop.Get<int>(UnitPropType.curLevel), effectPostfix);
    }

    public void ShowDeadEffect()
    {
        // Bosses use their own "_self_dead" effect; all others share "NPC_dying"; both attach at
        // "Chest Ref", last 2 seconds and are registered with Battle.
        if (this.UnitCfg.Get<UnitType>(UnitCfgPropType.iUnitType) == UnitType.Boss) 
        {
            GameObject effect = XUtil.AddEffectWithDeadTime(this.gameObject, LoadUnitEffect("_self_dead"), "Chest Ref", 2.0f);
			// 添加到特效的单位集合中
			Battle.AddChildToEffects(effect);
            return;
        }
        
        GameObject effectu = XUtil.AddEffectWithDeadTime(this.gameObject, ResourceCache.LoadEffect("NPC_dying", string.Empty), "Chest Ref", 2.0f);
        Battle.AddChildToEffects(effectu);
    }



	#region Animation Events
    /// <summary>
    /// Empty hooks for animation events, which Unity calls by method name.
    /// </summary>
    protected virtual void OnAttackAnimationEvent(string param) { }
    protected virtual void OnSpellAnimationEvent(string param) 
	{
	}
    #endregion

    void Update()
    {
        OnUpdate();
    }

    /// <summary>
    /// 单位更新
    /// </summary>
    protected virtual void OnUpdate()
    {
        // Skills run before buffs, and recalculation runs last so buffs added or expired this
        // frame are reflected in the same frame.
        UpdateSkill();
        UpdateBuff();

        OnUnitAttrRecalculate();
    }


    /// <summary>
    /// force rebuilds even when the dirty flag is clear.
    /// </summary>
    private void OnUnitAttrRecalculate(bool force = false)
    {
        if (!UnitAttrChange && !force)
        {
            return;
        }
        UnitAttrChange = false;

        // One holder merges the modifiers of all current buffs per attribute type.
        UnitAttrHolder attrs = new UnitAttrHolder();

        List<Buff> buffList = Prop.Get<List<Buff>>(UnitPropType.buffList);
        foreach (Buff buff in buffList)
        {
            attrs.MergeUnitAttr(buff.AttrHolder);
        }
        // Buffed stats start from their original values; attributes some buff touches are then
        // recomputed.
        Prop.Set<float>(UnitPropType.curMaxHp, Prop.Get<float>(UnitPropType.orgMaxHp));
        // Passing through the virtual setter lets overrides see the reset value.
        SetCurMaxHp(Prop.Get<float>(UnitPropType.curMaxHp));
        Prop.Set<float>(UnitPropType.curAttackNum, Prop.Get<float>(UnitPropType.orgAttackNum));
        Prop.Set<float>(UnitPropType.curAttackSpeed, Prop.Get<float>(UnitPropType.orgAttackSpeed));
        Prop.Set<float>(UnitPropType.curMoveSpeed, Prop.Get<float>(UnitPropType.orgMoveSpeed));
        // Attributes no buff touches keep their original value; attribute types other than these
        // four are ignored.
        foreach (KeyValuePair<UnitAttrType, UnitAttr> pair in attrs.UnitAttrs)
        {
            UnitAttrType attrType = pair.Key;
            UnitAttr attr = pair.Value;

            switch (attrType)
            {
                case UnitAttrType.MaxHp:
                    UpdateAttr(attr, UnitPropType.orgMaxHp, UnitPropType.curMaxHp);
                    // The buffed maximum goes through the virtual setter again; curHp is not
                    // rescaled here.
                    SetCurMaxHp(Prop.Get<float>(UnitPropType.curMaxHp));
                    break;

                case UnitAttrType.AttackNum:
                    UpdateAttr(attr, UnitPropType.orgAttackNum, UnitPropType.curAttackNum);
                    break;

                case UnitAttrType.AttackSpeed:
                    UpdateAttr(attr, UnitPropType.orgAttackSpeed, UnitPropType.curAttackSpeed);
                    break;

                case UnitAttrType.MoveSpeed:
                    UpdateAttr(attr, UnitPropType.orgMoveSpeed, UnitPropType.curMoveSpeed);
                    break;
            }
        }
    }

    private void UpdateAttr(UnitAttr attr, UnitPropType orgType, UnitPropType curType)
    {
        float originAttr = Prop.Get<float>(orgType);
        float absValue = attr.abs;
        float perValue = originAttr * attr.per;
        // current = org + abs + org * per, floored at 0: org 100, abs 20, per 0.1 gives 130; per
        // -1.5 with abs 0 gives -50, stored as 0.
        originAttr = originAttr + absValue + perValue;
        originAttr = Mathf.Max(originAttr, 0.0f);
        Prop.Set<float>(curType, originAttr);		
    }

	/// <summary>
	/// A coroutine that must be started with StartCoroutine; when ignoreTimeScale is true it drives
	/// the clip by hand from real time.
	/// </summary>
	public IEnumerator Play(Animation animation, string clipName, WrapMode wrapMode, bool ignoreTimeScale, Action onComplete = null, Action onEvent = null, float eventTime = 0.0f)//参数1：动画，参数2：动画名，参数3：循环方式，参数4：是否忽略TimeScale，参数5：动画播放完回调，参数6：特定时间点回调，参数7：特定时间点
	{
		animation.wrapMode = wrapMode;//设置循环方式
		if(ignoreTimeScale)
		{
			//如果忽略TimeScale，则手动采样动画
			
			//获取动画信息
			AnimationState _currState = animation[clipName];//获取动画信息
			// Requires a clip with this name; a missing one leaves the state null and the next
			// line throws.
			float _animLength = _currState.length;//动画时长
			
			//定义动画播放相关变量
			bool isPlaying = true;
			float _progressTime = 0.0f;
			float _timeAtLastFrame = 0.0f;
			float _timeAtCurrentFrame = 0.0f;
			bool _inReversePlaying = false;
			float _deltaTime = 0.0f;
			
			animation.Play(clipName);//播放动画
			// Real time is unaffected by Time.timeScale, so the clip still advances while the game
			// is paused at scale 0.
			_timeAtLastFrame = Time.realtimeSinceStartup;//记录第一帧时当前的系统时间
			
			while(isPlaying)
			{
				//动画播放的具体逻辑
				_timeAtCurrentFrame = Time.realtimeSinceStartup;//获取当前帧的系统时间
				_deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;//计算当前帧与上一帧的时间间隔
				_timeAtLastFrame = _timeAtCurrentFrame;//记录当前帧的时间为上一帧时间
				// Progress scales with the state's speed, e.g. 0.1 real seconds at speed 2 advance
				// 0.2.
				_progressTime += _deltaTime * _currState.speed;//把播放进度推进
				
				//设置动画由正向或逆向播放
				_currState.normalizedTime = _inReversePlaying ? 1.0f-_progressTime/_animLength : _progressTime/_animLength;
				
				//手动采样动画
				animation.Sample();
				
				//特定时间特效回调
				if(onEvent!=null && _progressTime>=eventTime)
				{
					//过了指定事件点时的回调
					onEvent(clipName);
					// Cleared after the first call, so the event fires once per Play even when the
					// clip loops.
					onEvent = null;
				}
				
				//播放完成后的逻辑
				if(_progressTime>=_animLength)
				{
					switch(_currState.wrapMode)//根据状态机的循环方式判定行为
					{
					case WrapMode.Loop://循环播放完成一次的回调
						// Loop restarts from 0 and calls onComplete after each cycle; the while
						// loop never exits in this mode.
						_progressTime = 0.0f;
						if(onComplete != null)
						{
							//播放完成后的回调
							onComplete(clipName);
						}
						break;
					case WrapMode.PingPong://循环播放RestOnce完成一次的回调
						_progressTime = 0.0f;
						// PingPong flips direction each cycle and gives no completion callback.
						_inReversePlaying = !_inReversePlaying;
						break;
					case WrapMode.Default://完成之后向回判定
						Debug.LogWarning("A Default Anim Finished. Animation should be played with wrap mode specified.");
					    isPlaying = false;
						break;
					// ClampForever keeps the loop running and progress growing past the end, so
					// the coroutine does not finish on its own.
					case WrapMode.ClampForever://完成之后向回判定
						break;
					default:
						// Every other mode, including Once and Clamp, stops the loop.
						isPlaying = false;
						break;
					}
				}
				
				// Each step waits for the end of the frame before sampling again.
				yield return new WaitForEndOfFrame();//等待下一帧
			}
			
			//播放完成之后再回调
			yield return null;
			
			// Reached only after the loop exits, so onComplete fires once for the stopping modes.
			if(onComplete != null)
			{
				onComplete(clipName);
			}
		}
		else
		{
			//如果不忽略GameTime，则做有BUG的回调手动
			if(onComplete != null)
			{
				//播放完成后的回调
				Debug.LogWarning("onComplete will not be called when you set \"ignoreTimeScale\" to true. Use Unity's animation handler instead!)");
			}
			// Normal, time-scaled playback; neither onComplete nor onEvent is called in this
			// branch.
			animation.Play(clipName);
		}
	}
	
}
