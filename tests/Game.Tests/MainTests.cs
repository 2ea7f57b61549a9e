/*
 * Exercises the main scene after a fresh account enters the game through Login.IntoGame: the
 * chapter and level panels, levels and the endless mode, strengthening and unlocking heroes and
 * ballistas, the gem shop, audio, a login from another client and the idle quit. Each test reads
 * the player's values before a tapped action, waits for the server's reply to change them, then
 * checks the difference. The small helpers read integer player properties, turn id strings into
 * ints and fetch the player's first item of a type.
 */
using UnityEngine;
using Xunit;

public class MainTests
{
    [Fact]
    public void MainScreenShowsPlayerChaptersAndLevels()
    {
        Login.IntoGame();
        // IntoGame returns once loading is done, so the main screen's singleton and two more
        // frames are waited for before any label is read.
        Game.Until(() => MainUI.Instance != null, "the main screen");
        Game.Frames(2);
        Assert.Equal(DataMgr.PlayerSelf.Prop.Get<string>(PlayerPropType.nickName), Game.Find("UI Root/infomation/info_back/label_name").GetComponent<UILabel>().text);
        Assert.Equal("2000", Game.Find("UI Root/infomation/gold_back/label").GetComponent<UILabel>().text);

        Game.Tap("UI Root/button_guanqia");
        Game.Frames(2);
        Assert.True(Game.Find("UI Root/sceneUI").activeSelf);
        Game.Tap("UI Root/sceneUI/scenes/chapter0");
        // Twenty frames let the chapter open before its levels are checked; a new account has MA01
        // open and MA02 locked.
        Game.Frames(20);
        GameObject first = Game.Find("UI Root/sceneUI/scenes/chapter0/MA01");
        Assert.True(first.activeSelf);
        Assert.False(first.transform.Find("lock").gameObject.activeSelf);
        Assert.True(Game.Find("UI Root/sceneUI/scenes/chapter0/MA02/lock").activeSelf);
        Game.Tap("UI Root/sceneUI/scenes/chapter0/MA01");
        Game.Frames(2);
        Assert.True(Game.Find("UI Root/MapUI").activeSelf);
        Assert.Equal("第一关", Game.Find("UI Root/MapUI/level_name").GetComponent<UILabel>().text);
        Assert.Equal("今日剩余10次", Game.Find("UI Root/MapUI/label_leftcount").GetComponent<UILabel>().text);
    }

    static int Get(PlayerPropType type)
    {
        return DataMgr.PlayerSelf.Prop.Get<int>(type);
    }

    static int Id(string id)
    {
        return XUtil.IDStrToInt(id);
    }

    /// <summary>
    /// GetFirstItemByTypeID gives the key into ItemList for the first item of that type.
    /// </summary>
    static Item ItemOf(string type)
    {
        return DataMgr.PlayerSelf.ItemList[Player.GetFirstItemByTypeID(Id(type))];
    }

    /// <summary>
    /// Leaves a battle through the settings button and the stop panel's yes, then waits until the
    /// main scene is loaded again.
    /// </summary>
    static void QuitBattle()
    {
        Game.Tap("UI Root/Btn_setting");
        Game.Tap("UI Root/stopPanel/bk/btn_yes");
        Game.Until(() => SceneMgr.IsLoadingDone && MainUI.Instance != null, "the main screen");
    }

