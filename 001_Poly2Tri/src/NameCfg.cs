/*
 * Loads name rows from "XmlCfg/name" into a dictionary keyed by int id; GetCfg returns null for an
 * unknown id.
 */
using System.Collections.Generic;

public class NameCfg
{
    public NameCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<NameCfgProp>("XmlCfg/name", m_cfgProps, false);
    }

    public Dictionary<int,NameCfgProp> CfgProps
    {
        get{ return m_cfgProps; }
    }
    public NameCfgProp GetCfg(int id)
    {
        NameCfgProp cfg = null;
        m_cfgProps.TryGetValue(id, out cfg);
        return cfg;
    }

    private Dictionary<int, NameCfgProp> m_cfgProps = new Dictionary<int, NameCfgProp>();
}
