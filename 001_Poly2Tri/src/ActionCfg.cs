/*
 * Loads action config rows from "XmlCfg/Action" into a dictionary keyed by int id, then serves
 * them by id.
 */
using System.Collections.Generic;

public class ActionCfg
{
    public ActionCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<ActionCfgProp>("XmlCfg/Action", m_cfgProps, false);
    }

    public Dictionary<int,ActionCfgProp> CfgProps
    {
        get{ return m_cfgProps; }
    }
    /// <summary>
    /// Returns null when no row has this id.
    /// </summary>
    public ActionCfgProp GetCfg(int id)
    {
        ActionCfgProp cfg = null;
        m_cfgProps.TryGetValue(id, out cfg);
        return cfg;
    }

    private Dictionary<int, ActionCfgProp> m_cfgProps = new Dictionary<int, ActionCfgProp>();
}
