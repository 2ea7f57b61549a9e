/*
 * Loads the sign-in table from "XmlCfg/SignIn" into a dictionary keyed by integer and returns rows
 * by that key. Each row keeps its values in Props at the SignInCfgPropType index and casts them to
 * the caller's type on read.
 */
using System.Collections.Generic;



#region 签到配置

public class SignInCfgProp : PropHolder
{
    public SignInCfgProp()
        : base(typeof(SignInCfgPropType), true)
    {

    }

    public T Get<T>(SignInCfgPropType type)
    {
        // The unboxing cast throws InvalidCastException unless T is exactly the stored type.
        return (T)Props[(int)type].value;
    }

    public void Set<T>(SignInCfgPropType type, T value)
    {
        Props[(int)type].value = value;
    }
}

public class SignInCfg
{
    public const int MaxSignInReward = 2;
	public const int MaxRewardNum = 4; 
	private Dictionary<int, SignInCfgProp> m_cfgProps = new Dictionary<int, SignInCfgProp>();

    public SignInCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<SignInCfgProp>("XmlCfg/SignIn", m_cfgProps, false);
    }

    public Dictionary<int, SignInCfgProp> CfgProps
    {
        get
        {
            return this.m_cfgProps;
        }
    }

    /// <summary>
    /// Returns null rather than throwing when no row has this key.
    /// </summary>
    public SignInCfgProp GetCfg(int count)
    {
        SignInCfgProp prop = null;
        m_cfgProps.TryGetValue(count, out prop);
        return prop;
    }
}

#endregion
