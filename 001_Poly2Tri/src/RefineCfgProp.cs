/// <summary>
/// Typed refine row indexed by RefineCfgPropType; Get unboxes the stored value to T.
/// </summary>
public class RefineCfgProp : PropHolder
{
    public RefineCfgProp() : base(typeof(RefineCfgPropType), true) { }

    public T Get<T>(RefineCfgPropType type) { return (T)Props[(int)type].value; }
    public void Set<T>(RefineCfgPropType type, T value) { Props[(int)type].value = value; }
}