    [Fact]
    public void EnteringALevelSpendsStrengthAndTheEndlessButtonEntersAZenMap()
    {
        Login.IntoGame();
        int strength = Get(PlayerPropType.strength);
        // Opens the level panel directly, skipping the chapter taps.
        MainUI.Instance.ShowMapInfoUI(Id("MA01"));
        Game.Tap("UI Root/MapUI/btn_getin");
        Game.Until(() => Battle.Instance != null && SceneMgr.IsLoadingDone, "the level's battle");
        // Entering a level costs 5 strength and raises that level's play count to 1.
        Assert.Equal(strength - 5, Get(PlayerPropType.strength));
        Assert.Equal(Id("MA01"), DataMgr.CurMapID);
        Assert.Equal(MapType.Level, DataMgr.CurMapType);
        Assert.Equal(1, DataMgr.PlayerSelf.LevelList[Id("MA01")].Prop.Get<int>(LevelPropType.count));
        QuitBattle();

        // The endless button picks a map whose configured style is Zen. Strength stays at its
        // value after the level, so this entry costs none.
        Game.Tap("UI Root/button_unend");
        Game.Until(() => Battle.Instance != null && SceneMgr.IsLoadingDone, "the endless battle");
        Assert.Equal(MapType.Zen, DataMgr.CurMapType);
        Assert.Equal(MapType.Zen, DataMgr.MapCfgs.GetCfg(DataMgr.CurMapID).Get<MapType>(MapCfgPropType.iStyle));
        Assert.Equal(strength - 5, Get(PlayerPropType.strength));
        QuitBattle();
    }

    [Fact]
    public void TheHeroIsStrengthenedUnlockedAndWornAndAShortPlayerIsSentToTheShop()
    {
        Login.IntoGame();
        Game.Tap("UI Root/function_button/button_strenthen");
        Assert.True(Game.Find("UI Root/strenthen/hero").activeInHierarchy);
        Assert.Equal("关羽", Game.Find("UI Root/strenthen/hero/label_name").GetComponent<UILabel>().text);
        int money = Get(PlayerPropType.money), sunrex = Get(PlayerPropType.sunrex);
        Game.Tap("UI Root/strenthen/hero/btn_strenthen");
        // The strengthen is done when the hero item's experience reads 2, shown as level 2; it
        // costs 100 money and 5 sunrex.
        Game.Until(() => ItemOf("IA01").Prop.Get<int>(ItemPropType.experience) == 2, "the strengthened hero");
        Assert.Equal(money - 100, Get(PlayerPropType.money));
        Assert.Equal(sunrex - 5, Get(PlayerPropType.sunrex));
        Assert.Equal("2", Game.Find("UI Root/strenthen/hero/lv_back/label_lv").GetComponent<UILabel>().text);

        Game.Tap("UI Root/strenthen/hero/hero1");
        Assert.True(Game.Find("UI Root/strenthen/hero/btn_unlock").activeSelf);
        Game.Tap("UI Root/strenthen/hero/btn_unlock");
        // No second unlock can be sent while the first waits for the server.
        Assert.False(Game.Find("UI Root/strenthen/hero/btn_unlock").GetComponent<UIButton>().enabled);
        Game.Until(() => ItemOf("IA02").Prop.Get<int>(ItemPropType.experience) == 1, "the unlocked hero");
        // The unlock costs 500 on top of the strengthen, leaving 2000 − 600 = 1400 for a new
        // account.
        Assert.Equal(money - 100 - 500, Get(PlayerPropType.money));
        Assert.Equal("赵云解锁成功", Game.Find("UI Root/strenthen/tips_back/label_unlock").GetComponent<UILabel>().text);
        Game.Tap("UI Root/strenthen/hero/btn_use");
        Game.Until(() => DataMgr.PlayerSelf.MyHero.unitTypeId == Id("UA01"), "the worn hero");

        Game.Tap("UI Root/strenthen/hero/hero2");
        Game.Tap("UI Root/strenthen/hero/btn_unlock");
        // At that balance the third hero's unlock is not granted: its experience stays 0 and the
        // shop tip appears, whose button opens the shop's gold tab.
        Assert.Equal(0, ItemOf("IA03").Prop.Get<int>(ItemPropType.experience));
        Game.Tap("UI Root/ShopTipUI/panel/button_ok");
        Game.Frames(1);
        Assert.True(Game.Find("UI Root/ShopView/bk/gold").activeSelf);
    }

