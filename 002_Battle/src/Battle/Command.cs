/*
 * Holds one role's battle order (its type, target, skill or item) together with the results
 * produced for it. Results live in a list created on first use. addBattleResult appends to it, the
 * setBattleResult overloads replace the whole list, and getBattleResultByTargetId returns the
 * first result aimed at a given role.
 */
using System.Collections;

namespace Battle
{
	public class Command
	{
		public byte commandType;
		public enum TYPE
		{
			NONE = 0,
			ATTACK	= 1,
			SKILL	= 2,
			DEFENCE = 3,
			ITEM = 4,
			ESCAPE = 5,
			AUTO = 6,//我方下回合进入AUTO状态时应显示身体
            ESCAPE_FAIL = 7,
		}
        /// <summary>
        /// A single shared instance. Results added to it are seen by every holder of this
        /// reference.
        /// </summary>
        public static Command noneActCommand = new Command();
		public int targetId;//目标角色Id
		public int skillNum;		//技能编号
        public int[] skillTargetIds;
		public int itemType;		//道具Type前排/后排等
		public int itemNum;		//道具编号后一位代表数量
        public int usedMP;//cmd.skill.mcost*skillLv/10;//技能mp消费,历史服务器计算公式为这样
        public string alert;
	    private ArrayList battleResults; // 记录多个战斗结果

        /// <summary>
        /// Returns null when no results have been set or none targets id. With several results for
        /// the same role, only the first is found.
        /// </summary>
        public BattleResult getBattleResultByTargetId(int id)
	    {
            for (int i = 0; battleResults != null && i < battleResults.Count; i++) {
                BattleResult result = (BattleResult)battleResults[i];
                if (result.toRoleId == id) {
                    return result;
                }
            }
            return null;
	    }
		
	    public ArrayList getBattleResults()
        {
            return this.battleResults;
	    }

	    public void addBattleResult(BattleResult result)
	    {
            if (battleResults == null) {
                battleResults = new ArrayList();
            }
            battleResults.Add(result);
	    }

        public void setBattleResult(BattleResult result)
        {
            this.battleResults = new ArrayList();
            battleResults.Add(result);
        }

        /// <summary>
        /// A null array leaves an empty list, whereas a new Command has a null list until a result
        /// is added.
        /// </summary>
        public void setBattleResult(BattleResult[] results)
        {
            this.battleResults = new ArrayList();
            for (int i = 0; results != null && i < results.Length; i++) {
                this.battleResults.Add(results[i]);
            }
        }
	}
}
