using UnityEngine;

/// <summary>
/// The dependency slots come in item and level pairs, 1 through 4, and each level sits right after
/// its item; code that steps through them assumes this interleaving.
/// </summary>
public enum UnlockCfgPropType
{
	iId,                 //id            INT
	iDepItem1,           //depItem1      INT       依赖道具1
	iDepItem1Lv,         //depItem1Lv    INT       道具1等级要求
	iDepItem2,           //depItem2      INT       依赖道具2
	iDepItem2Lv,         //depItem2Lv    INT       道具2等级要求
	iDepItem3,           //depItem3      INT       依赖道具3
	iDepItem3Lv,         //depItem3Lv    INT       道具3等级要求
	iDepItem4,           //depItem4      INT       依赖道具4
	iDepItem4Lv,         //depItem4Lv    INT       道具4等级要求
	iDepAllScore,        //depAllScore   INT       依赖的总分
	iGoldBuy,            //goldBuy       INT       金币购买点数
	iGemBuy,             //gemBuy        INT       钻石购买点数
	iUnlockGold,         //unlockGold    INT       解锁道具使用的点数
	iUnlockSunRex,       //unlockSunRex  INT       解锁道具使用的阳之力价格
	iUnlockGem,          //unlockGem     INT       解锁道具使用点数数量
	sDescription,        //description   STR       描述
}

/// <summary>
/// sVip1 to sVip5 are contiguous, so a text slot can be reached by offsetting from sVip1, for
/// example sVip1 + 2 gives sVip3.
/// </summary>
public enum  VIPCfgPropType
{
	iVipLv,               //vipLv         INT  VIP等级
	iGem,                 //gem           INT  VIP VIP充值钻石
	iReward,              //reward        INT  VIP奖励

	sVip1,                //vip1          STR  内容信息
	sVip2,                //vip2          STR  内容信息
	sVip3,                //vip3          STR  内容信息
	sVip4,                //vip4          STR  内容信息
	sVip5,                //vip5          STR  内容信息
}

/// <summary>
/// All members except level carry the same "次数" comment, so take each one's meaning from its name
/// and where it is used.
/// </summary>
public enum VIPPropType
{
	level,                //等级
	findTreasureTimes,    //次数
	strengthRegen,        //次数
	strengthLoginAdd,     //次数
	gameSpeedRate,        //次数
	freeBigSkillTimes,    //次数
}
