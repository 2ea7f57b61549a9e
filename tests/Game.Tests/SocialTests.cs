using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Messages, rank, friends, sign-in and VIP, and the GM panel against the server stand-in.</summary>
public class SocialTests
{
    static int Get(PlayerPropType type)
    {
        return DataMgr.PlayerSelf.Prop.Get<int>(type);
    }

    [Fact]
    public void PushedMessagesAreFetchedListedClaimedAndPoppedUp()
    {
        int friend = Game.OtherPlayer("giver", 0);
        Login.IntoGame();
        int me = Get(PlayerPropType.id);
        int strength = Get(PlayerPropType.strength);
        Game.Server.Give(friend, me, 1, 5);
        Game.Server.Give(friend, me, 10, 50);
        // Waits for both gifts to be in the player's pushed list, so the mail panel has them to
        // list.
        Game.Until(() => DataMgr.PlayerSelf.PushMessageList.Count == 2, "the fetched gifts");

        Game.Tap("UI Root/function_button/button_email");
        Transform grid = Game.Find("UI Root/EmailUI/Panel/Grid").transform;
        // The strength gift is listed under the friend tab and the coin gift under the system tab,
        // while the all tab shows both.
        Assert.Equal(new[] { "好友赠送体力" }, Rows(grid, "friend"));
        Assert.Equal(new[] { "好友赠送金币" }, Rows(grid, "system"));
        Assert.Equal(2, Rows(grid, "all").Count);
        // Switches back to the friend tab so that row 0 is the strength gift that is claimed next.
        Rows(grid, "friend");
        Assert.Equal("好友", grid.GetChild(0).Find("bk/label_type").GetComponent<UILabel>().text);
        Game.Tap(grid.GetChild(0).Find("bk/btn_get").gameObject);
        Game.Until(() => Get(PlayerPropType.strength) == strength + 5, "the claimed strength");
        // The claimed message leaves the pushed list, so one of the two remains.
        Assert.Single(DataMgr.PlayerSelf.PushMessageList);
        Game.Tap("UI Root/EmailUI/bk/btn_close");

        int gem = Get(PlayerPropType.gem);
        Game.Server.Mail(me, 30);
        Game.Until(() => GameObject.Find("LoginRewardUI") != null, "the mail pop-up");
        Assert.Equal(gem + 30, Get(PlayerPropType.gem));
        // The gems are credited by the time the pop-up shows, and the two frames give it time to
        // set its reward label.
        Game.Frames(2);
        Assert.Equal("x30", Game.Find("LoginRewardUI/panel/reward1/r0/label").GetComponent<UILabel>().text);
        Game.Tap("LoginRewardUI/panel/button");

        NetUploadScore.UploadScore(900);
        Game.Until(() => Get(PlayerPropType.highScore) == 900, "the uploaded score");
        Game.Server.ResetRank(0, 100, 0);
        Game.Until(() => GameObject.Find("RankRewardUI(Clone)") != null, "the rank pop-up");
        Game.Frames(2);
        Assert.Contains("排行榜第", Game.Find("RankRewardUI(Clone)/panel/Label").GetComponent<UILabel>().text);
        Assert.Equal("x100", Game.Find("RankRewardUI(Clone)/panel/reward1/r0/label").GetComponent<UILabel>().text);
        Game.Tap("RankRewardUI(Clone)/panel/button");
        Game.Frames(2);
        Assert.Null(GameObject.Find("RankRewardUI(Clone)"));
    }

    /// <summary>The mail list's rows after a tap on a tab: the titles of the grid's children.</summary>
    static List<string> Rows(Transform grid, string tab)
    {
        Game.Tap("UI Root/EmailUI/bk/btn_" + tab);
        // The one frame lets the grid rebuild for the tapped tab before its children are read.
        Game.Frames(1);
        List<string> titles = new List<string>();
        for (int i = 0; i < grid.childCount; i++)
            titles.Add(grid.GetChild(i).Find("bk/label_title").GetComponent<UILabel>().text);
        return titles;
    }

    [Fact]
    public void WorldRankListsTheBestScoreFirst()
    {
        // A second player with 99999 points outscores the new player, so its row comes first.
        Game.OtherPlayer("ranker", 99999);
        Login.IntoGame();
        Transform grid = Game.Find("UI Root/RankUI/Panel/Grid").transform;
        Game.Until(() => grid.childCount > 0, "the rank rows");
        Transform first = grid.GetChild(0);
        Assert.StartsWith("ranker", first.Find("name_player").GetComponent<UILabel>().text);
        // The score shows with a thousands separator, and the top row shows mark1 and hides the
        // ranking label.
        Assert.Equal("99,999", first.Find("score").GetComponent<UILabel>().text);
        Assert.True(first.Find("mark1").gameObject.activeSelf);
        Assert.False(first.Find("ranking").gameObject.activeSelf);
    }

