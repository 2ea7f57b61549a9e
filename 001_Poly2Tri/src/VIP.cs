/*
 * Base for VIP levels. CreateVIP maps a level number to a subclass by name, creates it, stores the
 * level in its properties and then calls Init.
 */
using UnityEngine;

public abstract class VIP
{
	public const int MaxPrivilege = 5;
	public const int MaxReward = 5;
	
	public abstract void Init();
	
	private VIPProp m_prop = new VIPProp();
	public VIPProp Prop
	{
		get{return m_prop;}
	}
	
	/// <summary>
	/// 创建VIP对象
	/// level: VIP等级
	/// </summary>
	public static VIP CreateVIP(int vipLv)
	{
		string typeName = "VIP" + vipLv;
		System.Type type = System.Type.GetType(typeName);
		
		VIP vip = null;
		// Level 3 looks up the type "VIP3"; when no such type exists, null is returned.
		if (type != null)
		{
			vip = (VIP) System.Activator.CreateInstance(type);
			vip.Prop.Set<int>(VIPPropType.level, vipLv);
			vip.Init();
		}
		
		return vip;
	}
}
