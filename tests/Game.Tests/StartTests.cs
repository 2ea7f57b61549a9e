using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartRunsTheUpdateCheckLoadsTheConfigsAndOpensTheLoginScene()
    {
        Game.Until(() => LoginUI.Instance != null && SceneMgr.IsLoadingDone, "the login scene");
        Assert.True(Game.Logged("DoUpdate End" + UpdateError.UpdateError_OK));
        Game.Until(() => HttpReqMgr.IsServerOK(), "the server");
        Assert.Equal("127.0.0.1:" + Game.Server.Port, HttpReqMgr.Instance.m_serverIP);
        Assert.NotEmpty(DataMgr.UnitCfgs.CfgProps);
        Assert.Equal(1f, SceneMgr.LoadingProgressShow);
        Assert.Equal("denglu", AudioSystem.GetCurMusicName());
        Assert.False(Game.Logged("Load Error"));
    }
}
