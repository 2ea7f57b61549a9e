/// <summary>
/// Declares enums used across the game: device and build descriptors, property-name enums for
/// configs, players, items, friends, maps, tasks and push messages, and gameplay kinds such as
/// buffs, missiles, scenes and pauses. Members without an explicit value count up from 0 in
/// declaration order, and blank lines do not reset the count. Inserting or reordering a member
/// therefore shifts every later value and any integer already stored or cast from it.
/// </summary>
public enum DeviceType
{
	/// <summary>
	/// PC is 0, so a zero-initialized DeviceType reads as PC.
	/// </summary>
	PC,
	iPhone,
	Android,
	iPad,
	iPod,
}
public enum DeviceInfoType
{
	DeviceName, 
	DeviceType,
	MoemorySize,
	GraphicsDeviceID,
	GraphicsDeviceName,
	BuildTarget,
}	


public enum ResourceRequestExType
{
    Unity = 0,
    /// <summary>
    /// XHero takes 1, following the explicit 0.
    /// </summary>
    XHero,          //待定义
}
public enum ActionCfgPropType
{
	iId,
	iAtkFrameStart,
	iAtkFrameEnd,
	iAtkPoint1,
	iAtkPoint2,
}

public enum BaoXiangCfgPropType
{
	iId,
	iType,
	iItemTypeID,
	iCombWeight,
}

public enum BattleCfgPropType
{
	iPath,
	iMonsterID,
	iLevel,
	iWaitTime,
	iWave,
	iIcon,
	iAi,
}

public enum BattlePropType
{
	curHp,
	curMaxHp,
	orgMaxHp,
	curMainTowerLevel,
}

public enum BuffCfgPropType
{
	iId,
	fLifeTime,
	iRefreshType,
	sEffectFile,
	sDescription,
	/// <summary>
	/// xData1 through xData10 take the values 5 to 14.
	/// </summary>
	xData1,
	xData2,
	xData3,
	xData4,
	xData5,
	xData6,
	xData7,
	xData8,
	xData9,
	xData10,
}

public enum BuffItemType
{
	Regen,
	ChangeShow,
	AttackSpeed,
	SkillFill,
}

public enum BuffRefreshType
{
    Refresh,        //刷新时间
    NoRefresh,      //不允许添加
    AddLifeTime,    //在时间上增加
}

public enum BuffType
{
	HaloBuff,
	DecMS,
	Freeze,
	Critical,
	Rebound,
	KonckBack,
	Firing,
	Regen,
	Dizzy,
	Block,
}

public enum BuyItemType
{
	BuyPower,
	BuyGold,
	BuySunrex,
	BuyGem,
}

public enum CacheType
{
	Generic,
	Model,
	Effect,
	GUIPrefab,
	UITex,
	Audio,
	SkillScript,
	BuffScript,
}

public enum CombCfgPropType
{
	iItemTypeID,
	iCombWeight,
	iRandUpLv,
	iQuality,
}

public enum DataMgrPropType
{
	UnitCfg,
	SkillCfg,
	ItemCfg,
	ModelDepCfg,
	MapCfg,
	RefineCfg,
	StrenthenCfg,
	CombCfg,
	BuffCfg,
	TaskCfg,
	MapTaskCfg,
	ActionCfg,
	VIPCfg,
	UnlockCfg,
	SignInCfg,
	BaoXiangCfg,
	NameCfg,
	
	/// <summary>
	/// Numbering continues past the blank lines: UnitCfg through NameCfg are 0 to 16, Player is 17
	/// and GoldSwitch is 25.
	/// </summary>
	Player,
	CurBattle,
	CurMapID,
	CurChapter,
	CurMapType,
	MsgFetchMaxID,
	
	ModelShowItemType,
	
	GMMode,
	GoldSwitch
}

public enum EquipPos
{
    /// <summary>
    /// PosBeg and PosNone share 0, so PosHero is 1, PosTower 2 and OtherPlace 3. Formatting the
    /// value 0 as text may yield either name.
    /// </summary>
    PosBeg = 0,
    PosNone = PosBeg,
	PosHero,
	PosTower,
    OtherPlace,
}

public enum FriendPropType
{
	id,
	nickName,
	herotypeid,
	heroexp,
	attackNum,
	icon,
	heroassisttypeid,
	heroassistexp,
	walltypeid,
	wallexp,
	giveStrength,
	vipExpiration,
	combine,
}

public enum GameEvent
{
	Attack,
	BeAttack,
	Damage,
	BeDamage,
	SelfDead,
	ShieldEff,
	ArrivePlace,
	GameCalcScore,
	KillUnit,
	BeKilled,
}

public enum GamePauseType
{
	GamePause_HeroDead,
	GamePause_Setting,
	GamePause_GameEnd,
    GamePause_PrimaryGuide,
}

