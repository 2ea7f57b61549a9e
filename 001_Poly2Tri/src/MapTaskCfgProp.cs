/// <summary>
/// Typed map task row indexed by MapTaskCfgPropType; Get unboxes the stored value to T.
/// </summary>
public class MapTaskCfgProp : PropHolder
{
    public MapTaskCfgProp() : base(typeof(MapTaskCfgPropType), true) { }

    public T Get<T>(MapTaskCfgPropType type) { return (T)Props[(int)type].value; }
    public void Set<T>(MapTaskCfgPropType type, T value) { Props[(int)type].value = value; }
}
