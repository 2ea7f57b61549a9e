extern alias server;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using server::XHeroServer;
using Xunit;

/// <summary>
/// The one game of the test run: the server stand-in on a free port, the host's first scene, and
/// helpers to run frames, wait and tap. The engine and the game keep their state in statics, so
/// every test shares this game and leaves it usable.
/// </summary>
public static class Game
{
    public static readonly GameServer Server;
    public static readonly string Persistent;
    public static readonly List<string> Log = new List<string>();

    static Game()
    {
        Persistent = Path.Combine(Path.GetTempPath(), "xhero-tests-" + Guid.NewGuid().ToString("N"));
        Server = GameServer.Start(0, null);
        EngineHost.EchoLog = System.Environment.GetEnvironmentVariable("XHERO_ECHO") == "1";
        EngineHost.Logged += (message, type) => { lock (Log) Log.Add(type + ": " + message); };
        Host.Setup(Persistent, "127.0.0.1:" + Server.Port);
        EngineHost.LoadFirstScene(Host.FirstScene);
        Until(() => LoginUI.Instance != null && SceneMgr.IsLoadingDone, "the first login scene");
        StartMusic = AudioSystem.GetCurMusicName();
        StartProgress = SceneMgr.LoadingProgressShow;
    }

    /// <summary>The music and the loading progress when the start reached the login scene.</summary>
    public static readonly string StartMusic;
    public static readonly float StartProgress;

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            EngineHost.Frame(1f / 30f);
    }

    /// <summary>Runs frames until the condition holds (the server answers in real time); fails after 20 s.</summary>
    public static void Until(Func<bool> condition, string what)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.ElapsedMilliseconds > 20000)
                lock (Log)
                    Assert.Fail("timed out waiting for " + what + "; the log ends:\n" + string.Join("\n", Log.GetRange(Math.Max(0, Log.Count - 12), Math.Min(12, Log.Count))));
            EngineHost.Frame(1f / 30f);
            System.Threading.Thread.Sleep(1);
        }
    }

    public static bool Logged(string text)
    {
        lock (Log)
            return Log.Exists(l => l.Contains(text));
    }

    /// <summary>The object at the path: its root by name, then down the path, inactive parts included.</summary>
    public static GameObject Find(string path)
    {
        int slash = path.IndexOf('/');
        GameObject root = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
        Transform t = root == null || slash < 0 ? (root == null ? null : root.transform) : root.transform.Find(path.Substring(slash + 1));
        Assert.True(t != null, "no object " + path);
        return t.gameObject;
    }

    /// <summary>A tap on the object, as NGUI delivers it.</summary>
    public static void Tap(string path)
    {
        Tap(Find(path));
    }

    public static void Tap(GameObject go)
    {
        UICamera.Notify(go, "OnPress", true);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
    }

    /// <summary>
    /// Another player, registered and logged in through the server's protocol, with a score
    /// uploaded when above 0; its id.
    /// </summary>
    public static int OtherPlayer(string nick, int score)
    {
        string account = "other" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Call("Account.php", "username", account, "password", "secret99", "nickName", nick + account.Substring(5));
        string session = (string)Call("Login.php", "username", account, "password", "secret99")["sessionid"];
        if (score > 0)
            Call("UploadScore.php", "sessionid", session, "score", score);
        return (int)Call("EnterGame.php", "sessionid", session)["selfBaseInfo"]["id"];
    }

    /// <summary>A request of another client to the server, through its protocol; the reply.</summary>
    public static LitJson.JsonData Call(string path, params object[] keyValues)
    {
        Dictionary<string, object> request = new Dictionary<string, object>();
        for (int i = 0; i < keyValues.Length; i += 2)
            request[(string)keyValues[i]] = keyValues[i + 1];
        PostStream post = new PostStream();
        post.BeginWrite(true);
        post.Write("json", LitJson.JsonMapper.ToJson(request));
        post.EndWrite();
        PostStream reply = new PostStream();
        reply.BeginRead(true, Server.Post(path, post.BYTES));
        string error = string.Empty, json = "{}";
        reply.ReadString(ref error);
        Assert.Contains("\"error\":0", error);
        reply.ReadString(ref json);
        return LitJson.JsonMapper.ToObject(json);
    }

    public static void Type(string path, string text)
    {
        Find(path).GetComponent<UIInput>().value = text;
    }
}

/// <summary>The login screen's flows, as a player taps them.</summary>
public static class Login
{
    static int s_next;

    /// <summary>A fresh login screen (the login scene loaded again).</summary>
    public static void Open()
    {
        Game.Until(() => SceneMgr.IsLoadingDone, "loading done");
        SceneMgr.ChangeScene(SceneType.Login);
        Game.Until(() => SceneMgr.IsLoadingDone && LoginUI.Instance != null && LoginUI.Instance.m_loginUI.activeSelf, "the login screen");
    }

    /// <summary>Registers a new account through the register panel; returns its name.</summary>
    public static string Register(string nick)
    {
        string account = "player" + (++s_next) + System.DateTime.Now.Ticks % 100000;
        Game.Tap("UI Root/login/button_register");
        Game.Type("UI Root/register/account_input/account_label", account);
        Game.Type("UI Root/register/pwd_input/pwd_label", "secret99");
        Game.Type("UI Root/register/name_input/name_label", nick + s_next + System.DateTime.Now.Ticks % 100000);
        Game.Tap("UI Root/register/button_ensure");
        Game.Until(() => LoginUI.Instance.m_loginUI.activeSelf, "the register reply");
        return account;
    }

    /// <summary>Logs in with the password (Enter in the password box) and waits for the server panel.</summary>
    public static void LogIn(string account, string password)
    {
        Game.Type("UI Root/login/account_input/account_label", account);
        Game.Type("UI Root/login/pwd_input/pwd_label", password);
        Game.Find("UI Root/login/pwd_input/pwd_label").GetComponent<UIInput>().Submit();
        Game.Until(() => LoginUI.Instance.m_chooseSvrUI.activeSelf, "the login reply");
    }

    /// <summary>
    /// The logged-in account has done the tutorial (on another device): the game skips its offer.
    /// </summary>
    public static void FinishedTheGuide()
    {
        Game.Call("SavePlayerPrefs.php", "sessionid", DataMgr.SessionID, "playerPref_key", PrimaryGuideUI.GuideKey, "playerPref_value", "27");
    }

    /// <summary>A new account, logged in and in the game (the main scene asked for).</summary>
    public static void IntoGame()
    {
        Open();
        string account = Register("hero");
        LogIn(account, "secret99");
        FinishedTheGuide();
        Game.Tap("UI Root/enter/button_enter");
        Game.Until(() => DataMgr.PlayerSelf.ItemList.Count > 0 && !SceneMgr.IsLoadingDone, "the main scene loading");
        Game.Until(() => SceneMgr.IsLoadingDone, "the main scene");
    }
}
