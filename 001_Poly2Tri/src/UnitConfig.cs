/// <summary>
/// Members are implicitly numbered from zero in declaration order, so the order is assumed to match
/// the config column order; insert new columns only at the end. The type comment on iUnitType lists
/// 1 to 5, while UnitType counts from 0, so convert between them with an offset of one.
/// </summary>
public enum UnitCfgPropType //单位配置属性
{
	iId,                            //id	INT	英雄唯一ID	
	iUnitType,                      //type	INT	1-英雄 2-箭塔 3-魔物 4-临时单位 5-boss 
	sName,                          //name	STR	单位名称	
	iMonsterType,                   //monsterType	INT	怪物种类	
	fBasicAttackNum,                //basicAttackNum	FLOAT	英雄、箭塔、魔物的初始攻击力	
	fGrowAttackNum,                 //growAttackNum	FLOAT	单位攻击力的升级增加的幅度	
	fBasicHp,                       //basicHp	FLOAT	单位初始血量，即生命力
	fGrowHp,                        //growHp	FLOAT	单位的生命力升级增加的幅度	
	iScore,                         //score	INT	击杀该单位获得的分数	
	fEnergy,                        //energy	FLOAT	英雄攻击后获得增加的能量	
	fEnergyCD,                       //cd	FLOAT	英雄的攻击CD	
	fBasicAttackSpeed,              //basicAttackSpeed	INT	英雄、箭塔、魔物的初始攻击速度	
	fGrowAttackSpeed,               //growAttackSpeed	FLOAT	单位的攻击速度升级增加的幅度	
	fBasicSingleAttackSpeed,        //basicSingleAttackSpeed	FLOAT	只用于箭塔，用不上的	
	fGrowSingleAttackSpeed,         //growSingleAttackSpeed	FLOAT	只用于箭塔，用不上的	
	fAttackDistance,                //attackDistance	FLOAT 単位的攻击距离	
	fFindDistance,                  //findDistance	FLOAT	单位的搜索的距离	
	fMoveSpeed,                     //moveSpeed	FLOAT	单位的移动速度	
	iMissileType,                   //missileType	FLOAT	英雄、箭塔、魔物等单位攻击发射的导弹类型	
	fMissileSpead,                  //missileSpead	FLOAT	导弹发射出去的平均速度	
	iAttackSkill,                   //独特技能id
	iPassiveSkill,                  //被动技能id
	iSkill1,                        //主动技能id
	iSkill2,                        //主动技能id
	fFriendPlus,                    //friendPlus FLOAT 玩家都拥有该英雄，对该英雄攻击的增幅
	iModel1,                        //normalModel1	INT	战局行动中模型	
	iModel2,                        //normalModel2	INT	战局行动中模型	
	iModel3,                        //normalModel3	INT	战局行动中模型	
	iModel4,                        //normalModel4	INT	战局行动中模型	
	fScale,                         //scale	FLOAT	单位大小	
	sIcon,                          //icon	STR	图标名称，角色和魔物的通用图标	
	sSmallIcon,                     //smallIcon	STR	图标名称，城塔通用	
	iDropBuff,                      //dropBuff	INT	怪物死亡后，掉落的可吃buff类型（currently不用）	
	sDescription,                   //description	STR	问号标示	
	sSpeakSnd,                      // 说话音效
	sBeAttackedSnd,                 // 被击音效
	sAttackSnd,                     // 攻击音效
}

/// <summary>
/// Each member is a property key, and implicit ordinals mean that reordering shifts every key after
/// the change point.
/// </summary>
public enum UnitPropType //单位属性
{
	id,  //UnitConfig id
	curLevel,//当前等级
	
	curHp,//当前等级的血量
	curMaxHp,//最大血量
	orgMaxHp,//原始血量
	
	curAttackNum,//当前等级的攻击力
	orgAttackNum,//原始攻击
	
	curAttackSpeed, //当前等级的攻击速度
	orgAttackSpeed, //原始攻击速度，不包含升级加成
	
	curSingleAttackSpeed, //当前攻击轮的攻击速度
	orgSingleAttackSpeed, //当前攻击轮的原始攻击速度
	
	curMoveSpeed,//当前等级的移动速度
	orgMoveSpeed,//原始移动速度
	
	attackDist, //实际的攻击距离
	
	specialProp,  //特殊属性(rage , 温度值，等等)
	passiveSkillList,//被动技能
	skillList,//技能

	buffList,//当前拥有的buff
	quality,//当前的品质

	wave,
	flag,//判断单位是否是关卡boss
	
	killScore,//被杀死后给的积分
}

public enum UnitAttrType
{
	MaxHp,
	AttackNum,
	AttackSpeed,
	MoveSpeed,
}

/// <summary>
/// Only the ordinals separate these members, so their meaning comes from wherever they are used.
/// </summary>
public enum ThroughType
{
	Through0,
	Through1,
	Through2,
}

/// <summary>
/// Init is zero, so a freshly zeroed state reads as Init. Rotate is meant only for the step from
/// Idle into Attack.
/// </summary>
public enum UnitState
{
	Init, //初始化阶段
	Idle,
	Walk,
	Attack,
	Dead,
	Spell,
	Rotate, //仅用于从Idle 转入攻击状态
	LoseWinAction,//过关的动作
}
    
/// <summary>
/// Zero-based, so Hero is 0 while the unit config type column gives hero as 1; Boss here is 4 where
/// the config uses 5.
/// </summary>
public enum UnitType
{
	Hero,
	Tower,
	Monster,
	Temp,
	Boss,
}
