/*
 * Controls a hero that targets the nearest live monster and whose special skill includes a short
 * tap mini-game, where the tap count raises the damage. Start subscribes FindTarget, RotateTo and
 * Fight to UnitActions. FindTarget drops Fight when nothing is in range and restores it when a
 * target appears. SpecialSkillWatch pauses the battle and stops the tower firing.
 * SpecialSkillEnter leads through OnYanwuShow to OnEnterSpecialSkillUI, which opens the tap UI;
 * OnSpecialSkillUpdate then spawns button waves. OnSpellYanwuEndEvent resumes the battle and
 * closes the UI, which deals the damage. The m_specialSkill fields carry the mini-game state
 * between these steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class UA01 : Hero
{
    #region - Prop -
    /// <summary>
    /// The battle UI root, cached on first use. It is hidden while the tap UI is shown and shown
    /// again on exit.
    /// </summary>
    GameObject m_uiRoot;
    /// <summary>
    /// Instantiated once from the SkillPlayPlane prefab and reused. Whether it is active decides
    /// whether OnSpecialSkillUpdate does anything.
    /// </summary>
    GameObject m_specialSkillUI;
    /// <summary>
    /// Hidden template child that is cloned once for each tap button.
    /// </summary>
    GameObject m_specialSkillUIClickBtn;

    /// <summary>
    /// Seconds since the tap UI opened. It is compared against m_specialSkillRefreshIdx to time the
    /// waves.
    /// </summary>
    float m_specialSkillStartTime = 0;
    /// <summary>
    /// Index of the next wave. It also serves as the second threshold that must pass before that
    /// wave spawns.
    /// </summary>
    int m_specialSkillRefreshIdx = 0;
    /// <summary>
    /// Taps counted in the current skill. OnSpecialSkillDamage reads it.
    /// </summary>
    int m_specialSkillClickNum = 0;

    #endregion

    #region - Unity -

    public override void PostInit()
    {
        // The missile interval is computed once here from the current attack speed.
        m_missileInterval = 1.0f / Prop.Get<float>(UnitPropType.curAttackSpeed);
        TargetPoint = transform.position;
        m_animationName = ANIM_STAND;
        if (animation)
        {
            PlayUnitAnimation(m_animationName, WrapMode.Loop, false);
        }

        InitHeroSkillCamera();

        //## 提前加载一点东西
        ResourceCache.LoadEffect("fruitTouch");
    }

    void Start()
    {
        //## 修改 UI层
        NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("Hero"));
        
        transform.LookAt(transform.position + new Vector3(0, 0, 1));
        m_currentEulerY = transform.eulerAngles.y;
        m_standardEulerY = transform.eulerAngles.y;
        m_targetEulerY = transform.eulerAngles.y;
        m_fire_Interval = 0;
        // Saved heading that OnBeforeAttack and OnAfterAttack turn relative to and restore.
        m_initDir = transform.rotation;

        // Unlike Tower, Fight is subscribed from the start. FindTarget removes it again whenever
        // no monster is in range.
        UnitActions += this.FindTarget;
        UnitActions += this.RotateTo;
        UnitActions += this.Fight;
    }


    /// <summary>
    /// Only the fire countdown runs down here.
    /// </summary>
    public override void UpdateAllTime()
    {
        m_fire_Interval -= Time.deltaTime;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Runs the mini-game every frame. It returns at once unless the tap UI is active.
        OnSpecialSkillUpdate();

    }

    #endregion

    #region - IAction -

    public override void FindTarget()
    {
        // A dead target is dropped, so the search below runs in the same frame.
        if (TargetUnit != null && TargetUnit.CurState == UnitState.Dead)
        {
            TargetUnit = null;
        }

        if (TargetUnit == null)
        {
            GameObject orgObj = GameObject.Find("UnitPosition/HeroOrgPos");
            float find_distance = UnitCfg.Get<float>(UnitCfgPropType.fFindDistance);

            // The search starts at 100, so a monster 100 units or more away is never chosen. If
            // fFindDistance exceeds 100 and no monster qualifies, the branch below still runs with
            // a null nearestEnemy, and Fight's null check stops the shot.
            float min_distance = 100.0f;
            Monster nearestEnemy = (Monster)null;
            foreach (Monster item in Singleton<EnemySpawner>.Instance.LiveEnemyList)
            {
                if (item.CurState == UnitState.Dead)
                {
                    continue;
                }
                // The distance is measured on the XZ plane from the HeroOrgPos marker, and height
                // is ignored. Example: offsets of 3 on x and 4 on z give a distance of 5.
                float xDistance = item.gameObject.transform.position.x - orgObj.transform.position.x;
                float yDistance = item.gameObject.transform.position.z - orgObj.transform.position.z;

                float distance = Mathf.Sqrt(xDistance * xDistance + yDistance * yDistance);
                if (min_distance > distance)
                {
                    min_distance = distance;
                    nearestEnemy = (Monster)item;
                }
            }
            
            // Both comparisons are strict, so a monster exactly at fFindDistance is not targeted.
            if (find_distance > min_distance)
            {
                TargetUnit = nearestEnemy;
                // AddFightToArray removes Fight before adding it, so only one copy stays subscribed.
                AddFightToArray();
            }
            else
            {
                // Unlike DeleteFightFromArray, this leaves the fire countdown unchanged.
                UnitActions -= this.Fight;
            }
        }
    }

    public override void RotateTo()
    {

    }

    /// <summary>
    /// Fire runs only when AttackActionProc allows it and a target exists.
    /// </summary>
    public override void Fight()
    {
        if (AttackActionProc())
        {
            if (TargetUnit != null)
            {
                Fire();
            }
        }
    }

    public override void MoveTo()
    {

    }
    #endregion

    public override void AddFightToArray()
    {
        UnitActions -= Fight;
        UnitActions += Fight;
    }

    /// <summary>
    /// The countdown is zeroed so it starts from zero when Fight is added again.
    /// </summary>
    public override void DeleteFightFromArray()
    {
        UnitActions -= Fight;
        m_fire_Interval = 0;
    }

    

    /// <summary>
    /// Spawns the watch effect on the taizi layer at the hero, pauses the battle, and removes the
    /// tower's Fight. OnSpellYanwuEndEvent adds that Fight back.
    /// </summary>
    public override void SpecialSkillWatch()
    {
        GameObject missile_obj = LoadUnitEffect("_spell_01_watch");
        if (missile_obj)
        {
            GameObject effect_obj = (GameObject)Instantiate(missile_obj);
            effect_obj.transform.position = transform.position;
            NGUITools.SetLayer(effect_obj, LayerMask.NameToLayer("taizi"));
        }

        Singleton<Battle>.Instance.OnHeroSkillPause();

        Singleton<Battle>.Instance.m_tower.DeleteFightFromArray();
    }

    public override void SpecialSkillEnter()
    {
        // Continues only while a battle exists and its state is Running or HeroSkillPause.
        if (!Singleton<Battle>.Instance || (Singleton<Battle>.Instance.m_gameState != Battle.GameState.Running && Singleton<Battle>.Instance.m_gameState != Battle.GameState.HeroSkillPause))
        {
            return;
        }
        
        OnYanwuShow();
    }

    public override void AttackComing()
    {
        // Acts only from Idle while the stand clip plays. It switches to Attack, so repeated calls
        // do nothing until OnAttackAnimationEvent sets Idle again.
        if (CurState == UnitState.Idle && animation.IsPlaying(ANIM_STAND))
        {
            CurState = UnitState.Attack;
            PlayUnitAnimation("attack_coming", WrapMode.Once, false);

            GameObject missile_obj = LoadUnitEffect("_attack_coming");

            GameObject effect_unit = XUtil.AddEffect(gameObject, missile_obj);
            if (effect_unit)
            {
                NGUITools.SetLayer(effect_unit, LayerMask.NameToLayer("taizi"));
                effect_unit.AddComponent<BattleEndAutoDestroy>();
            }

            // A new Ghost component is added on every call.
            Ghost comp = gameObject.AddComponent<Ghost>();
            comp.Init("attack_coming", "Texture/Materials/glow_0005_ab_hui04", 0.07f);
            comp.AddGhostRange(0.01f, 0.30f);
        }
    }

    /// <summary>
    /// Handles two animation events and ignores any other param. "attack_coming" moves the hero in
    /// front of the target, plays attack and casts the attack skill. "attack" resets position and
    /// camera, returns to Idle and restores the heading.
    /// </summary>
    protected override void OnAttackAnimationEvent(string param)
    {
        if (param == "attack")
        {
            GameObject effect_obj = XUtil.AddEffect(gameObject, LoadUnitEffect("_attack_coming_small"));
            if (effect_obj)
            {
                effect_obj.AddComponent<BattleEndAutoDestroy>();
            }

            HeroRestPos();
            CamRest();
            CurState = UnitState.Idle;
            OnAfterAttack();
        }
        else if (param == "attack_coming")
        {
            OnBeforeAttack();
			
			if (TargetUnit != null)
			{
				TargetUnit = TargetUnit;
			}
			
			float attack_distance = UnitCfg.Get<float>(UnitCfgPropType.fAttackDistance);
			// The hero is placed 1.75 above TargetUnittPos and attack_distance toward -Z. Example:
			// a target at (0, 0, 10) with a distance of 2 gives (0, 1.75, 8).
			Vector3 TargetUnittPos2 = TargetUnittPos + new Vector3(0, 1.75f, -attack_distance);
			HeroEnterPos(TargetUnittPos2);

			PlayUnitAnimation("attack", WrapMode.Once, false);
			
            AudioSystem.PlayMusic(GetAttackAudio(), 0.0f, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);

            Ghost comp = gameObject.AddComponent<Ghost>();
            comp.Init("attack", "Texture/Materials/glow_0005_ab_hui04", 0.07f);
            comp.AddGhostRange(0, 0.53f);

            // A new HeroSkill component is added and cast 0.5 above the hero on each attack. This
            // is skipped when the skill config is missing.
            int attackSkill = UnitCfg.Get<int>(UnitCfgPropType.iAttackSkill);
            SkillCfgProp skill = DataMgr.SkillCfgs.GetCfg(attackSkill);
            if (skill != null)
            {
                HeroSkill obj = gameObject.AddComponent<HeroSkill>();
                if (obj)
                {
                    obj.Spell(transform.position + new Vector3(0, 0.5f, 0), attackSkill, transform.rotation);
                }
            }
        }
    }

    protected override void OnBeforeAttack()
    {
        // Yaw is fixed at 25 degrees while the initial pitch and roll are kept.
        transform.rotation = Quaternion.Euler(m_initDir.eulerAngles.x, 25, m_initDir.eulerAngles.z);
    }

    protected override void OnAfterAttack()
    {
        transform.rotation = m_initDir;
    }

    /// <summary>
    /// Blanks the main and hero cameras with a culling mask of 0, enlarges the hero 1.5 times at
    /// HeroSpellPos, and turns on m_yanwuCamera. It also spawns a 2-second effect, switches the
    /// background music, plays the flurry clip and opens the tap UI.
    /// </summary>
    protected override void OnYanwuShow()
    {
        Vector3 spawnPos = GameObject.Find("UnitPosition/HeroSpellPos").transform.position;

        // The UI camera is switched off here, but OnEnterSpecialSkillUI turns it back on at its
        // end so the tap UI is visible.
        Singleton<CameraUI>.Instance.camera.enabled = false;
        Camera.main.cullingMask = 0;

        m_heroCamera.cullingMask = 0;

        float enlarge_rate = 1.5f;
        transform.localScale = new Vector3(enlarge_rate, enlarge_rate, enlarge_rate);
        transform.position = spawnPos;
        
        m_yanwuCamera.gameObject.SetActive(true);


        //## Effect 大招顶上的特效
        GameObject srcobj_yanwu = LoadUnitEffect("_spell_01_flurry03");
        if (srcobj_yanwu)
        {
            GameObject effect_obj = (GameObject)Instantiate(srcobj_yanwu);
            effect_obj.transform.position = GameObject.Find("UnitPosition/HeroSpellPos").transform.position;
            Destroy(effect_obj, 2.0f);

            NGUITools.SetLayer(effect_obj, LayerMask.NameToLayer("Hero"));
        }

        RefreshChangeShowBuff();

        PlaySkillAudio(UnitCfgPropType.iSkill1, SkillCfgPropType.sAudioOrder2);

        AudioSystem.PlayMusic("cai_setting", 0.0f, false, SoundType.BGM, PreSoundStateChange.STATECHANGE_PAUSE);

        PlayUnitAnimation("spell_01_flurry", WrapMode.Once, false);

        OnEnterSpecialSkillUI();
    }

    /// <summary>
    /// Caches the battle UI root and builds the tap UI on first use, then resets the timer, wave
    /// index and tap count. Calling OnSpecialSkillUpdate at the end spawns the first wave of three
    /// buttons immediately.
    /// </summary>
    void OnEnterSpecialSkillUI()
    {
        if (!m_uiRoot)
        {
            m_uiRoot = Singleton<BattleUI>.Instance.gameObject;
        }        
        if (m_uiRoot)
        {
            m_uiRoot.SetActive(false);
        }

        if (!m_specialSkillUI)
        {
            GameObject ui_pfb = ResourceCache.LoadGUIPrefab("SkillPlayPlane", CacheType.Generic);
            if (ui_pfb)
            {
                m_specialSkillUI = (GameObject)Instantiate(ui_pfb);

                // The prefab must have a direct child named click_circle. It is hidden so that
                // only its clones appear.
                m_specialSkillUIClickBtn = m_specialSkillUI.transform.Find("click_circle").gameObject;
                m_specialSkillUIClickBtn.SetActive(false);
            }
        }

        if (m_specialSkillUI)
        {
            m_specialSkillUI.SetActive(true);
        }

        Singleton<CameraUI>.Instance.camera.enabled = true;

        m_specialSkillStartTime = 0.0f;
        m_specialSkillRefreshIdx = 0;
        m_specialSkillClickNum = 0;
        // This first call sees a wave index of 0 and creates the opening wave.
        OnSpecialSkillUpdate();
    }

    /// <summary>
    /// The UI is hidden before the damage step, so OnSpecialSkillDamage uses the final tap count.
    /// </summary>
    void OnExitSpecialSkillUI()
    {
        if (m_uiRoot)
        {
            m_uiRoot.SetActive(true);
        }
        
        if (m_specialSkillUI)
        {
            m_specialSkillUI.SetActive(false);
        }

        Singleton<CameraUI>.Instance.camera.enabled = true;

        OnSpecialSkillDamage();
    }

    /// <summary>
    /// The skill id comes from the battle hero's iSkill1. Only monsters for which IsInDamageZone is
    /// true are hit, and all of them take the same damage.
    /// </summary>
    void OnSpecialSkillDamage()
    {
        int attackSkill = Singleton<Battle>.Instance.m_hero.UnitCfg.Get<int>(UnitCfgPropType.iSkill1);

        SkillCfgProp skill = DataMgr.SkillCfgs.GetCfg(attackSkill);
        if (skill == null)
        {
            return;
        }

        //## 原始攻击力 * 技能的 百分比 + 技能的固定攻击力
        float attackValue = Prop.Get<float>(UnitPropType.curAttackNum) * skill.Get<float>(SkillCfgPropType.fDamagePercent) + skill.Get<float>(SkillCfgPropType.fDamageFix);
        // Example: attack 100, a damage percent of 2 and a fixed bonus of 50 give attackValue 250.
        // With 4 taps, the damage is 125 + 0.4*250 = 225.
        foreach (Monster tmp in Singleton<EnemySpawner>.Instance.LiveEnemyList)
        {
            //## 基础 50% 攻击，每次点击 额外加 10% 攻击
            float damage = attackValue * 0.5f + (m_specialSkillClickNum / 10.0f) * attackValue;
            if (tmp.IsInDamageZone())
            {
                tmp.SetDamage(this, damage, 0);
            }
        }
    }

    /// <summary>
    /// The state argument is ignored. The button is destroyed on its first call, so each button
    /// counts at most one tap. The feedback effect is placed at the button's local position under
    /// the same UI parent.
    /// </summary>
    void BtnSpecialSkill_OnClick(GameObject go, bool state)
    {
        if (go)
        {
            GameObject fx = ResourceCache.LoadEffect("fruitTouch");
            if (fx != null)
            {
                GameObject _effect = NGUITools.AddChild(m_specialSkillUI, fx);
                if (_effect)
                {
                    _effect.transform.localPosition = go.transform.localPosition;
                    NGUITools.SetLayer(_effect, LayerMask.NameToLayer("MyUI"));
                }
            }
            m_specialSkillClickNum++;
            AudioSystem.PlayMusic("cai_hit_01", 0.0f, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
            
            Destroy(go);
        }

        Debug.Log("SpecialSkill: " + m_specialSkillClickNum);
    }

    /// <summary>
    /// Spawns waves of 3 at once, 4 after 1 s, 5 after 2 s and 5 after 3 s, for 17 buttons in
    /// total. The else-if chain allows at most one wave per frame, and nothing spawns after index
    /// 4.
    /// </summary>
    void OnSpecialSkillUpdate()
    {
        if (!m_specialSkillUI || !m_specialSkillUI.activeSelf)
        {
            return;
        }

        m_specialSkillStartTime += Time.deltaTime;

        if (m_specialSkillRefreshIdx == 0)
        {
            SpecialSkillCreateClickBtn(3);

            m_specialSkillRefreshIdx += 1;
        }
        else if (m_specialSkillStartTime > m_specialSkillRefreshIdx && m_specialSkillRefreshIdx == 1)
        {
            SpecialSkillCreateClickBtn(4);

            m_specialSkillRefreshIdx += 1;
        }
        else if (m_specialSkillStartTime > m_specialSkillRefreshIdx && m_specialSkillRefreshIdx == 2)
        {
            SpecialSkillCreateClickBtn(5);

            m_specialSkillRefreshIdx += 1;
        }
        else if (m_specialSkillStartTime > m_specialSkillRefreshIdx && m_specialSkillRefreshIdx == 3)
        {
            SpecialSkillCreateClickBtn(5);

            m_specialSkillRefreshIdx += 1;
        }
    }

    /// <summary>
    /// Places num buttons on random distinct cells of a grid inside 100-unit margins, in UI units.
    /// The first margin is applied horizontally and the second vertically. num must not exceed the
    /// cell count, because the retry loop stops only on an unused cell.
    /// </summary>
    void SpecialSkillCreateClickBtn(int num)
    {
        int clickBtnSize = 60;

        Vector3 ScreenSize = UICamera.mainCamera.ViewportToScreenPoint(new Vector3(1, 1, 0));

        UIRoot root = m_specialSkillUI.GetComponent<UIRoot>();
        // Example: a 1920x1080 screen with activeHeight 720 gives a PPU of 1.5, a UI size of
        // 1280x720, a button size of 40, an offset of (int)(40 + 6.67) = 46, 23 cells per row and
        // 11 rows.
        float PPU = ScreenSize.y / (float)root.activeHeight;

        int myScreenSize_X = (int)(ScreenSize.x / PPU);
        int myScreenSize_Y = (int)(ScreenSize.y / PPU);

        int rand_left_margin = 100;
        int rand_right_margin = 100;

        int myClickBtnSize = (int)(clickBtnSize / PPU);
        int offset = (int)(myClickBtnSize + 10.0f / PPU);

        int numInOneRow = (myScreenSize_X - rand_left_margin * 2) / offset;
        int numInOneColumn = (myScreenSize_Y - rand_right_margin * 2) / offset;

        Dictionary<int, int> tmp_dic = new Dictionary<int, int>();
        for (int i = 0; i < num; ++i)
        {
            // Random.Range with int arguments excludes its upper bound, so every index maps to a
            // cell. Duplicates are prevented only within one wave.
            int random = Random.Range(0, numInOneColumn * numInOneRow);
            while (tmp_dic.ContainsKey(random))
            {
                random = Random.Range(0, numInOneColumn * numInOneRow);
            }
            tmp_dic.Add(random, random);

            int numIndex = random % numInOneRow;
            int numIndex2 = random / numInOneRow;

            // Centres the grid on the UI origin. In the example above, cell 0 sits at x = 20 + 100
            // - 640 = -520 and y = 20 + 100 - 360 = -240.
            int pos_x = myClickBtnSize / 2 + numIndex * offset + rand_left_margin - myScreenSize_X / 2;
            int pos_y = myClickBtnSize / 2 + numIndex2 * offset + rand_right_margin - myScreenSize_Y / 2;

            GameObject happyShit = (GameObject)Instantiate(m_specialSkillUIClickBtn);

            happyShit.transform.parent = m_specialSkillUI.transform;
            happyShit.transform.localPosition = new Vector3(pos_x, pos_y, 0.0f);
            happyShit.transform.localScale = Vector3.one;

            happyShit.SetActive(true);

            // Each button in a wave gets a delayTime 0.1 s larger than the one before: 0, 0.1, 0.2
            // and so on.
            Delay delay_move = happyShit.AddComponent<Delay>();
            delay_move.delayTime = i * 0.1f;

            UIEventListener.Get(happyShit).onPress += BtnSpecialSkill_OnClick;
            // Each button is destroyed after 1 s, whether it was tapped or not.
            Destroy(happyShit, 1.0f);
        }
    }

    /// <summary>
    /// Restores the tower's Fight, resumes the battle, applies AddYanwuHit to every live monster
    /// and closes the tap UI, which deals the damage. The spell then ends now or after the
    /// spell_01_end clip. An exception here stops the remaining steps and is shown as an error tip.
    /// </summary>
    protected override void OnSpellYanwuEndEvent(string param)
    {
        try
        {

            AddYanwuEffect2();
            if (m_yanwu)
            {
                NGUITools.SetLayer(m_yanwu, LayerMask.NameToLayer("Default"));
            }
            HeroRestPos();
            CamRest();

            Singleton<CameraUI>.Instance.camera.enabled = true;
            if (animation && animation["spell_01_flurry"])
            {
                animation["spell_01_flurry"].speed = 1.0f;
            }
            // This undoes the removal of the tower's Fight made in SpecialSkillWatch.
            Singleton<Battle>.Instance.m_tower.AddFightToArray();

            Singleton<Battle>.Instance.OnHeroSkillResume();
            foreach (Monster item in Singleton<EnemySpawner>.Instance.LiveEnemyList)
            {
                AddYanwuHit(item.gameObject);
            }

            OnExitSpecialSkillUI();

            // When the end clip exists, its animation event later reaches OnSpellAnimationEvent,
            // which finishes the spell.
            if (animation && animation["spell_01_end"])
            {
                 PlayUnitAnimation("spell_01_end", WrapMode.Once, false);
            }
            else
            {
                PlaySkillAudio(UnitCfgPropType.iSkill1, SkillCfgPropType.sAudioOrder3);

                OnSpellEnd();
            }
        }
        catch (System.Exception ex)
        {
            XUtil.ShowErrorTip("OnSpellYanwuEndEvent ERROR: " + ex.Message);
        }
    }

    /// <summary>
    /// Handles only "spell_01_end". Only this ending path calls AudioSystem.PlayFormerMusic.
    /// </summary>
    protected override void OnSpellAnimationEvent(string param)
    {
        try
        {

            if (param == "spell_01_end")
            {
                PlaySkillAudio(UnitCfgPropType.iSkill1, SkillCfgPropType.sAudioOrder3);

                AudioSystem.PlayFormerMusic(true, 1.0f, PreSoundStateChange.STATECHANGE_STOP);

                OnSpellEnd();
            }
        }
        catch (System.Exception ex)
        {
            XUtil.ShowErrorTip("OnSpellAnimationEvent ERROR: " + ex.Message);
        }
    }
}
