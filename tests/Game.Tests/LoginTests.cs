/*
 * Drives the login scene as a player does: each test reopens it with Login.Open, then taps and
 * types through registering, logging in and out, visitor and platform login. Game.Until waits for
 * the server's real-time replies. Results are read from the shared log, UI labels and inputs,
 * DataMgr's session and player, and PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void RegisterCreatesTheAccountAndFillsTheLoginBoxes()
    {
        Login.Open();
        string account = Login.Register("reg");
        Game.Until(() => Game.Logged("注册成功"), "the register tip");
        // A successful register puts the new account name into the login box and closes the
        // register panel.
        Assert.Equal(account, Game.Find("UI Root/login/account_input/account_label").GetComponent<UIInput>().value);
        Assert.False(LoginUI.Instance.m_registerUI.activeSelf);
    }

    [Fact]
    public void RegisterTipsForEmptyAndShortFields()
    {
        Login.Open();
        Game.Tap("UI Root/login/button_register");
        Game.Type("UI Root/register/account_input/account_label", "abc");
        Game.Type("UI Root/register/pwd_input/pwd_label", "secret99");
        Game.Type("UI Root/register/name_input/name_label", "");
        Game.Tap("UI Root/register/button_ensure");
        Game.Until(() => Game.Logged("用户名、密码和昵称不能为空"), "the empty-field tip");
        Assert.Equal("用户名、密码和昵称不能为空", Game.Find("UI Root/ErrorTipPanel/ErrorTip").GetComponent<UILabel>().text);
        // Only the nickname changes between the two taps, so this second, different tip comes from
        // the other fields as typed above, and the panel stays open.
        Game.Type("UI Root/register/name_input/name_label", "nick");
        Game.Tap("UI Root/register/button_ensure");
        Game.Until(() => Game.Logged("用户名过短"), "the short-name tip");
        Assert.True(LoginUI.Instance.m_registerUI.activeSelf);
        // Every random name passes the nickname's length rule (3 to 16).
        for (int i = 0; i < 30; i++)
        {
            Game.Tap("UI Root/register/btn_random");
            // InRange is inclusive, so lengths of exactly 3 and 16 pass.
            Assert.InRange(Game.Find("UI Root/register/name_input/name_label").GetComponent<UIInput>().value.Length, 3, 16);
        }
        // Each tip's panel goes when its tween ends.
        Game.Frames(45);
        // 45 frames of 1/30 s is 1.5 s. GameObject.Find returns null for an inactive panel too, so
        // a hidden panel and a destroyed one both pass.
        Assert.Null(GameObject.Find("UI Root/ErrorTipPanel"));
    }

    [Fact]
    public void LoginWithPasswordThenAutoLoginAfterARelink()
    {
        Login.Open();
        string account = Login.Register("auto");
        Login.LogIn(account, "secret99");
        string first = DataMgr.SessionID;
        Assert.NotEmpty(first);
        Assert.Equal(account, PlayerPrefs.GetString("USERNAME"));

        // Reloads the login scene in the automatic-login state with no field typed. A session id
        // different from the first one shows that a second server login happened.
        SceneMgr.ChangeScene(SceneType.Login, SceneState.AutoLogin);
        Game.Until(() => SceneMgr.IsLoadingDone && LoginUI.Instance != null && LoginUI.Instance.m_chooseSvrUI.activeSelf, "the automatic login");
        Assert.NotEqual(first, DataMgr.SessionID);
    }

    [Fact]
    public void ActivationCodeLoginIsRefused()
    {
        Login.Open();
        Game.Tap("UI Root/login/button_loginUUID");
        Game.Until(() => Game.Logged("激活码错误"), "the refusal");
        // The refusal must leave no session and keep the server panel closed.
        Assert.True(string.IsNullOrEmpty(DataMgr.SessionID));
        Assert.False(LoginUI.Instance.m_chooseSvrUI.activeSelf);
    }

    [Fact]
    public void EnterGameLoadsThePlayerAndOpensTheMainScene()
    {
        Login.IntoGame();
        // These are the starting values of every new account: 9 items, 2000 money, hero UA02.
        Assert.Equal(9, DataMgr.PlayerSelf.ItemList.Count);
        Assert.Equal(2000, DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money));
        Assert.Equal(XUtil.IDStrToInt("UA02"), DataMgr.PlayerSelf.MyHero.unitTypeId);
        Assert.True(Game.Logged("LoadUISceneAsync: MainUI"));
    }

    [Fact]
    public void LogoutReturnsToTheLoginPanel()
    {
        Login.Open();
        Login.LogIn(Login.Register("out"), "secret99");
        Game.Tap("UI Root/enter/button_zhuxiao");
        Game.Until(() => LoginUI.Instance.m_loginUI.activeSelf, "the logout reply");
        Assert.True(string.IsNullOrEmpty(DataMgr.SessionID));
    }

    [Fact]
    public void VisitorLoginRenamesTheNewPlayerBeforeTheGame()
    {
        Login.Open();
        NetVisitorLogin.VisitorLogin("device-" + System.Guid.NewGuid(), null);
        Game.Until(() => LoginUI.Instance.m_chooseSvrUI.activeSelf, "the visitor login");
        // Marks the tutorial done first, so entering goes to the rename panel instead of the
        // tutorial offer.
        Login.FinishedTheGuide();
        Game.Tap("UI Root/enter/button_enter");
        Game.Until(() => LoginUI.Instance.m_changeNameUI.activeSelf, "the rename panel");
        Game.Tap("UI Root/changename/btn_random");
        string name = Game.Find("UI Root/changename/name_input/name_label").GetComponent<UIInput>().value;
        Assert.NotEmpty(name);
        Game.Tap("UI Root/changename/button_change");
        Game.Until(() => DataMgr.PlayerSelf.Prop.Get<string>(PlayerPropType.nickName) == name, "the rename reply");
        Game.Until(() => Game.Logged("LoadUISceneAsync: MainUI"), "the main scene");
    }

    [Fact]
    public void PlatformLoginFromThePluginsMessage()
    {
        Login.Open();
        // The message holds three '|'-separated parts, and the first is expected to be kept as
        // DHUSERNAME.
        LoginUI.Instance.LoginDHPlatForm_Ret("dhuser|" + System.Guid.NewGuid().ToString("N") + "|token");
        Game.Until(() => LoginUI.Instance.m_chooseSvrUI.activeSelf, "the platform login");
        Assert.NotEmpty(DataMgr.SessionID);
        Assert.Equal("dhuser", PlayerPrefs.GetString("DHUSERNAME"));
    }
}
