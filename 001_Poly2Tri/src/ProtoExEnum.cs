/// <summary>
/// Numeric codes are exchanged with the account server, so each value must stay fixed; add new
/// codes at the end with the next free number rather than renumbering. The codes are not grouped by
/// topic: NickNameIsShort (54) sits far from the other nickname checks at 9 to 11, so look codes up
/// by number, never by position.
/// </summary>
public enum XErrorType
{
	/// <summary>
	/// 成功返回
	/// </summary>
	Succeed = 0,

	/// <summary>
	/// 账号密码不正确
	/// </summary>
	RegFail = 1,

	/// <summary>
	/// 账号有"名字不能小于3个字符
	/// </summary>
	NameIsShort = 2,

	/// <summary>
	/// 账号有"名字不能大于20个字符
	/// </summary>
	NameIsLong = 3,

	/// <summary>
	/// 账名不合法
	/// </summary>
	NameIsIllegal = 4,

	/// <summary>
	/// 名字已经存在
	/// </summary>
	NameIsReg = 5,

	/// <summary>
	/// 密码不能小于4个字符
	/// </summary>
	PassWordIsShort = 6,

	/// <summary>
	/// 密码不能大于20个字符
	/// </summary>
	PassWordIsLong = 7,

	/// <summary>
	/// 密码不合法
	/// </summary>
	PassWordIsIllegal = 8,

	/// <summary>
	/// 昵称不能大于20个字符
	/// </summary>
	NickNameIsLong = 9,

	/// <summary>
	/// 昵称不合法
	/// </summary>
	NickNameIsIllegal = 10,

	/// <summary>
	/// 昵称已经存在
	/// </summary>
	NickNameIsReg = 11,

	/// <summary>
	/// 邮件不合法
	/// </summary>
	EMainIsInval = 12,

	/// <summary>
	/// 邮件已经存在
	/// </summary>
	EMainIsReg = 13,

	/// <summary>
	/// 登陆异常
	/// </summary>
	LoginFail = 14,

	/// <summary>
	/// 账户不存在
	/// </summary>
	NameIsInval = 15,

	/// <summary>
	/// 密码错误
	/// </summary>
	PSWIsError = 16,

	/// <summary>
	/// Session无效
	/// </summary>
	UserNoLogin = 17,

	/// <summary>
	/// 登录验证异常
	/// </summary>
	SessionIsIllegal = 18,

	/// <summary>
	/// 登录验证异常
	/// </summary>
	SessionIsInval = 19,

	/// <summary>
	/// 今天已经签到过了
	/// </summary>
	AlreadySignin = 20,

	/// <summary>
	/// 获取玩家信息异常
	/// </summary>
	GetUserinfoFail = 21,

	/// <summary>
	/// 已经是好友
	/// </summary>
	AlreadyFreind = 22,

	/// <summary>
	/// 金币不足
	/// </summary>
	MoneyNotEnough = 23,

	/// <summary>
	/// 钻石不足
	/// </summary>
	GemNotEnough = 24,

	/// <summary>
	/// 阳之力不足
	/// </summary>
	SunrexNotEnough = 25,

	/// <summary>
	/// 超过次数
	/// </summary>
	BeyondGiveCount = 26,

	/// <summary>
	/// 已经赠送过阳之力或无次数
	/// </summary>
	AlreadyGiveStrength = 27,

	/// <summary>
	/// 无法进出此关卡，需通关前置关卡
	/// </summary>
	CannotEnterLevel = 28,

	/// <summary>
	/// 不能领取阳之力
	/// </summary>
	CannotRecvStrength = 29,

	/// <summary>
	/// 请求过于频繁
	/// </summary>
	QueryOften = 30,

	/// <summary>
	/// 阳之力已满
    /// </summary>
	StrengthOverflow = 31,

	/// <summary>
	/// 无法合成
	/// </summary>
	CannotComb = 32,

	/// <summary>
	/// 阳之力不足
	/// </summary>
	StrengthNotEnough = 33,

	/// <summary>
	/// 无法购买更高VIP等级的VIP特权礼包
	/// </summary>
	CannotBuyVIP = 34,

	/// <summary>
	/// 获取好友信息异常
	/// </summary>
	GetFriendInfoFail = 35,

	/// <summary>
	/// 获取钻石信息异常
	/// </summary>
	GetGemInfoFail = 36,

	/// <summary>
	/// 获取金币信息异常
	/// </summary>
	GetMoneyInfoFail = 37,

	/// <summary>
	/// 获取道具信息异常
	/// </summary>
	GetItemInfoFail = 38,

	/// <summary>
	/// 获取阳之力信息异常
	/// </summary>
	GetStrengthInfoFail = 39,

	/// <summary>
	/// 获取消息信息异常
	/// </summary>
    GetMsgInfoFail = 40,

	/// <summary>
	/// 获取VIP特权信息异常
	/// </summary>
	GetVIPInfoFail = 41,

	/// <summary>
	/// 奖励道具异常
	/// </summary>
	AwardItemFail = 42,

	/// <summary>
	/// 保存 分数异常
	/// </summary>
	SaveScoreFail = 43,

	/// <summary>
	/// 保存  任务异常
	/// </summary>
	SaveTaskFail = 44,

	/// <summary>
	/// 增加好友异常
	/// </summary>
	AddFriendFail = 45,

	/// <summary>
	/// 删除好友异常
	/// </summary>
    DelFriendFail = 46,

	/// <summary>
	/// 添加道具异常
	/// </summary>
	AddItemFail = 47,

	/// <summary>
	/// 清空道具异常
	/// </summary>
	ClearItemFail = 48,

	/// <summary>
	/// 使用道具异常
	/// </summary>
	ConsumeItemFail = 49,

	/// <summary>
	/// 道具不存在
	/// </summary>
    ItemIsInval = 50,

	/// <summary>
	/// 剩余免费次数不足
	/// </summary>
	NoFreeBigSkill = 51,

	/// <summary>
	/// 已经获得
	/// </summary>
	AlreadyObtain = 52,

	/// <summary>
	/// 超过购买次数
	/// </summary>
	ExceedBuyCount = 53,

	/// <summary>
	/// 昵称不能小于2个字符
	/// </summary>
	NickNameIsShort = 54,

	/// <summary>
	/// 已经赠送过道具或无次数
	/// </summary>
	AlreadyGiveItem = 55,

	/// <summary>
	/// 不能添加自己为好友
	/// </summary>
	CannotAddSelf = 56,

	/// <summary>
	/// 账号异地登陆
	/// </summary>
	AccountLogElsewhere = 57,

	/// <summary>
	/// 好友数量超过上限
	/// </summary>
	FriendCountBeyondThelimit = 58,
}

/// <summary>
/// Null is the last member, not the default; a zero-initialised TaskType reads as TaskAchieve, so
/// inserting members before Null changes what stored ordinals mean.
/// </summary>
public enum TaskType
{
	TaskAchieve,
	TaskEveryDay,
	TaskGrow,
	TaskMap,
	Null,
}

/// <summary>
/// None is last, so default(XHeroMsgType) is Friend, not None.
/// </summary>
public enum XHeroMsgType
{
	Friend,
	System,
	Other,
    None,
}
