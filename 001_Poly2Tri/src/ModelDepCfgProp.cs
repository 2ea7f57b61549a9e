/// <summary>
/// Typed model dependency row indexed by ModelDepCfgPropType; Get unboxes the stored value to T.
/// </summary>
public class ModelDepCfgProp : PropHolder
{
    public ModelDepCfgProp() : base(typeof(ModelDepCfgPropType), true) { }

    public T Get<T>(ModelDepCfgPropType type) { return (T)Props[(int)type].value; }
    public void Set<T>(ModelDepCfgPropType type, T value) { Props[(int)type].value = value; }
}
