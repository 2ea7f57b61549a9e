/*
 * Drives a hero that auto-attacks the nearest live monster and whose special skill is a timed
 * swipe phase followed by a close-up show. Start builds the UnitActions chain; FindTarget picks a
 * target and adds Fight to the chain or removes it as targets come into or go out of range. The
 * skill runs ReleseSpecialSkill, then SpecialSkillWatch, then a FruitCut component. That component
 * is given OnFruitCutIDJudge for ray hits and OnFruitCutDestroy for its end, which leads to
 * SpecialSkillEnter, OnYanwuShow and OnSpellYanwuEndEvent, where OnFruitCutEnd deals the damage.
 * Both dictionaries are keyed by monster GameObject instance ID and are cleared at each skill
 * start.
 */
using UnityEngine;
using System.Collections.Generic;

public class UA02 : Hero {
    //飞刀斩果皮相关数据
    private Dictionary<int, int> m_fruitCutIdList = new Dictionary<int, int>();
	//飞刀斩果皮相关数据
    private Dictionary<int, CutUnit> m_fruitCutUnitList = new Dictionary<int, CutUnit>();  
	// Use this for initialization
	public override void PostInit()
	{
        // Seconds between shots is the inverse of attack speed, so speed 2 gives 0.5; a zero speed
        // yields float infinity rather than an exception.
        m_missileInterval = 1f / Prop.Get<float>(UnitPropType.curAttackSpeed);
        TargetPoint = transform.position;
        m_animationName = ANIM_STAND;
        if (animation) {
			//播放攻击动作
            PlayUnitAnimation(m_animationName, WrapMode.Loop, false);
        }

        InitHeroSkillCamera();
	}

    void Start()
    {
        NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("Hero"));
        // Faces world +Z, and the three yaw fields below all start from this heading.
        transform.LookAt(transform.position + new Vector3(0, 0, 1));
        m_currentEulerY = transform.eulerAngles.y;
        m_standardEulerY = transform.eulerAngles.y;
        m_targetEulerY = transform.eulerAngles.y;

        m_fire_Interval = 0;
        m_initDir = transform.rotation;

