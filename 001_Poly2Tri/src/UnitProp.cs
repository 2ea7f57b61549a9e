/*
 * Typed storage of unit properties indexed by UnitPropType, with the buff and skill lists created
 * up front.
 */
using UnityEngine;
using System.Collections.Generic;

//单位属性配置
public class UnitProp : PropHolder
{
	public UnitProp() : base(typeof(UnitPropType)){
        Set<List<Buff>>(UnitPropType.buffList, new List<Buff>()); //初始化属性：buff
        Set<List<Skill>>(UnitPropType.skillList, new List<Skill>()); //初始化属性：技能
        Set<List<Skill>>(UnitPropType.passiveSkillList, new List<Skill>()); //初始化属性：技能
	}
	
	public T Get<T>(UnitPropType type)
	{
		// Null slots become default(T), and the stored value must cast to exactly T.
		if(Props[(int)type].value == null)
			Props[(int)type].value = default(T);
		return (T)Props[(int)type].value;
	}
	
	public void Set<T>(UnitPropType type, T value)
	{
		Props[(int)type].value = value;
	}

}
