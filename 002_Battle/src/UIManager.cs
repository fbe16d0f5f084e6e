using System;
using System.Reflection;
using UnityEngine;
using Sdk;

/// <summary>
/// Makes, opens and closes the screens. A screen is opened by its number (GameData.stateUI_*,
/// which are also the function-module numbers); the number picks the screen class, whose static
/// OpenUI(id, preUI, objEx) builds it.
/// </summary>
public class UIManager
{
	private const string TAG = "UIManager ";

	/// <summary>
	/// z of the newest screen; each new screen is placed changeValue nearer the camera.
	/// </summary>
	public static float posZ = 0;
	public static float changeValue = 10;

	// The three layouts of PetWorkUI, told apart by GameData.stateUI.
	public const int UI_PetTrain = GameData.stateUI_PetHome_Train;
	public const int UI_PetWork = GameData.stateUI_PetHome_Work;
	public const int UI_PetExplore = GameData.stateUI_PetHome_Explore;

	/// <summary>
	/// Function numbers that screens open directly by name.
	/// </summary>
	public enum BtnFunDetail
	{
		PetInfo = GameData.stateUI_Pet,
		ExchangeCard = GameData.stateUI_PetExchangeUI,
	}

	/// <summary>
	/// Instantiates the prefab at path under parent, in front of and above the screens already there.
	/// </summary>
	public static GameObject MakeUI(string path, Transform parent)
	{
		UnityEngine.Object prefab = Resources.Load(path);
		if (prefab == null)
		{
			Print.printWarning(TAG + "MakeUI no prefab " + path);
			return null;
		}
		int maxDepth = parent != null ? GetUIPanelMaxDepth(parent.gameObject) : 0;
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
		obj.transform.parent = parent;
		obj.transform.localScale = Vector3.one;
		posZ = posZ - changeValue;
		obj.transform.localPosition = new Vector3(0, 0, posZ);
		UIPanel[] panels = obj.GetComponentsInChildren<UIPanel>(true);
		for (int i = 0; i < panels.Length; i++)
		{
			panels[i].depth += maxDepth + 1;
		}
		return obj;
	}

	/// <summary>
	/// The highest UIPanel depth in obj and its children, 0 when there is none.
	/// </summary>
	public static int GetUIPanelMaxDepth(GameObject obj)
	{
		int max = 0;
		if (obj == null)
			return max;
		UIPanel[] panels = obj.GetComponentsInChildren<UIPanel>(true);
		for (int i = 0; i < panels.Length; i++)
		{
			if (panels[i].depth > max)
				max = panels[i].depth;
		}
		return max;
	}

	/// <summary>
	/// Records the opened screen: its number, the screen it came from (hidden until it is closed)
	/// and the current UI state. The main UI is hidden while a screen is open.
	/// </summary>
	public static void UISet(int id, UI ui, UI preUI)
	{
		GameData.stateUI = id;
		if (ui != null)
		{
			ui.Id = id;
			ui.PreUI = preUI;
		}
		if (preUI != null && preUI != ui)
		{
			preUI.HideUI();
		}
		MainUI.HideMainUI();
	}

	public static void DestroyUI(GameObject obj)
	{
		if (obj != null)
		{
			UnityEngine.Object.Destroy(obj);
		}
	}

	/// <summary>
	/// Shows the selected look on the tab at index and the normal look on the others.
	/// </summary>
	public static void TopBotton(GameObject[] btns, int index)
	{
		for (int i = 0; btns != null && i < btns.Length; i++)
		{
			TopBotton(btns[i], i == index);
		}
	}

	public static void TopBotton(GameObject btn, bool isSelect)
	{
		if (btn == null)
			return;
		UIButton b = btn.GetComponent<UIButton>();
		if (b != null)
		{
			b.normalSprite = isSelect ? "menubg_pub14" : "menubg_pub15";
		}
	}

	/// <summary>
	/// Empty when the screen may open; otherwise the reason ("0": refused with no message).
	/// </summary>
	public static string IsAllowOpenUI(int id, object objEx)
	{
		if (GameData.mainRole != null)
		{
			string err = FunctionModule.CheckFunctionOpen(GameData.mainRole, id);
			if (!string.IsNullOrEmpty(err))
				return err;
		}
		Type t = GetUIType(id);
		MethodInfo m = t == null ? null : t.GetMethod("IsAllowOpenUI", BindingFlags.Public | BindingFlags.Static);
		if (m != null)
		{
			return (string)m.Invoke(null, new object[] { id, objEx });
		}
		return string.Empty;
	}

