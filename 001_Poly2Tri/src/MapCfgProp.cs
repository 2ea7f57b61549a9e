/// <summary>
/// Typed map row indexed by MapCfgPropType; Get unboxes the stored value to T.
/// </summary>
public class MapCfgProp : PropHolder
{
    public MapCfgProp() : base(typeof(MapCfgPropType), true) { }

    public T Get<T>(MapCfgPropType type) { return (T)Props[(int)type].value; }
    public void Set<T>(MapCfgPropType type, T value) { Props[(int)type].value = value; }
}
