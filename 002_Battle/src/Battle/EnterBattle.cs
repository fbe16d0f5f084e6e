/*
 * Forwards battle entry and replay requests. Live battles and replays by id go through Net, while
 * a replay from a file passes the file's text to Battle.battleReplay with false.
 */
namespace Battle
{
    public class EnterBattle
    {
        public static void startBattle(int type, int eventId, int pkPlayerId)
    	{
            Net.enterBattle(type, eventId, pkPlayerId);
    	}

        public static void battleReplay(long battleId)
        {
            Sdk.Print.printWarning("回放" + battleId);
            Net.battleReplay(battleId);
        }

        public static void battleReplay(string filepath)
        {
            Battle.battleReplay(Sdk.Tools.readTextFile(filepath), false);
        }
    }
}
