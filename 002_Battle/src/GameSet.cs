using UnityEngine;
using Sdk;

/// <summary>
/// Settings of this build (run version, channel) and the exit / re-login prompts.
/// </summary>
public class GameSet
{
	/// <summary>
	/// 1 development (server choice and debug screens), 2 test, 3 release.
	/// </summary>
	public static int runVer = 3;
	/// <summary>
	/// Server list index that is selected at start.
	/// </summary>
	public static byte indexInitNet = 0;
	/// <summary>
	/// Joint-operation channel id sent with the version check, login and registration.
	/// </summary>
	public static string channelId_jointOperation = "0";
	/// <summary>
	/// Account channel id.
	/// </summary>
	public static string userChannelId = "0";
	/// <summary>
	/// Debug drawing and logging on.
	/// </summary>
	public static bool isUseLogout = false;
	/// <summary>
	/// Whether accounts go through an activation step before login.
	/// </summary>
	public static bool isHaveUserActivation = false;

	private static bool isStartDone = false;

	/// <summary>
	/// Start-up settings; Start and LoginRoot both call it, it runs once (the sender again after a
	/// re-login, whose GameData.ClearAll drops it in MainThreadHandler.Clear).
	/// </summary>
	public static void StartJustDoOnce()
	{
		if (GameData.httpSender == null)
		{
			// The sender of every request to the user server, then the game server (GameData).
			GameData.httpSender = new NetSender();
			MainThreadHandler.GetInstance().RegisterNetSender(GameData.httpSender);
			GameData.SetUserServerAddress(indexInitNet);
		}
		if (isStartDone)
			return;
		isStartDone = true;
		Print.isPrint = runVer == 1 || isUseLogout;
		CreateResPath();
		// The default font of the names over the roles and of the chat; the battle's numbers (BloodManage) use it too.
		Globals.uiFont = (Tools.Load("UI/Fonts/DroidSans_1x4y") as GameObject).GetComponent<UIFont>();
		Globals.battleFont = Globals.uiFont;
	}

	/// <summary>
	/// Creates the folder the resources are written to.
	/// </summary>
	public static void CreateResPath()
	{
		System.IO.Directory.CreateDirectory(Tools.GetResPath());
	}

	/// <summary>
	/// Extra data of a channel's own sign-in; none without a channel SDK.
	/// </summary>
	public static string GetChannelLogin_extend()
	{
		return string.Empty;
	}

	/// <summary>
	/// Whether the account belongs to the channel with bindable id card, phone and email.
	/// </summary>
	public static bool IsJalberoUser()
	{
		return false;
	}

	public static void AskExitGame(string content)
	{
		UI_Alert.ShowOperate("提示", content, new GameListener(0, "退出游戏", null), null);
	}

	public static void AlertExitGame(string content)
	{
		UI_Alert.ShowInfo("提示", content, new GameListener(0, "退出游戏", null));
	}

	public static void AlertReLogin(string content)
	{
		UI_Alert.ShowInfo("提示", content, new GameListener(0, "重新登录", null));
	}

	public static void Exit()
	{
		Application.Quit();
	}
}
