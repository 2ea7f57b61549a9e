/// <summary>
/// Monster with a fixed hit-point pool set by InitCanyin, which also sets up its collision layer;
/// it stays Idle and does nothing per frame. Damage is refused once hp is at or below zero.
/// Otherwise hp drops by the damage, and at zero the object and its life bar are destroyed. While
/// it is hurt a life bar appears, and each hit shows a damage label.
/// </summary>
public class Canyin : Monster
{
    void Start()
    {
        CurState = UnitState.Idle;
    }

    public void InitCanyin(float hp)
    {
        Prop.Set<float>(UnitPropType.curHp, hp);
        Prop.Set<float>(UnitPropType.curMaxHp, hp);

        InitLayerCollider(gameObject);
    }

    protected override void OnUpdate()
    {
    }

    public override bool OnBeDamage(Unit attacker, ref float damage, int flag = 0)
    {
        float curHp = GetCurHp();
        if (curHp <= 0)
        {
            return false;
        }
        curHp -= damage;
        SetCurHp(curHp);

        return true;
    }

    public override bool SetDamage(Unit attacker, float damage, int flag = 0)
    {
        if (!OnBeDamage(attacker, ref damage, flag))
        {
            return false;
        }
        if (GetCurHp() <= 0)
        {
            if (m_lifeBar)
            {
                Destroy(m_lifeBar.gameObject);
                m_lifeBar = null;
            }
            Destroy(gameObject);
        }
        else if (GetCurHp() < GetCurMaxHp())
        {
            AddLifeBar();
        }



        AddHarmLabel((int)damage);

        return true;
    }
}
