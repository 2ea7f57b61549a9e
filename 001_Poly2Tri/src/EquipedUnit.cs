public class EquipedUnit
{
	public int itemTypeId;		// 装备清单
	public int unitTypeId;
	public int level;
	public int wave;			// 分裂时属于第几波第几个
	/// <summary>
	/// A flag of 1 means the unit is frozen.
	/// </summary>
	public int flag;			// 标志位，纯粹为了记录出自于哪些少数几种情况，比如分裂, flag为1为被冰冻住

	public EquipedUnit(int itemTypeId, int unitTypeId, int level, int wave = 0, int flag = 0)
	{
		this.itemTypeId = itemTypeId;
		this.unitTypeId = unitTypeId;
		this.level = level;
		this.wave = wave;
		this.flag = flag;
	}
}
