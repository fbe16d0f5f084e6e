// Screens name the UI layers without the GameRoot prefix too.
global using GameLayer = GameRoot.GameLayer;
using UnityEngine;

/// <summary>
/// Root of the game scene: the 3D part (root_Game, with the map under root_GameScene) and the UI
/// root (root_AllUI) under which the screens are made.
/// </summary>
public class GameRoot : MonoBehaviour
{
	/// <summary>
	/// Layers of the UI roots (Globals.Layer_*).
	/// </summary>
	public enum GameLayer
	{
		AllUI = Globals.Layer_UI_Info,
		LayerUI = Globals.Layer_UI_Info,
		LayerTop = Globals.Layer_TopUI_Info,
	}

	public static GameObject root_Game;
	public static GameObject root_GameScene;
	public static Transform root_AllUI;

	void Awake()
	{
		root_Game = transform.Find("Game_Root").gameObject;
		root_GameScene = root_Game.transform.Find("GameScene").gameObject;
		root_AllUI = transform.Find("UI_Root").Find("Camera").Find("Anchor");
		// The world's root keeps the shadows and the occlusion (Root hands them to Globals).
		if (root_Game.GetComponent<Root>() == null)
		{
			root_Game.AddComponent<MGRShadow>();
			root_Game.AddComponent<OCCManager>();
			root_Game.AddComponent<Root>();
		}
		// The world's camera follows the main role; the UI camera's pre-cull moves the names over the roles.
		Transform camera = root_Game.transform.Find("Main Camera");
		Globals.mainCamera = camera.GetComponent<Camera>();
		if (camera.GetComponent<MainCameraLogic>() == null)
		{
			camera.gameObject.AddComponent<MainCameraLogic>();
		}
		Transform uiCamera = root_AllUI.parent;
		if (uiCamera.GetComponent<USCameraEventProxy>() == null)
		{
			uiCamera.gameObject.AddComponent<USCameraEventProxy>();
		}
		if (Globals.mgrNames == null)
		{
			uiCamera.Find("Names").gameObject.AddComponent<MGRNames>();
		}
		// The model that the equipment and pet screens show beside them (Globals.uIRole) sat in the scene.
		if (Globals.uIRole == null)
		{
			Globals.uIRole = uiCamera.Find("UI-Role").gameObject.AddComponent<UIRole>();
		}
		// The gather marks sit on the screen over their points in the world.
		if (GatherMark.GetInstance() == null)
		{
			uiCamera.Find("GatherMark").gameObject.AddComponent<GatherMark>();
		}
		// The chat's voice wave graph hangs under the UI camera's 3D effects; the chat takes its
		// pushes from entering the world (GameData.ClearAll ends it with MGRChat.Term).
		Globals.UIEffect3D = uiCamera.Find("UIEffect3D").gameObject;
		MGRChat.Init();
		// The game and the cut-scene engine sit on this root, which stays active while the world is hidden.
		if (Games.Game.GetInstance() == null)
		{
			gameObject.AddComponent<Games.Game>();
		}
		if (Globals.CME == null)
		{
			gameObject.AddComponent<CMEngine>();
		}
	}

	void OnDestroy()
	{
		root_Game = null;
		root_GameScene = null;
		root_AllUI = null;
	}

	/// <summary>
	/// Shows the game world again (after a battle or a race).
	/// </summary>
	public static void ShowGameRootObj()
	{
		root_Game.SetActive(true);
	}

	public static void HideGameRootObj()
	{
		root_Game.SetActive(false);
	}
}
