using UnityEngine;
using Xunit;

public class GuideTests
{
    static string SavedStep()
    {
        string step;
        return DataMgr.PlayerSelf.PlayerPrefsList.TryGetValue(PrimaryGuideUI.GuideKey, out step) ? step : null;
    }

    [Fact]
    public void ANewPlayerWhoAcceptsTheTutorialWalksEveryStepToItsEndAndEachIsSaved()
    {
        // The game started anew: the first scene's tutorial panel on again, as at the start (an
        // account that had done the tutorial switched it off, an unanswered offer is gone).
        Login.Open();
        GameObject guide = PrimaryGuideUI.Instance.gameObject;
        guide.transform.Find("confirm").gameObject.SetActive(false);
        guide.SetActive(true);
        PrimaryGuideUI.Instance.IsInGuiding = true;
        Login.LogIn(Login.Register("pupil"), "secret99");
        Game.Tap("UI Root/enter/button_enter");
        Game.Until(() => GameObject.Find("PrimaryGuideUI/confirm") != null, "the tutorial offer");
        int logStart = Game.Log.Count;
        Game.Tap("PrimaryGuideUI/confirm/bk/btn_confirm");
        Game.Until(() => Battle.Instance != null && SceneMgr.IsLoadingDone, "the tutorial's first level");
        Assert.Equal(XUtil.IDStrToInt("MA01"), DataMgr.CurMapID);
        // The first step asks to hold the pointer on the field (the tower aims and fires) for two
        // seconds; then the waves come, and the won level is the next step.
        try
        {
            EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(0, 0, 15)));
            EngineHost.SetMouseButton(0, true);
            Game.Until(() => SavedStep() == "1", "the first step saved");
        }
        finally
        {
            EngineHost.SetMouseButton(0, false);
        }
        Game.Until(() => SavedStep() == "2", "the won level saved");
        Assert.Equal(Battle.GameResault.Win, Battle.Instance.m_gameResault);
        Assert.True(PrimaryGuideUI.Instance.IsInGuiding);

        // Out of the level to the chapter map, into the second level.
        TapHighlighted("UI Root/scorePanel/bk/win/btn_return", "5");
        TapHighlighted("UI Root/sceneUI/scenes/chapter0/MA02", "6");
        TapHighlighted("UI Root/MapUI/btn_getin", "7");
        Game.Until(() => DataMgr.CurMapID == XUtil.IDStrToInt("MA02") && Battle.Instance != null && SceneMgr.IsLoadingDone, "the second level");
        // A monster reaches the zone: the big-skill button shows and is highlighted.
        TapHighlighted("UI Root/specialSkill_btn", "9");
        // The hero's cut pauses the battle with its hint; a press goes on.
        Game.Until(() => Game.Find("PrimaryGuideUI/Hand").activeSelf, "the cut hint");
        EngineHost.SetMouseButton(0, true);
        Game.Frames(1);
        EngineHost.SetMouseButton(0, false);
        Game.Until(() => SavedStep() == "10", "step 10 saved");
        Game.Until(() => SavedStep() == "11", "the second level won");

        // Back to the main screen, the ballista's strengthen panel, the second ballista unlocked.
        TapHighlighted("UI Root/scorePanel/bk/win/btn_return", "12");
        TapHighlighted("UI Root/infomation/btn_returnMain", "13");
        TapHighlighted("UI Root/strenthenShow/btn_ballista", "15");
        TapHighlighted("UI Root/strenthen/ballista/btn_strenthen", "16");
        Game.Until(() => DataMgr.PlayerSelf.ItemList[Player.GetFirstItemByTypeID(XUtil.IDStrToInt("IB01"))].Prop.Get<int>(ItemPropType.experience) == 2, "the stronger main tower");
        TapHighlighted("UI Root/strenthen/ballista/ballista1", "17");
        TapHighlighted("UI Root/strenthen/ballista/btn_strenthen", "18");
        TapHighlighted("UI Root/infomation/btn_returnMain/", "20");

        // The third level from the chapter map; its tower-change button ends the tutorial.
        TapHighlighted("UI Root/button_guanqia", "21");
        TapHighlighted("UI Root/sceneUI/scenes/chapter0", "22");
        TapHighlighted("UI Root/sceneUI/scenes/chapter0/MA03", "23");
        TapHighlighted("UI Root/MapUI/btn_getin", "24");
        TapHighlighted("UI Root/TowerChange/towerPos1/tower", "27");
        Game.Until(() => !PrimaryGuideUI.Instance.IsInGuiding, "the tutorial's end");
        Assert.Equal(XUtil.IDStrToInt("MA03"), DataMgr.CurMapID);
        lock (Game.Log)
            Assert.DoesNotContain(Game.Log.GetRange(logStart, Game.Log.Count - logStart), l => l.StartsWith("Exception"));
    }

    /// <summary>Waits for the guide's highlight on the object, taps it and waits for the saved step.</summary>
    static void TapHighlighted(string path, string step)
    {
        Game.Until(() => GameObject.Find("PrimaryGuideUI/HightLightSprite") != null && GameObject.Find(path) != null, "the highlight on " + path);
        Game.Tap(GameObject.Find(path));
        Game.Until(() => SavedStep() == step, "step " + step + " saved");
    }
}
