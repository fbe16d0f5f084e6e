using System.Linq;

namespace Tests
{
	/// <summary>Typed lines of the player that the job tests share.</summary>
	static class Sessions
	{
		public const string Login = "LoginRoot/UI_Info_Root/Camera/Anchor/UI_Login/Root1-Login/";

		/// <summary>A new account logs in, creates a role named 云飞 and enters the world.</summary>
		public static readonly string[] ToMainScreen =
		{
			"wait 3",
			"type " + Login + "Root2-Login/Spr-UserNameBg/Input-UserName abc123",
			"type " + Login + "Root2-Login/Spr-PswBg/Input-Psw 123456",
			"click " + Login + "Root2-Login/Btn-Login",
			"wait 1",
			"click " + Login + "Root-LastLoginServer/Btn-EnterServer",
			"wait 3",
			"type LoginRoot/UI_Info_Root/Camera/Anchor/UI_CreateRole/Root-Create/Spr-NameBg/Input-Name 云飞",
			"click LoginRoot/UI_Info_Root/Camera/Anchor/UI_CreateRole/Root-Create/Btn-Create",
			"wait 5",
		};

		/// <summary>A return: the settings' change of server and the server list's first server, the role's data again from the server.</summary>
		public static readonly string[] Return =
		{
			"click GameRoot/MainUI/SmallMap/Base2-SmallMap/Menu-908",
			"click GameRoot/UI_Root/Camera/Anchor/UI_GameSet/Panel-Right/ImgBtn-changeServer", "wait 8",
			"click LoginRoot/UI_Info_Root/Camera/Anchor/UI_Login/Root-ServerList/Root_NoLately/List/Table/ServerItem0000/Btn-Enter", "wait 6",
		};

		/// <summary>The same for another account and role.</summary>
		public static string[] LogIn(string account, string role) => ToMainScreen
			.Select(l => l.Replace("Input-UserName abc123", "Input-UserName " + account).Replace("Input-Name 云飞", "Input-Name " + role)).ToArray();

		public static string[] Then(this string[] lines, params string[] more)
		{
			var all = new string[lines.Length + more.Length];
			lines.CopyTo(all, 0);
			more.CopyTo(all, lines.Length);
			return all;
		}
	}
}