        // Subscription order sets call order: target search, then rotation, then fighting.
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
        // Counts down with no lower bound; only Start and DeleteFightFromArray set it back to
        // zero.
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
            // Distances are measured from the HeroOrgPos anchor, not the hero's own transform, and
            // only in the XZ plane.
            GameObject heroOrg = GameObject.Find("UnitPosition/HeroOrgPos");
            float distance = UnitCfg.Get<float>(UnitCfgPropType.fFindDistance);
            // Starting at 100 means monsters 100 or more units away are never picked, whatever
            // fFindDistance is.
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
            // Example: a nearest monster at 8 with fFindDistance 10 becomes the target, but at 12
            // Fight is unsubscribed until a later search succeeds. With no live monster
            // minDistance stays 100.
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
        // Removing first keeps Fight in the chain at most once, however often this is called;
        // removing an absent handler does nothing.
        UnitActions -= this.Fight;
        UnitActions += this.Fight;
    }
    public override void DeleteFightFromArray() {
        UnitActions -= this.Fight;
        m_fire_Interval = 0;
    }
    #endregion

    #region 特殊技能

    //---释放飞刀斩果皮特技
    public override void ReleseSpecialSkill(bool ok) {
        // The skill is ignored unless a battle exists and is running.
        if (!Singleton<Battle>.Instance || Singleton<Battle>.Instance.m_gameState != Battle.GameState.Running)
            return;

        if (ok) {
            SpecialSkillWatch();

            if (Singleton<Battle>.Instance) {

                //初始化飞刀斩果皮数据
                m_fruitCutUnitList.Clear();
                m_fruitCutIdList.Clear();

                float time = 3f;
                Singleton<Battle>.Instance.MouseEvent = MouseEventType.fruit_cut;
                FruitCut fc = Singleton<Battle>.Instance.gameObject.GetComponent<FruitCut>();
                // Any leftover FruitCut is destroyed so the new one carries this cast's callbacks
                // and time limit.
                if (fc) {
                    Destroy(fc);
                }
                fc = Singleton<Battle>.Instance.gameObject.AddComponent<FruitCut>();
                fc.Init(OnFruitCutIDJudge, OnFruitCutDestroy);
                fc.MaxMagicUseTime = time;

                AudioSystem.PlayMusic("guan_setting", 0f, false, SoundType.BGM, PreSoundStateChange.STATECHANGE_PAUSE);
				// During the swipe phase the hero camera renders only the taizi layer, which is
				// the layer the watch effect is put on.
				m_heroCamera.cullingMask = 1<<LayerMask.NameToLayer("taizi");

                //guide
                if (m_guideFunc != null) {
                    m_guideFunc();
                    m_guideFunc = null;
                }
            }
        }
    }
    protected bool OnFruitCutIDJudge(RaycastHit[] hits) {

        bool hasNew = false;

        //1.初始化List
        List<int> keyArray = new List<int>(m_fruitCutIdList.Keys);
        foreach (int it in keyArray) {
            if (m_fruitCutIdList[it] != 0) {
                m_fruitCutIdList[it] = 2;
            }
        }

        //2.更新List关系
        int hitNum = 0;
        // Step 2 skips hits without a Monster component. A tracked monster still at 2 is set to 1.
        // An untracked one is a new cut: it gets the hit effect, and its m_cutNum rises if it was
        // cut earlier in this cast, so swiping in, out and in again adds one.
        for (int i = 0; i < hits.Length; ++i) {
            Monster monster = hits[i].transform.GetComponent<Monster>();
            if (monster != null) {
                hitNum++;

                int instanceId = monster.gameObject.GetInstanceID();
                if (m_fruitCutIdList.ContainsKey(instanceId)) {
                    if (m_fruitCutIdList[instanceId] == 2) {
                        m_fruitCutIdList[instanceId] = 1;
                    }
                }
                else {
                    hasNew = true;

                    //到达飞刀斩果皮的怪物添加被切动画
                    AddCutFruitHit(monster.gameObject);

                    m_fruitCutIdList.Add(instanceId, instanceId);
                    if (m_fruitCutUnitList.ContainsKey(instanceId)) {
                        m_fruitCutUnitList[instanceId].m_cutNum++;
                    }
                    else {
                        CutUnit cu = new CutUnit(monster, 0);
                        m_fruitCutUnitList.Add(instanceId, cu);
                    }
                }
            }
        }

        //3.将hit再存储检测列表中的从队列中删除
        keyArray = new List<int>(m_fruitCutIdList.Keys);
        int leaveNum = 0;
        foreach (int it in keyArray) {
            if (m_fruitCutIdList[it] == 2) {
                m_fruitCutIdList.Remove(it);
            }
            else if (m_fruitCutIdList[it] != 1) {
                foreach (KeyValuePair<int, CutUnit> cu in m_fruitCutUnitList) {
                    if (cu.Key == it && cu.Value.m_unit == null) {
                        m_fruitCutUnitList.Remove(cu.Key);
                        m_fruitCutIdList.Remove(it);
                        break;
                    }
                }
                leaveNum++;
            }
        }
        // True when at least one monster entered the blade in this pass.
        return hasNew;
    }
    protected void OnFruitCutDestroy() {
        // Brings back the music that was paused when the skill started.
        AudioSystem.PlayFormerMusic(true, 1f, PreSoundStateChange.STATECHANGE_STOP);
        if (Singleton<Battle>.Instance) {
            Singleton<Battle>.Instance.MouseEvent = MouseEventType.none;
        }
        //guide
        if (m_guideFunc != null) {
            m_guideFunc();
            m_guideFunc = null;
        }
        // Ends the swipe phase by starting the close-up show.
        SpecialSkillEnter();
    }
    protected void OnFruitCutEnd() {//技能结束对飞刀划过的对怪物添加伤害
        int skillID = Singleton<Battle>.Instance.m_hero.UnitCfg.Get<int>(UnitCfgPropType.iSkill1);
        SkillCfgProp cfg = DataMgr.SkillCfgs.GetCfg(skillID);
        if (cfg == null) {
            return;
        }

        // Base damage is attack times fDamagePercent plus fDamageFix.
        float damage = Prop.Get<float>(UnitPropType.curAttackNum) * cfg.Get<float>(SkillCfgPropType.fDamagePercent) + cfg.Get<float>(SkillCfgPropType.fDamageFix);

        foreach (KeyValuePair<int, CutUnit> cu in m_fruitCutUnitList) {
            Monster monster = (cu.Value.m_unit as Monster);
            // Destroyed units fail the Unity null check, and monsters outside the damage zone take
            // nothing.
            if (monster && monster.IsInDamageZone()) {
                // Each cut monster gets half the base damage plus 1% of it per m_cutNum, capped at
                // 1.5 times the base. For base 200 with m_cutNum 10 this gives 100 + 20 = 120, and
                // an m_cutNum of 100 or more reaches the cap of 300. The float cast keeps
                // m_cutNum/100 from truncating to zero.
                float realDamage = damage * 0.5f + (float)(cu.Value.m_cutNum) / 100 * damage;
                realDamage = Mathf.Min(realDamage, damage * 1.5f);
                monster.SetDamage(this, realDamage);
            }
        }

        PlaySkillAudio(UnitCfgPropType.iSkill1, SkillCfgPropType.sAudioOrder3);
    }
    //---特技

    protected void AddCutFruitHit(GameObject go) {
        GameObject effect = LoadUnitEffect("_spell_01_flurry_hit");
        XUtil.AddEffectWithDeadTime(go, effect, "Chest Ref", 2f);
    }

    //===Skill4 飞刀斩果皮
    public override void SpecialSkillWatch() {
        GameObject watch = LoadUnitEffect("_spell_01_watch");
        if (watch) {
            GameObject watchClone = (GameObject)Object.Instantiate(watch);
            watchClone.transform.position = transform.position;

            NGUITools.SetLayer(watchClone, LayerMask.NameToLayer("taizi"));
        }

        // Pauses the battle for the skill and takes the tower's Fight out of its chain;
        // OnSpellYanwuEndEvent undoes both.
        Singleton<Battle>.Instance.OnHeroSkillPause(false);
        Singleton<Battle>.Instance.m_tower.DeleteFightFromArray();
    }
    public override void SpecialSkillEnter() {  
        // Also accepts the HeroSkillPause state, so it can still run while the battle is paused
        // for the skill.
        if (!Singleton<Battle>.Instance || (Singleton<Battle>.Instance.m_gameState != Battle.GameState.Running && Singleton<Battle>.Instance.m_gameState != Battle.GameState.HeroSkillPause))
            return;
        
        OnYanwuShow();
    }

    public override void AttackComing() {
        // Starts only from idle with the stand clip playing; the Attack state blocks re-entry
        // until the attack event sets Idle again.
        if (CurState == UnitState.Idle && animation.IsPlaying(ANIM_STAND)) {
            CurState = UnitState.Attack;
            PlayUnitAnimation("attack_coming", WrapMode.ClampForever, false);
            GameObject go = XUtil.AddEffect(gameObject, LoadUnitEffect("_attack_coming"), string.Empty);
            if (go) {
                NGUITools.SetLayer(go, LayerMask.NameToLayer("taizi"));
                go.AddComponent<BattleEndAutoDestroy>();
            }

            Ghost g = gameObject.AddComponent<Ghost>();
            g.Init("attack_coming", "Texture/Materials/glow_0005_ab_hui01", 0.07f);
            g.AddGhostRange(0.01f, 0.3f);

        }
    }

    protected override void OnAttackAnimationEvent(string param) {
        // Attack events are ignored while the swipe phase owns mouse input.
        if (Singleton<Battle>.Instance.MouseEvent == MouseEventType.fruit_cut)
            return;
        // At the end of the attack clip the hero and camera go back and the state returns to Idle.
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
            // Places the hero fAttackDistance short of the target along -Z, so a target at z 10
            // with distance 2 puts the hero at z 8.
            Vector3 lookAt = TargetUnittPos + new Vector3(0, 0, -distance);
            HeroEnterPos(lookAt);
            PlayUnitAnimation("attack", WrapMode.ClampForever, false);
            AudioSystem.PlayMusic(GetAttackAudio(), 0f, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);

            Ghost g = gameObject.AddComponent<Ghost>();
            g.Init("attack", "Texture/Materials/glow_0005_ab_hui01", 0.07f);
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

        // Turns off the UI camera and empties the main and hero camera masks, so only the close-up
        // camera shows the hero, enlarged 1.5 times at the spell position.
        CameraUI.Instance.camera.enabled = false;
        Camera.main.cullingMask = 0;
        m_heroCamera.cullingMask = 0;
        float sizeScale = 1.5f;
        transform.localScale = new Vector3(sizeScale, sizeScale, sizeScale);
        transform.position = pos;
        m_yanwuCamera.gameObject.SetActive(true);

        GameObject effect = LoadUnitEffect("_spell_01_flurry03");
        if (effect) {
            GameObject go = (GameObject)Object.Instantiate(effect);
            go.transform.position = GameObject.Find("UnitPosition/HeroSpellPos").transform.position;
            Destroy(go, 2f);
            NGUITools.SetLayer(go, LayerMask.NameToLayer("Hero"));
        }
        RefreshChangeShowBuff();

        PlayUnitAnimation("spell_01_flurry", WrapMode.ClampForever, false);
        PlaySkillAudio(UnitCfgPropType.iSkill1, SkillCfgPropType.sAudioOrder2);
    }


    protected override void OnSpellYanwuEndEvent(string param) {
        try {
			AddYanwuEffect2();
			// Moves the lingering close-up effect back to the Default layer.
			if(m_yanwu)
				NGUITools.SetLayer(m_yanwu, LayerMask.NameToLayer("Default"));
			

            HeroRestPos();
            CamRest();
            CameraUI.Instance.camera.enabled = true;

            if (animation && animation["spell_01_flurry"]) {
                animation["spell_01_flurry"].speed = 1f;
            }

            // Undoes SpecialSkillWatch: the tower fights again and the battle resumes.
            Singleton<Battle>.Instance.m_tower.AddFightToArray();
            Singleton<Battle>.Instance.OnHeroSkillResume(false);
            foreach (Monster m in Singleton<EnemySpawner>.Instance.LiveEnemyList) {
                AddYanwuHit(m.gameObject);
            }


			// Cut damage is applied before the end clip starts.
			OnFruitCutEnd();
            // Without an end clip no end event arrives, so the spell is finished here directly.
            if (animation && animation["spell_01_end"]) {
                PlayUnitAnimation("spell_01_end", WrapMode.ClampForever, false);
            }
            else {
                OnSpellEnd();
            }

        }
        catch (System.Exception ex) {
            // An exception during cleanup is shown as an error tip instead of propagating.
            XUtil.ShowErrorTip("OnSpellYanwuEndEvent ERROR: " + ex.Message);
        }
    }
    protected override void OnSpellAnimationEvent(string param) {
        try {
            if (param == "spell_01_end") {
                OnSpellEnd();
            }
        }
        catch (System.Exception ex) {
            XUtil.ShowErrorTip("OnSpellAnimationEvent ERROR: " + ex.Message);
        }
    }


}
