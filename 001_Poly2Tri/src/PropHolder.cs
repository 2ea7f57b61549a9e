using System;

public class PropAttr
{
    public object value;
}

/// <summary>
/// One PropAttr slot per enum name, in the order Enum.GetNames returns them.
/// </summary>
public class PropHolder
{
    private PropAttr[] m_prop;

    private Type m_enumType;

    public PropAttr[] Props
    {
        get
        {
            return m_prop;
        }
    }

    public Type EnumType
    {
        get
        {
            return m_enumType;
        }
        set
        {
            m_enumType = value;
        }
    }

    /// <summary>
    /// The slot's value as T. An "x" column holds a number that the loader reads as a float (an
    /// absent one is int 0), while its readers ask for int or float, so a stored number is
    /// converted to the number type asked for.
    /// </summary>
    protected T ValueAs<T>(int index)
    {
        object value = m_prop[index].value;
        if (value != null && !(value is T) && !typeof(T).IsEnum && value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
        {
            value = Convert.ChangeType(value, typeof(T));
        }
        return (T)value;
    }

    public PropHolder(Type enumType, bool init = false)
    {
        EnumType = enumType;
        string[] keys = Enum.GetNames(EnumType);
        int propNum = keys.Length;
        m_prop = new PropAttr[propNum];
        for (int i = 0; i < propNum; i++)
        {
            m_prop[i] = new PropAttr();
            // With init, the default value follows the name's first letter: "i" and "x" get int 0,
            // "f" gets 0.0f, "s" gets an empty string; any other name keeps null.
            if (init)
            {
                string key = keys[i];
                if (key.StartsWith("i"))
                {
                    m_prop[i].value = 0;
                }
                else if (key.StartsWith("f"))
                {
                    m_prop[i].value = 0.0f;
                }
                else if (key.StartsWith("s"))
                {
                    m_prop[i].value = string.Empty;
                }
                else if (key.StartsWith("x"))
                {
                    m_prop[i].value = 0;
                }
            }
        }
    }
}
