/*
 * Loads model dependency rows by id. GetModelDep maps an id to its iDep value through the shared
 * DataMgr.ModelDepCfgs table.
 */
using System.Collections.Generic;

public class ModelDepCfg
{
    public ModelDepCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<ModelDepCfgProp>("XmlCfg/ModelDep", m_cfgProps, false);
    }

    public Dictionary<int,ModelDepCfgProp> CfgProps
    {
        get{ return m_cfgProps; }
    }
    public ModelDepCfgProp GetCfg(int id)
    {
        ModelDepCfgProp cfg = null;
        m_cfgProps.TryGetValue(id, out cfg);
        return cfg;
    }
    public static int GetModelDep(int id)
    {
        ModelDepCfgProp cfg = DataMgr.ModelDepCfgs.GetCfg(id);
        if (cfg != null)
        {
            return cfg.Get<int>(ModelDepCfgPropType.iDep);
        }
        // An id with no row maps to itself; for example, 42 with no row returns 42.
        return id;
    }
    private Dictionary<int, ModelDepCfgProp> m_cfgProps = new Dictionary<int, ModelDepCfgProp>();
}
