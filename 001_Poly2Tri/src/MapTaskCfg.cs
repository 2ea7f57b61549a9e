/*
 * Loads map task rows from "XmlCfg/MapTask" into a dictionary keyed by int id; GetCfg returns null
 * when no row has the id.
 */
using System.Collections.Generic;

public class MapTaskCfg
{
    public MapTaskCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<MapTaskCfgProp>("XmlCfg/MapTask", m_cfgProps, false);
    }

    public Dictionary<int,MapTaskCfgProp> CfgProps
    {
        get{ return m_cfgProps; }
    }
    public MapTaskCfgProp GetCfg(int id)
    {
        MapTaskCfgProp cfg = null;
        m_cfgProps.TryGetValue(id, out cfg);
        return cfg;
    }

    private Dictionary<int, MapTaskCfgProp> m_cfgProps = new Dictionary<int, MapTaskCfgProp>();
}
