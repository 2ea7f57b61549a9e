/*
 * Typed access to a PropHolder keyed by SkillPropType; Get writes default(T) into a null slot
 * before casting.
 */
using UnityEngine;

public class SkillProp : PropHolder
{
	public SkillProp() : base(typeof(SkillPropType), false)
	{
	}
	
	public T Get<T>(SkillPropType type)
	{
		if(Props[(int)type].value == null)
		{
			Props[(int)type].value = default(T);
		}
		
		return (T)Props[(int)type].value;
	}
	
	public void Set<T>(SkillPropType type, T value)
	{
		Props[(int)type].value = value;
	}
}