public enum GMType
{
	BuyItem,
	AddMoney,
}

public enum GoldSwitchCfgPropType
{
	iId,
	iLowInterval,
	iHighInterval,
	iGold,
	fPercentage,
}

public enum HeroSkillPropType
{
	id,
	name,
	icon,
	description,
	effectFile,
	range,
	time,
}

public enum ItemCfgPropType
{
	iId,
	iItemType,
	sName,
	iUnitId,
	iUpItemID,
	iUnlockIdx,
	sIcon1,
	sIcon2,
	sIcon3,
	sIcon4,
	sDescription,
}

public enum ItemPropType
{
	id,
	typeid,
	experience,
	equipPos,
	itemNum,
}

public enum ItemQuality
{
	/// <summary>
	/// Values rise in declaration order from White 0 to Golden 5, so integer comparisons follow
	/// this order.
	/// </summary>
	White,
	Green,
	Blue,
	Purple,
	Orange,
	Golden,
}

public enum ItemType
{
	Hero,
	Tower,
	Material,
	Monster,
	Decorate,
	/// <summary>
	/// None sits last at 5, so adding a kind above it changes its value.
	/// </summary>
	None,	//无效
}

public enum JianTaSkillType
{
	none,
	Through,
	Split,
}

public enum LevelPropType
{
	levelID,
	count,
	finishLevel,
	maxStar,
}

public enum LevelTaskRe
{
	/// <summary>
	/// No_Init is 0, the value of a zero-initialized LevelTaskRe.
	/// </summary>
	No_Init,
	Task_Complete,
	Task_Fail,
	Task_Process,
}

public enum LoginType
{
	Default,
	DH_Account,
	DH_Visitor,
}

public enum LoginRewardType
{
	addGold,
	addSunrex,
	addGem,
}

public enum MapCfgPropType
{
	iId,
	iStyle,
	sName,
	iChapter,
	iPrivLevel,
	iStar1Task,
	iStar2Task,
	iStar3Task,
	iDifficulty,
	iZenRndLvAdd,
	iEnterCount,
	sIcon,
	iIsBOSS,
	sBOSSIcon,
	sDescription,
	iSpendStrength,
	/// <summary>
	/// Values run from iGiveGold1 at 16 and iGiveExp1 at 17 through iGiveExp3 at 21, then iLoseGold
	/// at 22.
	/// </summary>
	iGiveGold1,
	iGiveExp1,
	iGiveGold2,
	iGiveExp2,
	iGiveGold3,
	iGiveExp3,
	iLoseGold,
	iLoseExp,
	iSnow,
	sBattleMap,
	sBattleLineMap,
	sBattleBG,

}

public enum MapTaskCfgPropType
{
	iId,
	sTaskName,
	iTaskType,
	iUnitID,
	iParam,
	sDescription,
}

public enum MapTaskType
{
	/// <summary>
	/// MapTaskNull is 0, the value of a zero-initialized MapTaskType.
	/// </summary>
	MapTaskNull,
	MapTaskKillFixMonster,
	MapTaskKillAnyMonster,
	MapTaskHpNotLower,
	MapTaskScoreTo,
	MapTaskPassLevel,
	MapTaskExplodeToDead,
	MapTaskNumOfShield,
	MapTaskNumOfKill,
}

public enum MapType
{
	Level,
	Zen,
}

public enum MissileFromType
{
	Hero,
	Monster,
}

public enum MissileType
{
	None,
	Straight,
	Parabola,
	HitNow,
}

public enum ModelDepCfgPropType
{
	iId,
	iDep,
	sDescription,
}

public enum MonsterType
{
	NearAtk,
	Speed,
	Strong,
	Magic,
	FarAtk,
}

public enum MouseEventType
{
	none,
	fruit_cut,
}

public enum NameCfgPropType
{
	iId,
	sLastName,
	sFirstName,
}

public enum PlayerPropType
{
	id,
	accountName,
	password,
	icon,
	email,
	nickName,
	sessionid,
	money,
	gem,
	sunrex,
	depositGem,
	vipExpiration,
	serverTime,
	timeDiff,
	strength,
	sign,
	signinContinueCount,
	signinTotalCount,
	highScore,
	openGM,
	itemList,
	itemTradeList,
	friendList,
	equips,
	attackNum,
	hp,
	pushMessageList,
	levelList,
	receiveGift,
	vipLv,
	freeBigSkillUseTimes,
	friendrankinfo,
	worldrankinfo,

	/// <summary>
	/// roleRank continues at 33 after the blank line.
	/// </summary>
	roleRank, 
	baoxianginfo,
	LastFriendRankTime,
	LastWorldRankTime,
	LastQueryPlayersTime,
	FirstLogin,
	PlayeyPrefs,
	LoginType,
    allScore
}

