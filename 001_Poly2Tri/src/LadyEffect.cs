/*
 * A Monster subclass that only holds hit points. It has no per-frame behaviour and takes damage by
 * subtracting it from HP. When HP reaches zero it removes its life bar and destroys its
 * GameObject; otherwise it shows a life bar once damaged.
 */
using UnityEngine;

public class LadyEffect : Monster
{    
    void Start()
    {
        CurState = UnitState.Idle;
    }
    
    public void InitLadyEffect(float hp)
    {  
        // Current and maximum HP start equal, so no life bar is shown until the first hit.
        Prop.Set(UnitPropType.curHp, hp);
        Prop.Set(UnitPropType.curMaxHp, hp );

        Monster.InitLayerCollider(this.gameObject);
    }

    protected override void OnUpdate()
    {  
    }

    public override bool OnBeDamage(Unit attacker, ref float damage, int flag=0 )
    {
        float curHp = GetCurHp();

        // An object already at zero or below rejects further hits, so SetDamage returns false for
        // it.
        if (curHp <= 0.0f)
        {
            return false;
        }

        curHp -= damage;
        SetCurHp(curHp);

        return true;
    }
    public override bool SetDamage(Unit attacker, float damage, int flag=0)
    {
        if(!OnBeDamage(attacker,ref damage,flag))
        {
            return false;
        }

        // For example, 100 HP hit for 30 leaves 70, which is below max and adds a life bar. A hit
        // for 120 leaves -20 and destroys the object.
        if (GetCurHp() <= 0.0f)
        {
            if ((bool)m_lifeBar)
            {
                Destroy(m_lifeBar.gameObject);
                m_lifeBar = null;
            }
            Destroy(this.gameObject);
        }
        else if (GetCurHp() < GetCurMaxHp())
        {
            AddLifeBar();
        }

        // The damage label shows the damage truncated to an integer.
        AddHarmLabel((int)damage);
        return true;
    }
}
