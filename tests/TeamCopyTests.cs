using System;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The rooms of two roles on one game server stand-in: the free arena's room (AthleticsRandomUI)
	/// and the team copy map (CopyMapUI as screen 1802), as the player reaches them.
	/// </summary>
	public class TeamCopyTests
	{
		const string A = "GameRoot/UI_Root/Camera/Anchor/";
		const string Room = A + "Panel-AuctionRandomUI/";
		const string Copy = A + "Panel-CopyMapUI/";
		const string Fight = "BattleRoot/BattleUIRoot/TopCamera/Anchor/";
		const string Activities = A + "Panel-DailyAcitivities/Panel-Acitivities/Grid/";

		// The second role logs in once the first has made its room.
		static string[] LogInLater(string account, string role) => new[] { "wait 14" }.Concat(Sessions.LogIn(account, role)).ToArray();

		static readonly string[] ToFreeArena =
		{
			"click GameRoot/MainUI/Menus-Top/Menu-1410", "wait 1",
			"click " + Activities + "Child-Acitivities-000/Acitivity-1301/Node-1301/Menu-1301", "wait 1",
			"click " + A + "Panel-AthleticsUI/TF-HeadUI/TF-Left/IBtn-EnterLeft", "wait 2",
		};

		static readonly string[] ToTeamCopyMap =
		{
			"click GameRoot/MainUI/Menus-Top/Menu-1410", "wait 1",
			"click " + Activities + "Child-Acitivities-002/Acitivity-1802/Node-1802/Menu-1802", "wait 2",
		};

		[Fact]
		public void ASecondRoleJoinsTheFreeArenasRoomMovesAndFightsAndIsPutOut()
		{
			string[] owner = Sessions.LogIn("abc123", "云飞").Concat(ToFreeArena).ToArray().Then(
				"click " + Room + "TF-RandomUI/TF-RightBottom/IBtn-CreateRoom", "wait 1",
				"click " + Room + "Panel-Second/IBtn-SecondCreate", "wait 1",
				"type " + Room + "TF-RoomUI/TF-Title/Input-Room 123", "wait 40 until TF-Role-6/Lab-RoleName: 碧落", "wait 4",
				"print",
				"click " + Room + "TF-RoomUI/Btn-StartBattle", "wait 4",
				"click " + Fight + "Auto/btnAuto", "wait 6",
				"print", "wait 6", "print", "wait 6", "print", "wait 6",
				"click " + Room + "TF-RoomUI/TF-RoleArr/TF-Role-6/Btn-1", "wait 1",
				"print");
			string[] member = LogInLater("xyz789", "碧落").Concat(ToFreeArena).ToArray().Then(
				"click " + Room + "TF-RandomUI/TF-RightInfo/IBtn-JoinRoom", "wait 0.5",
				"type " + Room + "Panel-PasswordUI/Input-PasswordUI 999",
				"click " + Room + "Panel-PasswordUI/IBtn-JoinRoomPassswordUI", "wait 0.5",
				"print",
				"type " + Room + "Panel-PasswordUI/Input-PasswordUI 123",
				"click " + Room + "Panel-PasswordUI/IBtn-JoinRoomPassswordUI", "wait 1",
				"click " + Room + "TF-RoomUI/TF-RoleArr/TF-Role-6", "wait 1",
				"click " + Room + "TF-RoomUI/Btn-Prepare", "wait 1",
				"print", "wait 6",
				"click " + Fight + "Auto/btnAuto", "wait 6",
				"print", "wait 6", "print", "wait 6", "print", "wait 40 until TF-Item-1/Lab-RoomNum: 001", "wait 1",
				"print");
			var (first, second) = PlayerRun.PlayTogether(owner, member);
			// Each print ends with the main screen's part.
			string[] firstParts = first.Split("== MainUI"), secondParts = second.Split("== MainUI");
			// The password the owner set (2771) turns a wrong one away (2761), the right one takes the role in.
			Assert.Contains("Label-Content: 房间密码错误", secondParts[0]);
			// Seated on the emptier right side (seat 5), the member moves to seat 6 (2766); the owner sees both (pushes 756, 761).
			Assert.Contains("TF-Role-6/Lab-RoleName: 碧落", secondParts[1]);
			Assert.Contains("TF-Role-5/Lab-RoleName: 1号空位", secondParts[1]);
			Assert.Contains("TF-Role-6/Lab-RoleName: 碧落", firstParts[0]);
			Assert.Matches("Lab-Name: .+（2/10）", firstParts[0]);
			// Both ready, the owner starts the battle (2767): each fights the other side, and its result shows.
			Assert.Contains("PvPPanel/battleName: 竞技1V1", first);
			Assert.Contains("PvPPanel/battleName: 竞技1V1", second);
			// Put out (2763, push 758): the member is back on the room list, the owner's seat 6 empty again.
			string memberLast = second.Substring(second.LastIndexOf("== AthleticsRandomUI"));
			Assert.Contains("TF-RandomUI/TF-LeftList/TF-Item-1/Lab-RoomNum: 001", memberLast);
			Assert.DoesNotContain("TF-RoomUI/TF-RoleArr", memberLast);
			Assert.Contains("TF-Role-6/Lab-RoleName: 2号空位", first.Substring(first.LastIndexOf("== AthleticsRandomUI")));
		}

		[Fact]
		public void ASecondRoleJoinsTheTeamCopyMapsRoomAndTheRoomEntersTheCopyMapOnceAllAreReady()
		{
			string[] owner = Sessions.LogIn("abc123", "云飞").Concat(ToTeamCopyMap).ToArray().Then(
				"click " + Copy + "TF-CopyMaps/TF-CopyMapLeft/IBtn-CreateRoom", "wait 1",
				"click " + Copy + "Panel-CreateRoomUI/IBtn-SecondCreate", "wait 1",
				"type " + Copy + "TF-CopyMaps/TF-RoomLeft/Input-RoomPassword 123", "wait 0.3",
				"print", "wait 40 until Spr-RoomRoleClone(Clone)[2]/Lab-Name: 碧落",
				"print",
				"click " + Copy + "TF-CopyMaps/TF-RoomLeft/IBtn-Go", "wait 0.5",
				"print",
				"click " + Copy + "TF-CopyMaps/TF-RoomLeft/Spr-RoomRoleClone(Clone)[2]/Lab-Alert", "wait 0.5",
				"print",
				"click " + Copy + "TF-CopyMaps/TF-RoomLeft/Spr-RoomRoleClone(Clone)[3]/Lab-Alert", "wait 0.5",
				"print", "wait 10",
				"print",
				"click " + Copy + "TF-CopyMaps/TF-RoomLeft/IBtn-Go", "wait 8",
				"print");
			string[] member = LogInLater("xyz789", "碧落").Concat(ToTeamCopyMap).ToArray().Then(
				"click " + Copy + "TF-CopyMaps/TF-CopyMapLeft/IBtn-Enter", "wait 2",
				"print",
				"click " + Copy + "TF-Rooms/TF-RoomRight/Spr-RoomRole/IBtn-JoinCopyMap", "wait 0.5",
				"type " + Copy + "Panel-PasswordUI/Input-PasswordUI 123",
				"click " + Copy + "Panel-PasswordUI/IBtn-JoinRoomPassswordUI", "wait 8",
				"click " + Copy + "TF-CopyMaps/TF-RoomLeft/IBtn-Prefare", "wait 40 until SmallMap/Lab_MapName: 落霞谷·组队一", "wait 2",
				"print");
			var (first, second) = PlayerRun.PlayTogether(owner, member);
			// Each print ends with the main screen's part.
			string[] firstParts = first.Split("== MainUI"), secondParts = second.Split("== MainUI");
			// The room list (2861) and the chosen room's members (2863).
			Assert.Contains("Room-1/Lab-Name: 落霞谷·组队 (英雄) (1/5）", secondParts[0]);
			Assert.Contains("RoomPlayer-0/Lab-Name: 云飞", secondParts[0]);
			// The room's password (2869) locks it: the member joins through the password (2855); the owner sees
			// the member, not ready yet, so the entry is refused.
			Assert.Contains("Label-Content: 房间密码已设为123", firstParts[0]);
			Assert.Contains("Spr-RoomRoleClone(Clone)[2]/Lab-Name: 碧落", firstParts[1]);
			Assert.Contains("Spr-RoomRoleClone(Clone)[2]/Lab-Alert: 提醒准备", firstParts[1]);
			Assert.Contains("Label-Content: 还有队员没有准备", firstParts[2]);
			// The reminder (2873) reaches the member as a private line, the recruit (2874) the world channel.
			Assert.Contains("Label-Content: 已提醒队员准备", firstParts[3]);
			Assert.Contains("Label-Content: 招募已发布", firstParts[4]);
			Assert.Contains("说：房主提醒你准备进入副本", second);
			Assert.Contains("落霞谷·组队（房间001）招募队员", second);
			// Ready (2858, push 1004), the room goes in (2864, push 1012 to each), a team of the two.
			Assert.DoesNotContain("Lab-Alert: 提醒准备", firstParts[5]);
			Assert.Contains("SmallMap/Lab_MapName: 落霞谷·组队一", firstParts.Last());
			Assert.Contains("SmallMap/Lab_MapName: 落霞谷·组队一", secondParts.Last());
			Assert.Contains("Team/Member/MemberItem1/Lab-Lv: 1", secondParts.Last());
		}
	}
}
