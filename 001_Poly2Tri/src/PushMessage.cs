/*
 * Models a push message as a PropHolder keyed by PushMsgPropType, whose itemslist slot holds
 * ItemInPushMsg entries; PushMessage exposes that list through PushMsgItemList and appends to it
 * through AddPushMsgItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemInPushMsg
{
	public int id;
	public int typeid;
	public int experience;
	public int equippos;
	public int itemNum;	
}

public class PushMsgProp : PropHolder
{
	public PushMsgProp() : base(typeof(PushMsgPropType), false)
	{
		// Seeding an empty list lets AddPushMsgItem append to a newly created message.
		Set<List<ItemInPushMsg>>(PushMsgPropType.itemslist, new List<ItemInPushMsg>());
	}
	
	public T Get<T>(PushMsgPropType type)
	{
		// For a reference type default(T) is null, so the slot stays null; a value type gets a
		// boxed zero.
		if(Props[(int)type].value == null)
		{
			Props[(int)type].value = default(T);
		}
		
		return (T)Props[(int)type].value;
	}
	
	public void Set<T>(PushMsgPropType type, T value)
	{
		Props[(int)type].value = value;
	}
}

public class PushMessage
{
	private PushMsgProp m_prop = new PushMsgProp();
	public PushMsgProp Prop
	{
		get{ return m_prop;}
	}	
	
	public List<ItemInPushMsg> PushMsgItemList
	{
		get{ return Prop.Get<List<ItemInPushMsg>>(PushMsgPropType.itemslist); }
		set{ Prop.Set<List<ItemInPushMsg>>(PushMsgPropType.itemslist,value); }
	}
	
	public void AddPushMsgItem(ItemInPushMsg item)
	{
		PushMsgItemList.Add(item);
	}
}
