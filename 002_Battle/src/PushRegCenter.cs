/*
 * Creates one instance of each feature's push listener at startup. The locals are never read, so
 * any registration has to happen inside the listener constructors, and adding a feature means
 * adding a line here.
 */
using UnityEngine;
using static Games.Game;

public class PushRegCenter {
	private const string TAG = "PushRegCenter ";
	
	public static void  RegisterAllListener()
	{
		MyPushListener mpl = new MyPushListener();
		MyMessageUI.MyPushListener mmpl = new MyMessageUI.MyPushListener();
		Battle.BattlePushListener bbpl = new Battle.BattlePushListener();
		TeamUI.MyPushListener tmpl = new TeamUI.MyPushListener();
		AthleticsUI.MyPushListener idpl = new AthleticsUI.MyPushListener();
		AthleticsKingUI.MyPushListener aukpl = new AthleticsKingUI.MyPushListener();
		AthleticsRandomUI.MyPushListener arpl = new AthleticsRandomUI.MyPushListener();
		CopyMapUI.MyPushListener bcpl = new CopyMapUI.MyPushListener();
		MyMailUI.MyPushListener ap = new MyMailUI.MyPushListener ();
		ShopCityUI.ShopCityUIPushListener spl = new ShopCityUI.ShopCityUIPushListener ();
		AuctionUI.AuctioinUIPushListener aupl = new AuctionUI.AuctioinUIPushListener ();
		DailyBossUI.DailyBossUIPushListener dbupl = new DailyBossUI.DailyBossUIPushListener ();
		FamilyBlessUI.FamilyBlessPushListener fbpl = new FamilyBlessUI.FamilyBlessPushListener ();
		FamilyUI.FamilyUIPushListener fupl = new FamilyUI.FamilyUIPushListener ();
		FamilyApplyUI.FamilyApplyPushListener fapl = new FamilyApplyUI.FamilyApplyPushListener ();
		FamilyNoteUI.FamilyNotePushListener fnpl = new FamilyNoteUI.FamilyNotePushListener ();
		FamilyBuildingUI.FamilyBuildingPushListener fbpl2 = new FamilyBuildingUI.FamilyBuildingPushListener ();
		FamilyKnowledgeRaceUI.FamilyRaceUIPushListener frup = new FamilyKnowledgeRaceUI.FamilyRaceUIPushListener ();
		FamilyLivenessUI.FamilyLivenessPushListener flp = new FamilyLivenessUI.FamilyLivenessPushListener ();
		FamilySkillUI.FamilySkillPushListener fskp = new FamilySkillUI.FamilySkillPushListener ();
		SysMsg.SysMsgPushListener ssm = new SysMsg.SysMsgPushListener ();
	}
}
