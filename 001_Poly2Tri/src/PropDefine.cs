/// <summary>
/// 玩家vip Prop
/// </summary>
public class VIPProp : PropHolder
{
    public VIPProp()
        : base(typeof(VIPPropType), false)
    {
    }
    /// <summary>
    /// A null slot is filled with default(T) before the cast, so an unset value-type entry reads as
    /// 0 or false instead of throwing.
    /// </summary>
    public T Get<T>(VIPPropType type)
    {
        if (Props[(int)type].value == null)
        {
            Props[(int)type].value = default(T);
        }
        return (T)Props[(int)type].value;
    }

    public void Set<T>(VIPPropType type, T value)
    {
        Props[(int)type].value = value;
    }
}
