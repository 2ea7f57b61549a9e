/*
 * Loads map rows by id and derives two id lists from them: the maps whose style is Zen, and the
 * last map of each chapter whose style value is 0. Both lists are built in the constructor after
 * the read, because both walk the loaded rows. The clearance list is static and shared by every
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapCfg
{
    public MapCfg()
    {
        XmlCfgMgr.ReadPropXmlCfg<MapCfgProp>("XmlCfg/Map", m_cfgProps,false);
        InitZenMapList();
        InitClearanceList();
    }

    public Dictionary<int,MapCfgProp> CfgProps
    {
        get{ return m_cfgProps; }
    }
    //关卡星级评价（0 - 3星的分数比值）
    public static float[] StarGrade = { 0.0f, 0.5f, 1.0f };//第一方案，第二方案
    public void InitZenMapList()
    {
        m_zenMapList.Clear();

        foreach (KeyValuePair<int, MapCfgProp> cfg in CfgProps)
        {
            int id = (int)cfg.Key;
            if (cfg.Value.Get<MapType>(MapCfgPropType.iStyle) == MapType.Zen)
            {
                m_zenMapList.Add(id);
            }
        }
    }

    //随机取得一个禅关
    public static int GetRandZenMap()
    {
        // Reseeds from the elapsed time in milliseconds before drawing.
        UnityEngine.Random.seed = (int)(Time.time*1000);//不加这行会出现相同结果，2013-9-29
        // The upper bound is exclusive, so key covers every list index.
        int key = UnityEngine.Random.Range(0, DataMgr.MapCfgs.m_zenMapList.Count);//左闭右开
        return DataMgr.MapCfgs.m_zenMapList[key];
    }
    //初始化通关关卡(条件：每章最后一个，且下面一个是禅心岛)
    public void InitClearanceList()
    {
        int isZen = 0;//当前关卡是不是禅关是不是禅关
        int curMapId = 0;
        string defaultChapter = string.Empty;//章节比较记录
        // When the chapter changes, adds the previous map if its iStyle was 0, which relies on
        // maps enumerating in chapter order. Example: with 101 and 102 in chapter 1 and then 201
        // in chapter 2, reaching 201 adds 102. The final map is never added, because no chapter
        // change follows it.
        foreach (KeyValuePair<int, MapCfgProp> cfg in CfgProps)
        {
            int id = cfg.Key;
            string curChapter = cfg.Value.Get<int>(MapCfgPropType.iChapter).ToString();
            if (curChapter != defaultChapter && defaultChapter != string.Empty && curMapId != 0 && isZen == 0)
            {
                ms_gameClearanceList.Add(curMapId);
            }
            isZen = cfg.Value.Get<int>(MapCfgPropType.iStyle);
            curMapId = id;//记录当前关卡
            defaultChapter = curChapter;
        }
       
    }

    public static bool IsGameClearance(int mapID)
    {
        return ms_gameClearanceList.Contains(mapID);
    }
    
    public MapCfgProp GetCfg(int id)
    {
        MapCfgProp cfg = null;
        m_cfgProps.TryGetValue(id, out cfg);
        return cfg;
    }

    //根据levelID获取到的对应的下一关
    public static int GetNextLevel(int levelID)
    {
        foreach (KeyValuePair<int, MapCfgProp> item in DataMgr.MapCfgs.CfgProps)
        {
            // Returns the first map whose iPrivLevel equals levelID, or 0 if none does.
            if (item.Value.Get<int>(MapCfgPropType.iPrivLevel) == levelID)
            {
                return item.Key;
            }
        }
        return 0;
    }

    public const int MaxStarNum = 3;
    public const int MaxItemNum = 4;

    public List<int> m_zenMapList = new List<int>();//要知道有哪些是禅关
    
    private Dictionary<int, MapCfgProp> m_cfgProps = new Dictionary<int, MapCfgProp>();
    public static List<int> ms_gameClearanceList = new List<int>();//关卡通关选择
}
