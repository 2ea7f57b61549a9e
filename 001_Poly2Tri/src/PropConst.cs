/// <summary>
/// Typed wrappers over PropHolder, with slots indexed by an enum value cast to int. Get fills an
/// empty slot with default(T) and stores it. Reading a slot as a different type than it holds
/// throws InvalidCastException. A new ItemProp starts its item count at 1.
/// </summary>
public class ItemProp:PropHolder
{
    public ItemProp()
        : base(typeof(ItemPropType),false)
    {
        Set<int>(ItemPropType.itemNum, 1);
    }
    public T Get<T>(ItemPropType type)
    {
        if (Props[(int)type].value == null)
        {
            Props[(int)type].value = default(T);
        }

        return (T)Props[(int)type].value;
    }
    public void Set<T>(ItemPropType type, T value)
    {
        Props[(int)type].value = (object)value;
    }    
}

public class LevelProp : PropHolder
{
    public LevelProp()
        : base(typeof(LevelPropType), false)
    {
    }
    public T Get<T>(LevelPropType type)
    {
        if (Props[(int)type].value == null)
        {
            Props[(int)type].value = default(T);
        }

        return (T)Props[(int)type].value;
    }
    public void Set<T>(LevelPropType type, T value)
    {
        Props[(int)type].value = (object)value;
    }
}
