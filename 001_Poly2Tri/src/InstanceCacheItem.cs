/*
 * Pairs a cached object with the id of the prefab it came from.
 */
using UnityEngine;

public class InstanceCacheItem
{
	public int prefabId;
	public Object obj;
	public InstanceCacheItem(int prefabId, Object obj)
	{
		this.prefabId = prefabId;
		this.obj = obj;
	}
}
