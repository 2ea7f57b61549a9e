using UnityEngine;
using Xunit;

// The engine and the game keep their state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests
{
    [Fact]
    public void DelayActiveHidesItsObjectAfterItsTime()
    {
        Time.timeScale = 1;
        GameObject go = new GameObject("effect");
        go.SetActive(false);
        DelayActive delay = go.AddComponent<DelayActive>();
        delay.DelayTime = 0.5f;
        go.SetActive(true);

        EngineHost.Frame(0.2f);
        Assert.True(go.activeSelf);
        for (int i = 0; i < 3; i++)
            EngineHost.Frame(0.2f);
        Assert.False(go.activeSelf);
        Object.Destroy(go);
    }
}
