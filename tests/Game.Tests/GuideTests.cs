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
    public void ANewPlayerIsOfferedTheTutorialWhichPlaysTheFirstLevelAndSavesItsSteps()
    {
        // The game started anew: a fresh tutorial panel, as the first scene holds it.
        Game.Frames(1);
        Object.Destroy(PrimaryGuideUI.Instance.gameObject);
        Game.Frames(1);
        Screens.BuildGuide();
        Login.Open();
        Login.LogIn(Login.Register("pupil"), "secret99");
        Game.Tap("UI Root/enter/button_enter");
        Game.Until(() => GameObject.Find("PrimaryGuideUI/confirm") != null, "the tutorial offer");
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
    }
}