    [Fact]
    public void TheMainTowerIsStrengthenedAndThenUnlocksTheNextBallista()
    {
        Login.IntoGame();
        Game.Tap("UI Root/function_button/button_strenthen");
        Game.Tap("UI Root/strenthenShow/btn_ballista");
        Assert.True(Game.Find("UI Root/strenthen/ballista").activeInHierarchy);
        Game.Tap("UI Root/strenthen/ballista/ballista0");
        Assert.Equal("强化", Game.Find("UI Root/strenthen/ballista/btn_strenthen/Label").GetComponent<UILabel>().text);
        int money = Get(PlayerPropType.money);
        Game.Tap("UI Root/strenthen/ballista/btn_strenthen");
        Game.Until(() => ItemOf("IB01").Prop.Get<int>(ItemPropType.experience) == 2, "the stronger main tower");
        Assert.Equal(money - 100, Get(PlayerPropType.money));

        // The third ballista needs the main tower at level 3: an unlock, not an upgrade.
        Game.Tap("UI Root/strenthen/ballista/ballista2");
        Assert.Equal("解锁", Game.Find("UI Root/strenthen/ballista/btn_strenthen/Label").GetComponent<UILabel>().text);
        Game.Tap("UI Root/strenthen/ballista/ballista1");
        Assert.Equal("解锁", Game.Find("UI Root/strenthen/ballista/btn_strenthen/Label").GetComponent<UILabel>().text);
        // Unlocking the second ballista costs 300 and completes the TC02 task.
        Game.Tap("UI Root/strenthen/ballista/btn_strenthen");
        Game.Until(() => ItemOf("ID02").Prop.Get<int>(ItemPropType.experience) == 1, "the unlocked ballista");
        Assert.Equal(money - 100 - 300, Get(PlayerPropType.money));
        Game.Until(() => Task.IsThisTaskFinished(Id("TC02")), "the purchase task");
    }

    [Fact]
    public void TheShopSellsGoldStrengthAndBoxesForGemsAfterAConfirm()
    {
        Login.IntoGame();
        Game.Tap("UI Root/infomation/gold_back/btn_add");
        Assert.True(Game.Find("UI Root/ShopView/bk/gold").activeSelf);
        int money = Get(PlayerPropType.money), gem = Get(PlayerPropType.gem);
        Game.Tap("UI Root/ShopView/bk/gold/ShopItem0/bk/btn_buy");
        // Each buy asks for a confirm first; this one trades 10 gems for 5000 gold.
        Assert.Equal("是否使用10个钻石购买5000个金币?", Game.Find("UI Root/ShopView/bk/confirm/bk/Label").GetComponent<UILabel>().text);
        Game.Tap("UI Root/ShopView/bk/confirm/bk/btn_confirm");
        Game.Until(() => Get(PlayerPropType.money) == money + 5000, "the bought gold");
        Assert.Equal(gem - 10, Get(PlayerPropType.gem));
        Game.Until(() => !Game.Find("UI Root/ShopView/bk/confirm").activeSelf, "the closed confirm");

        int strength = Get(PlayerPropType.strength);
        Game.Tap("UI Root/infomation/power_back/btn_add");
        Game.Tap("UI Root/ShopView/bk/power/ShopItem0/bk/btn_buy");
        Game.Tap("UI Root/ShopView/bk/confirm/bk/btn_confirm");
        Game.Until(() => Get(PlayerPropType.strength) == strength + 20, "the bought strength");

        Game.Tap("UI Root/infomation/gem_back/btn_add");
        Game.Tap("UI Root/ShopView/bk/gem/ShopItem0/bk/btn_buy");
        Game.Tap("UI Root/ShopView/bk/confirm/bk/btn_confirm");
        // Gems spent across the three buys: 10 for gold, 10 for 20 strength and 20 for a box, 40
        // in all, after which an IB02 item exists.
        Game.Until(() => Get(PlayerPropType.gem) == gem - 10 - 10 - 20, "the bought box");
        Assert.NotEqual(0, Player.GetFirstItemByTypeID(Id("IB02")));

        Game.Tap("UI Root/infomation/gold_back/btn_add");
        Game.Tap("UI Root/ShopView/bk/gold/ShopItem4/bk/btn_buy");
        Game.Tap("UI Root/ShopView/bk/confirm/bk/btn_confirm");
        // The fifth gold item brings up the prompt panel right after its confirm, with no wait for
        // a reply.
        Assert.True(Game.Find("UI Root/ShopView/bk/prompt").activeSelf);
    }

