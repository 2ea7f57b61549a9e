/// <summary>
/// Typed name row indexed by NameCfgPropType; Get unboxes the stored value to T.
/// </summary>
public class NameCfgProp : PropHolder
{
    public NameCfgProp() : base(typeof(NameCfgPropType), true) { }

    public T Get<T>(NameCfgPropType type) { return (T)Props[(int)type].value; }
    public void Set<T>(NameCfgPropType type, T value) { Props[(int)type].value = value; }
}
