// Stand-in for the Unity engine's Resources. No asset is shipped: a load gives the prefab built from
// its view when it has one (see View), else a blank placeholder, kept per path and type. Untyped or
// GameObject: a template GameObject (outside the scene: it gets no messages) named after the last
// part of the path, carrying the game's MonoBehaviour of that name (without a "Panel-" prefix) when
// one exists; Instantiate copies it. A component type: that component on such a template. A
// TextAsset (or untyped): the text of a file under Host.ResourcesPath when there is one. Any other
// type: a blank instance of it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		// Screen prefabs whose name differs from the script they carried (the name their opener loads → the script that opener then finds on it).
		static readonly Dictionary<string, string> OtherScript = new Dictionary<string, string>
		{
			["DailyAcitivities"] = "DailyActivitiesUI",
			["FamilyCheckUI"] = "FamilyCheck",
			["KnowledgeRaceUI"] = "FamilyKnowledgeRaceUI",
			["PetApprecites"] = "PetAppreciatsUI",
			["PetFuse"] = "PetFuseUI",
			["PetFarm"] = "PetFarmUI",
			["PetStoreHouse"] = "PetStoreHouseUI",
			["PetHomeResearchUI"] = "PetHomeReseurchUI",
			["PetHomeUpgrade"] = "PetHomeUpgradeUI",
			["FriendPetHomeUI"] = "FriendPetHome",
			["UI_Pay"] = "PayUI",
			["PayUI"] = "BuyPayUI", // Pay/Panel-PayUI is the VIP panel that BuyPayUI opens; PayUI's own is Pay/UI_Pay
			["panel-EquipUI"] = "EquipUI",
			["EquipInfor"] = "EquipInforUI",
			["EquipJewelryShop"] = "EquipJewelryShopUI",
			["JewelRefine"] = "JewelRefineUI",
			["ProEquip"] = "ProEquipUI",
			["Prop"] = "PropUI",
			["ObtainPetCard"] = "ObtainPetCardUI",
			["UI_NpcDialog"] = "NpcDialogUI",
			["Bigmap"] = "USBigmap", // the big map (1201), beside the small map's "Minimap"
			["pfb-tanhao"] = "QuestMark", // the marks over an NPC with a task (Npc.SetHeadTaskAni)
			["pfb-wenhao"] = "QuestMark",
		};

		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + ":" + path;
			if (assets.TryGetValue(key, out var found)) return found;
			return assets[key] = Make(path, type);
		}

		// A new placeholder of the asset at path (an asset bundle's load makes its own).
		internal static Object Make(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object asset = null;
			if (type.IsAssignableFrom(typeof(TextAsset))) asset = TextFile(path, name);
			if (asset == null && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
			{
				// The game's screen prefabs are named "Panel-" and the screen's script.
				string scriptName = name.StartsWith("Panel-") ? name.Substring(6) : name;
				if (OtherScript.TryGetValue(scriptName, out var other)) scriptName = other;
				Type script = Host.FindType(scriptName, typeof(MonoBehaviour)) ?? Host.FindType(name, typeof(MonoBehaviour));
				var go = View.Build(name, script);
				if (go == null)
				{
					go = new GameObject(name, true) { placeholder = true };
					if (script != null) go.AddComponent(script);
				}
				asset = typeof(Component).IsAssignableFrom(type) ? (Object)go.GetComponent(type) : go;
			}
			if (asset == null && !type.IsAbstract)
			{
				asset = (Object)Host.NewInstance(type);
				asset.name = name;
			}
			return asset;
		}

		static TextAsset TextFile(string path, string name)
		{
			if (Host.ResourcesPath == null) return null;
			foreach (var ext in new[] { "", ".txt", ".bytes", ".xml", ".json" })
			{
				string file = Path.Combine(Host.ResourcesPath, path + ext);
				if (File.Exists(file)) return new TextAsset { name = name, text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) };
			}
			return null;
		}
	}
}
