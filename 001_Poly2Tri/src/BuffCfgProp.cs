public class BuffCfgProp : PropHolder
{
    /// <summary>
    /// Get converts a stored number to the number type asked for (see PropHolder.ValueAs).
    /// </summary>
    public BuffCfgProp() : base(typeof(BuffCfgPropType), true) { }

    public T Get<T>(BuffCfgPropType type) { return ValueAs<T>((int)type); }
    public void Set<T>(BuffCfgPropType type, T value) { Props[(int)type].value = value; }
}
