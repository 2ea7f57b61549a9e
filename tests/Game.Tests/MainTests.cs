using UnityEngine;
using Xunit;

public class MainTests
{
    [Fact]
    public void MainScreenShowsPlayerChaptersAndLevels()
    {
        Login.IntoGame();
        Game.Until(() => MainUI.Instance != null, "the main screen");
        Game.Frames(2);
        Assert.Equal(DataMgr.PlayerSelf.Prop.Get<string>(PlayerPropType.nickName), Game.Find("UI Root/infomation/info_back/label_name").GetComponent<UILabel>().text);
        Assert.Equal("2000", Game.Find("UI Root/infomation/gold_back/label").GetComponent<UILabel>().text);

        Game.Tap("UI Root/button_guanqia");
        Game.Frames(2);
        Assert.True(Game.Find("UI Root/sceneUI").activeSelf);
        Game.Tap("UI Root/sceneUI/scenes/chapter0");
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
        lock (Game.Log) System.IO.File.WriteAllLines("/tmp/game.log", Game.Log);
    }
}
