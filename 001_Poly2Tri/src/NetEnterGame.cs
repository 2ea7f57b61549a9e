/*
 * Logs the player into the game world and fills the local player model from the server's reply.
 * EnterGame posts the session id and names EnterGameRet as the callback. When the server's error
 * code is zero, EnterGameRet decodes the JSON_EnterGameAck payload and runs loaders that copy base
 * properties, time offset, tasks, items, friends, levels, BaoXiang counts, item trades and player
 * prefs into DataMgr.PlayerSelf. It then sorts items, runs once-per-server-day login logic and
 * picks the first scene. The JSON_ classes at the end give the shapes LitJson maps the payload
 * onto.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class NetEnterGame
{
    //-------------------------------------------------------------------------
    public static void EnterGame()
    {
        // The request body is a JSON object that carries only the current session id held in
        // DataMgr.
        JSON_Sessionid jsonobjGameStart = new JSON_Sessionid();
        jsonobjGameStart.sessionid = DataMgr.SessionID;

        PostStream post_stream = new PostStream();
        // BeginWrite and EndWrite bracket the one "json" field, so the server receives a single
        // JSON string built from the session object.
        post_stream.BeginWrite(true);
        post_stream.Write("json", jsonobjGameStart.ToJson());
        post_stream.EndWrite();

        // The reply arrives asynchronously in EnterGameRet, which handles success, server errors
        // and HTTP failures.
        HttpReqMgr.PostRequest(post_stream, HttpReqMgr.GetSvrUrl(SvrURL.EnterGame), EnterGameRet);
    }

    //-------------------------------------------------------------------------
    public static void EnterGameRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        // Holds the error text for ShowErrorTip; the success path leaves it empty.
        string info = string.Empty;
        if (ok)
        {
            string responseJson = string.Empty;
            string dataJson = string.Empty;

            PostStream post_stream = new PostStream();
            post_stream.BeginRead(true, resultBytes);
            // The reply holds two strings in order: first an error ack, then the game data, so the
            // reads must happen in this sequence.
            post_stream.ReadString(ref responseJson);
            JSON_XErrorAck jsonobjErrorAck = JsonMapper.ToObject<JSON_XErrorAck>(responseJson);
            if (jsonobjErrorAck.error == 0)
            {
                Debug.Log("进入游戏成功");

                // The second string is read only when the error code is zero; on failure the
                // stream is closed after the first read.
                post_stream.ReadString(ref dataJson);
                JSON_EnterGameAck jsonobjEnterGame = JsonMapper.ToObject<JSON_EnterGameAck>(dataJson);
                OnLoadPlayerBaseInfo(jsonobjEnterGame);
                // Runs right after base info, so the server time it reads has already been stored
                // on the player as well.
                OnServerTimeSync(jsonobjEnterGame);
                // Runs after the base properties and the time difference are set on the player.
                DataMgr.PlayerSelf.VIPUpdate();
                OnLoadTaskInfo(jsonobjEnterGame);
                OnLoadItems(jsonobjEnterGame);
                OnLoadFriendInfo(jsonobjEnterGame);
                OnLoadLevelInfo(jsonobjEnterGame);
                OnLoadBaoXiangInfo(jsonobjEnterGame);
                OnLoadItemTrade(jsonobjEnterGame);
                OnLoadPlayerPrefs(jsonobjEnterGame);

                //将基础物品按类型排序
                Player.MergeSortItemList();
                //上线相关活动++
                OnLoginCount();
                // Runs last, after every loader and the daily login step, because it may switch
                // scenes.
                OnEnterGameEnd();
            }
            else
            {
                info = "进入游戏失败： " + jsonobjErrorAck.msg;
            }
            // EndRead pairs with BeginRead above and runs on both the success and the server-error
            // path.
            post_stream.EndRead();
        }
        else
        {
            info = "连接失败, 网络错误： " + httpError;
        }
        XUtil.ShowErrorTip(info);
    }
    //-------------------------------------------------------------------------
    static void OnLoginCount()
    {
        //每日调用这一部分功能
        string prefKey = "loginCountDate";
        // Days are compared by server date, so changing the device clock does not bring on a
        // second daily reset.
        string prefDate = XUtil.GetServerDate();
        // This call comes after OnLoadPlayerPrefs in EnterGameRet, so the prefs the server sent
        // are already loaded when the stored date is looked up.
        string preDate = Player.GetPlayerPrefs(prefKey, string.Empty);
        // On the first login of a server day the date is saved, the login trigger fires and the
        // daily task list is rebuilt; later logins that day only reload the existing list.
        if (preDate != prefDate)
        {
            // The new date is saved before the daily reset runs, so a later login on the same
            // server day takes the else branch.
            NetSavePlayerPrefs.SavePlayerPrefs(prefKey, prefDate);
            TaskTriggerMgr.TriggerLogin();
            Task.InitEveryDayTaskList();
        }
        else
        {
            Task.OnLoadEveryDayTaskList();
        }
    }

    //-------------------------------------------------------------------------
    static void OnLoadPlayerBaseInfo(JSON_EnterGameAck jsonobjEnterGame)
    {
        // Each base field from the server is copied into the matching player property, replacing
        // any value already there.
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.id, jsonobjEnterGame.selfBaseInfo.id);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.accountName, jsonobjEnterGame.selfBaseInfo.accountName);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.email, jsonobjEnterGame.selfBaseInfo.email);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.nickName, jsonobjEnterGame.selfBaseInfo.nickName);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.sign, jsonobjEnterGame.selfBaseInfo.sign);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.signinTotalCount, jsonobjEnterGame.selfBaseInfo.signinTotalCount);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.strength, jsonobjEnterGame.selfBaseInfo.strength);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.money, jsonobjEnterGame.selfBaseInfo.money);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.gem, jsonobjEnterGame.selfBaseInfo.gem);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.depositGem, jsonobjEnterGame.selfBaseInfo.depositGem);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.vipExpiration, jsonobjEnterGame.selfBaseInfo.vipExpiration);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.serverTime, jsonobjEnterGame.selfBaseInfo.serverTime);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.receiveGift, jsonobjEnterGame.selfBaseInfo.receiveGift);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.freeBigSkillUseTimes, jsonobjEnterGame.selfBaseInfo.freeBigSkillUseTimes);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.FirstLogin, jsonobjEnterGame.selfBaseInfo.firstlogin);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.highScore, jsonobjEnterGame.selfBaseInfo.highScore);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.openGM, jsonobjEnterGame.selfBaseInfo.openGM);
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.sunrex, jsonobjEnterGame.selfBaseInfo.sunrex);
    }
    //-------------------------------------------------------------------------
    static void OnEnterGameEnd()
    {
        // 新手改名
        if (DataMgr.PlayerSelf.Prop.Get<string>(PlayerPropType.nickName) == string.Empty)
        {
            // An empty nickname sends the player to the rename flow and stops here, so no scene
            // change takes place.
            Singleton<LoginUI>.Instance.StartChangeName();
            return;
        }

        // 新手关卡.
        if (Singleton<PrimaryGuideUI>.Instance && Singleton<PrimaryGuideUI>.Instance.InitGuideStart())
            return;

        // Reached only when the player has a nickname and the guide either has no instance or does
        // not start.
        SceneMgr.ChangeScene(SceneType.Main, SceneState.None, null);
    }
    //-------------------------------------------------------------------------
    static void OnServerTimeSync(JSON_EnterGameAck jsonobjEnterGame)
    {
        int localTimeStamp = (int)XUtil.GetTimeStamp();
        // A positive result means the server clock is ahead; for example, server time 1000 and
        // local 990 give timeDiff 10.
        int timeDiff = jsonobjEnterGame.selfBaseInfo.serverTime - localTimeStamp;
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.timeDiff, (int)timeDiff);
    }

    //-------------------------------------------------------------------------
    static void OnLoadItems(JSON_EnterGameAck jsonobjEnterGame)
    {
        // Each item entry becomes a new Item added to the player; an empty list adds nothing.
        foreach (var item in jsonobjEnterGame.items)
        {
            Item itemObj = new Item();
            itemObj.Prop.Set(ItemPropType.id, item.id);
            itemObj.Prop.Set(ItemPropType.typeid, item.typeid);
            itemObj.Prop.Set(ItemPropType.experience, item.experience);
            itemObj.Prop.Set(ItemPropType.equipPos, item.equippos);
            itemObj.Prop.Set(ItemPropType.itemNum, item.itemNum);
            DataMgr.PlayerSelf.AddItem(itemObj);
        }
    }
    //-------------------------------------------------------------------------
    static void OnLoadFriendInfo(JSON_EnterGameAck jsonobjEnterGame)
    {
        // Each friend entry combines fields from the nested friendInfo with giveStrength and
        // combine from the outer record.
        foreach (var item in jsonobjEnterGame.friends)
        {
            Friend friend = new Friend();
            friend.Prop.Set(FriendPropType.id, item.friendInfo.id);
            friend.Prop.Set(FriendPropType.giveStrength, item.giveStrength);
            friend.Prop.Set(FriendPropType.combine, item.combine);
            friend.Prop.Set(FriendPropType.nickName, item.friendInfo.nickName);
            friend.Prop.Set(FriendPropType.herotypeid, item.friendInfo.heroTypeid);
            friend.Prop.Set(FriendPropType.heroexp, item.friendInfo.heroExp);
            friend.Prop.Set(FriendPropType.heroassisttypeid, item.friendInfo.heroAssistTypeid);
            friend.Prop.Set(FriendPropType.heroassistexp, item.friendInfo.heroAssistExp);
            friend.Prop.Set(FriendPropType.walltypeid, item.friendInfo.wallTypeid);
            friend.Prop.Set(FriendPropType.wallexp, item.friendInfo.wallExp);
            friend.Prop.Set(FriendPropType.attackNum, item.friendInfo.attackNum);
            friend.Prop.Set(FriendPropType.vipExpiration, item.friendInfo.vipExpiration);

            DataMgr.PlayerSelf.AddFriend(friend);
        }
    }

    //-------------------------------------------------------------------------
    static void OnLoadLevelInfo(JSON_EnterGameAck jsonobjEnterGame)
    {
        // Each level record becomes a new Level object that holds the level's count, finish state
        // and max star value.
        foreach (var item in jsonobjEnterGame.levels)
        {
            Level levelObj = new Level();
            levelObj.Prop.Set(LevelPropType.levelID, item.levelID);
            levelObj.Prop.Set(LevelPropType.count, item.count);
            levelObj.Prop.Set(LevelPropType.finishLevel, item.finishLevel);
            levelObj.Prop.Set(LevelPropType.maxStar, item.maxstar);
            DataMgr.PlayerSelf.AddLevel(levelObj);
        }
    }

    //-------------------------------------------------------------------------
    static void OnLoadTaskInfo(JSON_EnterGameAck jsonobjEnterGame)
    {
        // Only tasks that already exist in Task.TaskList are updated; entries with an unknown
        // taskid are skipped silently.
        foreach (var item in jsonobjEnterGame.tasks)
        {
            Task task = null;
            if (Task.TaskList.TryGetValue(item.taskid, out task))
            {
                task.Prop.Set(TaskPropType.id, item.taskid);
                task.Prop.Set(TaskPropType.isfinish, item.isfinish);
                task.Prop.Set(TaskPropType.isobtain, item.isobtain);
                task.Prop.Set(TaskPropType.taskdata, item.taskdata);
            }
        }
        // Runs even when the server sent no tasks, so the active list is always rebuilt from the
        // current task states.
        Task.SetActiveTaskList();
    }
    //-------------------------------------------------------------------------
    static void OnLoadBaoXiangInfo(JSON_EnterGameAck jsonobjEnterGame)
    {
        foreach (var element in jsonobjEnterGame.baoxiangs)
        {
            // Updates the entry if it exists and adds it otherwise, so a repeated type id in the
            // payload leaves the last buy count rather than throwing.
            if (DataMgr.PlayerSelf.BaoXiangInfo.ContainsKey(element.baoXiangTypeID))
            {
                DataMgr.PlayerSelf.BaoXiangInfo[element.baoXiangTypeID] = element.baoXiangBuyCount;
            }
            else
            {
                DataMgr.PlayerSelf.BaoXiangInfo.Add(element.baoXiangTypeID, element.baoXiangBuyCount);
            }
        }
    }

    static void OnLoadItemTrade(JSON_EnterGameAck jsonobjEnterGame)
    {
        foreach (var element in jsonobjEnterGame.itemtrades)
        {
            // Each trade entry is handed to AddItemTrade as its type id and trade number.
            DataMgr.PlayerSelf.AddItemTrade(element.itemTypeID, element.itemTradeNumber);
        }
    }

    static void OnLoadPlayerPrefs(JSON_EnterGameAck jsonobjEnterGame)
    {
        foreach (var element in jsonobjEnterGame.playerPrefs)
        {
            DataMgr.PlayerSelf.AddPlayerPrefs(element.playerPref_key, element.playerPref_value);
        }

		//载入统计
		Player.OnUpdateAllAccumulate();
    }
}

public class JSON_EnterGameAck
{
    /// <summary>
    /// Every member starts as an empty object or list, so a key missing from the reply leaves an
    /// empty collection and the loader loops run zero times.
    /// </summary>
    public JSON_PlayBaseInfo selfBaseInfo = new JSON_PlayBaseInfo();
    public List<JSON_Item> items = new List<JSON_Item>();
    public List<FriendInfoForEnterGame> friends = new List<FriendInfoForEnterGame>();
    public List<LevelInfoForEnterGame> levels = new List<LevelInfoForEnterGame>();
    public List<JSON_SaveTaskAck> tasks = new List<JSON_SaveTaskAck>();
    public List<JSON_BaoXiangInfo> baoxiangs = new List<JSON_BaoXiangInfo>();
    public List<JSON_ItemTradeInfo> itemtrades = new List<JSON_ItemTradeInfo>();
    public List<JSON_PlayerPrefs> playerPrefs = new List<JSON_PlayerPrefs>();

    //-------------------------------------------------------------------------
    public string ToJson()
    {
        // Serializes the whole object, nested lists included, with LitJson.
        string json = JsonMapper.ToJson(this);
        return json;
    }
}
//-------------------------------------------------------------------------
public class JSON_PlayerPrefs
{
    public string playerPref_key = string.Empty;
    public string playerPref_value = string.Empty;
}
//-------------------------------------------------------------------------
public class FriendInfoForEnterGame
{
    /// <summary>
    /// Created up front so a friend entry without a friendInfo object still has fields for
    /// OnLoadFriendInfo to read.
    /// </summary>
    public FriendInfoEx friendInfo = new FriendInfoEx();
    public int giveStrength;
    public int combine;
}
//-------------------------------------------------------------------------
public class JSON_BaoXiangInfo
{
    /// <summary>
    /// Used as the key in the player's BaoXiangInfo, with baoXiangBuyCount as the stored value.
    /// </summary>
    public int baoXiangTypeID;
    public int baoXiangBuyCount;
}
//-------------------------------------------------------------------------
public class JSON_ItemTradeInfo
{
    public int itemTypeID;
    public int itemTradeNumber;
}
//-------------------------------------------------------------------------
public class JSON_FriendScore
{
    public string nickName = string.Empty;
    public int score;
    public int heroTypeid;
    public int heroExp;
}
