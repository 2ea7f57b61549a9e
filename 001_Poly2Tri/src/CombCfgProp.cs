/// <summary>
/// Typed combine row indexed by CombCfgPropType; Get unboxes the stored value to T.
/// </summary>
public class CombCfgProp : PropHolder
{
    public CombCfgProp() : base(typeof(CombCfgPropType), true) { }

    public T Get<T>(CombCfgPropType type) { return (T)Props[(int)type].value; }
    public void Set<T>(CombCfgPropType type, T value) { Props[(int)type].value = value; }
}
