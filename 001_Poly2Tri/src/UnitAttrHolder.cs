/*
 * Keeps, for each unit attribute type, a UnitAttr pairing two floats, abs and per. A new holder
 * starts with zeroed entries for MaxHp, AttackNum, AttackSpeed and MoveSpeed. SetUnitAttr replaces
 * an entry or, given null, removes it. MergeUnitAttr adds another holder's values into this one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitAttr
{
    public float abs;
    public float per;
    public UnitAttr(float abs, float per)
    {
        this.abs = abs;
        this.per = per;
    }
}
public class UnitAttrHolder
{
    private Dictionary<UnitAttrType, UnitAttr> m_unitAttrs = new Dictionary<UnitAttrType, UnitAttr>();

    public UnitAttrHolder()
    {
        m_unitAttrs.Add(UnitAttrType.MaxHp, new UnitAttr(0, 0));
        m_unitAttrs.Add(UnitAttrType.AttackNum, new UnitAttr(0, 0));
        m_unitAttrs.Add(UnitAttrType.AttackSpeed, new UnitAttr(0, 0));
        m_unitAttrs.Add(UnitAttrType.MoveSpeed, new UnitAttr(0, 0));
    }

    public Dictionary<UnitAttrType, UnitAttr> UnitAttrs
    {
        get { return m_unitAttrs; }
    }

    /// <summary>
    /// Returns the stored object itself, not a copy, so changes to it change this holder; an absent
    /// type gives null.
    /// </summary>
    public UnitAttr GetUnitAttr(UnitAttrType type)
    {
        UnitAttr attr = null;
        if (m_unitAttrs.TryGetValue(type, out attr))
        {
            return attr;
        }
        return null;
    }

    /// <summary>
    /// Passing null removes the type, so a later GetUnitAttr returns null rather than zeros. A
    /// non-null value is stored by reference.
    /// </summary>
    public void SetUnitAttr(UnitAttrType type, UnitAttr unitAttr)
    {
        if (unitAttr == null)
        {
            m_unitAttrs.Remove(type);
            return;
        }
        if (m_unitAttrs.ContainsKey(type))
        {
            m_unitAttrs[type] = unitAttr;
        }
        else
        {
            m_unitAttrs.Add(type, unitAttr);
        }
    }

    /// <summary>
    /// Adds field by field. Example: this MaxHp (10, 0.1) merged with (5, 0.2) becomes (15, 0.3). A
    /// null holder changes nothing.
    /// </summary>
    public void MergeUnitAttr(UnitAttrHolder attrHolder)
    {
        if (attrHolder == null)
        {
            return;
        }

        foreach (KeyValuePair<UnitAttrType, UnitAttr> kv in attrHolder.UnitAttrs)
        {
            UnitAttrType type = kv.Key;
            UnitAttr attr = kv.Value;
            UnitAttr lastAttr = GetUnitAttr(type);
            if (lastAttr != null)
            {
                // Existing entries are changed in place, so anyone holding them from GetUnitAttr
                // sees the new sums.
                lastAttr.abs += attr.abs;
                lastAttr.per += attr.per;
            }
            else
            {
                // Types missing here get a new UnitAttr, so later merges never alter the other
                // holder's objects.
                m_unitAttrs.Add(type, new UnitAttr(attr.abs, attr.per));
            }
        }
    }
}
