namespace Battle
{
	/// <summary>
	/// What a recover item does, held in args[0] of its row.
	/// </summary>
	public enum BATTLE_ITEM_RECOVER
	{
		ADD_HP = 1,
		ADD_MP = 2,
		SMOKE = 3,	//烟雾弹
	}
}
