/*
 * Builds and drives the battle hero. CreateHero spawns a model and attaches the component type
 * named by the unit type id. Start chains FindTarget, RotateTo and Fight into UnitActions, which
 * OnUpdate runs each frame while the battle is Running or HeroSkillPause, firing on a cooldown
 * taken from attack speed. An attack moves through animation events: "attack_coming" moves and
 * enlarges the hero in front of its target and casts the attack skill, and "attack" puts hero and
 * cameras back. HP lives in the Battle singleton; the timed two-level change-show buff and the
 * special skill both notify the battle's tower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hero : Unit
{
    public GuideFuncDelegate m_guideFunc;
    public delegate void GuideFuncDelegate();

    /// <summary>
    /// Seconds added to the buff's end time each time the level is set to the maximum.
    /// </summary>
    public const float ChangeShowBuffKeepTime = 15;
    protected bool m_isChangeShow = false;
    /// <summary>
    /// Absolute Time.time at which the buff expires; 0 means no timer is running.
    /// </summary>
    protected float m_changeShowBuffEndTime = 0;

    public const int ChangeShowBuffMaxLevel = 2;
    protected int m_changeShowBuffLevel = 0;

    public bool IsChangeShow
    {
        get { return m_isChangeShow; }
    }
    public int ChangeShowBuffLevel
    {
        get { return m_changeShowBuffLevel; }
        // The value is clamped to 0..ChangeShowBuffMaxLevel, so 5 stores 2 and -1 stores 0. At the
        // maximum, the first set starts the timer at Time.time + 15, and each later set adds 15
        // more: two sets at time 10 give an end time of 40. The buff-on handler fires only on the
        // off-to-on change. Any lower level switches an active buff off and clears the timer, so
        // the next maximum starts a fresh one.
        set
        {
            m_changeShowBuffLevel = value;
            m_changeShowBuffLevel = Mathf.Min(m_changeShowBuffLevel, ChangeShowBuffMaxLevel);
            m_changeShowBuffLevel = Mathf.Max(m_changeShowBuffLevel, 0);

            if (m_changeShowBuffLevel >= ChangeShowBuffMaxLevel)
            {
                if (m_changeShowBuffEndTime <= 0)
                {
                    m_changeShowBuffEndTime = Time.time + ChangeShowBuffKeepTime;
                }
                else
                {
                    m_changeShowBuffEndTime += ChangeShowBuffKeepTime;
                }
                if (!m_isChangeShow)
                {
                    m_isChangeShow = true;
                    OnChangeShowBuffLvUp();
                }
            }
            else
            {
                if (m_isChangeShow)
                {
                    m_isChangeShow = false;
                    m_changeShowBuffEndTime = 0;
                    OnChangeShowBuffLvUpOff();
                }
            }
        }
    }

    /// <summary>
    /// Seconds between attacks, set in PostInit as 1 / curAttackSpeed: a speed of 2 gives 0.5 s,
    /// and a speed of 0 gives infinity under float division.
    /// </summary>
    protected float m_missileInterval = 0;
    /// <summary>
    /// Countdown to the next attack. UpdateAllTime lowers it each frame and AttackActionProc
    /// refills it.
    /// </summary>
    protected float m_fire_Interval;
    protected Quaternion m_initDir;

    /// <summary>
    /// Flurry effect instance, created once by AddYanwuEffect and reused; m_yanwu2 holds the end
    /// effect from AddYanwuEffect2.
    /// </summary>
    protected GameObject m_yanwu = null;
    protected GameObject m_yanwu2 = null;

    protected string m_animationName;

    /// <summary>
    /// The CameraYanwu transform under HeroSkillCameraCurve; CamRest deactivates it.
    /// </summary>
    protected Transform m_yanwuCamera;
    protected GameObject my_target;
    protected Camera m_heroCamera;
    /// <summary>
    /// Pose copied onto m_heroCamera when the battle ends.
    /// </summary>
    protected Transform m_heroCameraLoseWinPos = null;

    private Dictionary<int, int> m_fruitCutIdList = new Dictionary<int, int>();
    private Dictionary<int, CutUnit> m_fruitCutUnitList = new Dictionary<int, CutUnit>();

    public Quaternion InitDir
    {
        get { return m_initDir; }
    }

    /// <summary>
    /// If the item config is missing, the default model id replaces unitTypeId. The model is taken
    /// from InstanceCachePool at HeroOrgPos, keeping the prefab's rotation; null is returned when
    /// no model loads. The component type is resolved with Type.GetType from the string form of
    /// unitTypeId. Any component of that type already on the object is destroyed before a fresh one
    /// is added and given Init.
    /// </summary>
    public static Hero CreateHero(EquipedUnit unitInfo)
    {
        ItemCfgProp itemCfg = DataMgr.ItemCfgs.GetCfg(unitInfo.itemTypeId);
        if (itemCfg == null)
        {
            unitInfo.unitTypeId = XUtil.IDStrToInt(ResourceCache.DEFAULT_MODEL);                        
        }
        GameObject go = null;
		GameObject orgPos = GameObject.Find("UnitPosition/HeroOrgPos");
		GameObject original = ResourceCache.LoadModel(unitInfo.unitTypeId, 0);
		if (original)
		{
			go = (GameObject)InstanceCachePool.NewObject(original, orgPos.transform.position, original.transform.rotation);
		}
		else
		{
			return null;
		}
        go.tag = "hero";
        go.layer = LayerMask.NameToLayer("Hero");
        System.Type sysType = System.Type.GetType(XUtil.IDIntToStr(unitInfo.unitTypeId));
        Hero hero = go.GetComponent(sysType) as Hero;
        if (hero)
        {
            Object.Destroy(hero);
        }
        hero = go.AddComponent(sysType) as Hero;
        hero.Init(unitInfo);
        return hero;
    }

    /// <summary>
    /// Sets the attack cooldown and the target point to the hero's own position, loops the stand
    /// animation when an Animation component exists, then caches the skill cameras.
    /// </summary>
    public override void PostInit()
    {
        m_missileInterval = 1.0f / Prop.Get<float>(UnitPropType.curAttackSpeed);
        TargetPoint = transform.position;

        m_animationName = ANIM_STAND;
        if (animation)
        {
            PlayUnitAnimation(m_animationName, WrapMode.Loop, false);
        }

        InitHeroSkillCamera();
    }

    /// <summary>
    /// Attack = base + grow * (level - 1) + the player's attackNum bonus. For example, base 10,
    /// grow 2, level 3 and bonus 5 give 19. Current and original attack are both set to this value.
    /// </summary>
    protected override void InitAttr_AttackNum(int curlevel)
    {
        float baseAttackNum = UnitCfg.Get<float>(UnitCfgPropType.fBasicAttackNum);
        float grwoAttackNum = UnitCfg.Get<float>(UnitCfgPropType.fGrowAttackNum);
        float realAttackNum = baseAttackNum + grwoAttackNum * (curlevel - 1);
        realAttackNum += DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.attackNum);
        Prop.Set(UnitPropType.curAttackNum, realAttackNum);
        Prop.Set(UnitPropType.orgAttackNum, realAttackNum);
    }

    /// <summary>
    /// Loads the missile effect only for heroes whose missile type is not None, then every hero
    /// effect postfix.
    /// </summary>
    protected override void InitSelfEffect()
    {
        if (UnitCfg.Get<MissileType>(UnitCfgPropType.iMissileType) != MissileType.None)
        {
            LoadUnitEffect("_missile01");
        }
        foreach (string postfix in ResourceCache.HeroEffectEx_Postfixs)
        {
            LoadUnitEffect(postfix);
        }
    }

    /// <summary>
    /// Each Find assumes the named scene object exists. The yanwu camera gets its spline root and
    /// look-at target, and the hero camera and the Hero_camera1 end pose are cached.
    /// </summary>
    protected virtual void InitHeroSkillCamera()
    {
        GameObject allCameraCurve = GameObject.Find("HeroSkillCameraCurve");

        my_target = allCameraCurve.transform.Find("target").gameObject;
        m_yanwuCamera = allCameraCurve.transform.Find("CameraYanwu");
		SplineController spline = m_yanwuCamera.GetComponent<SplineController>();
        spline.SplineRoot = allCameraCurve.transform.Find("yanwu_root1").gameObject;
        m_yanwuCamera.GetComponent<CamLookAtTarget>().m_target = my_target.transform;

        GameObject allCamera = GameObject.Find("AllCamera");
        m_heroCamera = allCamera.transform.Find("MainCamera/Hero_camera").GetComponent<Camera>();
        m_heroCameraLoseWinPos = allCamera.transform.Find("MainCamera/Hero_camera1").GetComponent<Camera>().transform;
    }

    /// <summary>
    /// Fits a given camera with look-at, spline and FOV components. The non-public "_speed" field
    /// of CamLookAtTarget is set to 1000 through reflection. The spline runs for 1.1 s and does not
    /// close.
    /// </summary>
    protected void AddScriptToYanWuCam(Transform cam)
    {
        if (cam)
        {
            GameObject allCameraCurve = GameObject.Find("HeroSkillCameraCurve");
            my_target = allCameraCurve.transform.Find("target").gameObject;
            System.Reflection.FieldInfo info;
            CamLookAtTarget script = cam.gameObject.AddComponent<CamLookAtTarget>();
            info = script.GetType().GetField("_speed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField);
            info.SetValue(script, 1000);
            script.m_target = my_target.transform;

            SplineController cameraSpline = cam.gameObject.AddComponent<SplineController>();
            cameraSpline.SplineRoot = allCameraCurve.transform.Find("yanwu_root1").gameObject;
            cameraSpline.Duration = 1.1f;
            cameraSpline.AutoClose = false;
            cam.gameObject.AddComponent<CamFovChange>();
        }
    }

    /// <summary>
    /// SetLayer puts the hero and its children on the Hero layer. The hero then faces +Z and the
    /// three Euler Y values start equal. The cooldown is zeroed so the first attack can fire at
    /// once. FindTarget is registered before Fight, so a dead target is cleared before any firing.
    /// </summary>
    void Start()
    {
        NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("Hero"));
        transform.LookAt(transform.position + new Vector3(0,0,1));
        
        m_currentEulerY = transform.eulerAngles.y;
        m_standardEulerY = transform.eulerAngles.y;
        m_targetEulerY = transform.eulerAngles.y;
        m_fire_Interval = 0;
        m_initDir = this.transform.rotation;

        UnitActions += FindTarget;
        UnitActions += RotateTo;
        UnitActions += Fight;
    }

    /// <summary>
    /// Turns the clip name into the final result; any other name leaves the result as it was. Then
    /// all battle UI elements are disabled and the BattleUI object, hidden by UpdateLoseWinAction,
    /// is active again.
    /// </summary>
    protected virtual void OnLoseWinAction(string clipName)
    {
        if (clipName == "defeat")
        {
            Singleton<Battle>.Instance.m_gameResault = Battle.GameResault.Lose;
        }
        else if (clipName == "victory")
        {
            Singleton<Battle>.Instance.m_gameResault = Battle.GameResault.Win;
        }
        
        Singleton<BattleUI>.Instance.DisableAllUI();
        Singleton<BattleUI>.Instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// Nothing runs without a Battle instance. In the End state only the lose/win sequence runs.
    /// Otherwise work happens only in Running or HeroSkillPause, in this order: cooldown tick, unit
    /// actions, buff expiry.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (!Singleton<Battle>.Instance)
        {
            return;
        }

        if(Singleton<Battle>.Instance.m_gameState == Battle.GameState.End)
        {
            UpdateLoseWinAction();
            return;
        }
        else if (Singleton<Battle>.Instance.m_gameState != Battle.GameState.Running && Singleton<Battle>.Instance.m_gameState != Battle.GameState.HeroSkillPause)
        {
            return;
        }

        UpdateAllTime();
        if (UnitActions != null && UseAction)
        {
            UnitActions();  // update Functions
        }

        UpdateChangeShowBuff();
    }

    /// <summary>
    /// Setting CurState to LoseWinAction first makes this block run once. The UI is hidden and the
    /// hero camera moves to its end pose. BeforeLose plays "defeat", BeforeWin plays "victory", and
    /// any other result plays nothing.
    /// </summary>
    protected virtual void UpdateLoseWinAction()
    {
        if(CurState != UnitState.LoseWinAction)
        {
            CurState = UnitState.LoseWinAction;

            Singleton<BattleUI>.Instance.gameObject.SetActive(false);

            m_heroCamera.transform.position = m_heroCameraLoseWinPos.position;
            m_heroCamera.transform.rotation = m_heroCameraLoseWinPos.rotation;

            if (Singleton<Battle>.Instance.m_gameResault == Battle.GameResault.BeforeLose)
            {
                PlayBeforeEndAnimation("defeat");
            }
            else if(Singleton<Battle>.Instance.m_gameResault == Battle.GameResault.BeforeWin)
            {
                PlayBeforeEndAnimation("victory");
            }
        }
    }

    /// <summary>
    /// The main camera mask is every layer except Hero and taizi. When the clip is missing,
    /// OnLoseWinAction is called directly so the result is still recorded.
    /// </summary>
    protected virtual void PlayBeforeEndAnimation(string animationName)
    {
        HeroRestPos();
        OnAfterAttack();
        Camera.main.cullingMask = -1 & ~(1 << LayerMask.NameToLayer("Hero") | 1 << LayerMask.NameToLayer("taizi"));

        if (animation && animation[animationName])
        {
            StartCoroutine(Play(animation, animationName, WrapMode.Once, true, OnLoseWinAction));
        }
        else
        {
            OnLoseWinAction(animationName);
        }
    }

    public override void UpdateAllTime()
    {
        // The value may go negative; only the <= 0 test in AttackActionProc reads it.
        m_fire_Interval -= Time.deltaTime;
    }

    /// <summary>
    /// A dead target is dropped first. The search then picks the living enemy nearest HeroOrgPos in
    /// the XZ plane, ignoring height. minDistance starts at 100, so enemies 100 or more away are
    /// never picked. The enemy is taken only when it is nearer than fFindDistance: with 30, an
    /// enemy at 25 becomes the target and Fight is added, while one at 40 removes Fight. With no
    /// enemy and fFindDistance above 100, TargetUnit becomes null and Fight stays registered, where
    /// its null check stops firing.
    /// </summary>
    public override void FindTarget()
    {
        if (TargetUnit != null)
        {
            if (TargetUnit.CurState == UnitState.Dead)
            {
                TargetUnit = null;
            }
        }

        if (TargetUnit == null)
        {
            GameObject orgPos = GameObject.Find("UnitPosition/HeroOrgPos");

            float findDistance = UnitCfg.Get<float>(UnitCfgPropType.fFindDistance);
            float minDistance = 100;
            Monster targetEnemy = null;
            foreach (Monster curUnit in Singleton<EnemySpawner>.Instance.LiveEnemyList)
            {
                if (curUnit.CurState == UnitState.Dead)
                {
                    continue;
                }
                float dx = curUnit.gameObject.transform.position.x - orgPos.transform.position.x;
                float dz = curUnit.gameObject.transform.position.z - orgPos.transform.position.z;
                float dis = Mathf.Sqrt(dx * dx + dz * dz);
                if (minDistance > dis)
                {
                    minDistance = dis;
                    targetEnemy = curUnit;
                }
            }
            if (findDistance > minDistance)
            {
                TargetUnit = targetEnemy;
                UnitActions += Fight;
            }
            else
            {
                UnitActions -= Fight;
            }
        }
    }

    public override void RotateTo()
    {
    }

    /// <summary>
    /// AttackActionProc is evaluated first, so the cooldown refills even when there is no target.
    /// </summary>
    public override void Fight()
    {
        if (AttackActionProc() && TargetUnit != null)
        {
            Fire();
        }
    }

    public override void MoveTo()
    {
    }

    // 返回true则开始攻击
    protected bool AttackActionProc()
    {
        // Returns true once the countdown reaches zero and refills it with the full interval,
        // without carrying any overshoot. With a 0.5 s interval this gives at most one attack per
        // 0.5 s.
        if (m_fire_Interval <= 0)
        {
            m_fire_Interval = m_missileInterval;
            return true;
        }
        else
        {
            return false;
        }
    }

    protected void Fire()
    {
        // AttackComing starts only from Idle with the stand animation playing; otherwise this
        // cooldown's attack is skipped.
        AttackComing();
    }

    public override bool SetDamage(Unit attacker, float damage, int flag = 0)
    {
        // The hero keeps no HP of its own: damage and HP reads and writes all go to the Battle
        // singleton.
        return Singleton<Battle>.Instance.SetBattleDamage(this, attacker, damage, flag);
    }

    public override void SetCurHp(float curHp)
    {
        Singleton<Battle>.Instance.SetCurHp(curHp);
    }

    public override float GetCurHp()
    {
        return Singleton<Battle>.Instance.GetCurHp();
    }

    public override float GetCurMaxHp()
    {
        return Singleton<Battle>.Instance.GetCurMaxHp();
    }

    public override void SetCurMaxHp(float curMaxHp)
    {
        Singleton<Battle>.Instance.SetCurMaxHp(curMaxHp);
    }

    public virtual void AddFightToArray()
    {
        // Removing a delegate that is absent does nothing, so removing then adding leaves exactly
        // one Fight entry.
        UnitActions -= Fight;
        UnitActions += Fight;
    }

    public virtual void DeleteFightFromArray()
    {
        UnitActions -= Fight;
        // Zeroing the cooldown lets the next attack fire as soon as Fight is added back.
        m_fire_Interval = 0;
    }

    public virtual void UpdateChangeShowBuff()
    {
        // During a skill pause a running timer is pushed back by each frame's delta, so paused
        // time does not use up the buff.
        if (Singleton<Battle>.Instance.m_gameState == Battle.GameState.HeroSkillPause)
        {
            if (m_changeShowBuffEndTime > 0)
            {
                m_changeShowBuffEndTime += Time.deltaTime;
            }
        }
        else
        {
            if (Time.time > m_changeShowBuffEndTime && m_isChangeShow)
            {
                // Setting level 0 goes through the setter, which clears the flag and the end time
                // and calls the off handler.
                ChangeShowBuffLevel = 0;
                OnChangeShowBuffLvUpOff();
            }
        }
    }

    public virtual void OnChangeShowBuffLvUp()
    {
        Singleton<Battle>.Instance.m_tower.OnChangeShowBuffLvUp();
        OnChangeShowBuffOn();
    }
    protected GameObject m_buffEffect = null;
    /// <summary>
    /// A Spell-state hero gets "lvup_self", and any other state gets "lvup_self_big". The effect is
    /// attached at "Bip01 Footsteps" on the Hero layer.
    /// </summary>
    public virtual void OnChangeShowBuffOn()
    {
        GameObject buffEffect = null;
        if (CurState == UnitState.Spell)
        {
            buffEffect = ResourceCache.LoadEffect("lvup_self", string.Empty);
        }
        else
        {
            buffEffect = ResourceCache.LoadEffect("lvup_self_big", string.Empty);
        }
        if (buffEffect)
        {
            m_buffEffect = XUtil.AddEffect(gameObject, buffEffect, "Bip01 Footsteps");
            m_buffEffect.name = "buffEffect";
            NGUITools.SetLayer(m_buffEffect, LayerMask.NameToLayer("Hero"));
        }
    }

    public virtual void OnChangeShowBuffLvUpOff()
    {
        Singleton<Battle>.Instance.m_tower.OnChangeShowBuffLvUpOff();
        OnChangeShowBuffOff();
    }

    public virtual void OnChangeShowBuffOff()
    {
        if (m_buffEffect)
        {
            // Detaching takes the effect out of the hero's hierarchy at once, since Destroy only
            // completes at the end of the frame.
            m_buffEffect.transform.parent = null;
            Object.Destroy(m_buffEffect);
            m_buffEffect = null;
        }
    }

    public virtual void RefreshChangeShowBuff()
    {
        // HeroEnterPos and HeroRestPos call this after changing scale and position, so the effect
        // is rebuilt with the size that matches the current state.
        if (m_isChangeShow)
        {
            OnChangeShowBuffOff();
            OnChangeShowBuffOn();
        }
    }

    public virtual void OnPickBuffItem()
    {
        // "nv_level" plays when the buff is not yet at the maximum and "nv_make" when it already
        // is. The set that follows either turns the buff on or adds another 15 s.
        if (ChangeShowBuffLevel != ChangeShowBuffMaxLevel)
        {
            AudioSystem.PlayMusic("nv_level", 0,  false,SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
        }
        else
        {
            AudioSystem.PlayMusic("nv_make", 0, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
        }
        ChangeShowBuffLevel = ChangeShowBuffMaxLevel;
    }

    public virtual void SpecialSkillStart()
    {
        // A hero that is not standing is mid-attack, so position, cameras and the after-attack
        // hook are restored first.
        CurState = UnitState.Spell;

        if (!animation.IsPlaying(ANIM_STAND))
        {
            HeroRestPos();
            CamRest();
            OnAfterAttack();
        }

        // some hero need to wait action play finished            
        StartCoroutine(StartSpecialSkill());
    }

    protected IEnumerator StartSpecialSkill()
    {
        yield return null;  // ensure animation have played idle animation.
        // Without a SkillAnimation instance nothing more happens and CurState stays Spell.
        animation.Stop();
        if (Singleton<SkillAnimation>.Instance != null)
        {
            Singleton<SkillAnimation>.Instance.ShowSpecialSkillAnimation(ReleseSpecialSkill);
        }
    }

    public virtual void ReleseSpecialSkill(bool ok)
    {
        // Runs only while the battle is Running; a false result does nothing.
        if (!Singleton<Battle>.Instance || (Singleton<Battle>.Instance.m_gameState != Battle.GameState.Running))
        {
            return;
        }

        if (ok)
        {
            // #1: watch Monster
            SpecialSkillWatch();

            // #2：Release skill action
            if (Singleton<Battle>.Instance)
            {
                // Resetting MouseEvent also stops OnAttackAnimationEvent from returning early on
                // fruit_cut.
                Singleton<Battle>.Instance.MouseEvent = MouseEventType.none;
                SpecialSkillEnter();
            }
        }
    }

    public virtual void SpecialSkillWatch()
    {
        // The watch effect is spawned on the taizi layer. The battle is paused for the skill and
        // the tower stops fighting; OnSpellYanwuEndEvent undoes both.
        GameObject watchEffect = LoadUnitEffect("_spell_01_watch");
        if (watchEffect)
        {
            GameObject watch = (GameObject)Instantiate(watchEffect);
            watch.transform.position = transform.position;
            NGUITools.SetLayer(watch, LayerMask.NameToLayer("taizi"));
        }

        Singleton<Battle>.Instance.OnHeroSkillPause(false);

        // close companion attack
        Singleton<Battle>.Instance.m_tower.DeleteFightFromArray();
    }

    public virtual void SpecialSkillEnter()
    {
        if (!Singleton<Battle>.Instance || (Singleton<Battle>.Instance.m_gameState != Battle.GameState.Running && Singleton<Battle>.Instance.m_gameState != Battle.GameState.HeroSkillPause))
        {
            return;
        }

        // OnYanwuShow is empty here, so the show itself comes from overriding classes.
        OnYanwuShow();
    }

    public virtual void AttackComing()
    {
        // AttackComing is the entry of the attack cycle: Idle, then "attack_coming", then
        // "attack", then Idle again. A BattleEndAutoDestroy is attached to the overhead effect.
        if (CurState == UnitState.Idle && animation.IsPlaying(ANIM_STAND))
        {
            CurState = UnitState.Attack;
            PlayUnitAnimation("attack_coming", WrapMode.Once, false);

            // #2: 增加使者的头顶特效            
            GameObject attComing = XUtil.AddEffect(gameObject, LoadUnitEffect("_attack_coming"), string.Empty, false);
            if(attComing)
            {
                NGUITools.SetLayer(attComing, LayerMask.NameToLayer("taizi"));
                attComing.AddComponent<BattleEndAutoDestroy>();
            }
        }
    }

    protected override void OnAttackAnimationEvent(string param)
	{
        // While fruit_cut is the mouse event, attack animation events are ignored and the hero
        // stays in the Attack state.
        if (Singleton<Battle>.Instance.MouseEvent == MouseEventType.fruit_cut)
        {
            return;
        }

        if (param == "attack")
		{
            // The "attack" event ends the cycle: a small effect plays, hero and camera are
            // restored, and CurState returns to Idle.
            GameObject theHeroAttakEffect = XUtil.AddEffect(gameObject, LoadUnitEffect("_attack_coming_small"), string.Empty, false);
            if (theHeroAttakEffect)
            {
                theHeroAttakEffect.AddComponent<BattleEndAutoDestroy>();
            }

            HeroRestPos();
            CamRest();
            CurState = UnitState.Idle;

            OnAfterAttack();
        }
        else if (param == "attack_coming")
        {
            OnBeforeAttack();

			float attackDistance = UnitCfg.Get<float>(UnitCfgPropType.fAttackDistance);

            // The hero stands attackDistance on the -Z side of the target: a target at (2,0,10)
            // with distance 3 gives (2,0,7).
            Vector3 enterPos = TargetUnittPos + new Vector3(0, 0, -attackDistance);
            HeroEnterPos(enterPos);
			PlayUnitAnimation("attack", WrapMode.Once, false);

            AudioSystem.PlayMusic(GetBeAttackedAudio(), 0,  false,SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);

            int skillId = UnitCfg.Get<int>(UnitCfgPropType.iAttackSkill);
            SkillCfgProp skillCfg = DataMgr.SkillCfgs.GetCfg(skillId);
            if (skillCfg != null)
            {
                // Each attack adds a new HeroSkill component, which casts 0.5 above the hero using
                // the hero's rotation.
                HeroSkill hSkill = gameObject.AddComponent<HeroSkill>();
                if (hSkill)
                {
                    hSkill.Spell(transform.position + new Vector3(0, 0.5f, 0), skillId, transform.rotation);
                }
            }
        }
    }

    protected virtual void OnBeforeAttack()
    { }

    protected virtual void OnAfterAttack()
    {}

    protected virtual void OnYanwuShow()
	{}

    protected virtual void OnSpellYanwuEndEvent(string param)
    {
        try
        {
            AddYanwuEffect2();
            if (m_yanwu)
            {
                // Default is not excluded by the main camera mask that CamRest sets, so the flurry
                // becomes visible there.
                NGUITools.SetLayer(m_yanwu, LayerMask.NameToLayer("Default"));   
            }

            HeroRestPos();
            CamRest();
            Singleton<CameraUI>.Instance.camera.enabled = true;
            if (animation && animation["spell_01_flurry"])
            {
                animation["spell_01_flurry"].speed = 1;
            }

            // Fighting and the battle resume before the hit effects are added to every living
            // enemy.
            Singleton<Battle>.Instance.m_tower.AddFightToArray();

            Singleton<Battle>.Instance.OnHeroSkillResume(false);

            //yanwu effect
            foreach (Monster curUnit in Singleton<EnemySpawner>.Instance.LiveEnemyList)
            {
                AddYanwuHit(curUnit.gameObject);
            }

            // When "spell_01_end" exists, its animation event ends the spell through
            // OnSpellAnimationEvent; otherwise the spell ends here. An exception skips the
            // remaining steps and shows an error tip.
            if (animation && animation["spell_01_end"])
            {
                PlayUnitAnimation("spell_01_end", WrapMode.Once, false);
            }
            else
            {
                OnSpellEnd();
            }
        }
        catch (System.Exception e)
        {
            XUtil.ShowErrorTip("OnSpellYanwuEndEvent ERROR: " + e.Message);
        }
    }

    protected virtual void OnSpellYanwuHalfEvent(string param)
    {
        try
        {
            // Only the "spell_01_flurry" event adds the effect, and AddYanwuEffect creates it only
            // once.
            if (param == "spell_01_flurry")
            {
                AddYanwuEffect();
            }
        }
        catch (System.Exception e)
        {
            XUtil.ShowErrorTip("OnSpellYanwuHalfEvent ERROR: " + e.Message);
        }
    }

	protected override void OnSpellAnimationEvent(string param)
	{
        try
        {
            if (param == "spell_01_end")
            {
                OnSpellEnd();
            }
        }
        catch(System.Exception e)
        {
            XUtil.ShowErrorTip("OnSpellAnimationEvent ERROR: " + e.Message);
        }
	}

    protected virtual void OnSpellEnd()
    {
        // Returning to Idle with the stand loop lets AttackComing start again.
        CurState = UnitState.Idle;
        PlayUnitAnimation(ANIM_STAND, WrapMode.Loop, false);
    }

	protected virtual void HeroEnterPos(Vector3 enterPos)
	{
        // During an attack the hero camera renders only taizi and the main camera renders
        // everything else. The scale is a fixed 1.5, whatever fScale says.
        m_heroCamera.cullingMask = 1 << LayerMask.NameToLayer("taizi");
        Camera.main.cullingMask = -1 & ~(1 << LayerMask.NameToLayer("taizi"));

        float heroscale = 1.5f;
        transform.localScale = new Vector3(heroscale, heroscale, heroscale);
        transform.position = enterPos;
        RefreshChangeShowBuff();
	}

    protected virtual void HeroRestPos()
	{
		try
		{
		    // Restores the configured scale. The hero camera renders Hero and taizi, and the hero
		    // goes back to HeroOrgPos. An exception is only logged and the remaining steps are
		    // skipped.
		    float attackheroscale = UnitCfg.Get<float>(UnitCfgPropType.fScale);

            transform.localScale = new Vector3(attackheroscale, attackheroscale, attackheroscale);
			m_heroCamera.cullingMask = 1 << LayerMask.NameToLayer("Hero") | 1 << LayerMask.NameToLayer("taizi");
			transform.position = GameObject.Find("UnitPosition/HeroOrgPos").transform.position;
            RefreshChangeShowBuff();
            PlayUnitAnimation(ANIM_STAND, WrapMode.Loop, false);
		}
		catch(System.Exception e)
		{
            Debug.Log("HeroRestPos: " + e.Message);
		}
	}

	protected virtual void CamRest()
	{
		// 摄像机回位
        m_yanwuCamera.gameObject.SetActive(false);
        // After this, Hero and taizi layers are seen only through the hero camera.
        Camera.main.cullingMask = -1 & ~(1 << LayerMask.NameToLayer("Hero") | 1 << LayerMask.NameToLayer("taizi"));
	}

	protected virtual void DelYanwuEffect(GameObject yanwuEffect)
	{
		if (yanwuEffect)
		{
			Destroy(yanwuEffect);
		}
	}

	protected virtual void AddYanwuEffect()
	{
        GameObject yanwuLoadRes = LoadUnitEffect("_spell_01_flurry");
        if (!yanwuLoadRes)
        {
            return;
        }
        // X and Z come from HeroSpellPos and Y from the prefab. The rotation adds the hero's and
        // the prefab's Euler angles component by component.
        Vector3 pos = GameObject.Find("UnitPosition/HeroSpellPos").transform.position;
        Vector3 selfEulerAngle = transform.rotation.eulerAngles;
        Vector3 effectEulerAngle = yanwuLoadRes.transform.rotation.eulerAngles;
        Vector3 effectAllAngle = selfEulerAngle + effectEulerAngle;

        Vector3 effectPos = new Vector3(pos.x, yanwuLoadRes.transform.position.y, pos.z);
		if (!m_yanwu)
		{
			m_yanwu = (GameObject)Instantiate(yanwuLoadRes, effectPos, Quaternion.Euler(effectAllAngle));
            NGUITools.SetLayer(m_yanwu, LayerMask.NameToLayer("Hero"));
		}
	}

	protected virtual void AddYanwuEffect2()
	{
        // Both prefabs must load. The placement uses the flurry prefab's height and rotation, but
        // the end prefab is the one instantiated, and m_yanwu2 is replaced each call.
        GameObject yanwuLoadRes = LoadUnitEffect("_spell_01_flurry");
        if (!yanwuLoadRes)
        {
            return;
        }
        GameObject yanwuEndLoadRes = LoadUnitEffect("_spell_01_flurry_end");
        if (!yanwuEndLoadRes)
        {
            return;
        }
        Vector3 pos = GameObject.Find("UnitPosition/HeroSpellPos").transform.position;
        Vector3 selfEulerAngle = transform.rotation.eulerAngles;
        Vector3 effectEulerAngle = yanwuLoadRes.transform.rotation.eulerAngles;
        Vector3 effectAllAngle = selfEulerAngle + effectEulerAngle;

        Vector3 effectPos = new Vector3(pos.x, yanwuLoadRes.transform.position.y, pos.z);
        m_yanwu2 = (GameObject)Instantiate(yanwuEndLoadRes, effectPos, Quaternion.Euler(effectAllAngle));
	}

	protected virtual void AddYanwuHit(GameObject go)
	{
        GameObject yanwuHitLoadRes = LoadUnitEffect("_spell_01_flurry_end_hit");
        // The hit effect sits on the enemy's "Chest Ref" and has a 2 s lifetime.
        XUtil.AddEffectWithDeadTime(go, yanwuHitLoadRes, "Chest Ref", 2f);
	}
}