    [Fact]
    public void FriendsAreAddedQueriedAndDeleted()
    {
        int other = Game.OtherPlayer("pal", 0);
        Login.IntoGame();
        NetAddFriend.AddFriend(other, string.Empty);
        Game.Until(() => DataMgr.PlayerSelf.FriendList.ContainsKey(other), "the added friend");
        Friend friend = DataMgr.PlayerSelf.FriendList[other];
        Assert.StartsWith("pal", friend.Prop.Get<string>(FriendPropType.nickName));

        // Clearing the hero id first means the wait below passes only once the query has written
        // IA01 back.
        friend.Prop.Set<int>(FriendPropType.herotypeid, 0);
        NetQueryFriendInfoEx.QueryFriendInfoEx();
        Game.Until(() => friend.Prop.Get<int>(FriendPropType.herotypeid) == XUtil.IDStrToInt("IA01"), "the friend's hero");

        NetQueryPlayerList.QueryPlayerByName("nobody-of-that-name");
        // A name that matches no player gives the logged failure tip.
        Game.Until(() => Game.Logged("查询失败： 用户名无效"), "the unknown name tip");

        bool deleted = false;
        // The callback carries the server's answer, and once it is true the friend is gone from
        // the list.
        NetDeleteFriend.DeleteFriend(other, ok => deleted = ok);
        Game.Until(() => deleted, "the deleted friend");
        Assert.False(DataMgr.PlayerSelf.FriendList.ContainsKey(other));
    }

    [Fact]
    public void SignInOncePerDayAndVipGivesItsBenefitsAndGift()
    {
        Login.IntoGame();
        int money = Get(PlayerPropType.money);
        NetSignIn.SignIn();
        Game.Until(() => Get(PlayerPropType.sign) == 1, "the sign-in");
        // One sign-in pays 100 money and sets sign to 1, and a second one is refused with a logged
        // tip.
        Assert.Equal(money + 100, Get(PlayerPropType.money));
        NetSignIn.SignIn();
        Game.Until(() => Game.Logged("已经签到过了"), "the second sign-in refused");

        DataMgr.PlayerSelf.VIPUpdate();
        Assert.IsType<VIP0>(DataMgr.PlayerSelf.MyVIP);
        int maxStrength = DataMgr.PlayerSelf.PlayerMaxStrength;
        // Starting at null lets the wait tell a real refusal, false, from no answer yet.
        bool? gift = null;
        NetReceiveGift.ReceiveGift(300, 0, new List<RewardItem>(), ok => gift = ok);
        Game.Until(() => gift == false, "the gift refused to a player without VIP");

        Game.Server.Paid = true;
        try
        {
            NetBuyVIP.BuyVIP(50);
            Game.Until(() => Get(PlayerPropType.vipExpiration) > 0, "the bought VIP");
        }
        finally
        {
            Game.Server.Paid = false;
        }
        DataMgr.PlayerSelf.VIPUpdate();
        Assert.IsType<VIP1>(DataMgr.PlayerSelf.MyVIP);
        // VIP1 raises the maximum strength by 30 and lets the same gift through, paying 300 money.
        Assert.Equal(maxStrength + 30, DataMgr.PlayerSelf.PlayerMaxStrength);
        money = Get(PlayerPropType.money);
        NetReceiveGift.ReceiveGift(300, 0, new List<RewardItem>(), ok => gift = ok);
        Game.Until(() => gift == true, "the VIP gift");
        Assert.Equal(money + 300, Get(PlayerPropType.money));
    }

    static void GMCommand(string input, string text, string button)
    {
        // A null input taps the button alone; otherwise the text is first put into the named
        // input's label.
        if (input != null)
            Game.Find("UI Root/sence_GM/bk/" + input + "/input").GetComponent<UILabel>().text = text;
        Game.Tap("UI Root/sence_GM/bk/" + button);
    }

    [Fact]
    public void GMPanelChangesMoneyStrengthSunrexAndItemsAndPaymentsStayUnpaid()
    {
        Login.IntoGame();
        Game.Tap("UI Root/function_button/button_GM");
        int money = Get(PlayerPropType.money), strength = Get(PlayerPropType.strength), sunrex = Get(PlayerPropType.sunrex);
        GMCommand("input_bk", "500", "btn_money");
        GMCommand("input_bk4", "7", "btn_strength");
        GMCommand("input_bk5", "9", "btn_sunrex");
        Game.Until(() => Get(PlayerPropType.money) == money + 500 && Get(PlayerPropType.strength) == strength + 7
            && Get(PlayerPropType.sunrex) == sunrex + 9, "the GM amounts");

        int ib02 = XUtil.IDStrToInt("IB02");
        // The id is typed in lower case and still arrives as an IB02 item; GetFirstItemByTypeID
        // gives 0 while the player holds none.
        GMCommand("input_bk3", "ib02", "btn_buy");
        Game.Until(() => Player.GetFirstItemByTypeID(ib02) != 0, "the GM item");
        bool consumed = false;
        NetConsumeItem.ConsumeItem(Player.GetFirstItemByTypeID(ib02), ok => consumed = ok);
        Game.Until(() => consumed && Player.GetFirstItemByTypeID(ib02) == 0, "the consumed item");

        int gem = Get(PlayerPropType.gem);
        GMCommand("input_bk2", "100", "btn_gem");
        GMCommand(null, null, "btn_buyVip");
        Game.Until(() => Game.Logged("充值钻石失败： 未支付") && Game.Logged("购买VIP失败： 未支付"), "the unpaid answers");
        Assert.Equal(gem, Get(PlayerPropType.gem));

        GMCommand(null, null, "btn_clear");
        // The clear button empties the player's item list.
        Game.Until(() => DataMgr.PlayerSelf.ItemList.Count == 0, "the cleared items");
    }
}
