namespace Battle
{
	/// <summary>
	/// Shared battle constants: the role states that Battle sets on every soldier, the time the
	/// result bars take to fill, and the steps of one exp row on the win panel.
	/// </summary>
	public class StaticData
	{
		public static byte STATE_IDLE = (byte)BattleRole.STATE_INDEX.STATE_BATTLE_WAIT;
		public static byte STATE_WIN = (byte)BattleRole.STATE_INDEX.STATE_BATTLE_WIN;

		//结算界面经验条、活力条的变化时间(秒)
		public static float DELAY_TIME = 1.5f;

		//经验条的步骤：入场、等待、增长、升级
		public static byte ADD_EXP_STEP_INIT = 0;
		public static byte ADD_EXP_STEP_INTO = 1;
		public static byte ADD_EXP_STEP_UPDATE = 2;
		public static byte ADD_EXP_STEP_LVUP = 3;
	}
}
