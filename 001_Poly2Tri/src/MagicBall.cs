/*
 * A destructible monster-side projectile. InitBall sets its damage, HP and lifetime. OnUpdate
 * counts the lifetime down, and at zero Explosion hits the battle with the stored damage and
 * destroys the ball. Damage that brings HP to zero first destroys the ball without exploding.
 */
using UnityEngine;

public class MagicBall : Monster
{    
    public void InitBall(float damage, float ballHp, float lifeTime)
    {       
        m_lifetime = lifeTime;
        // Max HP and current HP start equal, so the life bar appears only after the first hit.
        Prop.Set<float>(UnitPropType.curMaxHp, ballHp);
        Prop.Set<float>(UnitPropType.curHp, ballHp);
        Prop.Set(UnitPropType.curAttackNum, damage);

        Monster.InitLayerCollider(this.gameObject);
    }

    protected override void OnUpdate()
    {
        // For example, a 3 s lifetime explodes after 3 s of summed frame time.
        m_lifetime -= Time.deltaTime;
        if (m_lifetime <= 0.0f)
        {
            Explosion();
        }       
    }

    public override bool OnBeDamage(Unit attacker, ref float damage, int flag=0)
    {
        float curHp = GetCurHp();

        if (curHp <= 0.0f)
        {
            return false;
        }

        curHp -= damage;
        SetCurHp(curHp);
             
        return true;
    }
    public override bool SetDamage(Unit attacker, float damage, int flag =0 )
    {
        // A ball marked Dead ignores hits before any HP check.
        if (this.CurState == UnitState.Dead)
        {
            return false;
        }

        if (!OnBeDamage(attacker, ref damage,flag))
        {
            return false;
        }

        if (GetCurHp() <= 0.0f)
        {
            // The collider is removed along with the life bar and the object once HP is gone.
            Destroy(base.gameObject.GetComponent<BoxCollider>());
            if ((bool)m_lifeBar)
            {
                Destroy(m_lifeBar.gameObject);
                m_lifeBar = null;
            }
            Destroy(this.gameObject);
        }
        else if (GetCurHp() < GetCurMaxHp() )
        {
            AddLifeBar();
        }
       
        AddHarmLabel((int)damage);
        return true;
    }

    private void Explosion()
    {
        // The damage dealt is the curAttackNum value that InitBall stored.
        Battle.BeDamage(this, Prop.Get<float>(UnitPropType.curAttackNum));
        Destroy(this.gameObject);
    }

    private float m_lifetime=0f;
}
