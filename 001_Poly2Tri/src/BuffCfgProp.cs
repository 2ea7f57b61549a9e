public class BuffCfgProp : PropHolder
{
    /// <summary>
    /// Get throws if T does not match the stored value's type.
    /// </summary>
    public BuffCfgProp() : base(typeof(BuffCfgPropType), true) { }

    public T Get<T>(BuffCfgPropType type) { return (T)Props[(int)type].value; }
    public void Set<T>(BuffCfgPropType type, T value) { Props[(int)type].value = value; }
}
