/*
 * Keeps one persistent Unity object that finds a working game server and sends HTTP requests to it
 * as coroutines. Start first fires a GET probe at each server in m_serverBakList. The first reply
 * whose text contains "xhero" fixes m_serverIP as host:port, and if every probe fails the round
 * repeats. InitSvrURL fills the table that GetSvrUrl joins with m_serverIP into full URLs.
 * PostRequest and GetRequest run on the singleton and hand the outcome to a NetCallBack once the
 * transfer finishes.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Each value names one server script through the table that InitSvrURL fills.
/// </summary>
public enum SvrURL
{
    Account,
    Login,
    CheckFuckAd,
    Logout,
    EnterGame,
    SignIn,
    GMBuyItem,
    GMClearItem,
    GMAddMoney,
    GMAddSunrex,
    UploadScore,
    WorldRank,
    FriendRank,        
    ItemComb,
    ItemRefine,
	ItemUpGrade,
	ConsumeItem,
	WearItem,
    AddFriend,
    DeleteFriend,
    QueryPlayerList,
    QueryPlayerByName,
    QueryFriendInfoEx,
    GMAddStrength,
    GiveStrength,
    PushMsgFetch,    
    ReceiveFriendGiveStrength,
    ReceiveHeitiGiveMoney,
    ReceiveBeAddFriendNotify,
    EnterLevel,
    EnterZen,
    SettlementAwards,
	SaveTaskProgress,
	RefreshTask,
	TaskAward,
	DepositGem,
    ReceiveGift,
    BuyVIP,
    UseFreeBigSkill,
    DHAccountLogin,
    VisitorLogin,
    RenameNickName,
    Relive,
    BuyMoney,
    BuySunrex,
    BuyStrength,
    BuyBaoXiang,
    SavePlayerPrefs,
    NewbieGiveItem,
    ReceiveMail,
    test
}




public class HttpReqMgr : Singleton<HttpReqMgr>
{
    /// <summary>
    /// Counts failed probes in the current round; it is compared with m_serverBakList.Count to tell
    /// when every probe has failed.
    /// </summary>
    private int m_deadServerCount = 0;
    /// <summary>
    /// Holds the host and port of the chosen server, such as "host:port". It stays empty until a
    /// probe succeeds, and IsServerOK tests exactly that.
    /// </summary>
    public  string m_serverIP = string.Empty;
    /// <summary>
    /// Candidate servers as ("host:port", label) pairs; the label is only printed in the log line.
    /// </summary>
    private List<KeyValuePair<string, string>> m_serverBakList = new List<KeyValuePair<string, string>>();
    /// <summary>
    /// Maps each enum value to a script path relative to the "xhero/" folder.
    /// </summary>
    private Dictionary<SvrURL, string> m_svrURLList = new Dictionary<SvrURL,string>();
    
	void Awake()
	{
		// Sets the shared instance here rather than on first access, and DontDestroyOnLoad keeps
		// this object and its server choice across scene loads.
		Singleton<HttpReqMgr>.ms_instance = this;
		DontDestroyOnLoad(this);
	}
	

	// Use this for initialization
	void Start()
	{
        // Probes are asynchronous, so InitSvrURL finishes in this same frame, before any probe
        // reply arrives.
        InitSvrIP();
        InitSvrURL();		
	}

    void InitSvrIP ()
	{
        // 公网地址; the XHERO_SERVER setting ("ip:port") takes its place, e.g. a server on this machine
        string svrSetting = System.Environment.GetEnvironmentVariable("XHERO_SERVER");
        // Whatever the setting holds is used as host:port without checking; the second string is
        // only a label for the log.
        m_serverBakList.Add(new KeyValuePair<string, string>(string.IsNullOrEmpty(svrSetting) ? "203.0.113.10:8912" : svrSetting, "发布服务器公网IP"));		
        
		// Clears any earlier choice so that the first successful probe of this round wins.
		m_serverIP = string.Empty;
		TestValidServer();
	}

    static public bool IsServerOK()
    {
        return Singleton<HttpReqMgr>.Instance.m_serverIP != string.Empty;
    }

	/// <summary>
	/// Each Add throws on a key added twice, so a second call stops at the first entry. The catch
	/// only logs, leaving the table as it was.
	/// </summary>
	void InitSvrURL()
    {
       try
       {
           m_svrURLList.Add(SvrURL.Account, "Account.php");
           m_svrURLList.Add(SvrURL.Logout, "Logout.php");
           m_svrURLList.Add(SvrURL.EnterGame, "EnterGame.php");
           m_svrURLList.Add(SvrURL.SignIn, "Signin.php");
           m_svrURLList.Add(SvrURL.GMBuyItem, "GMCmd/GMBuyItem.php");
           m_svrURLList.Add(SvrURL.GMClearItem, "GMCmd/GMClearItem.php");
           m_svrURLList.Add(SvrURL.GMAddMoney, "GMCmd/GMAddMoney.php");
           m_svrURLList.Add(SvrURL.GMAddSunrex, "GMCmd/GMAddSunrex.php");
           m_svrURLList.Add(SvrURL.UploadScore, "UploadScore.php");
           m_svrURLList.Add(SvrURL.WorldRank, "WorldRank.php");
           m_svrURLList.Add(SvrURL.FriendRank, "Friend/FriendRank.php");          
           m_svrURLList.Add(SvrURL.ItemComb, "Item/ItemComb.php");
           m_svrURLList.Add(SvrURL.ItemRefine, "Item/ItemRefine.php");
           m_svrURLList.Add(SvrURL.ItemUpGrade, "Item/ItemUpGrade.php");
           m_svrURLList.Add(SvrURL.ConsumeItem, "Item/ConsumeItem.php");
           m_svrURLList.Add(SvrURL.WearItem, "Item/WearItem.php");
           m_svrURLList.Add(SvrURL.AddFriend, "Friend/AddFriend.php");
           m_svrURLList.Add(SvrURL.DeleteFriend, "Friend/DeleteFriend.php");
           m_svrURLList.Add(SvrURL.QueryPlayerList, "Friend/QueryPlayerList.php");
           m_svrURLList.Add(SvrURL.QueryPlayerByName, "Friend/QueryPlayerByName.php");
           m_svrURLList.Add(SvrURL.QueryFriendInfoEx, "Friend/QueryFriendInfoEx.php");
           m_svrURLList.Add(SvrURL.GMAddStrength, "GMCmd/GMAddStrength.php");
           m_svrURLList.Add(SvrURL.GiveStrength, "Strength/GiveStrength.php");
           m_svrURLList.Add(SvrURL.PushMsgFetch, "PushMsgFetch.php");
           m_svrURLList.Add(SvrURL.ReceiveFriendGiveStrength, "PushMsg/ReceiveFriendGiveStrength.php");
           m_svrURLList.Add(SvrURL.ReceiveHeitiGiveMoney, "PushMsg/ReceiveHeitiGiveMoney.php");
           m_svrURLList.Add(SvrURL.ReceiveBeAddFriendNotify, "PushMsg/ReceiveBeAddFriendNotify.php");
           m_svrURLList.Add(SvrURL.EnterLevel, "Level/EnterLevel.php");
           m_svrURLList.Add(SvrURL.EnterZen, "Level/EnterZen.php");
           m_svrURLList.Add(SvrURL.SettlementAwards, "Level/SettlementAwards.php");
           m_svrURLList.Add(SvrURL.SaveTaskProgress, "Task/SaveTaskProgress.php");
           m_svrURLList.Add(SvrURL.RefreshTask, "Task/RefreshTask.php");
           m_svrURLList.Add(SvrURL.TaskAward, "Task/TaskAward.php");
           m_svrURLList.Add(SvrURL.DepositGem, "GMCmd/DepositGem.php");
           m_svrURLList.Add(SvrURL.ReceiveGift, "VIP/ReceiveGift.php");
           m_svrURLList.Add(SvrURL.BuyVIP, "GMCmd/BuyVIP.php");
           m_svrURLList.Add(SvrURL.UseFreeBigSkill, "VIP/UseFreeBigSkill.php");
           m_svrURLList.Add(SvrURL.Relive, "Relive.php");
           m_svrURLList.Add(SvrURL.BuyMoney, "Shop/BuyMoney.php");
           m_svrURLList.Add(SvrURL.BuySunrex, "Shop/BuySunrex.php");
           m_svrURLList.Add(SvrURL.BuyStrength, "Shop/BuyStrength.php");
           m_svrURLList.Add(SvrURL.BuyBaoXiang, "Shop/BuyBaoXiang.php");
           m_svrURLList.Add(SvrURL.SavePlayerPrefs, "SavePlayerPrefs.php");
           m_svrURLList.Add(SvrURL.NewbieGiveItem, "NewbieGuide/NewbieGiveItem.php");
           m_svrURLList.Add(SvrURL.Login, "Login.php");
           m_svrURLList.Add(SvrURL.DHAccountLogin, "PlatformLogin/DHAccountLogin.php");
           m_svrURLList.Add(SvrURL.VisitorLogin, "PlatformLogin/VisitorLogin.php");
           m_svrURLList.Add(SvrURL.RenameNickName, "RenameNickName.php");           
           m_svrURLList.Add(SvrURL.ReceiveMail, "PushMsg/ReceiveMail.php");

           m_svrURLList.Add(SvrURL.test, "Test/test.php");
        }
       catch
       {
           Debug.Log("InitSvrURL Error");
       }
    } 

    static public string GetSvrUrl(SvrURL type)
    {
        string svrUrl = string.Empty;
        Singleton<HttpReqMgr>.Instance.m_svrURLList.TryGetValue(type, out svrUrl);
        svrUrl = "http://" + Singleton<HttpReqMgr>.Instance.m_serverIP + "/" + "xhero/" + svrUrl;
        return svrUrl;
    }

	private void TestValidServer()
	{
        // All probes start at once, and their replies may arrive in any order.
        foreach (KeyValuePair<string, string> kv in m_serverBakList)
        {
            string ip = kv.Key;
            string testUrl = "http://" + ip + "/" + "xhero/";
            HttpReqMgr.GetRequest(testUrl, TestValidServerRet);
        }        
    }

    public void TestValidServerRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
		// A probe counts as good only if the transfer had no error and the body contains "xhero".
		// Once one probe wins, later good replies are ignored.
		if(ok && www.text.Contains("xhero"))
		{
            if (!HttpReqMgr.IsServerOK())
            {
                string[] wild = www.url.Split('/');
                m_serverIP = wild[2];
                foreach (KeyValuePair<string, string> kv in m_serverBakList)
                {
                    string ikey = kv.Key;
                    if (m_serverIP == ikey)
                    {
                        Debug.Log("CUR SERVER IP: " + m_serverIP + "[" + kv.Value + "]");
                    }
                }
            }
            
		}
		else
        {
            // Good replies do not add to this count, so a new round starts only when every probe
            // of the current round has failed.
            m_deadServerCount++;
            if (m_deadServerCount == m_serverBakList.Count)
            {
                Debug.Log("CUR SERVER IP: [NO NETWORK]");                
                XUtil.ShowErrorTip("当前没有可用的网络, 继续重新检查网络状况");
                
                // The next round counts its own failures.
                m_deadServerCount = 0;
                // The next round is started at once, with no delay between rounds.
                TestValidServer();
            }
		}
	}

    private IEnumerator DoPostRequest(PostStream postStream, string url, NetCallBack call)
    {
        // The body and headers come from the PostStream's BYTES and m_headers; callers in this
        // code finish writing with EndWrite before posting.
        WWW www = new WWW(url, postStream.BYTES, postStream.m_headers);
        yield return www;

        if (www.error != null)
        {
            Debug.LogError(www.error);
        }

        call(www.error == null, www, www.bytes, www.error);
    }

    static public void PostRequest(PostStream postStream, string url, NetCallBack call)
    {
        // The coroutine runs on the singleton, so the callback fires in a later frame from Unity's
        // main loop.
        Singleton<HttpReqMgr>.Instance.StartCoroutine(Singleton<HttpReqMgr>.Instance.DoPostRequest(postStream, url, call));
    }

    private IEnumerator DoGetRequest(string url, NetCallBack call)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            Debug.LogError(www.error);
        }

        call(www.error == null, www, www.bytes, www.error);
    }

	static public void GetRequest(string url, NetCallBack call)
	{
        Singleton<HttpReqMgr>.Instance.StartCoroutine(Singleton<HttpReqMgr>.Instance.DoGetRequest(url, call));
	}

    /// <summary>
    /// Reads the first string of a response and tries to parse it as the error ack. If that parse
    /// throws, the whole body is logged as UTF-8 text.
    /// </summary>
    static void CheckPostStreamXError(WWW www)
    {
        string jsonStr = string.Empty;
        PostStream ps = new PostStream();
        ps.BeginRead(true, www.bytes);
        ps.ReadString(ref jsonStr);

        try
        {
            JSON_XErrorAck jack = JsonMapper.ToObject<JSON_XErrorAck>(jsonStr);
        }
        catch
        {
            string sss = Encoding.UTF8.GetString(www.bytes);
            Debug.LogError(sss);
        }
        ps.EndRead();
    }

    /// <summary>
    /// Every request callback must match this signature; www is also used to read the text and url,
    /// as TestValidServerRet does.
    /// </summary>
    public delegate void NetCallBack(bool ok, WWW www, byte[] resultBytes, string httpError);
}
