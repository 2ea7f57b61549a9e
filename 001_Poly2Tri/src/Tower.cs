/*
 * Runs a fixed unit that the player aims by pressing or dragging on the battlefield. While the
 * battle is running, OnUpdate counts down the firing and animation timers, rebuilds the attack
 * period from the current attack speed, reads mouse or touch input, and then invokes the
 * UnitActions delegate chain. Start subscribes FindTarget and RotateTo to that chain, and the
 * input handlers add or remove Fight. RotateTo turns the unit toward TargetPoint when m_updateTar
 * is set, limiting yaw to a 150-degree arc around the starting heading. Every health read and
 * write is passed to Battle.Instance.
 */
using UnityEngine;

public class Tower : Unit
{
    #region - Property -

    /// <summary>
    /// Full width in degrees of the turning arc centred on m_standardEulerY. RotateTo and
    /// NeedRotate each use half of it, so the edges sit 75 degrees to either side.
    /// </summary>
    public const float m_limitAngle = 150.0f;

    /// <summary>
    /// Seconds between shots, recomputed every frame by UpdateAttackInterval and copied into
    /// m_fireInterval each time a shot is allowed.
    /// </summary>
    protected float m_curAttackInterval;    //当前攻击周期
    /// <summary>
    /// Length of the current attack clip. AttackActionProc uses it as the minimum time between
    /// restarts of the attack animation, so it stays 0 when the clip is missing.
    /// </summary>
    protected float m_curActionLength;
    /// <summary>
    /// Countdown to the next allowed shot. UpdateAllTime lets it go negative, and AttackActionProc
    /// treats any value &lt;= 0 as ready.
    /// </summary>
    private float m_fireInterval;
    /// <summary>
    /// Countdown to the next allowed restart of the attack animation. It follows the same rules as
    /// m_fireInterval but is reloaded from m_curActionLength.
    /// </summary>
    private float m_actionInterval;

    protected string m_animationName;

    /// <summary>
    /// Effect attached by OnTowerLvUpAnimationEvent and destroyed by OnChangeShowBuffLvUpOff.
    /// </summary>
    GameObject m_buffLvUpEffectObj;

    public int m_rotateSpeed = 1;

    #endregion

    #region - Unity -

    void Start()
    {
        // Faces world +Z first so that the current, standard and target yaw all start from one
        // heading. The standard yaw is the centre of the arc that RotateTo allows.
        transform.LookAt(transform.position + new Vector3(0, 0, 1));
        m_currentEulerY = transform.eulerAngles.y;
        m_standardEulerY = transform.eulerAngles.y;
        m_targetEulerY = transform.eulerAngles.y;
        // With both countdowns at zero, the first Fight call restarts the animation and fires at
        // once.
        m_fireInterval = 0.0f;
        m_actionInterval = 0.0f;

        // Fight is not subscribed here. It joins the chain only through AddFightToArray, which the
        // mouse handlers call.
        UnitActions += FindTarget;
        UnitActions += RotateTo;
    }

