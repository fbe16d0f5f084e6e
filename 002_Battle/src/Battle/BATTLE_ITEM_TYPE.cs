namespace Battle
{
	/// <summary>
	/// Item kinds. ItemFixData.type is 1 for a consumable and 2 for a creature card, so RECOVER and
	/// ATTACH share those numbers; column 5 of the consumeItem table holds RECOVER or SKILL.
	/// </summary>
	public enum BATTLE_ITEM_TYPE
	{
		RECOVER = 1,	//恢复
		ATTACH = 2,		//捕捉卡片
		SKILL = 3,		//技能道具
	}
}
