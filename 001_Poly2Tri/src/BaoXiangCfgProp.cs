/// <summary>
/// Typed row of box table values indexed by BaoXiangCfgPropType; Get unboxes, Set stores directly.
/// </summary>
public class BaoXiangCfgProp : PropHolder
{
    public BaoXiangCfgProp() : base(typeof(BaoXiangCfgPropType), true) { }

    public T Get<T>(BaoXiangCfgPropType type) { return (T)Props[(int)type].value; }
    public void Set<T>(BaoXiangCfgPropType type, T value) { Props[(int)type].value = value; }
}
