/// <summary>
/// Typed gold switch row indexed by GoldSwitchCfgPropType; Get unboxes the stored value to T.
/// </summary>
public class GoldSwitchCfgProp : PropHolder
{
    public GoldSwitchCfgProp() : base(typeof(GoldSwitchCfgPropType), true) { }

    public T Get<T>(GoldSwitchCfgPropType type) { return (T)Props[(int)type].value; }
    public void Set<T>(GoldSwitchCfgPropType type, T value) { Props[(int)type].value = value; }
}