    [Fact]
    public void MusicAndSoundsPlayByName()
    {
        Login.IntoGame();
        Game.Until(() => AudioSystem.GetCurMusicName() == "zhujiemian", "the main screen's music");
        ResourceCache.FreeCache("Audio/button2");
        Game.Tap("UI Root/function_button/button_setting");
        // Freeing each clip before the tap makes the cache check prove that the tap loaded it; an
        // AudioPlay added to a button plays its named sound the same way.
        Assert.True(ResourceCache.IsInCache("Audio/button2"));
        Game.Find("UI Root/function_button/button_task").AddComponent<AudioPlay>().m_audioName = "kit";
        ResourceCache.FreeCache("Audio/kit");
        Game.Tap("UI Root/function_button/button_task");
        Assert.True(ResourceCache.IsInCache("Audio/kit"));

        AudioSystem.SetSoundVolume(SoundType.BGM, 0.5f);
        Assert.Equal(0.5f, AudioSystem.GetSoundVolume(SoundType.BGM));
        AudioSystem.PauseAllSound();
        // While everything is paused no music is reported; PlayAllSound brings the main screen's
        // music back.
        Assert.Null(AudioSystem.GetCurMusicName());
        AudioSystem.PlayAllSound();
        Assert.Equal("zhujiemian", AudioSystem.GetCurMusicName());
        // Volume is restored because the audio system's state outlives the test in the shared run.
        AudioSystem.SetSoundVolume(SoundType.BGM, 1f);
    }

    [Fact]
    public void ALoginElsewhereAsksToReconnectWhichLogsInAgainAndFiveIdleMinutesQuit()
    {
        Login.IntoGame();
        string account = DataMgr.PlayerSelf.Prop.Get<string>(PlayerPropType.accountName);
        string session = DataMgr.SessionID;
        // A second login of the same account from another client must bring up the reconnect
        // prompt. Its button then logs in again automatically with a new session.
        Game.Call("Login.php", "username", account, "password", "secret99");
        Game.Until(() => RelinkUI.Instance != null, "the reconnect prompt");
        // One frame lets the prompt's label get its text.
        Game.Frames(1);
        Assert.Contains("你的账号在别处登陆", Game.Find("RelinkUI(Clone)/Label").GetComponent<UILabel>().text);
        Game.Tap("RelinkUI(Clone)/button");
        Game.Until(() => SceneMgr.IsLoadingDone && LoginUI.Instance != null && LoginUI.Instance.m_chooseSvrUI.activeSelf, "the automatic login");
        Assert.NotEqual(session, DataMgr.SessionID);
        Game.Tap("UI Root/enter/button_enter");
        Game.Until(() => SceneMgr.IsLoadingDone && MainUI.Instance != null, "the main screen again");

        EngineHost.QuitRequested = false;
        // 361 one-second frames with a press every 60 s (i = 0, 60, …, 360) must never trigger the
        // quit, as no gap between presses exceeds 60 s.
        for (int i = 0; i <= 360 && !EngineHost.QuitRequested; i++)
        {
            EngineHost.SetMouseButton(0, i % 60 == 0);
            EngineHost.Frame(1f);
        }
        Assert.False(EngineHost.QuitRequested);
        EngineHost.SetMouseButton(0, false);
        // From the last press at i = 360, 290 idle seconds must not quit and up to 20 more must,
        // so the quit lands between 290 and 310 s, around five minutes.
        for (int i = 0; i < 290 && !EngineHost.QuitRequested; i++)
            EngineHost.Frame(1f);
        Assert.False(EngineHost.QuitRequested);
        for (int i = 0; i < 20 && !EngineHost.QuitRequested; i++)
            EngineHost.Frame(1f);
        Assert.True(EngineHost.QuitRequested);
        // Cleared so that later tests in the shared run see no quit request.
        EngineHost.QuitRequested = false;
    }
}
