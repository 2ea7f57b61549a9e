/*
 * Entering a level takes two steps. EnterLevel keeps the map and the GM flag in statics, wraps the
 * request as one "json" key and value pair, and posts it with EnterLevelRet as the callback. When
 * the reply comes, EnterLevelRet reads the error ack and then the entry ack. It updates strength
 * and the level record, then either tells the main screen the entry failed or loads the battle on
 * the stored map.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Enters a level: the server takes its strength and counts the entry; then the battle loads. A
/// GM pass (passLevel) only records the level as passed.
/// </summary>
public class NetEnterLevel
{
    /// <summary>
    /// These statics carry the request's map and GM flag to EnterLevelRet, which gets only the
    /// reply. Calling EnterLevel again before the reply arrives replaces them.
    /// </summary>
    private static int ms_mapID = 0;
    private static bool ms_passLevel = false;

    public static void EnterLevel(int heroID, int towerID, int costGold, int costGem, int costStrength, int sweepTime, int mapID, int maxEnterCount, bool passLevel = false)
    {
        ms_mapID = mapID;
        ms_passLevel = passLevel;

        JSON_EnterLevelReq jsonReq = new JSON_EnterLevelReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.heroID = heroID;
        jsonReq.towerID = towerID;
        jsonReq.costGold = costGold;
        jsonReq.costGem = costGem;
        jsonReq.costStrength = costStrength;
        jsonReq.sweepTime = sweepTime;
        jsonReq.mapID = mapID;
        jsonReq.maxEnterCount = maxEnterCount;
        // The request field is an int, so passLevel true is sent as 1 and false as 0.
        jsonReq.passLevel = passLevel ? 1 : 0;

        PostStream postStream = new PostStream();
        // true gives big-endian length prefixes, and the reply is read back with the same setting.
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.EnterLevel), EnterLevelRet);
    }

    public static void EnterLevelRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        string errorStr = string.Empty;
        bool entered = false;
        if (ok)
        {
            string errJson = string.Empty;
            string resultJson = string.Empty;

            PostStream postStream = new PostStream();
            postStream.BeginRead(true, resultBytes);
            postStream.ReadString(ref errJson);
            // A reply's first string is the error ack. Only when its error is 0 is the second
            // string read, as the result.
            JSON_XErrorAck jsonErrAck = JsonMapper.ToObject<JSON_XErrorAck>(errJson);
            if (jsonErrAck.error == 0)
            {
                postStream.ReadString(ref resultJson);
                JSON_EnterLevelAck jsonAck = JsonMapper.ToObject<JSON_EnterLevelAck>(resultJson);
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.strength, jsonAck.strength);

                // The level's entry count, finish flag and best stars from the reply are stored on
                // the player's own copy of the level.
                Level level = new Level();
                level.Prop.Set(LevelPropType.levelID, jsonAck.level.levelID);
                level.Prop.Set(LevelPropType.count, jsonAck.level.count);
                level.Prop.Set(LevelPropType.finishLevel, jsonAck.level.finishLevel);
                level.Prop.Set(LevelPropType.maxStar, jsonAck.level.maxstar);
                DataMgr.PlayerSelf.AddLevel(level);
                entered = true;
            }
            else
            {
                errorStr = "进入关卡失败： " + jsonErrAck.msg;
            }
            postStream.EndRead();
        }
        else
        {
            errorStr = "进入关卡失败, 网络错误： " + httpError;
        }

        // Both a network failure and a server error reach the main screen, if it exists. A
        // successful GM pass neither reports nor loads a scene; it keeps only the new strength and
        // level record.
        if (!entered)
        {
            if (Singleton<MainUI>.Instance != null)
            {
                Singleton<MainUI>.Instance.OnEnterLevelFail();
            }
        }
        else if (!ms_passLevel)
        {
            DataMgr.CurMapType = MapType.Level;
            // The map comes from the static set by EnterLevel, because the entry ack carries no
            // map id.
            DataMgr.CurMapID = ms_mapID;
            // A scene change already under way (the guide starts its own) is left to finish.
            SceneMgr.ChangeScene(SceneType.Battle);
        }
        // On success errorStr is still empty when it reaches the tip.
        XUtil.ShowErrorTip(errorStr);
    }
}