/// <summary>
/// internal limits PostEffectType to its own assembly, unlike the public enums here.
/// </summary>
internal enum PostEffectType
{
	Outline,
	Bloom,

}

public enum PushMsgPropType
{
	id,
	recvuserid,
	senduserid,
	sendericon,
	senderExp,
	type,
	title,
	msg_content,
	sendNickname,
	msg_time,
	strength,
	money,
	gem,
	depositGem,
	itemslist,
}

public enum PushMsgType
{
	/// <summary>
	/// Null is 0, the value of a zero-initialized PushMsgType.
	/// </summary>
	Null,
	GiveStrength,
	ResumeStrength,
	ServerTime,
	GMRefreshGem,
	GMRefreshMoney,
	GMRefreshItem,
	GMRefreshVIP,
	GMRefreshStrength,
	RechargeGem,
	HetiGiveMoney,
	GMClearItem,
	BeAddFriend,
	ResetRank,
    ReceiveMail,
}

public enum RankingType
{
	World,
	Friend,
}

public enum RefineCfgPropType
{
	iLv,
	iQulity,
	iUpLvExp,
	iUpLvGold,
	iRecycleExp,
	iUpGradeGold,
	iUpGradeGem,
	iUpGradeItem1,
	iUpGradeItem2,
	iUpGradeItem3,
	iUpGradeItem4,
	iUpGradeItem5,
}

	public enum SceneState
	{
		None,
		FirstLogin,
		MapChoose,
		HeroStrenthen,
		BallistaStre,
        AutoLogin,
        LOADING,
        LOCAL,
	}

public enum SceneType
{
	None,
	Login,
	Main,
    Battle,
}

public enum ShopShowType
{
	None,
	Power,
	Gold,
	Sunrex,
	Gem,
}

public enum SignInCfgPropType
{
	iSigncount,
	iItem1,
	iLevel1,
	iItem2,
	iLevel2,
	iGold,
	iGem,
}

public enum SkillCfgPropType
{
	iId,
	sName,
	fDamagePercent,
	fDamageFix,
	fGrowDamagePercent,
	fRange,
	iSpend,
	iCD,
	sIcon,
	sEffectFile,
	iBuffID,
	iIsThrough,
	iIsSplit,
	iSummon,
	iCritical,
	fCriticalRate,
	sDescription,
	sOperationDesc,
	sAudioName,
	sAudioOrder1,
	sAudioOrder2,
	sAudioOrder3,
	sAudioOrder4,
	sAudioOrder5,

	/// <summary>
	/// xData1 through xData10 take 24 to 33, after sAudioOrder5 at 23.
	/// </summary>
	xData1,
	xData2,
	xData3,
	xData4,
	xData5,
	xData6,
	xData7,
	xData8,
	xData9,
	xData10,
}

public enum SkillPropType
{
	id,
	skillIdx,
	name,
	icon,
	description,
	effectFile,
	attackNum,
	range,
	time,
	cd,
}

public enum SoundType
{
	BGM,
	SFX,
}

public enum SplitType
{
	Split,
	ThreeSplit,
}

public enum StrenOrUnlock
{
	strenthen,
	Unlock,
}

public enum StrengthCostType
{
	costGold,
	costSunrex,
	costGem,
}

public enum StrenthenCfgPropType
{
	iId,
	iCurLv,
	iUpLvSunRex,
	iUpLvGold,
	iUpLvGem,
}

public enum StrenthenType
{
	Hero,
	Ballista,
}

public enum SubTaskType
{
	/// <summary>
	/// Sixteen members, from TaskPassFixLevel at 0 through TaskTotalConsumeGold at 15.
	/// </summary>
	TaskPassFixLevel,
	TaskUpgrade,
	TaskArriveScore,
	TaskPurchase,
	TaskTotalKillNum,
	TaskMaxKillNum,
	TaskTotalPassLevel,
	TaskTotalKillBoss,
	TaskResurrection,
	TaskTotalScore,
	TaskTotalContiKillNum,
	TaskTotalKillFixMon,
	TaskTotalLogin,
	TaskTotalStar,
	TaskTotalGetGold,
	TaskTotalConsumeGold,
}
public enum TaskCfgPropType
{
	iId,
	sTaskName,
	iTaskType,
	iTaskSubType,
	iPrevTask,
	iGiveGold,
	iGiveGem,
	iGiveSunrex,
	sIcon,
	iParam1,
	iParam2,
	iParam3,
	sDescription,
	iGoTo,
}

public enum TaskGoToType
{
	/// <summary>
	/// GoNone is 0, the value of a zero-initialized TaskGoToType.
	/// </summary>
	GoNone,
	GoLevel,
	GoZen,
	GoHeroStr,
	GoBallistaStr,
	GoAnyLevel,
}

public enum TaskPropType
{
	id,
	isfinish,
	taskdata,
	isobtain,
}
