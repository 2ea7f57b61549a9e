/*
 * Loads the skill table from "XmlCfg/Skill" into a dictionary keyed by id and returns rows by id.
 * Reads go through the base class's ValueAs, while writes store straight into Props at the enum
 * index.
 */
using System.Collections.Generic;

#region 技能配置

public class SkillCfgProp : PropHolder
{
    public SkillCfgProp()
        : base(typeof(SkillCfgPropType), true)
    {

    }

    public T Get<T>(SkillCfgPropType type)
    {
        return ValueAs<T>((int)type);
    }

    public void Set<T>(SkillCfgPropType type, T value)
    {
        Props[(int)type].value = value;
    }
}

public class SkillCfg
{
    public const int MaxBigSkillNum = 8;
    private Dictionary<int, SkillCfgProp> m_cfgProps = new Dictionary<int, SkillCfgProp>();

    public SkillCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<SkillCfgProp>("XmlCfg/Skill", m_cfgProps, false);
    }

    public Dictionary<int, SkillCfgProp> CfgProps
    {
        get
        {
            return this.m_cfgProps;
        }
    }

    /// <summary>
    /// Returns null when the id is absent.
    /// </summary>
    public SkillCfgProp GetCfg(int id)
    {
        SkillCfgProp prop = null;
        m_cfgProps.TryGetValue(id, out prop);
        return prop;
    }
}

#endregion
