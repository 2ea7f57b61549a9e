using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The battle on the stand-in: a level entered from the main screen, run frame by frame.</summary>
public class BattleTests
{
    /// <summary>A new player in the battle of the map, entered from its details on the main screen.</summary>
    public static void Enter(string map)
    {
        Login.IntoGame();
        Game.Until(() => MainUI.Instance != null, "the main screen");
        MainUI.Instance.ShowMapInfoUI(XUtil.IDStrToInt(map));
        Game.Tap("UI Root/MapUI/btn_getin");
        Game.Until(() => Battle.Instance != null && SceneMgr.IsLoadingDone && Battle.Instance.m_hero != null, "the battle");
    }

    static EnemySpawner Spawner
    {
        get { return EnemySpawner.Instance; }
    }

    [Fact]
    public void WavesSpawnAlongThePathAndMonstersWalkToTheFortAndHitIt()
    {
        Enter("MA01");
        Game.Until(() => Spawner.EnemySpawn > 0, "the first monster");
        Monster first = Spawner.LiveEnemyList[0];
        Assert.Equal(Spawner.m_startNode[0].transform.position, first.transform.position);
        Game.Frames(15);
        Assert.Equal(UnitState.Walk, first.CurState);
        Assert.True(first.transform.position.z < Spawner.m_startNode[0].transform.position.z);

        float maxHp = Battle.Instance.GetCurMaxHp();
        Game.Until(() => Battle.Instance.GetCurHp() < maxHp, "the fort hit");
        Assert.Contains(Spawner.LiveEnemyList, m => m.CurState == UnitState.Attack && m.transform.position.z <= 3.01f);
        Game.Until(() => Spawner.EnemySpawn == Spawner.MaxEnemy, "every wave spawned");
    }

    [Fact]
    public void AWonLevelGetsItsStarsScoreAndSettlement()
    {
        Enter("MA01");
        int money = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money);
        Game.Until(() => Game.Find("UI Root/scorePanel").activeSelf, "the score panel");
        Assert.Equal(Battle.GameResault.Win, Battle.Instance.m_gameResault);
        Assert.Equal(Spawner.MaxEnemy, Spawner.DeadEnemy);
        Game.Until(() => DataMgr.PlayerSelf.GetLevelState(XUtil.IDStrToInt("MA01")), "the settled level");
        int stars = DataMgr.PlayerSelf.LevelList[XUtil.IDStrToInt("MA01")].Prop.Get<int>(LevelPropType.maxStar);
        Assert.True(XUtil.HasStar(stars, 0));
        Assert.True(Game.Find("UI Root/scorePanel/bk/star0").activeSelf);
        Assert.True(DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money) > money);
        Assert.True(BattleUI.Instance.Score > Battle.Instance.m_score);
        Assert.Equal(BattleUI.Instance.Score.ToString(), Game.Find("UI Root/scorePanel/bk/score").GetComponent<UILabel>().text);
    }
}