    /// <summary>
    /// Builds a tower from an equipped-unit record and returns it. Returns null when the item
    /// config is missing or the model fails to load. Otherwise the model is spawned at the
    /// HeroAssistPos marker, scaled to 0.8, given a new Tower component and initialised.
    /// </summary>
    public static Tower CreateTower(EquipedUnit unitInfo)
    {
        // The level field is replaced by the main tower level before the model lookup, so both
        // LoadModel and Init see that level.
        unitInfo.level = Battle.Instance.GetMainTowerLevel();

        Tower tower = null;

        ItemCfgProp itemProp = DataMgr.ItemCfgs.GetCfg(unitInfo.itemTypeId);
        if (itemProp != null)
        {
            GameObject obj_actor = null;
            GameObject heroAssitPos = GameObject.Find("UnitPosition/HeroAssistPos");
            GameObject loadObj = ResourceCache.LoadModel(unitInfo.unitTypeId, unitInfo.level);
            if (loadObj)
            {
                // Uses the marker's position but keeps the prefab's own rotation. Start later
                // resets the facing with LookAt.
                obj_actor = (GameObject)InstanceCachePool.NewObject(loadObj, heroAssitPos.transform.position, loadObj.transform.rotation);

                //--红色魔球 特殊处理：按设定 将 球 放在 指定骨骼上
                if (unitInfo.unitTypeId == XUtil.IDStrToInt("UD05"))
                {
                    GameObject ball = ResourceCache.LoadEffect("blueball01");
                    if (ball)
                    {
                        GameObject ballChild = (GameObject)GameObject.Instantiate(ball);
                        Transform[] allTransform = obj_actor.GetComponentsInChildren<Transform>();
                        foreach (Transform t in allTransform)
                        {
                            if (t.gameObject.name == "missile_shot01")
                            {
                                ballChild.transform.parent = t;
                                // The effect prefab's world position and rotation are reused as
                                // its local offset from the bone. If no child has that name, the
                                // instance stays unparented at its spawn pose.
                                ballChild.transform.localPosition = ball.transform.position;
                                ballChild.transform.localRotation = ball.transform.rotation;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                return null;
            }

            obj_actor.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

            // Any Tower already on the instance is destroyed and a new one is added, so Init runs
            // on a component that starts with default field values.
            tower = obj_actor.GetComponent<Tower>();
            if (tower)
            {
                Destroy(tower);
            }
            tower = obj_actor.AddComponent<Tower>();

            tower.Init(unitInfo);

        }
        return tower;
    }

    /// <summary>
    /// Clears m_updateTar so RotateTo does nothing until a new target is flagged, and caches the
    /// attack clip length. Leaves the unit in the Init state, in which OnAnimationPlay refuses to
    /// play.
    /// </summary>
    public override void PostInit()
    {
        m_updateTar = false;
        TargetPoint = transform.position;
        InitAction();

        CurState = UnitState.Init;
    }

    #endregion

    #region - IUnity -

    protected override void InitAttr_AttackNum(int curlevel)
    {
        // The level argument is ignored and replaced by the main tower level. Example: basic 10,
        // growth 2, level 3 and a player bonus of 5 give 10 + 2*2 + 5 = 19, stored as both current
        // and original attack.
        curlevel = Battle.Instance.GetMainTowerLevel();
        float basicAttackNum = UnitCfg.Get<float>(UnitCfgPropType.fBasicAttackNum);
        float growAttackNum = UnitCfg.Get<float>(UnitCfgPropType.fGrowAttackNum);

        float pointAttackNum = basicAttackNum + growAttackNum * (curlevel - 1);

        int playerExtraAttackNum = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.attackNum);
        pointAttackNum += playerExtraAttackNum;

        Prop.Set<float>(UnitPropType.curAttackNum, pointAttackNum);
        Prop.Set<float>(UnitPropType.orgAttackNum, pointAttackNum);
    }

    protected override void InitSelfEffect()
    {
        // Loads the effects with suffixes _missile01, _missile02 and _missile03, because i + 1
        // runs from 1 to 3.
        for (int i = 0; i <= 2; i++)
        {
            LoadUnitEffect("_missile0" + (i + 1));
        }
    }

    /// <summary>
    /// If there is no animation or no attack clip, m_curActionLength stays 0. AttackActionProc then
    /// reaches OnAnimationPlay on every Fight call, and that method in turn finds no clip.
    /// </summary>
    private void InitAction()
    {
        m_animationName = ANIM_ATTACK;
        if (animation)
        {
            animation.wrapMode = WrapMode.Once;
            if (animation[m_animationName])
            {
                m_curActionLength = animation[m_animationName].length;
            }
        }
    }

    protected override void OnUpdate()
    {
        // The base update runs before the battle checks, so it still runs while the battle is
        // paused or missing.
        base.OnUpdate();

        if (!Battle.Instance)
        {
            return;
        }

        if (Battle.Instance.m_gameState != Battle.GameState.Running)
        {
            return;
        }

        //## 更新 部分计时器
        UpdateAllTime();
        // Timers and the attack period are refreshed before input and actions, so a Fight
        // triggered this frame sees this frame's countdown and speed.
        UpdateAttackInterval();   //## 更新 当前攻击 间隔时间

        //## 处理鼠标触屏输入
        UpdateMouseInput();

        if (UnitActions != null && UseAction)
        {
            UnitActions();
        }
    }

    /// <summary>
    /// The branches are exclusive. When no button is pressed or held and no finger touches the
    /// screen, the last branch runs every idle frame and keeps Fight removed.
    /// </summary>
    public void UpdateMouseInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnTowerMouseDown();
        }
        else if (Input.GetMouseButton(0))
        {
            OnTowerMouseDrag();
        }
        else if (Input.GetMouseButtonUp(0) || Input.touchCount == 0)
        {
            OnTowerMouseUp();
        }
    }

    /// <summary>
    /// Presses on game UI or the background are ignored. In fruit_cut mode the press neither fires
    /// nor aims. In none mode it fires and aims. Any other mode would fire without changing
    /// TargetPoint.
    /// </summary>
    public void OnTowerMouseDown()
    {
        if (!XUtil.IsHitOnGameUI() && !XUtil.IsHitOnBackGround())
        {
            if (Battle.Instance.MouseEvent != MouseEventType.fruit_cut)
            {
                AddFightToArray();
                m_isFighting = true;
            }

            Vector3 hitPos = XUtil.GetHitPosition("HeroPos");
            if (Battle.Instance.MouseEvent == MouseEventType.none)
            {
                TargetPoint = hitPos;
            }
        }
    }

    /// <summary>
    /// Drags act only in none mode. Moving over UI or the background stops firing. Because
    /// m_isFighting is not set here, AddFightToArray repeats on each drag frame after the pointer
    /// returns, and its remove-then-add keeps a single subscription.
    /// </summary>
    public void OnTowerMouseDrag()
    {
        Vector3 hitPos = XUtil.GetHitPosition("HeroPos");
        if (Battle.Instance.MouseEvent == MouseEventType.none)
        {
            if (!XUtil.IsHitOnGameUI() && !XUtil.IsHitOnBackGround())
            {
                if (!m_isFighting)
                {
                    AddFightToArray();
                }
                TargetPoint = hitPos;
            }
            else
            {
                DeleteFightFromArray();
                m_isFighting = false;
            }
        }
    }

    public void OnTowerMouseUp()
    {
        DeleteFightFromArray();
        m_isFighting = false;
    }

    //## 更新 当前的攻击间隔
    void UpdateAttackInterval()
    {
        // Holding the button uses curAttackSpeed and otherwise curSingleAttackSpeed. Example: a
        // speed of 4 gives 0.25 s between shots. A speed of 0 gives an infinite interval.
        if (Input.GetMouseButton(0))
        {
            m_curAttackInterval = 1.0f / Prop.Get<float>(UnitPropType.curAttackSpeed);
        }
        else
        {
            m_curAttackInterval = 1.0f / Prop.Get<float>(UnitPropType.curSingleAttackSpeed);
        }
    }

    public void OnChangeShowBuffLvUp()
    {
        PlayUnitAnimation("deformation", WrapMode.Once, false);
    }

    /// <summary>
    /// Puts the attack clip back in place after the level-up form. Later Fight calls restart attack
    /// and use its length again.
    /// </summary>
    public void OnChangeShowBuffLvUpOff()
    {
        //## 普通武器轮子
        m_animationName = ANIM_ATTACK;
        if (animation && animation[m_animationName])
        {
            m_curActionLength = animation[m_animationName].length;
        }

        //## 销毁 特效
        if (m_buffLvUpEffectObj)
        {
            Destroy(m_buffLvUpEffectObj);
            m_buffLvUpEffectObj = null;
        }
    }

    //## 复制车轮动画(实现武器升级)
    protected void OnTowerLvUpAnimationEvent(string param)
    {
        //## 升级武器 轮子
        m_animationName = "attack_02";
        // The param argument is unused. After this switch, Fight restarts attack_02 instead of
        // attack until OnChangeShowBuffLvUpOff switches back.
        if (animation && animation[m_animationName])
        {
            m_curActionLength = animation[m_animationName].length;
        }
        PlayUnitAnimation(m_animationName, WrapMode.Once, false);

        //## 升级武器 特效
        GameObject lvUpEffect = LoadUnitEffect("_lvup_self");
        if (lvUpEffect)
        {
            // The reference is kept so that OnChangeShowBuffLvUpOff can destroy this effect later.
            m_buffLvUpEffectObj = XUtil.AddEffect(gameObject, lvUpEffect);
        }
    }

    /// <summary>
    /// Restarts the current attack clip from its beginning. It is skipped while deformation plays
    /// or the unit is still in the Init state.
    /// </summary>
    protected void OnAnimationPlay()
    {
        if (!animation)
        {
            return;
        }

        if (animation.IsPlaying("deformation"))
        {
            return;
        }

        if (CurState == UnitState.Init)
        {
            return;
        }

        // Stopping before playing makes a clip that is already running start over instead of
        // continuing.
        if (animation.GetClip(m_animationName))
        {
            if (animation.IsPlaying(m_animationName))
            {
                animation.Stop(m_animationName);
            }
            PlayUnitAnimation(m_animationName, WrapMode.Once, false);
        }
    }


    /// <summary>
    /// The countdowns may overshoot below zero, and AttackActionProc drops the overshoot by
    /// reloading the full value. Example: with a 0.25 s interval and 0.1 s frames, the values run
    /// 0.15, 0.05, -0.05, so the shot comes on the third frame.
    /// </summary>
    public override void UpdateAllTime()
    {
        m_fireInterval -= Time.deltaTime;
        m_actionInterval -= Time.deltaTime;
    }

    /// <summary>
    /// Returns false only when the current yaw equals one of the arc edges within float.Epsilon;
    /// otherwise it returns true. Example: a standard of 0 gives edges at -75 and 75.
    /// </summary>
    public static bool NeedRotate(float currentEulerY, float standardEulerY)
    {
        if (Mathf.Abs(currentEulerY - (standardEulerY - m_limitAngle / 2)) < float.Epsilon ||
            Mathf.Abs(currentEulerY - (standardEulerY + m_limitAngle / 2)) < float.Epsilon)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region - IAction -

    public override void FindTarget()
    {

    }

    public override void MoveTo()
    {
    }

    /// <summary>
    /// LookAt points at the target, and the target yaw's offset from the standard yaw goes through
    /// XUtil.AdjustDir. If the offset is beyond ±75 degrees (compared in radians) and NeedRotate is
    /// true, the yaw is replaced by the nearer arc edge. Example: a standard of 0 and an offset of
    /// 100 degrees give a yaw of 75.
    /// </summary>
    public override void RotateTo()
    {
        Vector3 euler = transform.eulerAngles;

        float limit_angle = m_limitAngle * Mathf.Deg2Rad;
        if (m_updateTar)
        {
            // The flag is cleared first, so each raise produces exactly one turn.
            m_updateTar = false;
            transform.LookAt(TargetPoint);

            Vector3 tarEuler = transform.eulerAngles;
            float standAngle = XUtil.AdjustDir(m_standardEulerY * Mathf.Deg2Rad);
            float tarAngle = XUtil.AdjustDir(tarEuler.y * Mathf.Deg2Rad);
            float deltaAngle = XUtil.AdjustDir(tarAngle - standAngle);
            if (deltaAngle < -limit_angle / 2)
            {
                if (NeedRotate(euler.y, m_standardEulerY))
                {
                    tarEuler = new Vector3(euler.x, m_standardEulerY - m_limitAngle / 2, euler.z);
                    tarEuler.y = XUtil.AdjustDir(tarEuler.y * Mathf.Deg2Rad) * Mathf.Rad2Deg;
                }
            }
            else if (deltaAngle > limit_angle / 2)
            {
                if (NeedRotate(euler.y, m_standardEulerY))
                {
                    tarEuler = new Vector3(euler.x, m_standardEulerY + m_limitAngle / 2, euler.z);
                    tarEuler.y = XUtil.AdjustDir(tarEuler.y * Mathf.Deg2Rad) * Mathf.Rad2Deg;
                }
            }

            // Only the yaw is applied. The pitch and roll from before LookAt are kept, so a target
            // at a different height does not tilt the unit.
            transform.eulerAngles = new Vector3(euler.x, tarEuler.y, euler.z);
        }
    }

    public override void Fight()
    {
        if (AttackActionProc())
        {
            CurState = UnitState.Attack;

            Fire();
        }
    }
    #endregion

    /// <summary>
    /// The animation restart and the shot run on separate timers. Example: a 0.5 s clip and a 0.2 s
    /// interval restart the animation at most every 0.5 s while shots come every 0.2 s. Returns
    /// true only when a shot is due.
    /// </summary>
    protected bool AttackActionProc()
    {
        if (m_actionInterval <= 0)
        {
            OnAnimationPlay();
            m_actionInterval = m_curActionLength;
        }

        if (m_fireInterval <= 0)
        {
            m_fireInterval = m_curAttackInterval;
            return true;
        }
        return false;
    }

    protected void Fire()
    {
        AudioSystem.PlayMusic(GetAttackAudio(), 0.0f, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);

        // The missile is tagged as coming from the hero and carries the hero's
        // ChangeShowBuffLevel. AttackSkill must be a TowerSkill, because the as-cast yields null
        // otherwise.
        Missile new_missile = OnMissileLaunch(MissileFromType.Hero, Battle.Instance.m_hero.ChangeShowBuffLevel);
        (AttackSkill as TowerSkill).SetMissile(new_missile);
    }

    #region - IHurt -

    /// <summary>
    /// Damage and every HP getter and setter below are passed to Battle.Instance, so this unit has
    /// no health of its own.
    /// </summary>
    public override bool SetDamage(Unit attacker, float damage, int flag = 0)
    {
        return Battle.Instance.SetBattleDamage(this, attacker, damage, flag);
    }

    public override void SetCurHp(float curHp)
    {
        Battle.Instance.SetCurHp(curHp);
    }

    public override float GetCurHp()
    {
        return Battle.Instance.GetCurHp();
    }

    public override float GetCurMaxHp()
    {
        return Battle.Instance.GetCurMaxHp();
    }

    public override void SetCurMaxHp(float curMaxHp)
    {
        Battle.Instance.SetCurMaxHp(curMaxHp);
    }

    #endregion

    /// <summary>
    /// Removing Fight before adding it keeps exactly one subscription however often this is called.
    /// Removing an absent handler does nothing.
    /// </summary>
    public void AddFightToArray()
    {
        UnitActions -= Fight;
        UnitActions += Fight;
    }

    public void DeleteFightFromArray()
    {
        UnitActions -= Fight;
    }

    public void OnPickBuffItem()
    {
        XUtil.AddEffect(gameObject, ResourceCache.LoadEffect("Bullet_lvup01"));
    }

    /// <summary>
    /// Ignores param and returns to Idle with the stand clip played once.
    /// </summary>
    protected override void OnAttackAnimationEvent(string param)
    {
        CurState = UnitState.Idle;
        PlayUnitAnimation(ANIM_STAND, WrapMode.Once, false);
    }

    /// <summary>
    /// Set on a valid press outside fruit_cut mode and cleared on release or when dragging onto UI.
    /// Drag reads it to decide whether to re-add Fight.
    /// </summary>
    bool m_isFighting = false;
}
