namespace Battle
{
	/// <summary>
	/// Keys of the PvP part of the result that Game.BattleResultCallBack returns.
	/// </summary>
	public class Pvp
	{
		public static string BATTLE_NAME_MODLE = "mode";
		public static string BATTLE_REWARD = "jjcAward";
	}
}
