/// <summary>
/// Typed item row indexed by ItemCfgPropType; Get unboxes the stored value to T.
/// </summary>
public class ItemCfgProp : PropHolder
{
    public ItemCfgProp() : base(typeof(ItemCfgPropType), true) { }

    public T Get<T>(ItemCfgPropType type) { return (T)Props[(int)type].value; }
    public void Set<T>(ItemCfgPropType type, T value) { Props[(int)type].value = value; }
}
