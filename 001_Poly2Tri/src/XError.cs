/*
 * Maps XErrorType codes to Chinese messages for display. InitErrors fills a static registry
 * through AddError, and GetError looks up a code, falling back to a new Succeed error when the
 * code has no entry. Each XError exposes its code both as the enum and as an int.
 */
using UnityEngine;
using System.Collections.Generic;

public class XError {

    public XError(XErrorType errorCode, string errorStr)
    {
        m_errorCode = errorCode;
        m_errorStr = errorStr;
    }
    /// <summary>
    /// One registry shared by all callers, with one entry per error type.
    /// </summary>
    static Dictionary<XErrorType, XError> m_errors = new Dictionary<XErrorType, XError>();
    private XErrorType m_errorCode;
    private string m_errorStr = string.Empty;

    /// <summary>
    /// Integer view of the same code; the setter casts without checking that the number is a
    /// defined XErrorType.
    /// </summary>
    public int ErrorCode
    {
        get { return (int)m_errorCode; }
        set { m_errorCode = (XErrorType)value; }
    }

    public XErrorType ErrorType
    {
        get { return m_errorCode; }
        set { m_errorCode = value; }
    }
    public string ErrorStr
    {
        get { return m_errorStr; }
        set { m_errorStr = value; }
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException for a key already present, so each code can be
    /// registered only once.
    /// </summary>
    public static void AddError(XErrorType errorCode, string errorStr)
    {
        XError error = new XError(errorCode, errorStr);
        m_errors.Add(errorCode, error);
    }

    /// <summary>
    /// Returns the registered object itself, so changes made through its public setters are seen by
    /// every later lookup. A code with no entry, including any code looked up before InitErrors,
    /// gives a new Succeed error with the success message instead of null.
    /// </summary>
    public static XError GetError(XErrorType errorCode)
    {
        XError error;
        if (!m_errors.TryGetValue(errorCode, out error))
            error = new XError(XErrorType.Succeed, "成功");
        return error;
    }

    /// <summary>
    /// Registers 59 codes; it must run before GetError can return their messages, and a second call
    /// throws on the first duplicate key.
    /// </summary>
    public static void InitErrors()
    {
        // Succeed has its own entry, so looking it up returns the shared object rather than the
        // fallback.
        AddError(XErrorType.Succeed, "成功");
        AddError(XErrorType.RegFail, "注册失败");
        // Account registration checks follow: the length and character rules for name, password
        // and nickname, and whether the name, nickname or mailbox is already in use.
        AddError(XErrorType.NameIsShort, "用户名过短");
        AddError(XErrorType.NameIsLong, "用户名过长");
        AddError(XErrorType.NameIsIllegal, "用户名含有非法字符");
        AddError(XErrorType.NameIsReg, "用户名已被注册");
        AddError(XErrorType.PassWordIsShort, "密码过短");
        AddError(XErrorType.PassWordIsLong, "密码过长");
        AddError(XErrorType.PassWordIsIllegal, "密码含有非法字符");
        AddError(XErrorType.NickNameIsLong, "昵称过长");
        AddError(XErrorType.NickNameIsIllegal, "昵称含有非法字符");
        AddError(XErrorType.NickNameIsReg, "该昵称已经被使用过了");
        AddError(XErrorType.EMainIsInval, "该邮箱无效");
        AddError(XErrorType.EMainIsReg, "该邮箱已经使用过了");
        // Login, session and user info failures.
        AddError(XErrorType.LoginFail, "登陆失败");
        AddError(XErrorType.NameIsInval, "用户名无效");
        AddError(XErrorType.PSWIsError, "激活码错误");
        AddError(XErrorType.UserNoLogin, "用户未登陆");
        AddError(XErrorType.SessionIsIllegal, "sessionid非法");
        AddError(XErrorType.SessionIsInval, "sessionid无效");
        AddError(XErrorType.AlreadySignin, "已经签到过了");
        AddError(XErrorType.GetUserinfoFail, "获取用户信息失败");
        // Friend, currency, strength, level entry and purchase limits, then failures to fetch or
        // save player data and items.
        AddError(XErrorType.AlreadyFreind, "该玩家已经是你的好友了");
        AddError(XErrorType.MoneyNotEnough, "金币不足");
        AddError(XErrorType.GemNotEnough, "钻石不足");
        AddError(XErrorType.SunrexNotEnough, "精元不足");
        AddError(XErrorType.BeyondGiveCount, "你已经达到赠送次数上限");
        AddError(XErrorType.AlreadyGiveStrength, "你已经赠送过该好友了");
        AddError(XErrorType.CannotEnterLevel, "今天你进入该关卡次数已用完,不能再进入了");
        AddError(XErrorType.CannotRecvStrength, "今天你已经接受10次好友赠送体力了，不能再接受了");
        AddError(XErrorType.QueryOften, "不能频繁的查询");
        AddError(XErrorType.StrengthOverflow, "你的体力已经达到最大上限了，不能再接受了");
        AddError(XErrorType.CannotComb, "钻石不足, 不能合体");
        AddError(XErrorType.StrengthNotEnough, "体力不足，不能进入关卡");
        AddError(XErrorType.CannotBuyVIP, "钻石不够，请充值");
        AddError(XErrorType.GetFriendInfoFail, "获取好友信息失败");
        AddError(XErrorType.GetGemInfoFail, "获取钻石数据失败");
        AddError(XErrorType.GetMoneyInfoFail, "获取金钱数据失败");
        AddError(XErrorType.GetItemInfoFail, "获取物品数据失败");
        AddError(XErrorType.GetStrengthInfoFail, "获取体力数据失败");
        AddError(XErrorType.GetMsgInfoFail, "获取消息数据失败");
        AddError(XErrorType.GetVIPInfoFail, "获取vip数据失败");
        AddError(XErrorType.AwardItemFail, "奖励物品失败");
        AddError(XErrorType.SaveScoreFail, "保存玩家得分失败");
        AddError(XErrorType.SaveTaskFail, "保存任务进度失败");
        AddError(XErrorType.AddFriendFail, "添加好友失败");
        AddError(XErrorType.DelFriendFail, "删除好友失败");
        AddError(XErrorType.AddItemFail, "添加物品失败");
        AddError(XErrorType.ClearItemFail, "清空物品失败");
        AddError(XErrorType.ConsumeItemFail, "扣除物品失败");
        // Item, task reward, friend limit and session conflict cases; NickNameIsShort is
        // registered here, apart from the other nickname checks.
        AddError(XErrorType.ItemIsInval, "没有该物品");
        AddError(XErrorType.NoFreeBigSkill, "没有免费大招");
        AddError(XErrorType.AlreadyObtain, "已经领取过该任务的奖励");
        AddError(XErrorType.ExceedBuyCount, "超出最大购买次数");
        AddError(XErrorType.NickNameIsShort, "昵称过短");
        AddError(XErrorType.AlreadyGiveItem, "已经送过物品了");
        AddError(XErrorType.CannotAddSelf, "不能添加自己为好友");
        AddError(XErrorType.AccountLogElsewhere, "你的账号在别处登陆");
        AddError(XErrorType.FriendCountBeyondThelimit, "你的好友数量已经超出上限，不能再添加了");
    }
}