	/// <summary>
	/// Opens screen id when its open conditions allow; isShowTip: a refusal is shown (the game's own
	/// opens, such as the offline award on entering, pass false). Returns whether the screen opened.
	/// </summary>
	public static bool OpenUI(int id, UI preUI = null, object objEx = null, bool isShowTip = true)
	{
		Type t = GetUIType(id);
		if (t == null)
		{
			Print.printWarning(TAG + "OpenUI no screen for " + id);
			return false;
		}
		string err = IsAllowOpenUI(id, objEx);
		if (!string.IsNullOrEmpty(err))
		{
			if (isShowTip && !"0".Equals(err))
				UI_Alert.ShowAlert(err, 1);
			return false;
		}
		foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
		{
			ParameterInfo[] ps = m.GetParameters();
			if (m.Name != "OpenUI" || ps.Length != 3 || ps[0].ParameterType != typeof(int))
				continue;
			object ex = ps[2].ParameterType == typeof(object[]) && !(objEx is object[]) ? (objEx == null ? new object[0] : new object[] { objEx }) : objEx;
			object r = m.Invoke(null, new object[] { id, preUI, ex });
			// A screen's OpenUI gives the screen, or an error text (empty: opened).
			if (r is string)
			{
				if (((string)r).Length > 0)
				{
					if (isShowTip)
						UI_Alert.ShowAlert((string)r, 1);
					return false;
				}
				return true;
			}
			return m.ReturnType == typeof(void) || r != null;
		}
		return false;
	}

	/// <summary>
	/// The screen class of each screen number.
	/// </summary>
	static Type GetUIType(int id)
	{
		switch (id)
		{
			case 101: return typeof(PropUI);
			case 102: return typeof(ProEquipUI);
			case 103: return typeof(RoleSkillUI);
			case 104: return typeof(EasyToWearEquipUI);
			case 105: return typeof(PetShowInfoUI);
			case 106: return typeof(StrengthenUI);
			case 201: return typeof(BagUI);
			case 202: return typeof(StoreUI);
			case 301: case 302: case 303: case 304: case 305: return typeof(PetUI);
			case 306: return typeof(PetFuseUI);
			case 308: return typeof(PetExchangeUI);
			case 309: return typeof(ObtainPetCardUI);
			case 310: return typeof(PetEquipStrengthUI);
			case 311: return typeof(PetAppreciatsUI);
			case 312: return typeof(PetSkillBlessUI);
			case 313: return typeof(PetSkillExchangeUI);
			case 401: return typeof(PayUI);
			case 501: return typeof(SocialContactUI);
			case 601: return typeof(AuctionUI);
			case 602: case 1302: case 1505: return typeof(ShopUI);
			case 603: return typeof(ShopCityUI);
			case 701: case 702: return typeof(EquipUI);
			case 703: return typeof(EquipJewelryShopUI);
			case 704: return typeof(JewelRefineUI);
			case 705: return typeof(GatherUI);
			case 706: case 707: case 708: case 709: return typeof(LifeSkProduceUI);
			case 710: return typeof(CompoundUI);
			case 801: return typeof(LineupUI);
			case 802: return typeof(TeamUI);
			case 803: return typeof(BattleHangUpUI);
			case 901: return typeof(MyMailUI);
			case 902: case 1507: return typeof(UI_Task);
			case 904: return typeof(MyMessageUI);
			case 905: return typeof(NpcDialogUI);
			case 906: return typeof(NpcGiveUI);
			case 907: return typeof(RankUI);
			case 908: return typeof(UI_GameSet);
			case 1001: case 1002: case 1003: case 1004: case 1006: return typeof(AssistantUI);
			case 1005: return typeof(OfflineAwardUI);
			case 1101: return typeof(PetHomeMapUI);
			case 1102: return typeof(PetStoreHouseUI);
			case 1103: case 1104: case 1105: return typeof(PetWorkUI);
			case 1106: return typeof(PetHomeWorkStudioUI);
			case 1107: return typeof(PetHomeReseurchUI);
			case 1108: return typeof(PetFarmUI);
			case 1109: return typeof(PetHomeFriendListUI);
			case 1110: return typeof(PetHomeShopUI);
			case 1111: return typeof(PetHomeNoteUI);
			case 1112: return typeof(PetHomeUpgradeUI);
			case 1201: return typeof(USBigmap);
			case 1204: return typeof(WorldMapUI);
			case 1301: return typeof(AthleticsUI);
			case 1401: return typeof(USRacePanel);
			case 1402: return typeof(LuckyLotteryUI);
			case 1403: return typeof(BuyUI);
			case 1405: return typeof(DailyBossUI);
			case 1408: return typeof(EndlessAltarUI);
			case 1409: return typeof(FlowersGuessUI);
			case 1410: return typeof(DailyActivitiesUI);
			case 1501: return typeof(FamilyUI);
			case 1503: return typeof(FamilyWelfare);
			case 1504: return typeof(FamilyBuildingUI);
			case 1506: return typeof(FamilyActivityUI);
			case 1508: return typeof(FamilyChallengeUI);
			case 1509: return typeof(FamilyBlessUI);
			case 1512: return typeof(FamilyMatchUI);
			case 1513: return typeof(FamilyKnowledgeRaceUI);
			case 1514: return typeof(FamilySkillUI);
			case 1515: return typeof(FamilyLivenessUI);
			case 1801: case 1802: return typeof(CopyMapUI);
		}
		return null;
	}
}
