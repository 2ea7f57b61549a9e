/*
 * Checks what the game did on start and that server discovery recovers. The first test reads the
 * startup log, the found server address, the loaded configs, the start progress and the music. The
 * second clears the server twice and waits for it to be found each time.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartRunsTheUpdateCheckLoadsTheConfigsAndOpensTheLoginScene()
    {
        Assert.True(Game.Logged("LoadUISceneAsync: LoginUI"));
        Assert.True(Game.Logged("DoUpdate End" + UpdateError.UpdateError_OK));
        Game.Until(() => HttpReqMgr.IsServerOK(), "the server");
        Assert.Equal("127.0.0.1:" + Game.Server.Port, HttpReqMgr.Instance.m_serverIP);
        Assert.NotEmpty(DataMgr.UnitCfgs.CfgProps);
        Assert.Equal(1f, Game.StartProgress);
        Assert.Equal("denglu", Game.StartMusic);
        Assert.False(Game.Logged("Load Error"));
    }

    [Fact]
    public void ServerDiscoveryTriesAgainAfterEveryRoundOfFailures()
    {
        Game.Frames(1);
        for (int round = 0; round < 2; round++)
        {
            // The server lost, and every probe of the round failed.
            HttpReqMgr.Instance.m_serverIP = string.Empty;
            // A failed probe reported while no server is set sends discovery into another round.
            HttpReqMgr.Instance.TestValidServerRet(false, null, null, "connection refused");
            Game.Until(() => HttpReqMgr.IsServerOK(), "the server found again in round " + round);
        }
    }
}
