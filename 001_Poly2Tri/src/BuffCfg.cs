/*
 * Loads buff rows from "XmlCfg/Buff" into a dictionary keyed by int id; GetCfg returns null for an
 * unknown id.
 */
using System.Collections.Generic;

//Buff赋值
public class BuffCfg
{
    public BuffCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<BuffCfgProp>("XmlCfg/Buff", m_cfgProps, false);
    }

    public Dictionary<int,BuffCfgProp> CfgProps
    {
        get{ return m_cfgProps; }
    }
    public BuffCfgProp GetCfg(int id)
    {
        BuffCfgProp cfg = null;
        m_cfgProps.TryGetValue(id, out cfg);
        return cfg;
    }

    private Dictionary<int, BuffCfgProp> m_cfgProps = new Dictionary<int, BuffCfgProp>();
}
