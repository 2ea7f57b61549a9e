/// <summary>
/// Typed access to PropHolder slots indexed by FriendPropType; Get fills an empty slot with
/// default(T), so an unset int reads as 0.
/// </summary>
public class FriendProp : PropHolder
{
    public FriendProp() : base(typeof(FriendPropType), false)
	{
    }

    public T Get<T>(FriendPropType type) 
	{
        if (Props[(int)type].value == null)
        {
            Props[(int)type].value = default(T);
        }
        return (T)Props[(int)type].value;
    }
    public void Set<T>(FriendPropType type, T value)
	{               
		Props[(int)type].value = value;
        
    }
}
