/*
 * Holds the player's state (items, equip slots, levels, friends, push messages, rankings,
 * preference strings and counters) in a PlayerProp, with typed properties reading and writing its
 * slots. Item changes go through AddItem and DeleteItem, which keep the Equips array in step and
 * fire the add and delete callbacks. ItemList order is kept by rebuilding the dictionary: equipped
 * items first, then the rest by experience, highest first. Most static helpers and several
 * instance methods act on DataMgr.PlayerSelf rather than on the instance they are called on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Player
{
	public const int MaxReward = 4 ;
	public const int MsgMaxItem = 4 ;
	
	/// <summary>
	/// Callback signature for item changes: the item's id, which is its ItemList key, and the item
	/// object.
	/// </summary>
	public delegate void ItemEvent (int id,Item item);
	
	/// <summary>
	/// Invoked by AddItem after the item is in ItemList and its equip slot is written; not invoked
	/// when AddItem rejects a duplicate id.
	/// </summary>
	private ItemEvent m_onItemAddEvent = null ;
	/// <summary>
	/// Invoked by DeleteItem while the item is still in ItemList and still occupies its Equips
	/// slot.
	/// </summary>
	private ItemEvent m_onItemDelPrevEvent = null ;
	/// <summary>
	/// Invoked by DeleteItem after the slot is cleared and the entry removed, still passing the
	/// removed item object.
	/// </summary>
	private ItemEvent m_onItemDelPostEvent = null ;
	
	public ItemEvent OnItemAddEvent
	{
		get{ return m_onItemAddEvent;}
		set{ m_onItemAddEvent = value; }
	}
	public ItemEvent OnItemDelPrevEvent
	{
		get{ return m_onItemDelPrevEvent;}
		set{ m_onItemDelPrevEvent = value; }
	}
	public ItemEvent OnItemDelPostEvent
	{
		get{ return m_onItemDelPostEvent;}
		set{ m_onItemDelPostEvent = value; }
	}
	
	/// <summary>
	/// Recomputed by SetMaxStrength as PlayerDefStrength plus the VIP's strengthLoginAdd; 120 holds
	/// only until that runs.
	/// </summary>
	public int PlayerMaxStrength = 120 ;
	public int PlayerDefStrength = 120 ;
	private PlayerProp m_prop = new PlayerProp();

	/// <summary>
	/// Null until VIPUpdate creates it; SetMaxStrength dereferences it.
	/// </summary>
	private VIP m_vip = null;
	public VIP MyVIP
	{
		get{ return m_vip; }
		set{ m_vip = value; }
	}
		
	
	/// <summary>
	/// Each property below reads or writes one slot of this prop, so assigning a property replaces
	/// the stored object.
	/// </summary>
	public PlayerProp Prop
	{
		get{ return m_prop;}
	}
	
	public Dictionary<int,Item> ItemList
	{
		get{ return Prop.Get<Dictionary<int,Item>>(PlayerPropType.itemList); }
		set{ Prop.Set<Dictionary<int,Item>>(PlayerPropType.itemList,value); }
	}
	
	/// <summary>
	/// String store read by GetPlayerPrefs; the accumulate helpers use PlayerPropType member names
	/// as its keys.
	/// </summary>
	public Dictionary<string,string> PlayerPrefsList
	{
		get{ return Prop.Get<Dictionary<string,string>>(PlayerPropType.PlayeyPrefs); }
		set{ Prop.Set<Dictionary<string,string>>(PlayerPropType.PlayeyPrefs,value); }
	}
	
	/// <summary>
	/// Maps a type id to the number last given to AddItemTrade for it.
	/// </summary>
	public Dictionary<int,int> ItemTradeList
	{
		get{ return Prop.Get<Dictionary<int,int>>(PlayerPropType.itemTradeList); }
		set{ Prop.Set<Dictionary<int,int>>(PlayerPropType.itemTradeList,value); }
	}

	public Dictionary<int,Level> LevelList
	{
		get{ return Prop.Get<Dictionary<int,Level>>(PlayerPropType.levelList); }
		set{ Prop.Set<Dictionary<int,Level>>(PlayerPropType.levelList,value); }
	}
	
	public List<RankingInfo> FriendRankInfo
	{
		get{ return Prop.Get<List<RankingInfo>>(PlayerPropType.friendrankinfo); }
		set{ Prop.Set<List<RankingInfo>>(PlayerPropType.friendrankinfo,value); }
	}
	public List<RankingInfo> WorldRankInfo
	{
		get{ return Prop.Get<List<RankingInfo>>(PlayerPropType.worldrankinfo); }
		set{ Prop.Set<List<RankingInfo>>(PlayerPropType.worldrankinfo,value); }
	}
	public int RoleRank
	{
		get{ return Prop.Get<int>(PlayerPropType.roleRank); }
		set{ Prop.Set<int>(PlayerPropType.roleRank,value); }
	}
	
	public Dictionary<int,int> BaoXiangInfo
	{
		get{ return Prop.Get<Dictionary<int,int>>(PlayerPropType.baoxianginfo); }
		set{ Prop.Set<Dictionary<int,int>>(PlayerPropType.baoxianginfo,value); }
	}
	
	public Dictionary<int,PushMessage> PushMessageList
	{
		get{ return Prop.Get<Dictionary<int,PushMessage>>(PlayerPropType.pushMessageList); }
		set{ Prop.Set<Dictionary<int,PushMessage>>(PlayerPropType.pushMessageList,value); }
	}
	
	public Dictionary<int,Friend> FriendList
	{
		get{ return Prop.Get<Dictionary<int,Friend>>(PlayerPropType.friendList); }
		set{ Prop.Set<Dictionary<int,Friend>>(PlayerPropType.friendList,value); }
	}
	
	/// <summary>
	/// Indexed by EquipPos value; each entry holds the id of the item in that slot, with 0 written
	/// by DeleteItem for an emptied slot.
	/// </summary>
	public int[] Equips
	{
		get{ return Prop.Get<int[]>(PlayerPropType.equips); }
		set{ Prop.Set<int[]>(PlayerPropType.equips,value); }
	}
	
	/// <summary>
	/// Both read the slot from DataMgr.PlayerSelf's Equips, not from this instance, and fall back
	/// to a fixed type id when the slot holds 0 or an id missing from ItemList.
	/// </summary>
	public EquipedUnit MyHero{
		get{ EquipedUnit equipUnit = GetEquipedUnit(EquipPos.PosHero,XUtil.IDStrToInt("IA01")); 
			return equipUnit; }
	}
	
	public EquipedUnit MyTower{
		get{ EquipedUnit equipUnit = GetEquipedUnit(EquipPos.PosTower,XUtil.IDStrToInt("ID01"));
			return equipUnit; }
	}
	
	
	/// <summary>
	/// The EquipPos value is used directly as an index into the global player's Equips.
	/// </summary>
	public static EquipedUnit GetEquipedUnit(EquipPos type, int defaultTypeID)
	{
		int itemId = DataMgr.PlayerSelf.Equips[(int)type];
		return GetEquipedUnit(itemId, defaultTypeID);
	}
	
	/// <summary>
	/// With itemId 0 or an id not in the global ItemList, the unit uses defaultTypeID and
	/// experience 1; otherwise the item's type id and experience. The unit type id comes from the
	/// item config for that type, and stays 0 when GetCfg returns null.
	/// </summary>
	public static EquipedUnit GetEquipedUnit(int itemId, int defaultTypeID)
	{
		int typeId = defaultTypeID;
		int unitTypeId = 0;
		int exp = 1;
		if(itemId != 0)
		{
			Item item = null;
			if(DataMgr.PlayerSelf.ItemList.TryGetValue(itemId,out item))
			{
				typeId = item.Prop.Get<int>(ItemPropType.typeid);
				exp = item.Prop.Get<int>(ItemPropType.experience);
			}
		}
		
		ItemCfgProp proItemCfg = DataMgr.ItemCfgs.GetCfg(typeId);
		if(proItemCfg != null)
		{
			unitTypeId = proItemCfg.Get<int>(ItemCfgPropType.iUnitId);
		}
		
		EquipedUnit equipUnit = new EquipedUnit(typeId,unitTypeId,exp,0,0);
		return equipUnit;
	}
	
	/// <summary>
	/// A message whose id is already present is ignored, so the first message stored under an id is
	/// kept.
	/// </summary>
	public void AddPushMessage(PushMessage msg)
	{
		int id = msg.Prop.Get<int>(PushMsgPropType.id);
		if(!PushMessageList.ContainsKey(id))
		{
			PushMessageList.Add(id,msg);
		}
	}
	
	public void DeletePushMessage(int imsgid)
	{
		if(PushMessageList.ContainsKey(imsgid))
		{
			PushMessageList.Remove(imsgid);
		}
	}
	
	/// <summary>
	/// Replaces any earlier count for typeid rather than adding to it, and writes the global
	/// player's list.
	/// </summary>
	public void AddItemTrade(int typeid,int number)
	{
		if(DataMgr.PlayerSelf.ItemTradeList.ContainsKey(typeid))
		{
			DataMgr.PlayerSelf.ItemTradeList[typeid] = number;
		}else{
			DataMgr.PlayerSelf.ItemTradeList.Add(typeid,number);
		}
	}
	
	/// <summary>
	/// Insert-or-replace on the global player's preference strings; nothing is sent through
	/// NetSavePlayerPrefs here.
	/// </summary>
	public void AddPlayerPrefs(string key,string value)
	{
		if(DataMgr.PlayerSelf.PlayerPrefsList.ContainsKey(key))
		{
			DataMgr.PlayerSelf.PlayerPrefsList[key] = value;
		}else{
			DataMgr.PlayerSelf.PlayerPrefsList.Add(key,value);
		}
	}

	public static string GetPlayerPrefs(string key,string defaultValue = "")
	{
		string value = defaultValue;
		// TryGetValue sets value to null when the key is missing, which is why the default is
		// assigned again below.
		if(!DataMgr.PlayerSelf.PlayerPrefsList.TryGetValue(key, out value))
		{
			value = defaultValue;
		}
		return value;
	}
	
	public static void OnUpdateAllAccumulate()
	{
		OnUpdateAccumulate (PlayerPropType.allScore);
	}
	
	public static void OnUpdateAccumulate(PlayerPropType type)
	{
		// The preference key is the enum member's name, so renaming a PlayerPropType member
		// changes which stored value is read.
		string strTypeId = Enum.GetName(typeof(PlayerPropType),type);
		int accumulate = 0;
		
		string strAccumulate = GetPlayerPrefs (strTypeId, string.Empty);
		// A missing or empty preference gives 0; a non-numeric string makes int.Parse throw.
		if (!string.IsNullOrEmpty (strAccumulate)) {
			accumulate = int.Parse (strAccumulate);
		}
		
		// Writes the global player's prop, which GetAccumulate and AddAccumulate read.
		DataMgr.PlayerSelf.Prop.Set<int> (type, accumulate);
	}
	
	/// <summary>
	/// Sends the value under the enum-name key; this method does not change the local prop, which
	/// in this file is written only by OnUpdateAccumulate.
	/// </summary>
	public static void SaveAccumulate(PlayerPropType type,int value)
	{
		string strTypeId = Enum.GetName (typeof(PlayerPropType), type);
		NetSavePlayerPrefs.SavePlayerPrefs (strTypeId, value.ToString());
	}
	
	public static void AddAccumulate(PlayerPropType type,int value)
	{
		// Example: the prop holds 10 and value is 5, so "15" is saved; this call leaves the prop
		// at 10.
		int accumulate = DataMgr.PlayerSelf.Prop.Get<int> (type) + value;
		string strTypeId = Enum.GetName (typeof(PlayerPropType), type);
		NetSavePlayerPrefs.SavePlayerPrefs (strTypeId, accumulate.ToString());
	}

	public static int GetAccumulate(PlayerPropType type)
	{
		int accumulate = DataMgr.PlayerSelf.Prop.Get<int> (type);
		return accumulate;
	}

	/// <summary>
	/// Unlike AddItem and AddFriend, a duplicate levelID replaces the stored level; the method then
	/// logs and returns before Add, which would throw on the existing key.
	/// </summary>
	public void AddLevel(Level level)
	{
		int levelID = level.Prop.Get<int>(LevelPropType.levelID);
		if (LevelList.ContainsKey (levelID)) 
		{
			this.LevelList[levelID] = level;
			Debug.Log("AddLevel: Error, Exist levelID[" + levelID.ToString() + "]");
			return;
		}
		
		LevelList.Add (levelID, level);
	}
	
	public void ResetAllLevel()
	{
		foreach(KeyValuePair<int,Level> level in LevelList)
		{
			level.Value.Prop.Set<int>(LevelPropType.count,0);
		}
	}
	
	public bool GetLevelState(int levelID)
	{
		Level levelExist = null;
		if (LevelList.TryGetValue (levelID, out levelExist)) {
			// Only finishLevel 1 counts as finished; any other value or a missing level gives
			// false.
			return (levelExist.Prop.Get<int>(LevelPropType.finishLevel) == 1 ? true : false);
		}
		
		return false;
	}
	
	public void SetLevelCount(int levelID, int count)
	{
		Level levelExist = null;
		if (LevelList.TryGetValue (levelID, out levelExist)) {
			levelExist.Prop.Set<int>(LevelPropType.count,count);
		}	
	}
	
	public void ClearItem()
	{
		// Keys are collected first because DeleteItem removes entries, and removing while
		// enumerating the dictionary would throw. Each item goes through DeleteItem, so both
		// delete callbacks fire per item and its equip slot is reset to 0.
		List<int> removePos = new List<int> ();
		
		foreach(KeyValuePair<int,Item> item in DataMgr.PlayerSelf.ItemList)
		{
			int itemID = item.Key;
			removePos.Add(itemID);
		}
		
		for(int i = removePos.Count-1; i >= 0; i--)
		{
			DeleteItem(removePos[i]);
		}
	}
	
	public void AddItem(Item item)
	{
		int itemID = item.Prop.Get<int>(ItemPropType.id);
		int equipPos = item.Prop.Get<int>(ItemPropType.equipPos);
		// A duplicate id is logged and dropped: no reordering, no slot write and no callback.
		if (ItemList.ContainsKey (itemID)) 
		{
			Debug.Log("AddItem: Error, Exist Item ID[" + itemID.ToString() + "]");
			return;
		}
		
		// ItemListAdd places the item by experience instead of appending it at the end.
		ItemListAdd(itemID, item);
		
		// equipPos is read as an int and used directly as the Equips index.
		if (equipPos != (int)EquipPos.PosNone) {
			Equips[equipPos] = itemID;
		}
		
		if (m_onItemAddEvent != null) {
			m_onItemAddEvent(itemID, item);
		}
		
		return;
	}
	
	public void DeleteItem(int itemID)
	{
		Item itemExist = null;
		// An unknown id does nothing and fires no callback.
		if (ItemList.TryGetValue (itemID, out itemExist)) {
		
			if(m_onItemDelPrevEvent != null)
			{
				m_onItemDelPrevEvent(itemID,itemExist);
			}
			
			// The slot is cleared using the item's own equipPos rather than by searching Equips.
			int equipPos = itemExist.Prop.Get<int> (ItemPropType.equipPos);
			if (equipPos != (int)EquipPos.PosNone) {
				Equips[equipPos] = 0;
			}
			
			ItemList.Remove (itemID);
			
			if(m_onItemDelPostEvent != null)
			{
				m_onItemDelPostEvent(itemID,itemExist);
			}
		}
	}
	
	public void SetItemEquippos(int itemID, int equipPos)
	{
		Item itemExist = null;
		if (ItemList.TryGetValue (itemID, out itemExist)) {
			// ItemList order is not changed here; Equips is written only for a position other than
			// PosNone.
			itemExist.Prop.Set <int> (ItemPropType.equipPos, equipPos);
		
			if (equipPos != (int)EquipPos.PosNone) {
				Equips[equipPos] = itemID;
			}
		}
	}

	public int GetEquipposItem(int equipPos)
	{
		// The bound is the number of EquipPos members, so a negative or too-large position returns
		// 0 instead of indexing the array.
		if (equipPos >= 0 && equipPos < Enum.GetValues(typeof(EquipPos)).Length)
		{
			return Equips[equipPos];
		}	
		return 0;
	}
		
	public int GetItemEquippos(int itemID)
	{
		int equipPos = 0;
		Item itemExist = null;
		// A missing item gives 0.
		if (ItemList.TryGetValue (itemID, out itemExist)) {
			return itemExist.Prop.Get <int> (ItemPropType.equipPos);
		}
		return equipPos;
	}
	
	public void SetItemExp(int itemID, int exp)
	{
		Item itemExist = null;
		if (ItemList.TryGetValue (itemID, out itemExist)) {
			// Experience changes without moving the item in ItemList; ItemExpChanged re-places it
			// by experience.
			itemExist.Prop.Set <int> (ItemPropType.experience, exp);
		}
	}
	
	public void SetItemTypeid(int itemID, int typeid)
	{
		Item itemExist = null;
		if (ItemList.TryGetValue (itemID, out itemExist)) {
			itemExist.Prop.Set <int>(ItemPropType.typeid, typeid);
		}
	}
	
	public void DelFriend(int friendID)
	{
		Friend friendExist = null;
		if (FriendList.TryGetValue (friendID, out friendExist)) {
		
			FriendList.Remove (friendID);
		}
	}
	
	public void AddFriend(Friend friend)
	{
		int friendID = friend.Prop.Get<int>(FriendPropType.id);
		// A duplicate id is logged and dropped; the stored friend is kept.
		if (FriendList.ContainsKey (friendID)) 
		{
			Debug.Log("AddFriend: Error, Exist friendID ID[" + friendID.ToString() + "]");
			return;
		}
		
		FriendList.Add (friendID, friend);
	}
	
	public void SetFriendInfoEx(int friendid,FriendInfoEx ex)
	{
		Friend friendExist = null;
		// Copies the nine extended fields onto an existing friend; an unknown friendid is ignored.
		if (FriendList.TryGetValue (friendid, out friendExist))
		{
			friendExist.Prop.Set<string>(FriendPropType.nickName,ex.nickName);
			friendExist.Prop.Set<int>(FriendPropType.attackNum,ex.attackNum);
			friendExist.Prop.Set<int>(FriendPropType.vipExpiration,ex.vipExpiration);
			friendExist.Prop.Set<int>(FriendPropType.herotypeid,ex.heroTypeid);
			friendExist.Prop.Set<int>(FriendPropType.heroexp,ex.heroExp);
			friendExist.Prop.Set<int>(FriendPropType.heroassisttypeid,ex.heroAssistTypeid);
			friendExist.Prop.Set<int>(FriendPropType.heroassistexp,ex.heroAssistExp);
			friendExist.Prop.Set<int>(FriendPropType.walltypeid,ex.wallTypeid);
			friendExist.Prop.Set<int>(FriendPropType.wallexp,ex.wallExp);
		}
	}

	public void AddLevelData()
	{
	}
	
	public void VIPUpdate()
	{
		int vipLv = 0;
		int timestamp = (int)XUtil.GetTimeStamp();
		// Local timestamp plus the stored timeDiff is compared with vipExpiration: local 900 and
		// timeDiff 50 give 950, so an expiration of 1000 yields level 1 and one of 950 yields 0.
		timestamp += Prop.Get<int>(PlayerPropType.timeDiff);
		if(Prop.Get<int>(PlayerPropType.vipExpiration) > timestamp)
		{
			vipLv = 1;
		}
		
		// The VIP and max strength are rebuilt only on the first call or when the level changes;
		// MyVIP is assigned before SetMaxStrength because that method reads it.
		if (MyVIP == null || vipLv != Prop.Get<int>(PlayerPropType.vipLv))
		{
			MyVIP = VIP.CreateVIP(vipLv);
			SetMaxStrength();
			Prop.Set<int>(PlayerPropType.vipLv,vipLv);
		}	
	
	}
	
	public void SetMaxStrength()
	{
		// Needs MyVIP set, as VIPUpdate does before calling this; with MyVIP null this throws.
		PlayerMaxStrength = PlayerDefStrength + MyVIP.Prop.Get<int>(VIPPropType.strengthLoginAdd);
	}
	
	public static int GetItemNumByTypeID(int typeid)
	{
		int srcnum = 0 ;
		ItemType type = XUtil.GetItemTypeByTypeID(typeid);
		foreach(KeyValuePair<int,Item> item in DataMgr.PlayerSelf.ItemList)
		{
			if(typeid == item.Value.Prop.Get<int>(ItemPropType.typeid))
			{
				// Materials add their stacked itemNum, other types count one per item: stacks of 3
				// and 5 give 8, while two non-material items give 2.
				if(type == ItemType.Material)
				{
					srcnum += item.Value.Prop.Get<int>(ItemPropType.itemNum);
				}else{
					srcnum++;
				}
			}
		}
		
		return srcnum;
	}
	
	public static int GetFirstItemByTypeID(int typeid)
	{
		// Returns the key of the first match in ItemList's current enumeration order, which the
		// ordering methods arrange; 0 means none found.
		foreach(KeyValuePair<int,Item> item in DataMgr.PlayerSelf.ItemList)
		{
			if(typeid == item.Value.Prop.Get<int>(ItemPropType.typeid))
			{
				return item.Key;	
			}
		}
		
		return 0;
	}
	
	public static int GetFirstItemByUnitID(int unitTypeId)
	{
		foreach(KeyValuePair<int,Item> item in DataMgr.PlayerSelf.ItemList)
		{
			int itemtypeid = item.Value.Prop.Get<int>(ItemPropType.typeid);
				
			ItemCfgProp config = null;
			DataMgr.ItemCfgs.CfgProps.TryGetValue(itemtypeid, out config);
			// Items whose type has no config entry are skipped.
			if(config != null)
			{
				int itemUnitTypeId = config.Get<int>(ItemCfgPropType.iUnitId);
				if(itemUnitTypeId == unitTypeId)
				{
					return item.Key;	
				}
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Equipped items go first. Each later pass appends the remaining item with the highest
	/// experience.
	/// </summary>
	public static void SortItemList()
	{
		Dictionary<int,Item> metmp = new Dictionary<int, Item> ();
		foreach(KeyValuePair<int,Item> item in DataMgr.PlayerSelf.ItemList)
		{
			metmp.Add(item.Key,item.Value);
		}
		DataMgr.PlayerSelf.ItemList.Clear();
		
		foreach(KeyValuePair<int,Item> item in metmp)
		{
			EquipPos itemEquip = item.Value.Prop.Get<EquipPos>(ItemPropType.equipPos);
			if(itemEquip != EquipPos.PosNone)
			{
				DataMgr.PlayerSelf.ItemList.Add(item.Key,item.Value);
			}
		}

		// One pass per item, each scanning metmp for the not-yet-added entry with the highest
		// experience; the strict > lets the first one seen win a tie, and passes after every item
		// is placed find nothing. The work grows with the square of the item count.
		for(int i = 0 ; i < metmp.Count ; ++ i)
		{	
			int BegItemKey = 0;
			Item BegItem = null;
			int BegItemExp = 0;
			foreach(KeyValuePair<int,Item> item in metmp)
			{
				Item metmpitem = null;
				DataMgr.PlayerSelf.ItemList.TryGetValue(item.Key,out metmpitem);
				if(metmpitem != null) continue;
				
				int ItemExp = item.Value.Prop.Get<int>(ItemPropType.experience);
				if(BegItem == null || ItemExp > BegItemExp)
				{
					BegItemExp = ItemExp;
					BegItemKey = item.Key;
					BegItem = item.Value;
				}
			}
			
			if(BegItemKey != 0 && BegItem != null)
			{
				DataMgr.PlayerSelf.ItemList.Add(BegItemKey,BegItem);	
			}
		}
	}
	//归并排序 排序
	public static void MergeSortItemList()
	{
		List<KeyValuePair<int,Item> > list = new List<KeyValuePair<int, Item>> ();
		Dictionary<int,Item> metmp = new Dictionary<int, Item> ();
		foreach(KeyValuePair<int,Item> item in DataMgr.PlayerSelf.ItemList)
		{
			metmp.Add(item.Key,item.Value);
		}
		DataMgr.PlayerSelf.ItemList.Clear();
		
		foreach(KeyValuePair<int,Item> item in metmp)
		{
			EquipPos itemEquip = item.Value.Prop.Get<EquipPos>(ItemPropType.equipPos);
			if(itemEquip != EquipPos.PosNone)
			{
				DataMgr.PlayerSelf.ItemList.Add(item.Key,item.Value);
			}else{
				list.Add(item);
			}
		}
		// With no unequipped items last is -1, so MergeSortFunction does nothing.
		MergeSortFunction(list, 0, list.Count-1);
		foreach(KeyValuePair<int,Item> item in list)
		{
			DataMgr.PlayerSelf.ItemList.Add(item.Key,item.Value);
		}
	}
	
	/// <summary>
	/// Recurses on the inclusive range: first 0 and last 4 split at mid 2 into [0..2] and [3..4],
	/// which are sorted and then merged.
	/// </summary>
	static void MergeSortFunction(List<KeyValuePair<int,Item> > array, int first, int last)//array需要排序的数组，first队列最左项，last队列最右项下标。
    {
		if (first < last)
		{
			int mid = (first + last) / 2;
			MergeSortFunction(array, first, mid);
			MergeSortFunction(array, mid+1, last);
			MergeSortCore(array, first, mid, last);//调用小技术，将二个数组合并起来，另二个函数主要是调用小技术。
		}//利用递归程序
	}

	static void MergeSortCore(List<KeyValuePair<int,Item> > array, int first, int mid, int last)//first队列最左项，last队列最右项下标，mid中间下标项。
	{
		List<KeyValuePair<int,Item> > temp = new List<KeyValuePair<int, Item>>();
		int i = first, j = mid + 1;
		int m = mid,      n = last;
		int val1,val2;
		while (i <= m && j <= n) //此循环退出的条件是任何一个小队列中的元素被先排序放到temp中。
		{
			val1 = array[i].Value.Prop.Get<int>(ItemPropType.experience);
			val2 = array[j].Value.Prop.Get<int>(ItemPropType.experience);
			// Higher experience goes first; the strict > takes the right-hand entry on a tie, so
			// left [A:5] and right [B:5] merge as [B, A] and equal items are not kept in input
			// order.
			if (val1 > val2)
			{
				temp.Add(array[i++]);
			}else {
				temp.Add(array[j++]);
			}
		}
		
		while (i <= m)//i <= m 成立，说明左队列有剩余 将全部剩余元素放入temp中。
			temp.Add(array[i++]);
		while (j <= n)//j <= n 成立，说明右队列有剩余 将全部剩余元素放入temp中。
			temp.Add(array[j++]);
		
		int s = 0;
		for (int k = first; k <= last; k++) 
		{
			array[k] = temp[s++];
		}//最后再把被排序过的数组元素放回原来的数组中。
	}
	
	/// <summary>
	/// An existing key is left untouched. Otherwise the dictionary is rebuilt in its current order
	/// with the new item inserted just before the first unequipped entry whose experience is at
	/// most its own, or at the end: [E equipped 9, A 7, B 3] plus a new item with 5 gives E, A,
	/// new, B.
	/// </summary>
	public void ItemListAdd(int key,Item item)
	{
		if(ItemList.ContainsKey(key))
		{
			return ;
		}
		Dictionary<int,Item> metmp = new Dictionary<int, Item> ();
		foreach(KeyValuePair<int,Item> item1 in ItemList)
		{
			metmp.Add(item1.Key,item1.Value);
		}
		// This clears the global player's list while the adds below go to this instance's
		// ItemList; the two coincide when called on DataMgr.PlayerSelf, as ItemExpChanged does.
		DataMgr.PlayerSelf.ItemList.Clear();
		bool IsRightPos = false;
		int val1 = item.Prop.Get<int>(ItemPropType.experience);
		foreach(KeyValuePair<int,Item> metmpitem in metmp)
		{
			int val = metmpitem.Value.Prop.Get<int>(ItemPropType.experience);
			EquipPos metmpitemEquip = metmpitem.Value.Prop.Get<EquipPos>(ItemPropType.equipPos);
			// The >= puts the new item ahead of an unequipped entry with equal experience;
			// equipped entries are never passed over.
			if(val1 >= val && !IsRightPos && metmpitemEquip == EquipPos.PosNone)
			{
				ItemList.Add(key,item);
				IsRightPos = true;
			}
			
			ItemList.Add(metmpitem.Key,metmpitem.Value);
		}
		
		if(!IsRightPos)
		{
			ItemList.Add(key,item);
		}
	}
	
	public static void ItemListEquip(int key)
	{
		Item item = null ;
		DataMgr.PlayerSelf.ItemList.TryGetValue(key,out item);
		
		// An unknown key or an item already marked as equipped leaves the list unchanged.
		if(item == null ) return;
		
		EquipPos itemEquip = item.Prop.Get<EquipPos>(ItemPropType.equipPos);
		if(itemEquip != EquipPos.PosNone) return ;
		
		bool IsRightPos = false;
		Dictionary<int,Item> metmp = new Dictionary<int, Item> ();
		foreach(KeyValuePair<int,Item> item1 in DataMgr.PlayerSelf.ItemList)
		{
			metmp.Add(item1.Key,item1.Value);
		}
		
		DataMgr.PlayerSelf.ItemList.Clear();
		
		// Re-adds the equipped entries first, in their current order.
		foreach(KeyValuePair<int,Item> metmpitem in metmp)
		{
			EquipPos itemEquip1 = metmpitem.Value.Prop.Get<EquipPos>(ItemPropType.equipPos);
			if(itemEquip1 != EquipPos.PosNone)
			{
				DataMgr.PlayerSelf.ItemList.Add(metmpitem.Key,metmpitem.Value);
			}
		}
		int val1 = item.Prop.Get<int>(ItemPropType.experience);
		foreach(KeyValuePair<int,Item> metmpitem in metmp)
		{
			int val = metmpitem.Value.Prop.Get<int>(ItemPropType.experience);
			// Skips the moved item and entries already re-added; the item is inserted before the
			// first remaining entry with experience at most its own, or appended below if none
			// qualifies.
			if(metmpitem.Key == key || DataMgr.PlayerSelf.ItemList.ContainsKey(metmpitem.Key) ) continue;
			
			if(val1 >= val && !IsRightPos)
			{
				DataMgr.PlayerSelf.ItemList.Add(key,item);
				IsRightPos = true;
			}
			
			DataMgr.PlayerSelf.ItemList.Add(metmpitem.Key,metmpitem.Value);
		}
		
		if(!IsRightPos)
		{
			DataMgr.PlayerSelf.ItemList.Add(key,item);
		}
	}
	
	public static void ItemExpChanged(int key)
	{
		Item item = null ;
		DataMgr.PlayerSelf.ItemList.TryGetValue(key,out item);
		if(item == null) return;
		
		// Removal must come first because ItemListAdd returns early for a key still present; no
		// callbacks fire and Equips is untouched.
		DataMgr.PlayerSelf.ItemList.Remove(key);
		DataMgr.PlayerSelf.ItemListAdd(key,item);
	}
	
	public int GetBaoXiangBuyCount(int baoXiangTypeID)
	{
		int num = 0 ;
		// TryGetValue sets num to 0 for a type with no recorded count.
		BaoXiangInfo.TryGetValue(baoXiangTypeID, out num);
		return num;
	}
	
	public int GetMainTowerLevel()
	{
		int towerExp = 0;
		int towerid = XUtil.IDStrToInt("IB01");
		Item item = null;
		// The value returned is the experience of the first item of a fixed type id, or 0 when the
		// player has none.
		int itemid = GetFirstItemByTypeID (towerid);
		if (DataMgr.PlayerSelf.ItemList.TryGetValue (itemid, out item)) {
			towerExp = item.Prop.Get<int>(ItemPropType.experience);
		}
		
		return towerExp;
	}
	
	public static int GetUnitTypeIdByItemId(int itemId)
	{
		int unitTypeId = 0;
		Item item = null;
		// Item id to type id to the config's iUnitId, giving 0 when either lookup fails; this
		// reads CfgProps directly, while GetEquipedUnit uses GetCfg.
		if(DataMgr.PlayerSelf.ItemList.TryGetValue(itemId,out item))
		{
			int typeId = item.Prop.Get<int>(ItemPropType.typeid);
			
			ItemCfgProp proItemCfg = null;
			DataMgr.ItemCfgs.CfgProps.TryGetValue(typeId,out proItemCfg);
			if(proItemCfg != null)
			{
				unitTypeId = proItemCfg.Get<int>(ItemCfgPropType.iUnitId);
			}
		}
		
		return unitTypeId;
	}

}
