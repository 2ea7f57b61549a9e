/*
 * Loads gold switch rows from "XmlCfg/GoldSwitch" into a dictionary keyed by int id; GetCfg
 * returns null when no row has the id.
 */
using System.Collections.Generic;

public class GoldSwitchCfg
{
    public GoldSwitchCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<GoldSwitchCfgProp>("XmlCfg/GoldSwitch", m_cfgProps, false);
    }

    public Dictionary<int,GoldSwitchCfgProp> CfgProps
    {
        get{ return m_cfgProps; }
    }
    public GoldSwitchCfgProp GetCfg(int id)
    {
        GoldSwitchCfgProp cfg = null;
        m_cfgProps.TryGetValue(id, out cfg);
        return cfg;
    }

    private Dictionary<int, GoldSwitchCfgProp> m_cfgProps = new Dictionary<int, GoldSwitchCfgProp>();
}
