/// <summary>
/// 游戏内玩法单位属性
/// </summary>
public enum UnitPropType
{
    id,					//!< 唯一ID
    name,				//!< 名字
    curLevel,           //!< 等级
    wave,               //!< 出现波数
    flag,               //!< 出现标记

    quality,            //!< 品质级别
    killScore,          //杀死该单位获得的分数

    orgMaxHp,           //!< 原始最大剩余hp
    curMaxHp,           //!< 当前最大的剩余hp
    curHp,              //!< 当前hp

    orgAttackNum,	    //!< 原始攻击力
    curAttackNum,	    //!< 当前攻击力

    orgAttackSpeed,     //!< 原始攻击speed持续时间
    curAttackSpeed,     //!< 当前攻击speed持续时间

    orgSingleAttackSpeed, //!< 单次攻击原始间隔
    curSingleAttackSpeed, //!< 单次攻击现在间隔

    orgMoveSpeed,      //!< 原始移动速度
    curMoveSpeed,	    //!< 当前移动速度

    attackDist,			//!< 攻击距离

    passiveSkillList,	//!< 被动技能ID列表
    skillList,			//!< 技能ID列表
    buffList,			//!< buffID列表
}

/// <summary>
/// Prop table indexed by UnitPropType. Get lazily stores default(T) for unset slots, so reading an
/// unset list yields null.
/// </summary>
public class UnitProp : PropHolder
{
	public UnitProp() : base(typeof(UnitPropType))
	{
		// Listener registered on curHp with a bool type, though curHp holds a float. It always
		// returns true.
		ListenValueChanged<bool>(UnitPropType.curHp,
			(type, oldValue, newValue) =>
			{
				return true;
			},
			false);
	}

    public T Get<T>(UnitPropType type)
    {
        if (Props[(int)type].value == null)
        {
            // The slot is filled with the default, so later Get calls of a different T on an unset
            // value would find a value that casts wrongly.
            Props[(int)type].value = default(T);
        }
        // The cast must match the stored type exactly: a float slot read as int throws
        // InvalidCastException.
        return (T)Props[(int)type].value;
    }

    public void Set<T>(UnitPropType type, T value)
    {
        // No type checking: any T is stored, and the next Get must use the same T.
        Props[(int)type].value = value;
    }

}

/// <summary>
/// VIP属性
/// </summary>
public enum VIPPropType
{
    vipId,				//VIP配置ID
    vipExp,              //VIP经验
    vipLevel,           //VIP等级
    vipNextExp,			//VIP升级需要经验

    vipBuyUnitTimeCost,			//购买单位金币消耗
    vipRefeshUnitTimeCost,		//刷新单位金币消耗
    vipBuyConnonTimeCost,		//购买炮台金币消耗
    vipRefeshConnonTimeCost,	//刷新炮台金币消耗
    vipGetDrugTimeCost,			//补充药水金币消耗
    vipUnlockUnitCost,			//解锁单位金币消耗
    vipUnlockConnonCost,		//解锁炮台金币消耗
    vipShibeiLotteryCost,		//试背炮台抽奖消耗
    vipSceneExchangeCost,		//扫荡或重置关卡金币消耗
    vipSceneSweepCost,			//扫荡时，需要的上阵单位格数
    vipCountNum,			    //VIP值
    vipSceneSweepCost5,			//扫荡时，需要的上阵格数5
    vipSellHeroTenTimeCost,
    vipSellHeroOneTimeCost,
}
/// <summary>
/// 玩家vip Prop
/// </summary>
public class VIPProp : PropHolder
{
    /// <summary>
    /// Same index-by-enum table as UnitProp, built with the second base argument set to false.
    /// </summary>
    public VIPProp()
        : base(typeof(VIPPropType), false)
    {
    }
    /// <summary>
    /// Lazily stores default(T) for an unset entry, as in UnitProp.
    /// </summary>
    public T Get<T>(VIPPropType type)
    {
        if (Props[(int)type].value == null)
        {
            Props[(int)type].value = default(T);
        }
        return (T)Props[(int)type].value;
    }

    public void Set<T>(VIPPropType type, T value)
    {
        Props[(int)type].value = value;
    }
}
