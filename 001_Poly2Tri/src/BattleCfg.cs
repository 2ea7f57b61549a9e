/*
 * Loads the battle rows for one map and difficulty from a file named "XmlCfg/" plus the map's
 * string id, "_" and the difficulty.
 */
using System.Collections.Generic;

public class BattleCfg
{
    public BattleCfg(int mapId, int difficulty)
    {
        string mapName = XUtil.IDIntToStr(mapId);
        string fileName = "XmlCfg/" + mapName + "_" + difficulty.ToString();
        XmlCfgMgr.ReadPropXmlCfg<BattleCfgProp>(fileName, m_cfgProps);
    }

    public List<BattleCfgProp> CfgProps
    {
        get { return m_cfgProps; }
    }
    /// <summary>
    /// Reads DataMgr.CurBattle rather than this instance and returns the largest iWaitTime, or 0
    /// when there are no rows.
    /// </summary>
    public int GetMaxBattleTime()
    {
        int maxWaitTime = 0;
        foreach (BattleCfgProp cfg in DataMgr.CurBattle.CfgProps)
        {
            maxWaitTime = UnityEngine.Mathf.Max(maxWaitTime, cfg.Get<int>(BattleCfgPropType.iWaitTime));
        }
        return maxWaitTime;
    }

    private List<BattleCfgProp> m_cfgProps = new List<BattleCfgProp>();
}
