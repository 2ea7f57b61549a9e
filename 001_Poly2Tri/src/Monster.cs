/*
 * Turns a unit description into a live monster and runs it until it dies. CreateMonster looks up
 * the config, falls back to a default type if none exists, takes an instance from the object pool
 * and calls Init, which leads to PostInit: that adds the monster to EnemySpawner.LiveEnemyList and
 * sets its attack timing. Each frame, OnUpdate decides between attacking and walking and advances
 * the AI mover. SetDamage and KillMonsterImmediately lead to OnDead, which hands out rewards,
 * releases the shield block and returns the object to the pool at the end of the frame. Every
 * monster shares one static index counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monster : Unit
{

    private int m_curWave = 0;         //怪物属于第几波
    [SerializeField]
    private bool m_isInDamageZone = false;          //是否接触到水晶
    private bool m_summon = false;     //是否分裂产生
    /// <summary>
    /// This counter is shared by all monsters. NextMonsterIdx pre-increments it, so the first read
    /// returns 1 and every read uses up a value.
    /// </summary>
    private static int ms_lastMonsterIdx = 0;
    public static int NextMonsterIdx
    {
        get { return ++ms_lastMonsterIdx; }
    }
    //分裂计算
    public int CurWave
    {
        get { return m_curWave; }
        set { m_curWave = value; }
    }

    public bool Summon
    {
        get { return m_summon; }
        set { m_summon = value; }
    }

    /// <summary>
    /// If the config is missing, this writes the default type id back into the caller's unitInfo,
    /// so the caller sees the change. Returns null when the model prefab fails to load, so callers
    /// must check the result.
    /// </summary>
    public static Monster CreateMonster(EquipedUnit unitInfo)
    {
        UnitCfgProp cfg = DataMgr.UnitCfgs.GetCfg(unitInfo.unitTypeId);
        if (cfg == null)
        {
            Debug.LogError("CreateMonster NO UnitID: [" + XUtil.IDIntToStr(unitInfo.unitTypeId) + "], MAPID: " + XUtil.IDIntToStr(DataMgr.CurMapID));
            unitInfo.unitTypeId = XUtil.IDStrToInt(ResourceCache.DEFAULT_MONSTER);
            cfg = DataMgr.UnitCfgs.GetCfg(unitInfo.unitTypeId);
        }

        GameObject go = null;
        GameObject prefab_monster = ResourceCache.LoadModel(unitInfo.unitTypeId);
        if (prefab_monster)
        {
            go = CreateInstance(prefab_monster);
        }
        else
        {
            Debug.LogError("LoadModel Error! : UnitID[" + XUtil.IDIntToStr(unitInfo.unitTypeId) + "], MODEL:[" + XUtil.UnitTypeIdToModelName(unitInfo.unitTypeId) + "]");

            return null;
        }

        // CreateInstance has already removed any Monster left on a pooled object with
        // DestroyImmediate, so this normally adds a fresh component and Init starts from clean
        // fields.
        Monster kMonster = go.GetComponent<Monster>();
        if (!kMonster)
        {
            kMonster = go.AddComponent<Monster>();
        }

        kMonster.Init(unitInfo);

        return kMonster;
    }

    /// <summary>
    /// Copies this monster's wave and current path node onto the target after the base copy. The
    /// target must be a Monster; otherwise the cast yields null and the next line throws.
    /// </summary>
    public override void Clone(Unit unit)
    {
        base.Clone(unit);
        Monster monster = unit as Monster;
        monster.CurWave = m_curWave;
        monster.CurrentNode = m_currentNode;
    }

    public override void UnitReset()
    {
        base.UnitReset();

        // This only drops the reference; it does not destroy the life bar's GameObject.
        m_lifeBar = null;
    }

    public override void PostInit()
    {
        Battle.AddChildToMonsters(gameObject);

        //管理全部的怪物
        Singleton<EnemySpawner>.Instance.LiveEnemyList.Add(this);

        // Keeps the yaw but zeroes pitch and roll, so the monster stands upright.
        float old = transform.eulerAngles.y;

        transform.eulerAngles = new Vector3(0f, old, 0f);

        // Attacks per second become seconds per attack, for example speed 2 gives 0.5 s. Setting
        // the countdown to 0 lets the first Fight fire at once.
        m_attackInterval = 1f / Prop.Get<float>(UnitPropType.curAttackSpeed);
        m_fireInterval = 0;

        InitLayerCollider(gameObject);
    }

    /// <summary>
    /// Overwrites the collider's center and size even when one already exists. OnTriggerEnter
    /// depends on this collider to detect missile hits.
    /// </summary>
    public static void InitLayerCollider(GameObject go)
    {
        NGUITools.SetLayer(go, LayerMask.NameToLayer("Monster"));

        BoxCollider boxCollider = go.GetComponent<BoxCollider>();
        if (!boxCollider)
        {
            boxCollider = go.AddComponent<BoxCollider>();
        }

        boxCollider.center = new Vector3(0.2f, 0.8f, 0);
        boxCollider.size = new Vector3(1.5f, 1.5f, 1.0f);
    }

    protected override void InitSelfEffect()
    {
        if (UnitCfg.Get<MissileType>(UnitCfgPropType.iMissileType) != MissileType.None)
        {
            LoadUnitEffect("_missile01");
        }
    }

    void Start()
    {
        // Looking at a point one unit behind along Z makes the monster face the negative Z
        // direction.
        transform.LookAt(transform.position - new Vector3(0, 0, 1f));
        CurState = UnitState.Idle;
        m_isAttacking = false;
    }

    protected override void OnUpdate()
    {
        if (Singleton<Battle>.Instance.m_gameState != Battle.GameState.Running)
        {
            return;
        }

        if (CurState == UnitState.Dead)
        {
            base.OnUpdate();
            return;
        }

        // Base update and the attack countdown run only inside the damage zone, so m_fireInterval
        // does not tick while the monster is still approaching.
        m_isInDamageZone = IsInDamageZone();
        if (m_isInDamageZone)
        {
            base.OnUpdate();
            UpdateAllTime();
        }

        // While casting, the monster neither attacks nor moves.
        if (CurState == UnitState.Spell)
            return;

        bool needWalk = false;

        if (CurState == UnitState.Attack)
        {
            Fight();
            // Setting needWalk to true here stops the state from switching to Walk below, so an
            // attacking monster stays in Attack.
            needWalk = true;
        }

        if (null != ShieldMOnsterStopMoving) ShieldMOnsterStopMoving();

        if (!needWalk)
        {
            if (CurState != UnitState.Walk)
            {
                PlayUnitAnimation(ANIM_WALK, WrapMode.Loop, false);
                CurState = UnitState.Walk;
            }
        }

        // The AI mover ticks every frame that gets this far, including while attacking.
        if (m_kAIMove != null)
        {
            m_kAIMove.Breath();
        }
    }

    public override void UpdateAllTime()
    {
        m_fireInterval -= Time.deltaTime;
    }

    /// <summary>
    /// Returns true only on the frame an attack starts, which makes Fight call Fire. Between
    /// attacks it switches back to the stand animation once the attack clip has finished. For
    /// example, with a 2 s interval and a 0.8 s clip, firing sets the countdown to 2. When 1.2
    /// remains, 2 − 1.2 = 0.8 ≥ 0.8, so the stand animation plays.
    /// </summary>
    private bool AttackActionProc()
    {
        if (m_fireInterval <= 0)
        {
            if (animation && animation.GetClip(ANIM_ATTACK))
            {
                animation.CrossFade(ANIM_ATTACK);
                animation.wrapMode = WrapMode.Once;
            }

            m_fireInterval = m_attackInterval;
            m_isAttacking = true;

            return true;
        }
        else if (
                    m_isAttacking
            && animation
            && animation.GetClip(ANIM_ATTACK)
            && m_attackInterval - m_fireInterval >= animation[ANIM_ATTACK].length
            && animation
            && animation.GetClip(ANIM_STAND))
        {
            animation.CrossFade(ANIM_STAND);
            animation.wrapMode = WrapMode.Loop;
            m_isAttacking = false;
        }

        return false;
    }

    void OnTriggerEnter(Collider other)
    {
        // The Missile is found by searching up the parent chain, so a hit on a child collider
        // still counts. The missile handles the hit itself.
        Missile missile = other.gameObject.GetComponentInParent<Missile>();
        if (missile)
        {
            missile.OnHitMonster(this.gameObject, this);
        }
    }

    void Fire()
    {
        // Units with no missile type deal curAttackNum straight to the battle and play the hit
        // sound. All others launch a missile.
        if (UnitCfg.Get<MissileType>(UnitCfgPropType.iMissileType) == MissileType.None)
        {
            Battle.BeDamage(this, Prop.Get<float>(UnitPropType.curAttackNum));
            AudioSystem.PlayMusic(GetBeAttackedAudio(), 0.0f, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
        }
        else
        {
            OnMissileLaunch(MissileFromType.Monster);
        }
    }

    public override void FindTarget()
    {
    }

    public override void Fight()
    {
        if (AttackActionProc())
        {
            Fire();
        }
    }

    public void OccupyShieldBlock(int nColumn, int nRow)
    {
        // Stores the coordinates so that OnDead can later release the same block.
        m_nShieldBlockRow = nRow;
        m_nShieldBlockColumn = nColumn;
        Singleton<EnemySpawner>.Instance.OccupyShieldBlock(m_nShieldBlockColumn, m_nShieldBlockRow);
    }

    public override void RotateTo()
    {
    }

    public override void MoveTo()
    {
        if (m_kAIMove != null)
        {
            m_kAIMove.Breath();
        }
    }

    public override bool SetDamage(Unit attacker, float damage, int flag = 0)
    {
        // A hit on a dead monster, or with no attacker, is ignored and reports false.
        if (CurState == UnitState.Dead || null == attacker)
        {
            return false;
        }

        // OnBeDamage can change damage through ref or cancel the hit. The label below shows the
        // adjusted amount, cut to an int.
        if (!OnBeDamage(attacker, ref damage, flag))
        {
            return false;
        }

        if (GetCurHp() <= 0f) //怪物死亡
        {
            if (attacker is Tower)
            {
                // The energy added comes from the battle's own tower config, not from the
                // attacker's config.
                Singleton<TowerChangeUI>.Instance.AddTowerEnergy((Singleton<Battle>.Instance.m_tower as Unit).UnitCfg.Get<float>(UnitCfgPropType.fEnergy));
            }

            //task 击杀爆炸怪
            if (attacker && XUtil.IDIntToStr(attacker.UnitCfg.Get<int>(UnitCfgPropType.iId)) == "UB31")
            {
                TaskTriggerMgr.TriggerBlastDead();
                OnDead(false, true, true, true, true);
            }
            else
            {
                // Score is added only when OnDead returns true, so a monster that is already dead
                // cannot score twice.
                if (OnDead(true, true, true, true, true))
                {
                    Singleton<Battle>.Instance.AddScore(Prop.Get<int>(UnitPropType.killScore));
                }
            }
        }
        else if (GetCurHp() < GetCurMaxHp())
        {
            AddLifeBar();
        }

        AddHarmLabel((int)damage);

        return true;
    }

    /// <summary>
    /// Runs the same death path as a normal kill, with coins, score and task triggers, but needs no
    /// attacker.
    /// </summary>
    public void KillMonsterImmediately()
    {
        if (OnDead(true, true, true, true, true))
        {
            Singleton<Battle>.Instance.AddScore(Prop.Get<int>(UnitPropType.killScore));
        }
    }
    //伤害统计显示
    public void AddHarmLabel(int num)
    {
        // Looks up a child named "OverHead Ref"; the result may be null.
        Transform lifeBarPos = transform.Find("OverHead Ref");
        Singleton<BattleUI>.Instance.AddHarmLabel(num, lifeBarPos);
    }

    //怪物血条
    public void AddLifeBar()
    {
        if (m_lifeBar)
        {
            return;
        }

        Transform lifeBarPos = transform.Find("OverHead Ref");


        // Without the head reference node, a node is made at collider height instead.
        if (lifeBarPos == null)
        {
            Debug.Log("SpawnEnemy: head is Null: " + gameObject.name);
            AddLifeBarWithOutNode();
            return;
        }
        AddLifeBarUI(lifeBarPos);
    }

    /// <summary>
    /// Places a child node above the pivot at the collider's height, which is 1.5 after
    /// InitLayerCollider, so the bar follows the monster. Height is 0 when there is no collider.
    /// </summary>
    void AddLifeBarWithOutNode()
    {
        float heigh = 0.0f;
        BoxCollider collider = transform.GetComponent<BoxCollider>();
        if (collider)
        {
            heigh = collider.size.y;
        }
        Vector3 pos = transform.position;
        pos.y = pos.y + heigh;
        GameObject lifeBarNode = new GameObject("lifeBarNode");
        lifeBarNode.transform.position = pos;
        lifeBarNode.transform.parent = transform;
        AddLifeBarUI(lifeBarNode.transform);
    }

    void AddLifeBarUI(Transform lifeBarPos)
    {
        if (Singleton<BattleUI>.Instance)
        {
            // Clones the "UI_lifeBar" template found under BattleUI and activates the copy,
            // because the template itself is kept inactive.
            GameObject prefab = Singleton<BattleUI>.Instance.transform.Find("UI_lifeBar").gameObject;
            if (prefab)
            {
                GameObject lifebar = NGUITools.AddChild(Singleton<BattleUI>.Instance.gameObject, prefab);
                lifebar.gameObject.SetActive(true);
                m_lifeBar = lifebar.GetComponent<UI_lifeBar>();
                if (m_lifeBar)
                {
                    m_lifeBar.UIInit(lifeBarPos, this);
                }
            }
        }
    }
    /// <summary>
    /// Tears down the life bar, the GameObject and this component directly, without going through
    /// the pool.
    /// </summary>
    public void DestroyModelSelf()
    {
        if (m_lifeBar)
        {
            Destroy(m_lifeBar.gameObject);
            m_lifeBar = null;
        }

        if (gameObject)
        {
            Destroy(gameObject);
        }

        Destroy(this);
    }

    /// <summary>
    /// Removes the monster with no coin, buff drop, death animation, effect or kill task. It still
    /// fires the kill trigger, adds to DeadEnemy and runs the self-dead skill event.
    /// </summary>
    public void OnDisappear()
    {
        OnDead(false, false, false, false, false);
    }

    public bool OnDead(bool coin = true, bool buffItem = true, bool deadanim = true, bool deadeffect = true, bool tasktrigger = true)
    {
        // This guard makes OnDead run only once. The false return is what stops callers from
        // scoring again.
        if (CurState == UnitState.Dead)
        {
            return false;
        }

        CurState = UnitState.Dead;

        TaskTriggerMgr.TriggerKillMonster();

        if (m_lifeBar)
        {
            Destroy(m_lifeBar.gameObject);
            m_lifeBar = null;
        }

        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        if (collider)
            collider.enabled = false;

        //该结点从父结点剥离
        RemoveFlag = true;
        gameObject.transform.parent = null;

        if (buffItem)
        {
            int dropBuff = UnitCfg.Get<int>(UnitCfgPropType.iDropBuff);
            if (dropBuff > 0)
            {
                BuffItem.CreateBuffItem(transform.position, BuffItem.RandBuffItemType());

                // When iDropBuff is 2, move speed becomes three times orgMoveSpeed and
                // DelayToEscape sets the state back to Walk. The early return skips the shield
                // release, the DeadEnemy count, coins, destruction and OnMonsterDead. The collider
                // stays disabled.
                if (dropBuff == 2)
                {
                    Prop.Set<float>(UnitPropType.curMoveSpeed, Prop.Get<float>(UnitPropType.orgMoveSpeed) * 3);// Stone move speed addition 3.0X.
                    StartCoroutine(DelayToEscape());
                    return true;
                }
            }
        }

        Singleton<EnemySpawner>.Instance.ReleaseShieldBlock(m_nShieldBlockColumn, m_nShieldBlockRow);

        // Monsters produced by splitting are not added to the DeadEnemy count.
        if (!m_summon)
        {
            Singleton<EnemySpawner>.Instance.DeadEnemy++;
        }

        StartDeadSkillTrigger();

        // The "UB31" type skips the fixed-monster task, the multi-hit count and the coin drop.
        if (XUtil.IDIntToStr(UnitCfg.Get<int>(UnitCfgPropType.iId)) != "UB31")
        {
            if (tasktrigger)
            {
                TaskTriggerMgr.TriggerKillFixMonster(this);
                // BattleUI offline flow : BattleUI copy need multi hit
                if (Singleton<BattleUI>.Instance != null)
                {
                    Singleton<Battle>.Instance.MultiHitNum++;
                }
            }


            //金币
            if (coin)
            {
                Coin.CreateCoin(this.transform.position, 1);
            }
        }

        //死亡动画区分出是它是普通怪还是普通boss如果是普通小怪的话马上死亡或销毁
        if (UnitCfg.Get<UnitType>(UnitCfgPropType.iUnitType) == UnitType.Boss)
        {
            if (deadanim)
            {
                if (animation)
                    animation.enabled = true;
                PlayUnitAnimation(ANIM_DEATH, WrapMode.Once, false);
            }

            float wait = 1f;
            if (animation && animation[ANIM_DEATH])
            {
                wait = animation[ANIM_DEATH].length;
            }

            Invoke("StartDestroyInstance", wait);
        }
        else
        {
            if (deadeffect)
            {
                ShowDeadEffect();
            }

            StartDestroyInstance();
        }

        // This is reached before the deferred destruction runs, so the monster object still exists
        // during this call.
        Singleton<EnemySpawner>.Instance.OnMonsterDead(this);

        return true;
    }

    public delegate void ShieldStopMoving();
    /// <summary>
    /// OnUpdate calls this each frame while it is set. ArrivePlaceSkillTrigger clears it after the
    /// arrival event.
    /// </summary>
    public ShieldStopMoving ShieldMOnsterStopMoving = null;
    public void ArrivePlaceSkillTrigger()
    {
        float deltaValue = 0f;
        OnSkillEvent(GameEvent.ArrivePlace, this, null, ref deltaValue);
        ShieldMOnsterStopMoving = null;
    }

    void StartDeadSkillTrigger()
    {
        float deltaValue = 0f;
        OnSkillEvent(GameEvent.SelfDead, this, null, ref deltaValue);
    }
    private void StartTaskTrigger()
    {
        //task 击杀小怪
        TaskTriggerMgr.TriggerKillFixMonster(this);
    }
    void StartDestroyInstance()
    {
        StartCoroutine(DelayDestroyInstance());
    }

    /// <summary>
    /// Waiting until the end of the frame keeps the monster in LiveEnemyList for the rest of the
    /// frame it died in. After that it is removed and returned to the pool.
    /// </summary>
    IEnumerator DelayDestroyInstance()
    {
        yield return new WaitForEndOfFrame();

        Singleton<EnemySpawner>.Instance.LiveEnemyList.Remove(this);
        DestroyInstance();
    }

    /// <summary>
    /// Plays the death clip, waits its length (0 if there is none), then resumes walking.
    /// </summary>
    IEnumerator DelayToEscape()
    {
        if (animation)
            animation.enabled = true;
        PlayUnitAnimation(ANIM_DEATH, WrapMode.Once, false);

        float wait = 0f;
        if (animation && animation[ANIM_DEATH])
        {
            wait = animation[ANIM_DEATH].length;
        }

        yield return new WaitForSeconds(wait);

        CurState = UnitState.Walk;
        PlayUnitAnimation(ANIM_WALK, WrapMode.Loop, false);
    }

    /// <summary>
    /// Removes the component and returns the GameObject to the pool instead of destroying it, which
    /// pairs with NewObject in CreateInstance.
    /// </summary>
    void DestroyInstance()
    {
        DelShadow();
        Destroy(this);
        // 加入对象池
        InstanceCachePool.DelObject(gameObject);

    }

    private static GameObject CreateInstance(GameObject prefabMonster)
    {
        // Pooled objects may still carry the Monster from an earlier life. It is removed at once
        // so that CreateMonster attaches a new one.
        GameObject go = (GameObject)InstanceCachePool.NewObject(prefabMonster, Vector3.zero, Quaternion.identity);
        Monster monster = go.GetComponent<Monster>();
        if (monster)
        {
            DestroyImmediate(monster);
        }

        return go;
    }

    public void SpanwerToBattle(Vector3 kInitPos, int nPathIndex, AI_MOVE_TYPE eAIMoveType = AI_MOVE_TYPE.AI_MOVE_SIMPLE, bool bSummon = false, PathNode node = null)
    {
        transform.position = kInitPos;
        // The PathNodeIdx setter also resets CurrentNode to that path's start node, which the
        // branches below start from.
        PathNodeIdx = nPathIndex;

        if (bSummon)
        {
            // A summoned monster jumps to the last node in the chain. For example, on the path
            // A→B→C it ends at C, while a normal spawn with no node given moves one step to B.
            while (m_currentNode.m_next != null)
            {
                m_currentNode = m_currentNode.m_next;
            }
        }
        else
        {
            if (null != node)
            {
                m_currentNode = node;
            }
            else if (m_currentNode.m_next != null)
            {
                m_currentNode = m_currentNode.m_next;
            }
        }

        m_kAIMove = AIMoveHelp.CreateAIMove(this, nPathIndex, eAIMoveType);
    }

    private int m_pathNodeIdx = 0;
    /// <summary>
    /// Setting this has the side effect of resetting CurrentNode from EnemySpawner.m_startNode, so
    /// the index must be valid for that array.
    /// </summary>
    public int PathNodeIdx
    {
        get { return m_pathNodeIdx; }
        set 
        { 
            m_pathNodeIdx = value;
            CurrentNode = Singleton<EnemySpawner>.Instance.m_startNode[m_pathNodeIdx];
        }
    }

    public PathNode m_currentNode = null;
    public PathNode CurrentNode
    {
        get { return m_currentNode; }
        set { m_currentNode = value; }
    }

    protected UI_lifeBar m_lifeBar = null;
    /// <summary>
    /// Seconds between attacks. m_fireInterval counts down to the next attack, and only inside the
    /// damage zone.
    /// </summary>
    private float m_attackInterval = 0;		// 攻击间隔
    private float m_fireInterval = 0;
    private bool m_isAttacking = false;
    private AIMove m_kAIMove = null;

    protected override void OnSpellAnimationEvent(string param)
    {
        // Takes the part after the first underscore as the skill id, for example "spell_3" gives
        // 3. A param with no underscore throws IndexOutOfRangeException, and a non-numeric part
        // throws FormatException.
        int nSkillCfgID = System.Convert.ToInt32(param.Split('_')[1]);
        Skill skill = GetSkillByIdx(nSkillCfgID);
        if (null == skill)
            return;
        skill.OnSpellActionEnd();
    }

    protected override void OnAttackAnimationEvent(string param)
    {
        if (CurState != UnitState.Dead)
        {
            PlayUnitAnimation(ANIM_STAND, WrapMode.Once, false);
        }
    }

    public bool IsInDamageZone()
    {
        return Battle.IsInDamageZone(transform.position);
    }


    /// <summary>
    /// int.MaxValue means no shield block is occupied. OnDead still passes these values to
    /// ReleaseShieldBlock.
    /// </summary>
    private int m_nShieldBlockRow = int.MaxValue;
    private int m_nShieldBlockColumn = int.MaxValue;
}
