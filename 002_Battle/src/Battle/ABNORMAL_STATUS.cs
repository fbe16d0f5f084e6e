namespace Battle
{
	/// <summary>
	/// Buff types beyond BuffLib.BUFF_TYPE that BattleRole.isInAbnormalStatus is asked about.
	/// </summary>
	public enum ABNORMAL_STATUS
	{
		SMOCKED = 37,	//烟雾中
	}
}
