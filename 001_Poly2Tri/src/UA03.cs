/*
 * Drives a hero that auto-attacks the nearest live monster and whose special skill is a close-up
 * show ending in area damage. Start builds the UnitActions chain, and FindTarget adds Fight to it
 * or removes it depending on whether a monster is in range. The skill runs SpecialSkillWatch,
 * which pauses the battle and stops the tower, then SpecialSkillEnter and OnYanwuShow.
 * OnSpellYanwuEndEvent then restores the cameras and the tower. On spell_01_end,
 * OnSpellAnimationEvent damages live monsters in the damage zone and resumes the battle.
 */
using UnityEngine;

public class UA03 : Hero
{
	// Use this for initialization
    public override void PostInit()
    {
        // Inverse of attack speed, so speed 4 gives 0.25 seconds between shots.
        m_missileInterval = 1f / Prop.Get<float>(UnitPropType.curAttackSpeed);
        TargetPoint = transform.position;
        m_animationName = ANIM_STAND;
        if (animation) {
            PlayUnitAnimation(m_animationName, WrapMode.Loop, false);
        }

        InitHeroSkillCamera();

        // Requests both skill effects ahead of the show; the returned objects are not kept here.
        LoadUnitEffect("_bkill01");
        LoadUnitEffect("_bkill02");
    }

    void Start()
    {
        NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("Hero"));
        transform.LookAt(transform.position + new Vector3(0, 0, 1));
        m_currentEulerY = transform.eulerAngles.y;
        m_standardEulerY = transform.eulerAngles.y;
        m_targetEulerY = transform.eulerAngles.y;

        m_fire_Interval = 0;
        m_initDir = transform.rotation;

