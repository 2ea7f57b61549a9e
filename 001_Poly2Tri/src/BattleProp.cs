using UnityEngine;

public class BattleProp : PropHolder
{
	public BattleProp() : base ( typeof( BattlePropType ) , false ){}
	
	/// <summary>
	/// A null slot is filled with default(T) first, so an unset int property reads as 0.
	/// </summary>
	public T Get<T>(BattlePropType type)
	{
		if ( Props[(int)type].value == null )
		{
			Props[(int)type].value = default(T);
		}

		return (T)Props[(int)type].value;
	}
	
	public void Set<T>(BattlePropType type, T value)
	{
		Props[ (int)type ].value = (object)value;
	}
}
