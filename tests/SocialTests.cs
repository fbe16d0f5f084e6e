using System;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The social jobs as the player reaches them: friends, mail, team, tasks and NPC dialogs, the
	/// family's other acts, the photo, voice and assistant screens.
	/// </summary>
	public class SocialTests
	{
		const string A = "GameRoot/UI_Root/Camera/Anchor/";
		const string Social = A + "Panel-SocialContactUI/";
		const string Operate = "TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/";
		const string Talk = A + "Panel-MainChatUI/UI_RealTimeTalk/";

		static string[] AddFriend(string name) => new[]
		{
			"click " + Social + "TF-LeftBottom/IBtn-Left", "wait 1",
			"type " + Social + "Panel-AddFriendUI/TF-InputFriend/Input-NameOrId " + name,
			"click " + Social + "Panel-AddFriendUI/IBtn-SearchOne-Ok", "wait 1",
			"click " + Social + "Panel-AddFriendUI/ImgBtn-AddFriend-OK", "wait 2",
		};

		[Fact]
		public void AFriendIsDeletedAndGivenFlowersWhichTheDiamondsMustCoverAndATeamTalksByVoiceAndIsDissolved()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-501", "wait 2")
				.Then(AddFriend("凌霄")).Then(AddFriend("碧瑶")).Then(
				"print",
				"click " + Social + "TF-LeftBottom/IBtn-Right",
				"click " + Social + "TF-LeftMiddle/Panel-Left-List/Grid/Person-0001-20002",
				"click " + Social + "TF-LeftBottom/IBtn-Left", "wait 1",
				"click " + Operate + "Btn-OK", "wait 1",
				"print",
				"click " + Social + "TF-Top/Btn-Close",
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-501", "wait 2",
				"click " + Social + "TF-RightBottom/Btn-Flower",
				"click " + Social + "Panel-FlowerUI/TF-FlowerList/Spr-Flower-1/IBtn-Flower-1", "wait 0.5",
				"print",
				"click " + Social + "Panel-FlowerUI/TF-FlowerList/Spr-Flower-3/IBtn-Flower-3", "wait 0.5",
				"click " + Operate + "Btn-OK", "wait 0.3",
				"click " + Social + "Panel-FlowerUI/TF-FlowerList/Spr-Flower-3/IBtn-Flower-3", "wait 0.5",
				"click " + Operate + "Btn-OK", "wait 0.3",
				"print",
				"click " + Social + "TF-Top/Btn-Close",
				"click GameRoot/MainUI/Team/Menu-802", "wait 1",
				"click " + A + "Panel-TeamUI/ImgBtn-CreateTeam", "wait 1",
				"click " + A + "Panel-TeamUI/Btn-Close", "wait 1",
				"click " + Talk + "TalkChannel/Spr_CurCha",
				"click " + Talk + "TalkChannel/Spr_TalkChannel/Lab_Cha2", "wait 0.3",
				"print",
				"click " + Talk + "TalkChannel/Spr_CurCha",
				"click " + Talk + "TalkChannel/Spr_TalkChannel/Lab_Cha3", "wait 1",
				"click " + Talk + "Spr_Mic", "wait 0.5",
				"print",
				"click GameRoot/MainUI/Team/Menu-802", "wait 1",
				"click " + Operate + "Btn-OK", "wait 0.3",
				"print",
				"click " + A + "Panel-MainChatUI/Panel-ChatBox",
				"click " + A + "Panel-Bigchat/Tab3",
				"type " + A + "Panel-Bigchat/Input 集合",
				"click " + A + "Panel-Bigchat/Send", "wait 0.3",
				"print",
				"click " + A + "Panel-Bigchat/Close",
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-501", "wait 2",
				"click " + Social + "TF-Top/Btn-3", "wait 0.5",
				"type " + A + "Panel-TakePhotoUI/Panel-Right/Input-Desc 今天去了野外",
				"click " + A + "Panel-TakePhotoUI/Panel-Right/ImgBtn-Submit", "wait 0.3",
				"print"));
			Assert.Contains("Btn-1/Lab-Count: 0/2", screen);
			Assert.Contains("Btn-1/Lab-Count: 0/1", screen);
			Assert.DoesNotContain("-20002/Lab-Name", screen.Substring(screen.IndexOf("Lab-Count: 0/1")));
			Assert.Contains("赠送鲜花给凌霄成功！", screen);
			Assert.Contains("Lab-Flower: 90", screen);
			Assert.Contains("Label-Content: 钻石不足", screen);
			Assert.Contains("Label-Content: 无家族，无法开启家族语聊", screen);
			// The team's voice room (act 454) is joined through the voice SDK, and the mic opens in it.
			Assert.Contains("Lab_CurCha: 队伍", screen);
			Assert.Contains("Lab_MicOnOff: 已开", screen);
			Assert.Contains("Label-Content: 队伍已解散", screen);
			Assert.Contains("消息发送失败 : 你还没有加入队伍", screen);
			// The album (act 851) holds no photo yet, so its note is refused (855).
			Assert.Contains("== TakePhotoUI", screen);
			Assert.DoesNotContain("服务器暂不支持此操作", screen);
			Assert.Contains("Label-Content: 请先上传照片", screen);
		}

		[Fact]
		public void AMailsAttachmentIsTakenTheTakenDeletedAndAMailSentForItsFee()
		{
			const string Mail = A + "Panel-MyMailUI/";
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-501", "wait 2")
				.Then(AddFriend("凌霄")).Then(AddFriend("碧瑶")).Then(
				"click " + Social + "TF-Top/Btn-Close",
				"click GameRoot/MainUI/Menu-904", "wait 1",
				"click " + Mail + "TF-Inbox/Panel-Mail-List/Grid/TF-MailInfo-0001", "wait 1",
				"print",
				"click " + Mail + "TF-Inbox/TF-Right/TF-MailContent/IBtn-Gains", "wait 0.5",
				"print",
				"click " + Mail + "TF-Inbox/IBtn-DeleteMail", "wait 1.5",
				"print",
				"click " + Mail + "Panel-TopButton/Btn-Outbox", "wait 1",
				"click " + Mail + "TF-Outbox/IBtn-Send", "wait 0.3",
				"print",
				"click " + Mail + "TF-Outbox/TF-LeftDown/Panel-FriendList/Grid/friend-0000/Lab-NameAndLv-20001",
				"type " + Mail + "TF-Outbox/TF-RightDown/Input-Title 问候",
				"type " + Mail + "TF-Outbox/TF-RightDown/Input-Content 明日同去野外",
				"click " + Mail + "TF-Outbox/IBtn-Send", "wait 0.5",
				"print",
				"click " + Mail + "TF-Outbox/TF-LeftDown/Panel-FriendList/Grid/friend-0000/Lab-NameAndLv-20001",
				"click " + Mail + "TF-Outbox/TF-LeftDown/Panel-FriendList/Grid/friend-0000/Lab-NameAndLv-20002",
				"click " + Mail + "TF-Outbox/TF-RightUp/Btn-Names-Look", "wait 0.3",
				"print"));
			// Each part: the mail screen of one print, the main screen, then the next print's alerts.
			string[] parts = screen.Split("== MyMailUI");
			Assert.Contains("TF-VirGoodsItem(Clone)/Lab-Count: 500", parts[1]);
			Assert.Contains("获取成功！", parts[1]);
			Assert.Contains("Lab-Money: 1500", parts[2]);
			Assert.DoesNotContain("TF-MailInfo-0000/Lab-Name", parts[3]);
			Assert.Contains("请选择发送的好友！", parts[3]);
			Assert.Contains("发送成功！", parts[4]);
			Assert.Contains("Lab-Money: 1400", parts[5]);
			Assert.Contains("Lab-NameAndLvO-0: 凌霄 Lv.35", parts[5]);
			// A second receiver whose name fills the row's rest in the full list (2 characters, 3 wide).
			Assert.Contains("TF-Names/Lab-Names(Clone)[3]: 碧瑶", parts[6]);
		}

		[Fact]
		public void ATasksFindPathWalksToTheNpcsDialogAndATalkFinishesASideTask()
		{
			const string Dialog = A + "UI_NpcDialog/";
			const string Side = Dialog + "Root_AllOpt/Opt_Task_[f2d724][支] 拜访族务管事";
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"click GameRoot/MainUI/Task/Spr_MainTaskBg1/Menu-902", "wait 1",
				"click " + A + "UI_Task/Root_Task/List_Task/Grid/TaskItem99192_1002/Btn-FindPath", "wait 6",
				"print",
				"click " + Side + "[4f9aff]   (可接)", "wait 1",
				"click " + Dialog + "Btn_Accept", "wait 8",
				"click " + Side + "[f0ff00]   (对话完成)", "wait 3",
				"print",
				"click " + Side + "[00ff00]   (已完成)", "wait 1",
				"click " + Dialog + "Btn_Accept", "wait 3",
				"print"));
			string[] parts = screen.Split("== NpcDialogUI");
			Assert.Contains("Lab_NpcName: 杂货商", parts[1]);
			Assert.Contains("Lab_NpcName: 族务管事", parts[2]);
			Assert.Contains("拜访族务管事[00ff00]   (已完成)", parts[2]);
			Assert.Contains("Lab-Money: 1100", parts[parts.Length - 1]);
		}

		/// <summary>The other half of SocialTests, a class of its own so that its player runs go side by side with the first half's.</summary>
		public class More
		{
			[Fact]
			public void AFamilysLivenessChestIsTakenTheNextRefusedAndItsMasterLeavingDissolvesIt()
			{
				const string Apply = A + "Panel-FamilyApplyUI/Panel-Right/FamilyCreator/Backgrounds/";
				const string Chat = A + "Panel-Bigchat/";
				const string Liveness = A + "Panel-FamilyLivenessUI/Panel-Right/";
				string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-1501", "wait 2",
					"type " + Apply + "Input-create 云飞阁",
					"click " + Apply + "Btn-create", "wait 3",
					"click " + A + "Panel-FamilyUI/Btn-close", "wait 1",
					"click " + A + "Panel-MainChatUI/Panel-ChatBox",
					"click " + Chat + "Tab4",
					"type " + Chat + "Input 大家好", "click " + Chat + "Send",
					"type " + Chat + "Input 一起升级", "click " + Chat + "Send", "wait 2",
					"click " + Chat + "Close",
					"touch GameRoot/Game_Root/GameScene/Npc/族务管事", "wait 6",
					"click " + A + "UI_NpcDialog/Root_AllOpt/Opt_Common_家族活跃", "wait 2",
					"print",
					"click " + Liveness + "Content/Btn-receive", "wait 0.5",
					"click " + Liveness + "PageControl/Btn-rightarrow",
					"click " + Liveness + "Content/Btn-receive", "wait 0.3",
					"print", "wait 1",
					"click " + Liveness + "Btn-close", "wait 1",
					Screens.OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-1501", "wait 2",
					"click " + A + "Panel-FamilyUI/Btn-exitFamily", "wait 0.5",
					"click " + Operate + "Btn-OK", "wait 1",
					"print"));
				string[] parts = screen.Split("== FamilyLivenessUI");
				Assert.Contains("Chests/00/Lab-tip: [00ff00]可领取[-]", parts[1]);
				Assert.Contains("Label-Content: 家族活跃度不足", parts[1]);
				Assert.Contains("Chests/00/Lab-tip: [f6e022]已领取[-]", parts[2]);
				string last = screen.Substring(screen.LastIndexOf("== FamilyApplyUI"));
				Assert.Contains("FamilyID_101/Lab-family: 青云阁", last);
				Assert.DoesNotContain("云飞阁", last);
			}

			[Fact]
			public void AFamilyTaskFromTheFamilysEnvoyIsFinishedByATalkAndItsTasksRefreshedOnceFree()
			{
				const string Apply = A + "Panel-FamilyApplyUI/Panel-Right/FamilyCreator/Backgrounds/";
				const string Tasks = A + "UI_Task/Root_FamilyTask/";
				string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-1501", "wait 2",
					"type " + Apply + "Input-create 云飞阁",
					"click " + Apply + "Btn-create", "wait 3",
					"click " + A + "Panel-FamilyUI/Btn-close", "wait 1",
					"touch GameRoot/Game_Root/GameScene/Npc/家族使者", "wait 6",
					"print",
					"click " + Tasks + "Btn_Accepted", "wait 1",
					"click " + Tasks + "Root_FamilyTaskCount/Btn_Refresh", "wait 0.3",
					"print",
					"click " + A + "UI_Task/Top/Btn-Close", "wait 1",
					"touch GameRoot/Game_Root/GameScene/Npc/杂货商", "wait 6",
					"click " + A + "UI_NpcDialog/Root_AllOpt/Opt_Task_[f2d724][族] 巡视新手村[f0ff00]   (对话完成)", "wait 3",
					"touch GameRoot/Game_Root/GameScene/Npc/家族使者", "wait 6",
					"click " + Tasks + "Btn_Accepted", "wait 1",
					"print",
					"click " + A + "UI_Task/Top/Btn-Close", "wait 1").Then(Sessions.Return).Then(
					"touch GameRoot/Game_Root/GameScene/Npc/家族使者", "wait 6",
					"print",
					"click " + Tasks + "Btn_Accepted", "wait 1",
					"click " + A + "UI_Task/Top/Btn-Close", "wait 1",
					"click GameRoot/MainUI/Task/TaskRoot2/TaskList/Grid/TaskItem93994_2002", "wait 3",
					"click " + A + "UI_NpcDialog/Root_AllOpt/Opt_Task_[f2d724][族] 拜会族务管事[f0ff00]   (对话完成)", "wait 9",
					"click " + Tasks + "Btn_Accepted", "wait 1",
					"print",
					"click " + Tasks + "Root_FamilyTaskCount/Btn_Refresh", "wait 1",
					"click " + Tasks + "Root_FamilyTaskCount/Btn_Refresh", "wait 0.3",
					"print",
					"click " + A + "UI_Task/Top/Btn-Close", "wait 1",
					"click GameRoot/MainUI/SmallMap/Base2-SmallMap/bg_SmallMap", "wait 1",
					"click " + A + "Panel-Bigmap/List/Lab-Object[2]", "wait 8",
					"touch GameRoot/Game_Root/GameScene/Npc/杂货商", "wait 4",
					"print"));
				string[] parts = screen.Split("== UI_Task");
				Assert.Contains("TaskItem99394_2001/Lab-TaskName: [000000][族] 巡视新手村", parts[1]);
				Assert.Contains("Label-Content: 抱歉，您已接取家族任务，请先放弃", parts[1]);
				// Handed in: the task's 300 金币 and the day's count.
				Assert.Contains("Lab_FamilyTaskCount: [00ff00]1 [ffffff]/ 5", parts[3]);
				// The hand-in's reply brings a new task while the day's count allows (the offer's first not on the list).
				Assert.Contains("TaskItem99394_2001/Lab-TaskName: [000000][族] 巡视新手村", parts[3]);
				Assert.Contains("Lab-Money: 800", parts[3]);
				// The first refresh is free, the second costs 10 diamonds, bound ones first.
				Assert.Contains("Lab-DiamondBind: 100", parts[3]);
				// After a return the day's count comes with the login data (factask).
				Assert.Contains("Lab_FamilyTaskCount: [00ff00]1 [ffffff]/ 5", parts[4]);
				// The second, a talk with 族务管事 (his dialog reached from the task's line): done, the role walks on into
				// 家族领地 to the envoy (npc_map.txt), whose list hands it in for 200 金币.
				Assert.Contains("Lab-Money: 1000", parts[5]);
				Assert.Contains("UILabel[2]: 家族使者", parts[5]);
				Assert.DoesNotContain("杂货商", parts[5].Substring(parts[5].IndexOf("== MGRNames")));
				Assert.Contains("Lab_FamilyTaskCount: [00ff00]2 [ffffff]/ 5", parts[6]);
				Assert.Contains("Lab_NeedDiamond: [ff0000]10", parts[6]);
				Assert.Contains("Lab-DiamondBind: 90", parts[6]);
				// Back on 新手村 by the big map's label, the camera follows the role to its entry: the grocer's touch reaches him.
				Assert.Contains("Lab_NpcName: 杂货商", screen.Substring(screen.LastIndexOf("== NpcDialogUI")));
				Assert.DoesNotContain("Exception", screen);
			}
		}

		/// <summary>The team's two-player runs, a class of their own so that they go side by side with More's.</summary>
		public class Teams
		{
			[Fact]
			public void ARoleEnteringTheMapIsSeenByALeaderWhoTakesHimInAndSeesHimWalkOffAndLeave()
			{
				// The leader's screen shows his coming onto the map, his leaving the team and nothing between nor after:
				// the apply (push 452) only fills the mail's request list, his walk and his going out show no text, so
				// fixed margins after what is shown stay for those.
				string[] leader = Sessions.LogIn("abc123", "云飞").Then(
					"click GameRoot/MainUI/Team/Menu-802", "wait 1",
					"click " + A + "Panel-TeamUI/ImgBtn-CreateTeam", "wait 1",
					"click " + A + "Panel-TeamUI/Btn-Close", "wait 40 until UILabel[5]: 碧落", "wait 16",
					"print",
					"click GameRoot/MainUI/Menu-904", "wait 2",
					"click " + A + "Panel-MyMailUI/Panel-TopButton/Btn-Request", "wait 1",
					"print",
					"click " + A + "Panel-MyMessageUI/Root-Request/List/Table/RequestItem0000/Btn-Ok", "wait 0.5",
					"print", "wait 40 until 碧落退出队伍了", "wait 10",
					"touch GameRoot/Game_Root/碧落,id=10002", "wait 15",
					"print", "touch GameRoot/Game_Root/碧落,id=10002");
				// The second role enters the world once the team is made, so the team is among the map's. Taken in, he
				// stays a while, so that the leader has shown his joining before he leaves.
				string[] member = new[] { "wait 12" }.Concat(Sessions.LogIn("xyz789", "碧落")).ToArray().Then(
					"wait 2",
					"click GameRoot/MainUI/Team/Menu-802", "wait 2",
					"print",
					"click " + A + "Panel-TeamUI/List/Item_云飞/Btn-Apply", "wait 0.5",
					"print", "wait 40 until Team/Member/MemberItem1", "wait 3",
					"click GameRoot/MainUI/Team/Menu-802", "wait 1",
					"click " + Operate + "Btn-OK", "wait 0.5",
					"print",
					"click GameRoot/MainUI/SmallMap/Base2-SmallMap/bg_SmallMap", "wait 1",
					"click " + A + "Panel-Bigmap/List/Lab-Object[6]", "wait 10",
					"click GameRoot/MainUI/SmallMap/Base2-SmallMap/Menu-908", "wait 1",
					"click " + A + "UI_GameSet/Panel-Right/ImgBtn-changeServer", "wait 3");
				var (first, second) = PlayerRun.PlayTogether(leader, member);
				Assert.Contains("List/Item_云飞/Lab-Name: 云飞", second);
				Assert.Contains("Label-Content: 申请已发出，等待对方确认", second);
				Assert.Contains("RequestItem0000/Lab-Title: 碧落申请入队，确定同意吗？", first);
				// The leader sees him come onto the map (push 1059) and, taken in (act 2005), join (push 453).
				string[] names = first.Split("== MGRNames").Select(n => n.Substring(0, n.IndexOf("\n==", StringComparison.Ordinal) + 1)).ToArray();
				Assert.Contains(": 碧落\n", names[1]);
				Assert.Contains("Label-Content: “碧落”加入队伍", first);
				Assert.Contains("Team/Member/MemberItem1/Lab-Lv: 1", first);
				// The request is answered and gone; the member leaves the team (2008).
				Assert.DoesNotContain("RequestItem0000", first.Substring(first.LastIndexOf("== MyMessageUI")));
				Assert.Contains("Label-Content: 您已离队", second);
				// His walk to 家族领地's exit (push 1051) takes him off the leader's screen, and his going out of the world (1060) off the map:
				// a touch on him then finds nothing.
				Assert.Contains("Player: not on the screen: GameRoot/Game_Root/碧落,id=10002", first);
				Assert.DoesNotContain(": 碧落\n", names[^1]);
				Assert.Contains("Player: nothing at GameRoot/Game_Root/碧落,id=10002", first);
			}

			[Fact]
			public void ALeaderWhoseInviteIsRefusedInvitesAgainAndTakesHisMemberIntoTheFieldAndAcrossIt()
			{
				const string Invite = A + "Panel-TeamUI/List/Item_碧落/Btn-Invite", Request = A + "Panel-MyMessageUI/Root-Request/List/Table/RequestItem0000/";
				string[] leader = new[] { "wait 4" }.Concat(Sessions.LogIn("abc123", "云飞")).ToArray().Then(
					"click GameRoot/MainUI/Team/Menu-802", "wait 1",
					"click " + A + "Panel-TeamUI/ImgBtn-CreateTeam", "wait 1.5",
					"click " + Invite, "wait 40 until 您的组队邀请被碧落拒绝",
					"print",
					// The same role is invited again once the invite's 10 s are over and its button is back.
					"wait 40 until [click] " + Invite,
					"click " + Invite, "wait 40 until Team/Member/MemberItem1",
					// The team's new member's effect (5 s) holds the leader still; then he leaves the team's screen.
					"wait 5",
					"click " + A + "Panel-TeamUI/Btn-Close", "wait 2",
					"click GameRoot/MainUI/Menus-Right/Menu-1204",
					"click " + A + "Panel-WorldMap/Tex-WorldMap",
					"click " + A + "Panel-WorldMap/Tex-WorldMap/TF-Icon/Str-MapIcon", "wait 12",
					"click GameRoot/MainUI/SmallMap/Base2-SmallMap/bg_SmallMap",
					"click " + A + "Panel-Bigmap/List/Lab-Object", "wait 10",
					"print");
				// An invite (push 451) only fills the mail's request list, and the leader's walk does not move the
				// member's position label: the member opens his mail a while after the leader has come onto the map
				// and after his refusal, and touches 猎户 a while after the leader's map change has brought him along.
				string[] member = Sessions.LogIn("xyz789", "碧落").Then(
					"wait 40 until UILabel[5]: 云飞", "wait 12",
					"click GameRoot/MainUI/Menu-904", "wait 1",
					"click " + A + "Panel-MyMailUI/Panel-TopButton/Btn-Request", "wait 1.5",
					"click " + Request + "Btn-Cancel",
					"click " + A + "Panel-MyMessageUI/Top/Btn-Close", "wait 9",
					"click GameRoot/MainUI/Menu-904", "wait 1",
					"click " + A + "Panel-MyMailUI/Panel-TopButton/Btn-Request", "wait 1",
					"click " + Request + "Btn-Ok", "wait 40 until SmallMap/Lab_MapName: 野外", "wait 2",
					"print", "wait 20",
					"touch GameRoot/Game_Root/GameScene/Npc/猎户");
				var (first, second) = PlayerRun.PlayTogether(leader, member);
				// The refusal (act 2003 with 1) is told to the leader (push 459); the second invite is taken.
				Assert.Contains("Label-Content: 您的组队邀请被碧落拒绝", first);
				Assert.Contains("Team/Member/MemberItem1/Lab-Lv: 1", second);
				// The leader's map change (1551) takes the member along (push 462): on 野外 beside him.
				Assert.Contains("SmallMap/Lab_MapName: 野外", second);
				Assert.Contains("SmallMap/Lab_Pos: 0,-20", second);
				// Across it the member's role follows the leader's moves (push 465), 猎户 left behind the camera.
				Assert.Contains("SmallMap/Lab_Pos: 0,14", first);
				Assert.Contains("Player: not on the screen: GameRoot/Game_Root/GameScene/Npc/猎户", second);
			}
		}
	}
}
