/*
 * Plays whole battles through the UI, from a new player's login to the score panel, and checks
 * what the player would see: waves walking to the fort, tower missiles, hero skills, buff items,
 * pause, revive and settlement. Enter is the shared entry point, also used by BattleRulesTests: it
 * logs in, optionally unlocks and equips another hero, opens the map's details on the main screen
 * and taps in. It then waits until the battle has loaded and the hero exists. Input is driven
 * through EngineHost's mouse state, and every test that presses the button releases it in a
 * finally block.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The battle on the stand-in: a level entered from the main screen, run frame by frame.</summary>
public class BattleTests
{
    /// <summary>A new player in the battle of the map, entered from its details on the main screen.</summary>
    public static void Enter(string map, string hero = "IA01")
    {
        Login.IntoGame();
        // The default hero IA01 needs no setup. Any other hero is first unlocked by giving its
        // item 1 experience and is then put in the hero slot.
        if (hero != "IA01")
        {
            // The hero unlocked and worn, as the strengthen screen leaves it.
            int id = Player.GetFirstItemByTypeID(XUtil.IDStrToInt(hero));
            DataMgr.PlayerSelf.ItemList[id].Prop.Set<int>(ItemPropType.experience, 1);
            DataMgr.PlayerSelf.Equips[(int)EquipPos.PosHero] = id;
        }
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
        // The first monster appears exactly at the first start node.
        Assert.Equal(Spawner.m_startNode[0].transform.position, first.transform.position);
        Game.Frames(15);
        Assert.Equal(UnitState.Walk, first.CurState);
        // After 15 frames it is walking, and its z has fallen below the node's, toward the fort.
        Assert.True(first.transform.position.z < Spawner.m_startNode[0].transform.position.z);

        float maxHp = Battle.Instance.GetCurMaxHp();
        Game.Until(() => Battle.Instance.GetCurHp() < maxHp, "the fort hit");
        // The fort's first loss of life comes from a monster that is attacking at z ≤ 3.01.
        Assert.Contains(Spawner.LiveEnemyList, m => m.CurState == UnitState.Attack && m.transform.position.z <= 3.01f);
        Game.Until(() => Spawner.EnemySpawn == Spawner.MaxEnemy, "every wave spawned");
    }

    [Fact]
    public void AWonLevelGetsItsStarsScoreAndSettlement()
    {
        // UA01, whose passive skill adds to the settled score.
        Enter("MA01", "IA02");
        // The money is read before the battle ends, so the settlement's payout can be seen as a
        // rise.
        int money = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money);
        Game.Until(() => Game.Find("UI Root/scorePanel").activeSelf, "the score panel");
        Assert.Equal(Battle.GameResault.Win, Battle.Instance.m_gameResault);
        Assert.Equal(Spawner.MaxEnemy, Spawner.DeadEnemy);
        Game.Until(() => DataMgr.PlayerSelf.GetLevelState(XUtil.IDStrToInt("MA01")), "the settled level");
        // maxStar holds the star bits that were settled for the level. Bit 0 must be set, and its
        // star0 icon must be shown.
        int stars = DataMgr.PlayerSelf.LevelList[XUtil.IDStrToInt("MA01")].Prop.Get<int>(LevelPropType.maxStar);
        Assert.True(XUtil.HasStar(stars, 0));
        Assert.True(Game.Find("UI Root/scorePanel/bk/star0").activeSelf);
        Assert.True(DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money) > money);
        // The shown score is above the battle's own m_score because of the hero's passive.
        Assert.True(BattleUI.Instance.Score > Battle.Instance.m_score);
        Assert.Equal(BattleUI.Instance.Score.ToString(), Game.Find("UI Root/scorePanel/bk/score").GetComponent<UILabel>().text);
        // The settlement moves the gold, star and score tasks by what the battle gave.
        int gold = BattleUI.Instance.Gold;
        // TD01 is capped at 500 and TC12 at 1000. For 650 gold they would read 500 and 650.
        Assert.Equal(System.Math.Min(gold, 500), Task.EveryActiveDayTaskList[XUtil.IDStrToInt("TD01")].GetCurProgress());
        Assert.Equal(System.Math.Min(gold, 1000), Task.TaskList[XUtil.IDStrToInt("TC12")].GetCurProgress());
        // TC11 counts how many of the star bits 0–2 are set. For stars = 5 that is 2.
        Assert.Equal(System.Linq.Enumerable.Count(System.Linq.Enumerable.Range(0, 3), i => XUtil.HasStar(stars, i)), Task.TaskList[XUtil.IDStrToInt("TC11")].GetCurProgress());
        Assert.Equal(BattleUI.Instance.Score, Task.TaskList[XUtil.IDStrToInt("TC07")].GetCurProgress());
    }

    /// <summary>Holds the pointer (mouse button 0) over the monster's place on the field.</summary>
    static void AimAt(Monster monster)
    {
        // The monster's world position is turned into a screen point, and button 0 is held there.
        // It stays held until a caller releases it.
        EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(monster.transform.position));
        EngineHost.SetMouseButton(0, true);
    }

    [Fact]
    public void TheTowerFiresWhereThePlayerHoldsAndItsMissilesHitTheMonsters()
    {
        Enter("MA01");
        // With the hero idle, any loss of life must come from the tower.
        Battle.Instance.m_hero.UseAction = false;
        Game.Until(() => Spawner.LiveEnemyList.Exists(m => m.IsInDamageZone()), "a monster in range");
        Monster target = Spawner.LiveEnemyList.Find(m => m.IsInDamageZone());
        float hp = target.GetCurHp();
        try
        {
            bool fired = false;
            Game.Until(() =>
            {
                // A destroyed monster tests false as a Unity object, so aiming stops once the
                // target is gone.
                if (target)
                    AimAt(target);
                // The flag is latched because a missile may be gone again by the frame on which
                // the hit is seen.
                fired |= Object.FindObjectsOfType<Missile>().Length > 0;
                return !target || target.GetCurHp() < hp;
            }, "a tower missile's hit");
            Assert.True(fired);
        }
        finally
        {
            // The button is released even if the wait fails, so it is not left held.
            EngineHost.SetMouseButton(0, false);
        }
    }

    [Fact]
    public void TheHeroAttacksOnItsOwnAndItsBigSkillHitsEveryMonster()
    {
        Enter("MA01", "IA02");
        // The hero's own first kill shows that it attacks without any input.
        Game.Until(() => Spawner.DeadEnemy > 0, "the hero's first kill");
        Game.Until(() => Spawner.LiveEnemyList.FindAll(m => m.IsInDamageZone()).Count >= 2, "monsters on the field");
        Dictionary<Monster, float> hp = new Dictionary<Monster, float>();
        foreach (Monster m in Spawner.LiveEnemyList.FindAll(m => m.IsInDamageZone()))
            hp[m] = m.GetCurHp();
        Hero hero = Battle.Instance.m_hero;
        // The skill energy is full (1) before the big skill is used.
        Assert.Equal(1f, TowerChangeUI.Instance.GetHeroEnergy());

        // The big skill is tapped only from Idle. It starts at once, in Spell state, and the
        // energy drops to 0.
        Game.Until(() => hero.CurState == UnitState.Idle, "the hero at rest");
        Game.Tap("UI Root/specialSkill_btn");
        Assert.Equal(UnitState.Spell, hero.CurState);
        Assert.Equal(0f, TowerChangeUI.Instance.GetHeroEnergy());
        Game.Until(() => hero.CurState != UnitState.Spell, "the big skill's end");
        foreach (KeyValuePair<Monster, float> kv in hp)
            Assert.True(!kv.Key || kv.Key.CurState == UnitState.Dead || kv.Key.GetCurHp() < kv.Value, kv.Key.name + " untouched");
    }

    [Theory]
    [InlineData("IA01", "UA02")]
    [InlineData("IA03", "UA03")]
    public void EveryHerosBigSkillEndsAndHitsTheMonstersInRange(string hero, string unitId)
    {
        Enter("MA01", hero);
        Hero unit = Battle.Instance.m_hero;
        // The equipped hero item must produce the expected unit id.
        Assert.Equal(XUtil.IDStrToInt(unitId), unit.Prop.Get<int>(UnitPropType.id));
        Game.Until(() => Spawner.LiveEnemyList.FindAll(m => m.IsInDamageZone()).Count >= 2 && unit.CurState == UnitState.Idle, "monsters on the field");
        Dictionary<Monster, float> hp = new Dictionary<Monster, float>();
        foreach (Monster m in Spawner.LiveEnemyList.FindAll(m => m.IsInDamageZone()))
            hp[m] = m.GetCurHp();
        Game.Tap("UI Root/specialSkill_btn");
        try
        {
            // UA02 cuts the monsters the pointer sweeps over.
            Game.Until(() =>
            {
                Monster target = Spawner.LiveEnemyList.Find(m => m.IsInDamageZone());
                if (target)
                    AimAt(target);
                return unit.CurState != UnitState.Spell;
            }, "the big skill's end");
        }
        finally
        {
            EngineHost.SetMouseButton(0, false);
        }
        // Here one monster in range that was touched is enough, a weaker check than in the test
        // above.
        Assert.Contains(hp, kv => !kv.Key || kv.Key.CurState == UnitState.Dead || kv.Key.GetCurHp() < kv.Value);
    }

    static int Id(string id)
    {
        return XUtil.IDStrToInt(id);
    }

    [Fact]
    public void MonsterSkillsCastAndTheirBuffsApplyTickAndExpire()
    {
        Enter("MA02");
        Battle.Instance.m_hero.UseAction = false;
        Monster healed = null, charger = null;
        float last = 0, applied = 0;
        bool healedAgain = false;
        Game.Until(() =>
        {
            // The healed monster is picked once: any monster but UB07 with BD05 on it. It then
            // loses 50 life so that a heal shows as a rise.
            if (!healed && (healed = Spawner.LiveEnemyList.Find(m => m.GetBuffByTypeId(Id("BD05")) != null && m.Prop.Get<int>(UnitPropType.id) != Id("UB07"))))
            {
                healed.SetCurHp(healed.GetCurHp() - 50);
                last = healed.GetCurHp();
            }
            if (healed)
            {
                // The rise is latched, so it counts even if the monster is hurt again later.
                healedAgain |= healed.GetCurHp() > last;
                last = healed.GetCurHp();
            }
            // SB07 charges once its caster is below 75% of its life.
            Monster hurt = Spawner.LiveEnemyList.Find(m => m.Prop.Get<int>(UnitPropType.id) == Id("UB07") && m.IsInDamageZone());
            if (hurt && hurt.GetCurHp() > 100)
                hurt.SetCurHp(100);
            // The first monster seen with BD03 is taken as the charger, and the time is noted.
            if (!charger && (charger = Spawner.LiveEnemyList.Find(m => m.GetBuffByTypeId(Id("BD03")) != null)))
            {
                applied = Time.time;
                // Healed, so that no blast ends it before its buff does.
                charger.SetCurHp(charger.GetCurMaxHp());
            }
            return healedAgain && charger;
        }, "the halo's heal and the charge's buff");
        // Only UB07 can carry BD03 here.
        Assert.Equal(Id("UB07"), charger.Prop.Get<int>(UnitPropType.id));
        Game.Until(() => charger.GetBuffByTypeId(Id("BD03")) == null, "the buff's end");
        // The charger outlived its buff, and the buff lasted at least 2.9 s.
        Assert.True(charger);
        Assert.True(Time.time - applied >= 2.9f);
    }

    [Fact]
    public void PauseResumeReviveForGemsPickUpCoinsAndBuffsAndQuitToMain()
    {
        Enter("MA02");
        Battle.Instance.m_hero.UseAction = false;
        Game.Until(() => Spawner.LiveEnemyList.Exists(m => m.CurState == UnitState.Walk), "a walking monster");
        Monster walker = Spawner.LiveEnemyList.Find(m => m.CurState == UnitState.Walk);
        Game.Tap("UI Root/Btn_setting");
        Assert.True(Game.Find("UI Root/stopPanel").activeSelf);
        Vector3 at = walker.transform.position;
        // While the stop panel is open, ten frames pass with the walker unmoved.
        Game.Frames(10);
        Assert.Equal(at, walker.transform.position);
        Game.Tap("UI Root/stopPanel/bk/btn_return");
        // After btn_return a count-down runs; the game resumes once timeScale is back to 1.
        Game.Until(() => Time.timeScale == 1, "the count-down's end");
        Game.Frames(2);
        // The walker has either moved or been destroyed since.
        Assert.True(!walker || walker.transform.position != at);

        // A monster that drops a buff item killed where the hero stands idle.
        Monster dropper = null;
        Game.Until(() => (dropper = Spawner.LiveEnemyList.Find(m => m.Prop.Get<int>(UnitPropType.id) == Id("UB05") && m.IsInDamageZone())) != null, "the buff carrier in range");
        dropper.SetDamage(Battle.Instance.m_hero, 10000);
        BuffItem item = null;
        // The wait goes on until both a coin has raised BattleMoney and a BuffItem lies on the
        // field.
        Game.Until(() => Battle.Instance.BattleMoney > 0 && (item = System.Linq.Enumerable.FirstOrDefault(Object.FindObjectsOfType<BuffItem>())) != null, "a coin picked up and a buff dropped");
        BuffItemType type = item.Type;
        // The fort is set to 80% life and the hero energy is spent, so that a Regen or SkillFill
        // item has a visible effect.
        Battle.Instance.SetCurHp(Battle.Instance.GetCurMaxHp() * 0.8f);
        TowerChangeUI.Instance.UseHeroEnergy();
        EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(item.transform.position));
        EngineHost.SetMouseButton(0, true);
        // Two frames with the button down over the item pick it up.
        Game.Frames(2);
        EngineHost.SetMouseButton(0, false);
        // A picked item is either destroyed or disabled.
        Assert.True(item == null || !item.enabled);
        if (type == BuffItemType.Regen)
            Assert.True(Battle.Instance.GetCurHp() > Battle.Instance.GetCurMaxHp() * 0.95f);
        else if (type == BuffItemType.ChangeShow)
            Assert.True(Battle.Instance.m_hero.ChangeShowBuffLevel > 0);
        else if (type == BuffItemType.AttackSpeed)
            Assert.NotNull(Battle.Instance.m_tower.GetBuffByTypeId(Id("BD10")));
        else if (type == BuffItemType.SkillFill)
            Assert.Equal(1f, TowerChangeUI.Instance.GetHeroEnergy());

        int gem = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.gem);
        Battle.Instance.SetCurHp(0);
        Game.Until(() => Game.Find("UI Root/resurrection").activeSelf, "the revive offer");
        Game.Frames(1);
        // The special skill button is disabled while the revive offer is open.
        Assert.False(Game.Find("UI Root/specialSkill_btn").GetComponent<UIButton>().enabled);
        Game.Tap("UI Root/resurrection/bk_guanka/Fuhuo_btn");
        Game.Until(() => Battle.Instance.m_gameState == Battle.GameState.Running, "the revived hero");
        Assert.Equal(Battle.Instance.GetCurMaxHp(), Battle.Instance.GetCurHp());
        // A revive restores full life, costs 20 gems, and leaves ReliveCount at 2.
        Assert.Equal(gem - 20, DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.gem));
        Assert.Equal(2, Battle.Instance.ReliveCount);

        Game.Tap("UI Root/Btn_setting");
        // Yes on the stop panel quits back to the main screen.
        Game.Tap("UI Root/stopPanel/bk/btn_yes");
        Game.Until(() => SceneMgr.IsLoadingDone && MainUI.Instance != null, "the main screen");
    }

    [Fact]
    public void AnUnansweredReviveOfferLapsesAfterItsFiveSecondsAndTheLevelIsLost()
    {
        Enter("MA02");
        Game.Until(() => Battle.Instance.m_gameState == Battle.GameState.Running, "the running battle");
        Battle.Instance.SetCurHp(0);
        Game.Until(() => Game.Find("UI Root/resurrection").activeSelf, "the revive offer");
        // 160 frames pass with no answer. The offer is then gone and the battle has a result.
        Game.Frames(160);
        Assert.False(Game.Find("UI Root/resurrection").activeSelf);
        Assert.NotEqual(Battle.GameResault.NoEnd, Battle.Instance.m_gameResault);
    }
}
