/*
 * Holds the player's state in PropHolder slots indexed by PlayerPropType. The constructor places
 * empty collections in the slots it sets, and the equips array gets one entry per EquipPos value,
 * so Get returns containers for them instead of null.
 */
using System;
using System.Collections.Generic;

public class PlayerProp : PropHolder
{
    public PlayerProp()
        : base(typeof(PlayerPropType))
    {
        Set<Dictionary<int, Item>>(PlayerPropType.itemList, new Dictionary<int, Item>());
        Set<Dictionary<int, Friend>>(PlayerPropType.friendList, new Dictionary<int, Friend>());
        Set<int[]>(PlayerPropType.equips, new int[Enum.GetValues(typeof(EquipPos)).Length]);
        Set<Dictionary<int, PushMessage>>(PlayerPropType.pushMessageList, new Dictionary<int, PushMessage>());
        Set<Dictionary<int, Level>>(PlayerPropType.levelList, new Dictionary<int, Level>());
        
		Set<List<RankingInfo>>(PlayerPropType.friendrankinfo, new List<RankingInfo>());
		Set<List<RankingInfo>>(PlayerPropType.worldrankinfo, new List<RankingInfo>());
		Set<Dictionary<int,int>>(PlayerPropType.baoxianginfo, new Dictionary<int,int>());
		Set<Dictionary<int,int>>(PlayerPropType.itemTradeList, new Dictionary<int, int>());

        Set<Dictionary<string, string>>(PlayerPropType.PlayeyPrefs, new Dictionary<string, string>());
    }

    public T Get<T>(PlayerPropType type)
    {
        // An empty slot is given default(T), which stays null for reference types but stores a
        // boxed 0 for int. A later Get with a different T throws InvalidCastException.
        if (Props[(int)type].value == null)
        {
            Props[(int)type].value = default(T);
        }
        return (T)Props[(int)type].value;
    }

    public void Set<T>(PlayerPropType type, T value)
    {
        Props[(int)type].value = value;
    }
}
