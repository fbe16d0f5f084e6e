namespace Battle
{
	/// <summary>
	/// Layers of the battle scene: role bodies are raycast on BattleConfig.battleRoleLayer.
	/// </summary>
	public enum LayEnum
	{
		ROLE = 10,
	}
}