        // Handlers run in subscription order: search, then rotate, then fight.
        UnitActions += this.FindTarget;
        UnitActions += this.RotateTo;
        UnitActions += this.Fight;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
	}
    public override void UpdateAllTime()		//更新时间
    {
        // Counts down without a floor; Start and DeleteFightFromArray set it to zero.
        m_fire_Interval -= Time.deltaTime;
    }

    #region 技能处理
    public override void FindTarget() {        //找目标
        //如果已经找到了目标，而目标死了
        if (TargetUnit != null) {
            if (TargetUnit.CurState == UnitState.Dead)
                TargetUnit = null;
        }
        if (TargetUnit == null) {
            // Distance is taken from the HeroOrgPos anchor in the XZ plane only.
            GameObject heroOrg = GameObject.Find("UnitPosition/HeroOrgPos");
            float distance = UnitCfg.Get<float>(UnitCfgPropType.fFindDistance);
            // With a starting minimum of 100, monsters 100 or more units away are never chosen.
            float minDistance = 100;
            Monster minMonster = null;
            //在所有跑动中的怪物里面，找到离自己最近的那个
            foreach (var monster in Singleton<EnemySpawner>.Instance.LiveEnemyList) {
                if (monster.CurState == UnitState.Dead)
                    continue;
                float x = monster.gameObject.transform.position.x - heroOrg.transform.position.x;
                float z = monster.gameObject.transform.position.z - heroOrg.transform.position.z;
                float sum = (float)Mathf.Sqrt(x * x + z * z);
                if (minDistance > sum) {
                    minDistance = sum;
                    minMonster = monster;
                }
            }
            // The target is kept only when nearer than fFindDistance, such as 6 against 10.
            // Otherwise Fight leaves the chain until a later search succeeds.
            if (distance > minDistance) {
                TargetUnit = minMonster;
                AddFightToArray();
            }
            else {
                UnitActions -= this.Fight;
            }
        }
    }
    public override void RotateTo() {          //旋转朝向
	}
    public override void Fight() {             //攻击
        if (AttackActionProc() && TargetUnit != null) {
            Fire();
        }
    }
    public override void MoveTo() {             //移动朝向
    }
    public override void AddFightToArray() {
        // Remove-then-add keeps a single Fight subscription.
        UnitActions -= this.Fight;
        UnitActions += this.Fight;
    }
    public override void DeleteFightFromArray() {
        UnitActions -= this.Fight;
        m_fire_Interval = 0;
    }
    #endregion

    #region 特殊技能
    //---骇人听闻
    public override void SpecialSkillWatch() {
        GameObject watch = LoadUnitEffect("_spell_01_watch");
        if (watch) {
            GameObject watchClone = (GameObject)Object.Instantiate(watch);
            watchClone.transform.position = transform.position;

            NGUITools.SetLayer(watchClone, LayerMask.NameToLayer("taizi"));
        }

        // OnSpellYanwuEndEvent restores the tower, and OnSpellAnimationEvent resumes the battle.
        Singleton<Battle>.Instance.OnHeroSkillPause(false);
        Singleton<Battle>.Instance.m_tower.DeleteFightFromArray();
    }
    public override void SpecialSkillEnter() {  //技能从手机ui上释放
        // Also runs while the battle is in the HeroSkillPause state.
        if (!Singleton<Battle>.Instance || (Singleton<Battle>.Instance.m_gameState != Battle.GameState.Running && Singleton<Battle>.Instance.m_gameState != Battle.GameState.HeroSkillPause))
            return;
        
        OnYanwuShow();
    }

    public override void AttackComing() {
        // Only starts from idle with the stand clip playing; the Attack state blocks re-entry
        // until the attack event sets Idle.
        if (CurState == UnitState.Idle && animation.IsPlaying(ANIM_STAND)) {
            CurState = UnitState.Attack;
            PlayUnitAnimation("attack_coming", WrapMode.ClampForever, false);
            GameObject go = XUtil.AddEffect(gameObject, LoadUnitEffect("_attack_coming"), string.Empty);
            if (go) {
                NGUITools.SetLayer(go, LayerMask.NameToLayer("taizi"));
                go.AddComponent<BattleEndAutoDestroy>();
            }

            Ghost g = gameObject.AddComponent<Ghost>();
            g.Init("attack_coming", "Texture/Materials/glow_0005_ab_hui03", 0.07f);
            g.AddGhostRange(0.01f, 0.3f);

        }
    }

    protected override void OnAttackAnimationEvent(string param) {
        if (param == "attack") {
            GameObject effect = LoadUnitEffect("_attack_coming_small");
            GameObject go = XUtil.AddEffect(gameObject, effect, string.Empty);
            if (go) {
                go.AddComponent<BattleEndAutoDestroy>();
            }

            HeroRestPos();
            CamRest();
            CurState = UnitState.Idle;
            OnAfterAttack();
        }
        else if (param == "attack_coming") {
            OnBeforeAttack();

            if (TargetUnit != null) {
                TargetUnit = TargetUnit;
            }
            float distance = UnitCfg.Get<float>(UnitCfgPropType.fAttackDistance);
            // The hero stands fAttackDistance short of the target along -Z.
            Vector3 lookAt = TargetUnittPos + new Vector3(0, 0, -distance);
            HeroEnterPos(lookAt);
            PlayUnitAnimation("attack", WrapMode.ClampForever, false);
            AudioSystem.PlayMusic(GetAttackAudio(), 0f, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);

            Ghost g = gameObject.AddComponent<Ghost>();
            g.Init("attack", "Texture/Materials/glow_0005_ab_hui03", 0.07f);
            g.AddGhostRange(0f, 0.53f);

            int attackSkill = UnitCfg.Get<int>(UnitCfgPropType.iAttackSkill);
            SkillCfgProp skillCfg = DataMgr.SkillCfgs.GetCfg(attackSkill);
            if (skillCfg != null) {
                HeroSkill heroSkill = gameObject.AddComponent<HeroSkill>();
                if (heroSkill) {
                    heroSkill.Spell(transform.position + new Vector3(0, 0.5f, 0), attackSkill, transform.rotation);
                }
            }
        }
    }
    #endregion

    //boss技能特写专用
    protected override void OnYanwuShow() {
        Vector3 pos = GameObject.Find("UnitPosition/HeroSpellPos").transform.position;

        // Only the close-up camera keeps drawing: the UI camera is turned off and the main and
        // hero camera masks are emptied. The hero is enlarged 1.5 times at the spell position.
        CameraUI.Instance.camera.enabled = false;
        Camera.main.cullingMask = 0;
        m_heroCamera.cullingMask = 0;
        float sizeScale = 1.5f;
        transform.localScale = new Vector3(sizeScale, sizeScale, sizeScale);
        transform.position = pos;
        m_yanwuCamera.gameObject.SetActive(true);

        GameObject effect = LoadUnitEffect("_bkill01");
        if (effect) {
            GameObject go = (GameObject)Object.Instantiate(effect);
            go.transform.position = GameObject.Find("UnitPosition/HeroSpellPos").transform.position;
            NGUITools.SetLayer(go, LayerMask.NameToLayer("Hero"));
        }
        RefreshChangeShowBuff();

        PlayUnitAnimation("spell_01_flurry", WrapMode.ClampForever, false);
        PlaySkillAudio(UnitCfgPropType.iSkill1, SkillCfgPropType.sAudioOrder2);
    }

    protected override void OnSpellYanwuEndEvent(string param) {
        try {         
			AddYanwuEffect2();

            HeroRestPos();
            CamRest();
            CameraUI.Instance.camera.enabled = true;

            if (animation && animation["spell_01_flurry"]) {
                animation["spell_01_flurry"].speed = 1f;
            }

            // The tower fights again here, while the battle itself resumes later in
            // OnSpellAnimationEvent.
            Singleton<Battle>.Instance.m_tower.AddFightToArray();
            // Every live monster gets the hit effect, whether or not it is in the damage zone.
            foreach (Monster m in Singleton<EnemySpawner>.Instance.LiveEnemyList) {
                AddYanwuHit(m.gameObject);
            }

            if (animation && animation["spell_01_end"]) {
                PlayUnitAnimation("spell_01_end", WrapMode.ClampForever, false);
            }
            else {
                // Without an end clip no spell_01_end event occurs, so the end handling is run here
                // directly to deal the area damage and resume the battle.
                OnSpellAnimationEvent("spell_01_end");
            }

        }
        catch (System.Exception ex) {
            XUtil.ShowErrorTip("OnSpellYanwuEndEvent ERROR: " + ex.Message);
        }
    }
    protected override void OnSpellAnimationEvent(string param) {//技能结束对怪物伤害的处理
        try {
            if (param == "spell_01_end") {
                OnSpellEnd();

                int skillID = Singleton<Battle>.Instance.m_hero.UnitCfg.Get<int>(UnitCfgPropType.iSkill1);
                SkillCfgProp cfg = DataMgr.SkillCfgs.GetCfg(skillID);
                // Without a skill config this returns before dealing damage and before
                // OnHeroSkillResume.
                if (cfg == null) {
                    return;
                }
                
                float damageScale = cfg.Get<float>(SkillCfgPropType.fDamagePercent);
                float damageFix = cfg.Get<float>(SkillCfgPropType.fDamageFix);
                // For example, attack 100 with fDamagePercent 1.5 and fDamageFix 20 gives 170 to
                // each monster in the damage zone, with no scaling per monster.
                float damage = Prop.Get<float>(UnitPropType.curAttackNum) * damageScale + damageFix;
           
                foreach (Monster m in Singleton<EnemySpawner>.Instance.LiveEnemyList) {
                    if (m.IsInDamageZone()) {
                        m.SetDamage(this, damage);
                    }
                }

                // The battle resumes only after the damage has been dealt.
                Singleton<Battle>.Instance.OnHeroSkillResume(false);
            }
        }
        catch (System.Exception ex) {
            XUtil.ShowErrorTip("OnSpellAnimationEvent ERROR: " + ex.Message);
        }
    }


	protected override void AddYanwuEffect ()
	{
		// Creates the _bkill01 instance only when m_yanwu is not set; later calls leave an
		// existing one in place.
		GameObject yanwu = LoadUnitEffect("_bkill01");
		if(!yanwu)
			return;
		Vector3 targetPos = GameObject.Find("UnitPosition/HeroSpellPos").transform.position;
		Vector3 nowEulerAngle = transform.rotation.eulerAngles;
		Vector3 effectEulerAngle = yanwu.transform.rotation.eulerAngles;
		
		// The spawn point takes x and z from the spell anchor and height from the effect prefab,
		// and the rotation adds the hero's and the prefab's Euler angles.
		Vector3 finalPos = new Vector3(targetPos.x,yanwu.transform.position.y,targetPos.z);
		if(!m_yanwu)
		{
			m_yanwu = (GameObject)Object.Instantiate(yanwu,finalPos,Quaternion.Euler(nowEulerAngle+effectEulerAngle));
			NGUITools.SetLayer(m_yanwu,LayerMask.NameToLayer("Hero"));
		}
	}
	
	protected override void AddYanwuEffect2 ()
	{
		GameObject yanwu = LoadUnitEffect("_bkill02");
		if(!yanwu)
			return;
		Vector3 targetPos = GameObject.Find("UnitPosition/HeroSpellPos").transform.position;
		Vector3 nowEulerAngle = transform.rotation.eulerAngles;
		Vector3 effectEulerAngle = yanwu.transform.rotation.eulerAngles;
		
		Vector3 finalPos = new Vector3(targetPos.x,yanwu.transform.position.y,targetPos.z);
		// Each call creates a new instance and overwrites m_yanwu2.
		m_yanwu2 = (GameObject)Object.Instantiate(yanwu,finalPos,Quaternion.Euler(nowEulerAngle+effectEulerAngle));
	}
}
