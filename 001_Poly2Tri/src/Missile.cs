/*
 * Moves a projectile fired by a Unit and resolves what it hits. CreateMissile takes an instance
 * from InstanceCachePool and attaches this component; Awake then gives it a rigidbody and a
 * trigger collider. The caller sets EmmitUnit, then calls Init, which reads attack, range, speed
 * and hit effect from that unit. Update moves the missile each frame and ends it when a tower's
 * range is used up or the missile leaves the screen. Collisions are routed by layer and FromType
 * to the floor, monster or fort handlers. DestroyInstance hands the object back to the pool.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
    private float m_attackNum = 0;
    public float AttackNum
    {
        get { return m_attackNum; }
        set { m_attackNum = value; }
    }

    private float m_shotScope = 0.0f;
    private bool m_useScope = false;
    /// <summary>
    /// A positive range turns on range tracking. Once on, it stays on even if the range is later
    /// set to zero or below.
    /// </summary>
    public float ShotScope
    {
        get { return  m_shotScope; }
        set {
            m_shotScope = value;
            if (m_shotScope > 0.0f)
            {
                m_useScope = true;
            }
        }
    }


    private Vector3 m_direction = Vector3.zero;
    public Vector3 Dir
    {
        get { return m_direction; }
        set { m_direction = value; }
    }

    private Unit m_EmmitUnit;
    public Unit EmmitUnit
    {
        get { return m_EmmitUnit; }
        set { m_EmmitUnit = value; }
    }

    private GameObject m_hitEffect = null;
    public GameObject HitEffect
    {
        get { return m_hitEffect; }
        set { m_hitEffect = value; }
    }

    private MissileFromType m_fromType = MissileFromType.Hero;
    public MissileFromType FromType
    {
        get { return m_fromType; }
        // Sets the HeroMissile or MonsterMissile layer on the object and, through
        // NGUITools.SetLayer, on its children.
        set {
            m_fromType = value;
            if (m_fromType == MissileFromType.Hero)
            {
                NGUITools.SetLayer(this.gameObject, LayerMask.NameToLayer("HeroMissile"));
            }
            else
            {
                NGUITools.SetLayer(this.gameObject, LayerMask.NameToLayer("MonsterMissile"));
            }
        }
    }

    protected float m_valocity = 15f;
    public float Valocity
    {
        get { return m_valocity; }
        // A speed of zero or less falls back to 15, so a missing config value of 0 still moves the
        // missile.
        set {
            m_valocity = value;
            if (m_valocity <= 0.0f)
            {
                m_valocity = 15f;
            }
        }
    }

    private Vector3 m_noDamagePos;
    /// <summary>
    /// Total distance travelled, compared against m_shotScope for tower missiles.
    /// </summary>
    private float m_hasMovedDist;

    static public Missile CreateMissile(Object original, Vector3 position, Quaternion rotation)
    {
        // CreateInstance has already removed any leftover Missile, so the AddComponent below
        // leaves exactly one.
        GameObject go = CreateInstance(original, position, rotation);
		
		Battle.AddChildToMissiles(go);
		go.transform.localScale = ((GameObject)original).transform.localScale;
		// Activating before AddComponent makes Unity run Awake immediately, so the rigidbody and
		// collider exist when CreateMissile returns.
		go.SetActive(true);
        Missile missile = go.AddComponent<Missile>();
        return missile;
    }

    void Awake()
    {
        GameObject noDmgObj = GameObject.Find("UnitPosition/NoDamagePos");
        if (noDmgObj)
        {
            m_noDamagePos = noDmgObj.transform.position;
        }

        AddBaseComponent();
    }

    protected virtual void preInit(Vector3 oriPos, Vector3 targetPos)
    {
    }

    protected virtual void AddBaseComponent()
    {
        if (!(bool)(gameObject.GetComponent<Rigidbody>()))
        {
            // Gravity is off because Update drives the motion. Continuous dynamic detection keeps
            // fast missiles from passing through thin colliders between frames.
            Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.useGravity = false;
            rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }

        BoxCollider col = gameObject.GetComponent<BoxCollider>();
        if (!(bool)col)
            col = gameObject.AddComponent<BoxCollider>();
        col.size = new Vector3(0.3f, 0.3f, 0.3f);
        col.isTrigger = true;
    }

    public virtual void Init( Vector3 direction)
    {
        // EmmitUnit must be set before Init. Otherwise attack stays 0, range tracking stays off
        // and speed stays at 15.
        Dir = direction;
        if ((bool)m_EmmitUnit)
        {
            AttackNum = m_EmmitUnit.Prop.Get<float>(UnitPropType.curAttackNum);
            ShotScope = m_EmmitUnit.UnitCfg.Get<float>(UnitCfgPropType.fAttackDistance);
            Valocity = m_EmmitUnit.UnitCfg.Get<float>(UnitCfgPropType.fMissileSpead);
            HitEffect = m_EmmitUnit.LoadUnitEffect("_hit01");
        }
    }

    void Update()
    {
		float delta = Time.deltaTime;
		// The direction is normalized, so only Valocity sets the speed. At 15 and a 0.02 s frame
		// the missile moves 0.3 units.
		transform.position += m_direction.normalized*m_valocity*delta;
		
        m_hasMovedDist += m_valocity * delta;
        //根据路径判断攻击范围是否已达到
        if (m_useScope && m_hasMovedDist >= m_shotScope && this.EmmitUnit is Tower)
        {
            (this.EmmitUnit.AttackSkill as TowerSkill).MissileDamage(this, m_EmmitUnit, null);
            DestroyInstance();
            return;
        }

        // test if the missile is still on screen 
        if (!IsVisible())
        {
            DestroyInstance();
            return;
        }
    }

    /// <summary>
    /// Any missile below y = -10 counts as gone.
    /// </summary>
    protected bool IsVisible()
    {
        if (transform.position.y < -10)
            return false;

        float checkOffest = 70.0f;

        Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);

        BoxCollider col = (BoxCollider)gameObject.GetComponent<BoxCollider>();
        // Also enables the collider only while the missile is inside the battle's damage zone, so
        // it cannot hit anything outside it.
        if((bool)col)
        {
            col.enabled = true;
            if((bool)(Singleton<Battle>.Instance))
            {
                if(!Battle.IsInDamageZone(transform.position))
                    col.enabled = false;
            }
        }

        // Allows a 70-pixel margin past each screen edge. On a 1280-wide screen, x beyond 1350 or
        // below -70 counts as off screen.
        if (screenPoint.x < -checkOffest || screenPoint.x > Screen.width + checkOffest 
            || screenPoint.y < -checkOffest || screenPoint.y > Screen.height + checkOffest)
        {
            return false;
        }

        return true;
    }

    void OnCollisionEnter(Collision collision)
    {
        GameObject other = collision.gameObject;
        Vector3 point = collision.contacts[0].point;
        // Hits on the HeroPos layer count as floor hits, whatever the missile's source.
        if (other.layer == LayerMask.NameToLayer("HeroPos"))
        {
            OnHitFloor();
        }
        else if (m_fromType == MissileFromType.Hero)
        {
            Monster mon = other.GetComponent<Monster>();
            if ((bool)(mon))
            {
                OnHitMonster(other, mon);
            }
        }
        else if (m_fromType == MissileFromType.Monster)
        {
            // Monster missiles react only to an object named "Fort"; other hits are ignored.
            if (other.name == "Fort")
            {
                OnHitFort(other, point);
            }
        }
    }

    public void OnHitFloor()
    {
        // Tower missiles apply tower damage even on a floor hit, with no target monster.
        if (this.EmmitUnit is Tower)
        {
            (this.EmmitUnit.AttackSkill as TowerSkill).MissileDamage(this, m_EmmitUnit, null);
        }
        DestroyInstance();
    }

    public void OnHitFort(GameObject target, Vector3 point)
    {
        if (this.EmmitUnit is Tower)
        {
            (this.EmmitUnit.AttackSkill as TowerSkill).MissileDamage(this, m_EmmitUnit, null);
        }
        else
        {
            // The hit effect is moved to the contact point, and Battle.BeDamage receives the
            // emitting unit and the missile's attack.
            GameObject effect = XUtil.AddEffectWithDeadTime(target, m_hitEffect, "Chest Ref", 2.0f,true);
            if (effect)
            {
                effect.transform.position = point;
            }
            Battle.BeDamage(m_EmmitUnit, m_attackNum);
        }
       
        DestroyInstance();

        AudioSystem.PlayMusic(m_EmmitUnit.GetBeAttackedAudio(),0,false,SoundType.SFX,  PreSoundStateChange.STATECHANGE_STOP);
    }

    public void OnHitMonster(GameObject target, Monster mon)
    {
        // Returns without destroying the missile, so it keeps flying past monsters outside the
        // damage zone.
        if (!mon.IsInDamageZone())
        {
            return;
        }

        if (this.EmmitUnit is Tower)
        {
            (this.EmmitUnit.AttackSkill as TowerSkill).MissileDamage(this, m_EmmitUnit, mon);
        }
        else
        {
            // The effect and damage material are applied only when the monster accepts the damage.
            if (mon.SetDamage(m_EmmitUnit, m_attackNum))
            {
                mon.SetDamageMaterial();
                GameObject effect = XUtil.AddEffectWithDeadTime(mon.gameObject, m_hitEffect, "Chest Ref", 2.0f,false);
                Battle.AddChildToEffects(effect);
            }
        }
        DestroyInstance();

        AudioSystem.PlayMusic(m_EmmitUnit.GetBeAttackedAudio(),0,false,SoundType.SFX,  PreSoundStateChange.STATECHANGE_STOP);
    }

    protected void DestroyInstance()
    {
        // Detaches the object, removes this component, and returns the GameObject to the pool.
        // Removing the component lets the pool reuse the object without a stale Missile.
        transform.parent = null;
        Destroy(this);
        InstanceCachePool.DelObject(this.gameObject);
    }

    protected static GameObject CreateInstance(Object original, Vector3 position, Quaternion rotation)
    {
        GameObject retObj = (GameObject)InstanceCachePool.NewObject(original,position, rotation);
        // A pooled object should arrive without a Missile. One that still has it gets it removed
        // and an error logged.
        var missile = retObj.GetComponent<Missile>();
        if ((bool)missile)
        {
            Destroy(missile);
            Debug.LogError("Missile CreateInstance ERROR: " + original.name);
        }
		
        EffectReplay.Replay(retObj);
        return retObj;
    }
}
