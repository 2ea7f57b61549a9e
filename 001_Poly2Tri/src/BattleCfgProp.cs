/// <summary>
/// Typed battle row indexed by BattleCfgPropType; Get unboxes the stored value to T.
/// </summary>
public class BattleCfgProp : PropHolder
{
    public BattleCfgProp() : base(typeof(BattleCfgPropType), true) { }

    public T Get<T>(BattleCfgPropType type) {return (T)Props[(int)type].value;}
    public void Set<T>(BattleCfgPropType type, T value) { Props[(int)type].value = value; }
}
