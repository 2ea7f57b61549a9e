/// <summary>
/// Lowest VIP tier: Init sets treasure hunts 3, strength regen 5, login strength 0, speed rate 1
/// and free big skills 0.
/// </summary>
public class VIP0 : VIP
{
    public override void Init()
    {
        Prop.Set<int>(VIPPropType.findTreasureTimes, 3);
        Prop.Set<float>(VIPPropType.strengthRegen, 5);
        Prop.Set<int>(VIPPropType.strengthLoginAdd, 0);
        Prop.Set<int>(VIPPropType.gameSpeedRate, 1);
        Prop.Set<int>(VIPPropType.freeBigSkillTimes, 0);
    }
}
