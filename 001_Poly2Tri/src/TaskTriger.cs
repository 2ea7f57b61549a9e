/// <summary>
/// 任务触发类型
/// </summary>
public enum TaskTriger
{
	/// <summary>
	/// 未知状态，不需要判断
	/// </summary>
	Null, //0

	/// <summary>
	/// 登陆
	/// </summary>
	Login, //1

	/// <summary>
	/// 道具刷新
	/// </summary>
	ItemRefresh, //2

	/// <summary>
	/// 道具强化
	/// </summary>
	ItemStrength, //3

	/// <summary>
	/// 赠送年糕
	/// </summary>
	GiveStrength, //4

	/// <summary>
	/// 完成任意一次关卡
	/// </summary>
	FinishLevel, //5

	/// <summary>
	/// 年糕复活
	/// </summary>
	Resurrection, //6

	/// <summary>
	/// 使用必杀技
	/// </summary>
	UseBigSkillInLevel, //7

	/// <summary>
	/// 消灭固定怪物，monsterid
	/// </summary>
	KillFixMonster, //8

	/// <summary>
	/// 剩余生命低于指定数量
	/// </summary>
	LifeBelow, //9

	/// <summary>
	/// 获得生命响应
	/// </summary>
	LifeAdd, //10

	/// <summary>
	/// 单局分数达到
	/// </summary>
	ScoreTo, //11

	/// <summary>
	/// 关卡通关评级四级，star==4
	/// </summary>
	PassLevel, //12

	/// <summary>
	/// 放置炸弹炸死
	/// </summary>
	BlastDead, //13

	/// <summary>
	/// 护盾使用数量
	/// </summary>
	ShieldNum, //14

	/// <summary>
	/// 购买英雄或箭塔
	/// </summary>
	BuyHeroOrTower, //15

	/// <summary>
	/// 花钱响应
	/// </summary>
	UseMoney, //16

	/// <summary>
	/// 单局消灭怪物数量
	/// </summary>
	KillMonNum, //17

	/// <summary>
	/// 得分达到，历史总分达到
	/// </summary>
	HighScoreTo, //18

	/// <summary>
	/// 累计击杀怪物
	/// </summary>
	KillMonTo, //19

	/// <summary>
	/// 累计通关关卡
	/// </summary>
    Passlevel, //20

	/// <summary>
	/// 累计击杀boss number
	/// </summary>
	KillBossTo, //21

	/// <summary>
	/// 累计得到星星
	/// </summary>
	GetStar, //22

	/// <summary>
	/// 累计得到金币
	/// </summary>
	GetGold, //23

	/// <summary>
	/// 累计得到分数
	/// </summary>
	GetScore, //24

	/// <summary>
	/// 连击响应number
	/// </summary>
    MultiHit, //25
}
