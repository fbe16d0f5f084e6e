/// <summary>
/// Where a random-encounter battle starts: its value is the act that Game.SendBattle sends
/// (NetAct.ACT_SCENE_RAN_BATTLE in a scene, NetAct.ACT_COPYMAP_RANDOMBATTLE in a dungeon).
/// </summary>
public enum BattleField
{
	Type_Random = NetAct.ACT_SCENE_RAN_BATTLE,
	Type_CopyMap = NetAct.ACT_COPYMAP_RANDOMBATTLE,
}
