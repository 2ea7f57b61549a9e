/*
 * VIP tier 1: Init replaces each of the five values VIP0 sets. Static arrays hold the privilege
 * texts for the tier and its reward items.
 */
using UnityEngine;




public class VIP1 : VIP
{
    /* start 新功能：列出VIP特权 V */
    public static string[] VIPPrivilege = {
        "寻宝次数增加为7次",
                                  "体力3.5分钟回复1点",
                                  "体力上线增加30点",
                                  "开启5倍加速权限",
                                  "关卡大招次数增加到10次"
                              };
    /* end */
	/* start 新功能：设置VIP特权奖励金额 V */
    public static string[] VIPReward = {
        "ID01",
                                  "ID02",
                                  "ID07",
                                  "ID12",
                                  "ID05"
                              };
    /// <summary>
    /// VIPReward, VIPRewardLevel and VIPRewardNum each hold five entries, so one index reads a
    /// reward id, its level value and its count together.
    /// </summary>
    public static int[] VIPRewardLevel = { 
        61,
                                         61,
                                         61,
                                         61,
                                         61
                                     };
    public static int[] VIPRewardNum = { 
        1,
                                       1,
                                       1,
                                       1,
                                       1
                                   };
    /* end 新功能：设置VIP特权奖励金额 V*/
    public override void Init()
    {
        // These are the values the VIPPrivilege texts state: 7 hunts, 3.5 minutes per strength
        // point, 30 strength, 5x speed and 10 big skills. Change the values and the texts
        // together.
        Prop.Set<int>(VIPPropType.findTreasureTimes, 7);
        Prop.Set<float>(VIPPropType.strengthRegen, 3.5f);
        Prop.Set<int>(VIPPropType.strengthLoginAdd, 30);
        Prop.Set<int>(VIPPropType.gameSpeedRate, 5);
        Prop.Set<int>(VIPPropType.freeBigSkillTimes,10);
    }
}
