/*
 * Checks the XML config loading: that DataMgr fills every table at start-up, and the row and value
 * rules of XmlCfgMgr.ReadPropXmlCfg. Read writes a small table into a fresh Resources folder and
 * points EngineHost.ResourcesPath at it for one read, then restores the path. The tests then look
 * at which rows were kept and how each column type parsed.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ConfigTests
{
    [Fact]
    public void DataMgrLoadsEveryTableFromTheXmlFiles()
    {
        // The game started: DataMgr loaded its tables on its Awake.
        Game.Frames(1);
        Assert.True(DataMgr.UnitCfgs.CfgProps.Count > 0 && DataMgr.SkillCfgs.CfgProps.Count > 0 && DataMgr.BuffCfgs.CfgProps.Count > 0);
        Assert.True(DataMgr.MapCfgs.CfgProps.Count > 0 && DataMgr.MapTaskCfgs.CfgProps.Count > 0 && DataMgr.TaskCfgs.CfgProps.Count > 0);
        // RefineCfgs must hold exactly 100 rows.
        Assert.True(DataMgr.ItemCfgs.CfgProps.Count > 0 && DataMgr.RefineCfgs.CfgProps.Count == 100 && DataMgr.CombCfgs.CfgProps.Count > 0);
        Assert.True(DataMgr.ActionCfgs.CfgProps.Count > 0 && DataMgr.GoldSwitchCfgs.CfgProps.Count > 0 && DataMgr.VIPCfgs.CfgProps.Count > 0);
        Assert.True(DataMgr.ModelDepCfgs.CfgProps.Count > 0 && DataMgr.UnlockCfgs.CfgProps.Count > 0 && DataMgr.StrenthenCfgs.CfgProps.Count > 0);
        Assert.True(DataMgr.SignInCfgs.CfgProps.Count > 0 && DataMgr.BaoXiangCfgs.CfgProps.Count > 0 && DataMgr.NameCfgs.CfgProps.Count > 0);
        Assert.Equal(XUtil.IDStrToInt("SD02"), DataMgr.UnitCfgs.GetCfg(XUtil.IDStrToInt("UD01")).Get<int>(UnitCfgPropType.iAttackSkill));
        Assert.NotEmpty(new BattleCfg(XUtil.IDStrToInt("MA01"), 1).CfgProps);
        // The load must have logged no XML or load error.
        Assert.False(Game.Logged("XMLError: XmlCfg/" + "unit") || Game.Logged("Load Error"));
    }

    /// <summary>A table written to a Resources folder of its own, read as XmlCfgMgr reads it.</summary>
    static Dictionary<int, T> Read<T>(string rows, bool idCanBeZero) where T : PropHolder, new()
    {
        // A new GUID folder for each call keeps tables from different reads apart.
        string dir = Path.Combine(Game.Persistent, "res" + System.Guid.NewGuid().ToString("N"));
        string old = EngineHost.ResourcesPath;
        Directory.CreateDirectory(Path.Combine(dir, "XmlCfg"));
        // A header element leads every table, since the first element is not read as a row.
        File.WriteAllText(Path.Combine(dir, "XmlCfg", "t.xml"), "<root><table iId=\"header\"/>" + rows + "</root>");
        EngineHost.ResourcesPath = dir;
        try
        {
            Dictionary<int, T> props = new Dictionary<int, T>();
            XmlCfgMgr.ReadPropXmlCfg<T>("XmlCfg/t", props, idCanBeZero);
            return props;
        }
        finally
        {
            // ResourcesPath is put back even if the read throws, so later loads use the game's
            // folder.
            EngineHost.ResourcesPath = old;
        }
    }

    [Fact]
    public void RowRulesSkipTheFirstElementAZeroIdADuplicateAndABadAttribute()
    {
        Dictionary<int, NameCfgProp> rows = Read<NameCfgProp>(
            "<table iId=\"1\" sLastName=\"A\"/><table iId=\"0\" sLastName=\"zero\"/><table iId=\"1\" sLastName=\"dup\"/>" +
            "<table iId=\"2\" sLastName=\"B\" iNoSuchColumn=\"5\"/>", false);
        // The header, the id-0 row and the second id 1 are dropped; the first id 1 keeps "A". The
        // row with an unknown column is kept, and the column is logged.
        Assert.Equal(new[] { 1, 2 }, new List<int>(rows.Keys).ToArray());
        Assert.Equal("A", rows[1].Get<string>(NameCfgPropType.sLastName));
        Assert.Equal("B", rows[2].Get<string>(NameCfgPropType.sLastName));
        Assert.True(Game.Logged("Col Not Valid, Name: iNoSuchColumn"));

        // With idCanBeZero set, id 0 is kept.
        Assert.True(Read<NameCfgProp>("<table iId=\"0\" sLastName=\"zero\"/>", true).ContainsKey(0));
    }

    [Fact]
    public void ValuesParseAsTheirColumnTypeAndAnXColumnReadsAsIntOrFloat()
    {
        Dictionary<int, SkillCfgProp> rows = Read<SkillCfgProp>(
            "<table iId=\"SB09\" fRange=\"2.5\" iCD=\"3-5\" sName=\" -name- \" xData1=\"4\" xData2=\"0.5#comment\"/>", false);
        SkillCfgProp row = rows[XUtil.IDStrToInt("SB09")];
        Assert.Equal(2.5f, row.Get<float>(SkillCfgPropType.fRange));
        // "3-5" reads as 3 for an int column.
        Assert.Equal(3, row.Get<int>(SkillCfgPropType.iCD));
        // " -name- " loses its spaces and dashes.
        Assert.Equal("name", row.Get<string>(SkillCfgPropType.sName));
        Assert.Equal(4, row.Get<int>(SkillCfgPropType.xData1));
        Assert.Equal(4f, row.Get<float>(SkillCfgPropType.xData1));
        // Text from "#" on is dropped, and a missing x column reads as 0 as both int and float.
        Assert.Equal(0.5f, row.Get<float>(SkillCfgPropType.xData2));
        Assert.Equal(0f, row.Get<float>(SkillCfgPropType.xData3));
        Assert.Equal(0, row.Get<int>(SkillCfgPropType.xData3));
    }
}
