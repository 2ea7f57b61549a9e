/*
 * Checks the battle rules one at a time on a battle entered through BattleTests.Enter, with the
 * hero held idle so that only the test's own calls change monsters' life. Spawn puts monsters at
 * chosen field points, and the tests then drive missiles, skills, buffs and task triggers by hand
 * and read the results back from Battle.Instance, the spawner and the units. The tests share the
 * static game state, so a test that changes DataMgr.CurMapType restores it before it returns.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules the battle jobs rest on: the damage zone, star bits, cooldowns, buff refresh, tower skills.</summary>
public class BattleRulesTests
{
    /// <summary>
    /// Turns an id string such as "MA01" into the int key that the game's tables and props use,
    /// through XUtil.
    /// </summary>
    static int Id(string id)
    {
        return XUtil.IDStrToInt(id);
    }

    /// <summary>A battle of the map with the hero standing idle.</summary>
    static void Enter(string map)
    {
        BattleTests.Enter(map);
        // Clearing UseAction is what keeps the hero idle here, so no life change comes from the
        // hero's own attacks.
        Battle.Instance.m_hero.UseAction = false;
    }

    /// <summary>A monster put on the field at the point, as the GM panel spawns one.</summary>
    static Monster Spawn(float x, float z, string unit = "UB21")
    {
        // The unit is built at level 1 from the type id alone, so two monsters spawned with the
        // same id start with equal life.
        Monster monster = Monster.CreateMonster(new EquipedUnit(0, Id(unit), 1));
        monster.SpanwerToBattle(new Vector3(x, 0, z), 3, AI_MOVE_TYPE.AI_MOVE_SIMPLE, true, null);
        // The monster stays where it was put, so a position given to Spawn stays valid for the
        // whole test.
        monster.UseAction = false;
        return monster;
    }

    [Fact]
    public void TheDamageZoneIsTheInsideOfItsPolygonAndOnlyMonstersInItTakeHits()
    {
        // The notch is a concave dip whose tip is at (5,4), so these points test more than a
        // convex hull. For (9,8), the notch edge from (10,10) to (5,4) passes y=8 at x≈8.33, which
        // puts x=9 outside the notch and inside the polygon. (5,8) lies between the two notch
        // edges and so falls outside.
        List<Vector2> notched = new List<Vector2> { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 10), new Vector2(5, 4), new Vector2(0, 10) };
        Assert.True(XUtil.IsInPolygon(notched, new Vector2(5, 2)));
        Assert.False(XUtil.IsInPolygon(notched, new Vector2(5, 8)));
        Assert.False(XUtil.IsInPolygon(notched, new Vector2(-1, 5)));
        Assert.True(XUtil.IsInPolygon(notched, new Vector2(9, 8)));

        Enter("MA01");
        // On MA01 the zone covers z=10 but not z=29, as the next two asserts confirm.
        Monster inside = Spawn(0, 10), outside = Spawn(0, 29);
        Assert.True(Battle.IsInDamageZone(inside.transform.position));
        Assert.False(outside.IsInDamageZone());
        float hp = outside.GetCurHp();
        Missile missile = Missile.CreateMissile(new GameObject("arrow"), outside.transform.position, Quaternion.identity);
        missile.EmmitUnit = Battle.Instance.m_hero;
        missile.AttackNum = 50;
        missile.OnHitMonster(outside.gameObject, outside);
        // A hit on a monster outside the zone changes nothing, even with AttackNum set.
        Assert.Equal(hp, outside.GetCurHp());
        missile = Missile.CreateMissile(new GameObject("arrow"), inside.transform.position, Quaternion.identity);
        missile.EmmitUnit = Battle.Instance.m_hero;
        missile.AttackNum = 50;
        missile.OnHitMonster(inside.gameObject, inside);
        // hp was read from the outside monster; both are UB21 at level 1, so the inside one
        // started with the same life and loses exactly the 50.
        Assert.Equal(hp - 50, inside.GetCurHp());
    }

    [Fact]
    public void StarsAreBitsAndALevelEarnsTheStarsOfItsFinishedTasks()
    {
        // Stars are bit flags: AddStar(0,0) gives 1 and AddStar(1,2) gives 1|4 = 5. Bit 1 stays
        // clear, and adding bit 2 again leaves 5 unchanged.
        Assert.Equal(5, XUtil.AddStar(XUtil.AddStar(0, 0), 2));
        Assert.True(XUtil.HasStar(5, 2));
        Assert.False(XUtil.HasStar(5, 1));
        Assert.Equal(5, XUtil.AddStar(5, 2));

        Enter("MA01");
        // A fresh battle counts no finished tasks, whether the argument is true or false.
        Assert.Equal(0, BattleUI.GetBattleTaskNum(false));
        Assert.Equal(0, BattleUI.GetBattleTaskNum(true));
        Battle.Instance.m_gameResault = Battle.GameResault.BeforeWin;
        TaskTriggerMgr.TriggerPassLevel();
        // Passing the level with a BeforeWin result finishes one task.
        Assert.Equal(1, BattleUI.GetBattleTaskNum(true));
        // The fort once below half its life loses the third star, healed or not.
        Battle.Instance.SetCurHp(Battle.Instance.GetCurMaxHp() * 0.4f);
        TaskTriggerMgr.TriggerLifeBelow();
        Battle.Instance.SetCurHp(Battle.Instance.GetCurMaxHp());
        TaskTriggerMgr.TriggerLifeBelow();
        Assert.Equal(1, BattleUI.GetBattleTaskNum(true));
        Battle.Instance.m_gameResault = Battle.GameResault.BeforeLose;
        TaskTriggerMgr.TriggerPassLevel();
        // The pass task is judged again on each trigger: with a BeforeLose result it stops
        // counting, and the count drops back to 0.
        Assert.Equal(0, BattleUI.GetBattleTaskNum(true));
        Battle.Instance.m_gameResault = Battle.GameResault.NoEnd;
        DataMgr.CurMapType = MapType.Zen;
        try
        {
            // For a Zen map type the count is 7 even though no result is set.
            Assert.Equal(7, BattleUI.GetBattleTaskNum(true));
        }
        finally
        {
            // DataMgr is static, so the map type must be put back or later tests would run as Zen.
            DataMgr.CurMapType = MapType.Level;
        }
    }

    [Fact]
    public void AMonsterSkillWaitsOutItsCooldownBeforeItIsCastAgain()
    {
        Enter("MA02");
        Monster charger = null;
        // Game.Until runs the battle until the condition holds, naming the awaited event for a
        // timeout.
        Game.Until(() => (charger = Spawner.LiveEnemyList.Find(m => m.Prop.Get<int>(UnitPropType.id) == Id("UB07") && m.IsInDamageZone())) != null, "the charger in range");
        charger.SetCurHp(100);
        // Each charge moves the charger and then puts its speed buff (3 s) on it; the next comes
        // once the 10 s cooldown is over.
        List<float> charges = new List<float>();
        bool buffed = false;
        Vector3 start = Vector3.zero, end = Vector3.zero;
        Game.Until(() =>
        {
            // The start is taken once, on the first frame the charger is in the Spell state.
            // Vector3.zero serves as "not yet taken".
            if (charger.CurState == UnitState.Spell && start == Vector3.zero)
                start = charger.transform.position;
            bool now = charger.GetBuffByTypeId(Id("BD03")) != null;
            // Only the frame on which the BD03 buff appears counts as a charge, so a buff that
            // lasts several frames is counted once.
            if (now && !buffed)
            {
                charges.Add(Time.time);
                if (charges.Count == 1)
                    end = charger.transform.position;
            }
            buffed = now;
            return charges.Count == 2;
        }, "two charges");
        // The window of 9.9–10.5 s leaves room for the frame on which each buff is first seen.
        Assert.InRange(charges[1] - charges[0], 9.9f, 10.5f);
        // The first charge ran its 5 units before its buff came.
        Assert.InRange(Vector3.Distance(start, end), 4.5f, 5f);
        // Skill index 1 is the one that stays in cooldown after the second charge.
        Assert.True(charger.GetSkillByIdx(1).IsInCD);
    }

    static EnemySpawner Spawner
    {
        get { return EnemySpawner.Instance; }
    }

    [Fact]
    public void ABuffAddedAgainRefreshesStacksOrKeepsItsTimeByItsRefreshType()
    {
        Enter("MA01");
        Tower tower = Battle.Instance.m_tower;
        Buff slow = tower.AddBuff(Id("BD03"));
        Buff fast = tower.AddBuff(Id("BD08"));
        Buff stun = tower.AddBuff(Id("BD13"));
        // Thirty frames let all three lifetimes run down, so a refresh can be told apart from
        // leaving the time alone.
        Game.Frames(30);
        float slowLeft = slow.m_lifeTime, fastLeft = fast.m_lifeTime, stunLeft = stun.m_lifeTime;
        Assert.True(slowLeft < 3);
        // Adding a buff the tower already has returns null: the existing buff is changed and no
        // second one is made.
        Assert.Null(tower.AddBuff(Id("BD03")));
        Assert.Null(tower.AddBuff(Id("BD08")));
        Assert.Null(tower.AddBuff(Id("BD13")));
        // BD03's time goes back to its full 3 s, BD08 gains 5 s on what it had left, and BD13
        // keeps exactly its remaining time.
        Assert.Equal(3f, slow.m_lifeTime);
        Assert.Equal(fastLeft + 5f, fast.m_lifeTime);
        Assert.Equal(stunLeft, stun.m_lifeTime);
        Game.Until(() => tower.GetBuffByTypeId(Id("BD03")) == null && tower.GetBuffByTypeId(Id("BD13")) == null, "the buffs' end");
        // BD08 outlasts the other two because its time was extended rather than reset.
        Assert.NotNull(tower.GetBuffByTypeId(Id("BD08")));
    }

    [Fact]
    public void EachTowerSkillDamagesTheMonstersItsRuleReaches()
    {
        Enter("MA01");
        Battle.Instance.StopSoldier = true;
        string[] towers = { "1", "2", "3", "4", "5" };
        foreach (string n in towers)
        {
            Tower tower = Tower.CreateTower(new EquipedUnit(Id("ID0" + n), Id("UD0" + n), 1));
            // The near monster stands 2 units from the hit one, and the far one 10 units away on
            // the same x.
            Monster hit = Spawn(0, 10), near = Spawn(2, 10), far = Spawn(0, 20);
            float full = hit.GetCurHp();
            Missile missile = Missile.CreateMissile(new GameObject("bolt"), hit.transform.position + Vector3.up, Quaternion.identity);
            missile.EmmitUnit = tower;
            missile.FromType = MissileFromType.Hero;
            ((TowerSkill)tower.AttackSkill).SetMissile(missile);
            ((TowerSkill)tower.AttackSkill).MissileDamage(missile, tower, hit);
            // A few frames pass so that effects which land after the call show up.
            Game.Frames(3);
            string skill = XUtil.IDIntToStr(tower.UnitCfg.Get<int>(UnitCfgPropType.iAttackSkill));
            string seen = skill + ": hit " + hit.GetCurHp() + " near " + near.GetCurHp() + " far " + far.GetCurHp() + " of " + full
                + " slow " + (near.GetBuffByTypeId(Id("BD03")) != null) + " stun " + (hit.GetBuffByTypeId(Id("BD06")) != null);
            // Every tower skill hurts the struck monster, and none reaches 10 units away. Only
            // SD03 and SD04 also hurt the monster 2 units away; only SD04 puts BD03 on it; and
            // only SD05 puts BD06 on the struck monster.
            Assert.True(hit.GetCurHp() < full, seen);
            Assert.True(far.GetCurHp() == full, seen);
            Assert.True((skill == "SD03" || skill == "SD04") == (near.GetCurHp() < full), seen);
            Assert.True((skill == "SD04") == (near.GetBuffByTypeId(Id("BD03")) != null), seen);
            Assert.True((skill == "SD05") == (hit.GetBuffByTypeId(Id("BD06")) != null), seen);
            // The monsters are killed and the tower destroyed, with two frames run, so that the
            // next tower starts on an empty field.
            foreach (Monster m in new[] { hit, near, far })
                m.OnDead(true, true, true, true, true);
            Object.Destroy(tower.gameObject);
            Game.Frames(2);
        }
    }

    [Fact]
    public void AnExplodingMonsterBlastsTheMonstersWithinItsRange()
    {
        Enter("MA01");
        Battle.Instance.StopSoldier = true;
        // The UB06 model must be loaded before the bomber is spawned.
        Game.Until(() => ResourceCache.LoadModel("UB06") != null, "the bomber's model");
        // The near monster stands 3 units from the bomber and the far one 8, on either side of the
        // blast range of 5 that the assert message names.
        Monster bomber = Spawn(0, 12, "UB06"), near = Spawn(3, 12), far = Spawn(8, 12);
        Game.Frames(1);
        float full = near.GetCurHp();
        // 10000 damage kills the bomber at once, which sets off its blast.
        bomber.SetDamage(Battle.Instance.m_hero, 10000);
        Game.Frames(2);
        Assert.True(near.GetCurHp() < full, "a monster 3 away is inside the blast's range of 5");
        Assert.Equal(full, far.GetCurHp());
    }

    [Fact]
    public void TheBossHookShowsItsHitAtTheCastersChest()
    {
        Enter("MA03");
        Transform hit = null;
        Game.Until(() =>
        {
            // Every Transform is scanned each frame until the hit effect appears. StartsWith lets
            // a suffix on the instance name still match.
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
                if (t.name.StartsWith("UB04_hit02"))
                    hit = t;
            return hit != null;
        }, "the hook's hit");
        Assert.Equal("Chest Ref", hit.parent.name);
    }
}
