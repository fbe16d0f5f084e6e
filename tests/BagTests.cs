using Xunit;

namespace Tests
{
	/// <summary>The bag, the store, the HP/MP store, the equipment screens and the recipes, from the player.</summary>
	public class BagTests
	{
		const string A = "GameRoot/UI_Root/Camera/Anchor/";
		const string Alert = "UI_Alert_A\n  Label-Content: ";

		/// <summary>Asserts that the parts come in this order in the player's output.</summary>
		internal static void InOrder(string output, params string[] parts)
		{
			int at = 0;
			foreach (string part in parts)
			{
				int found = output.IndexOf(part, at, System.StringComparison.Ordinal);
				Assert.True(found >= 0, "missing after position " + at + ": " + part + "\n" + output);
				at = found + part.Length;
			}
		}

		[Fact]
		public void PropUIStoresAPotionAndProEquipUITakesTheSwordOff()
		{
			string output = Screens.BottomMenu(101, "wait 2",
				"click " + A + "Panel-Prop/Panel-Right/Panel-Down/Panel-GridHp-2", "print",
				"click " + A + "Panel-Prop/Panel-Right/Panel-Down/Panel-GridHp-1", "wait 0.5", "print",
				"click " + A + "Panel-Prop/Panel-TopButton/Btn-Equip", "wait 1",
				"click " + A + "Panel-ProEquip/TF-LeftMiddle/TF-Role-1", "wait 2",
				"click " + A + "Panel-EquipInfor(Clone)/IBtn-Ok-EquipInfor", "wait 2");
			InOrder(output,
				Alert + "背包中没有[33cc33]中红药[-]！", "Lab-HpValue-Store: 储备HP值：0", "Panel-GridHp-1/Lab-Count: 5",
				Alert + "增加储备HP：100！", "Lab-HpValue-Store: 储备HP值：100", "Panel-GridHp-1/Lab-Count: 4",
				"== ProEquipUI", "Obj-0/Lab-Name: 物攻\n  TF-RoleAttribute/ObjTag-0/Obj-0/Lab-Cnt: 10");
		}

		[Fact]
		public void BagUsesAndSellsAndTheStoreTakesOutAndPutsIn()
		{
			string output = Screens.BottomMenu(201, "wait 2",
				"click " + A + "Panel-BagUI/Panel-Right/Bag-Grid-All/Grid[2]",
				"click " + A + "Panel-BagUI/Panel-Left/ImgBtn-use", "wait 0.5", "print",
				"click " + A + "Panel-BagUI/Panel-Left/ImgBtn-throw",
				"click TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/Btn-OK", "wait 0.5", "print",
				"click " + A + "Panel-BagUI/Btn-store", "wait 2",
				"click " + A + "Panel-StoreUI/Panel-Right/Bag-Grid-All/Store-Grid",
				"click " + A + "Panel-StoreUI/Panel-Left/ImgBtn-takeOut", "wait 0.5", "print",
				"click " + A + "Panel-StoreUI/Panel-Top/Btn-top-bag", "wait 2",
				"click " + A + "Panel-BagUI/Btn-store", "print",
				"click " + A + "Panel-BagUI/Panel-Right/Bag-Grid-All/Grid[2]",
				"click " + A + "Panel-BagUI/Panel-Left/ImgBtn-enterStore", "wait 0.5",
				"click " + A + "Panel-BagUI/Btn-store", "wait 2", "print",
				"click " + A + "Panel-StoreUI/Panel-Right/Bag-Grid-All/Store-Grid",
				"click " + A + "Panel-StoreUI/Panel-Left/ImgBtn-takeOut", "wait 0.5",
				"click " + A + "Panel-StoreUI/Btn-close", "wait 1",
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-201", "wait 2",
				"click " + A + "Panel-BagUI/Btn-store",
				"click " + A + "Panel-BagUI/Panel-Right/Bag-Grid-All/Grid[2]",
				"click " + A + "Panel-BagUI/Panel-Left/ImgBtn-enterStore", "wait 0.5",
				"click " + A + "Panel-BagUI/Btn-store", "wait 2");
			InOrder(output,
				// 小红药 (the second stack, after the pets' 洗点符) used: 5 → 4, stored HP on the role
				"Bag-Grid-All/Grid[2]/Lab-Count: 4", "SelectInfo/Lab-name: [ffffff]小红药[-]",
				// the stack of 4 sold at 50 each
				"Lab-money-num: 1200", "SelectInfo/Lab-name: [ffffff]小蓝药[-]", "Lab-Money: 1200",
				// 烟雾弹 taken out of the store; the store, empty, shows the bag to put goods in
				Alert + "取出成功！", "== StoreUI", "Lab-num: 0/30",
				"== BagUI", "Lab-num: 9/30", "== MainUI",
				// 小蓝药 (5) put into the store
				"== StoreUI", "Lab-num: 1/30", "Store-Grid/Lab-Count: 5", "SelectInfo/Lab-name: [ffffff]小蓝药[-]",
				// taken out again, the bag of the menu puts it into the empty store (not 仓库已满, alert 86)
				"== StoreUI", "Lab-num: 1/30", "Store-Grid/Lab-Count: 5", "SelectInfo/Lab-name: [ffffff]小蓝药[-]");
			Assert.DoesNotContain("仓库已满", output);
		}

		[Fact]
		public void CompoundUIBlendsThreeStonesIntoOneAndEquipUIOpensRecastLines()
		{
			const string Cast = A + "panel-EquipUI/TF-Cast/", ShopCity = A + "Panel-ShopCityUI/";
			string output = Screens.BottomMenu(710, "wait 2",
				"click " + A + "Panel-CompoundUI/TF-Grids/TF-Grid-1/Spr-Bg-1", "wait 0.5",
				"click " + A + "Panel-CompoundUI/Plane-Right/TF-Down/Btn-D-2", "print",
				"click " + A + "Panel-CompoundUI/Plane-Right/TF-Down/IBtn-Com", "wait 0.5", "print",
				"click " + A + "Panel-CompoundUI/Btn-Close", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-701", "wait 2",
				"click " + A + "panel-EquipUI/TF-LeftButton/Btn-Cast", "wait 0.5",
				"click " + Cast + "Spr-1/TF-OpenImmediately/Lab-ClickOpenRecast", "wait 0.5",
				"click " + Cast + "Spr-2/TF-OpenImmediately/Lab-ClickOpenRecast", "wait 1.5",
				"click " + Cast + "TF-Right/TF-Bottom/IBtn-Cast", "print",
				"click " + Cast + "TF-Right/Tog-AutoBuy", "click " + Cast + "TF-Right/TF-Bottom/IBtn-Cast", "wait 0.5", "print",
				"click " + A + "panel-EquipUI/TF-TopButton/Btn-Close", "click GameRoot/MainUI/Menus-Top/Menu-603", "wait 1",
				"click " + ShopCity + "Left-button/Btn-Battle", "click " + ShopCity + "Panel-Hot/Panel-Left/Panel-ListView/Grid/Item[3]",
				"click " + ShopCity + "Panel-Hot/Panel-Right/ImgBtn-Buy", "click " + ShopCity + "Panel-Hot/Panel-alertBuy/ImgBtn-buyOk", "wait 0.5",
				"click " + ShopCity + "Btn-close", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-701", "wait 2",
				"click " + A + "panel-EquipUI/TF-LeftButton/Btn-Cast", "wait 0.5", "print",
				"click " + Cast + "TF-Right/TF-Bottom/IBtn-Cast", "wait 0.5", "print",
				"click " + Cast + "Spr-3/TF-OpenImmediately/Lab-ClickOpenRecast", "wait 0.5",
				"click " + Cast + "Spr-4/TF-OpenImmediately/Lab-ClickOpenRecast", "wait 0.5", "print");
			InOrder(output,
				// a second 精炼石 would take 6 of the 5 强化石: alert 118, the count stays 1
				"== UI_Alert  TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_A", "== CompoundUI",
				"TF-Grid-1/Lab-Count: 5", "TF-Lab/Lab-Count: 3", "TF-Down/Lab-Name: [33cc33]精炼石[-]", "TF-Down/Lab-Count: 1", "Lab-MoCount: 50",
				// blended: 3 stones and 50 money gone, one more goods in the bag
				"== CompoundUI", "TF-Bag/Lab-Count: 10/30", "TF-MoneyTotal/Lab-Count: 950", "TF-Grid-1/Lab-Count: 2",
				// EquipUI's cast tab: two recast lines opened for 100 and 200 (act 557); a recast
				// without a 初级重铸石 refused (alert 179); the auto-buy offers the shop city's price
				"== UI_Alert  TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_A", "== EquipUI", "Spr-Item-1/Lab-Count: [ff0000]0",
				"Tog-AutoBuy/Label: 材料不足，使用          50 购买", "TF-Cast/Spr-1/Lab-Attri: ", "TF-Cast/Spr-2/Lab-Attri: ", "TF-Cast/Spr-3/TF-OpenImmediately/Lab-Diamond: 300",
				"TF-Bottom/Lab-Money: 650",
				// with the auto-buy ticked, the stone is bought at the shop city's price (556: diamonds 1000 → 950)
				Alert + "重铸成功！", "Spr-Item-1/Lab-Count: 0", "TF-Bottom/Lab-Diamond: 950",
				// one bought in the shop city's battle tab (951) is used by the recast
				"== EquipUI", "Spr-Item-1/Lab-Count: 1", "TF-Bottom/Lab-Diamond: 900",
				Alert + "重铸成功！", "Spr-Item-1/Lab-Count: 0", "TF-Bottom/Lab-Diamond: 900",
				// the third line for 300 money, the fourth for 10 diamonds, bound ones first (557: 100 → 90)
				Alert + "属性格子已开启", "== EquipUI", "TF-Bottom/Lab-DiamondBind: 90", "TF-Bottom/Lab-Money: 350");
		}

		/// <summary>The other half of BagTests, a class of its own so that its player runs go side by side with the first half's.</summary>
		public class More
		{
			[Fact]
			public void TheJewelShopSellsJewelsThatJewelRefineUIRefinesIntoAGemThatEquipUIInlays()
			{
				const string Shop = A + "Panel-EquipJewelryShop/", Stands = Shop + "Child-MainList/Child-JewelContainer/", Refine = A + "Panel-JewelRefine/Child-Main/Child-Refining/";
				const string Equip = A + "panel-EquipUI/";
				const string ShopCity = A + "Panel-ShopCityUI/";
				string output = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Top/Menu-603", "wait 1",
					"click " + ShopCity + "Left-button/Btn-Consume", "click " + ShopCity + "Panel-Hot/Panel-Right/ImgBtn-Buy",
					"type " + ShopCity + "Panel-Hot/Panel-alertBuy/Input_num 50", "click " + ShopCity + "Panel-Hot/Panel-alertBuy/ImgBtn-buyOk", "wait 0.5",
					"click " + ShopCity + "Btn-close", Screens.OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-703", "wait 2",
					"click " + Stands + "Child-Jewel-3/Sprite-Bg", "print",
					"click " + Shop + "Child-JewelInfo/Button-Get", "wait 0.5", "print",
					"click " + Stands + "Child-Jewel-0/Sprite-Bg", "click " + Shop + "Child-JewelInfo/Button-Get", "wait 0.5",
					"click " + Stands + "Child-Jewel-1/Sprite-Bg", "click " + Shop + "Child-JewelInfo/Button-Get", "wait 0.5", "print",
					"click " + Shop + "Button-Close", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-704", "wait 2",
					"click " + Refine + "Child-Select-2", "click " + Refine + "Button-Refine", "print",
					"click " + Refine + "Child-Select-1", "click " + Refine + "Button-Refine", "wait 0.5", "print",
					"click " + A + "Panel-JewelRefine/Button-Close", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-701", "wait 2",
					"click " + Equip + "TF-LeftButton/Btn-Inlay", "wait 0.5",
					"click " + Equip + "TF-Inlay/Spr-Inlay-3/IBtn-HoleM", "print",
					"click " + Equip + "TF-Inlay/Spr-Inlay-1/IBtn-HoleM", "click " + Equip + "Panel-InlayHoleInfoSecondUI/IBtn-Ok", "wait 0.5", "print",
					"click " + Equip + "TF-Inlay/Spr-Inlay-1/IBtn-InlayM", "click " + Equip + "Panel-SelectInlayGemUI/TF-Bottom/IBtn-Inlay", "wait 0.5", "print"));
				InOrder(output,
					// the fourth stand wants 20 diamonds, the role has none (its 1000 paid for 50 小红药 at 20 in
					// the shop city; its bound ones don't count): alert 166, no confirmation
					"== UI_Alert  TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_A", "== EquipJewelryShopUI", "Label-Money: 1000", "Label-Diamond: 0",
					"Child-Jewel-3/Label-Text: [e30c0c]点击解锁", "Child-Jewel-3/Child-Value/Label-Need: 20",
					// Button-Get still buys the jewels shown, the first stand's two 红晶石 for 200
					Alert + "购买成功，获得红晶石×2", "== EquipJewelryShopUI", "Label-Money: 800",
					// (the first stand bought, its Button-Get is gone) one 黄晶石 for 150
					"== EquipJewelryShopUI", "Label-Money: 650", "Child-Jewel-0/Label-Text: 红晶石", "Child-Jewel-1/Label-Text: 黄晶石", "Child-Jewel-2/Child-Value/Label-Need: 300",
					// a 黄宝石 takes four 红晶石: refused
					"== JewelRefineUI", "Sprite-CurInfo/Label: [e30c0c]2/4",
					// a 红宝石 takes two
					Alert + "提炼成功，获得[5fed32]红宝石 x 1[ffffff]", "== JewelRefineUI", "Sprite-Jewel/Label-Amount: 0", "Child-Jewel-0001/Label-Amount: 1",
					// EquipUI's inlay tab: the third hole before the second: alert 181
					"== UI_Alert  TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_A", "== EquipUI", "Spr-Inlay-1/Spr-Item/Lab-Info: 未打孔", "Spr-Inlay-3/Spr-Item/Lab-Info: 未打孔",
					// the first hole opened for a 强化石 and 100
					"== EquipUI", "Spr-Inlay-1/Spr-Item/Lab-Info: 未镶嵌", "Spr-TopBar/Lab-Money: 550",
					// the 红宝石 inlaid
					"== EquipUI", "Spr-Inlay-1/Spr-Item/Lab-Name: [33cc33]红宝石[-]", "Spr-Inlay-1/Spr-Item/Lab-Info: 普攻  +10");
			}

			[Fact]
			public void LifeSkProduceUIMakesABronzeSword()
			{
				const string Produce = A + "Panel-LifeSkProduceUI/";
				string output = Screens.BottomMenu(706, "wait 2",
					"click " + Produce + "Panel-List/Grid/Item-0001", "click " + Produce + "IBtn-Produce", "print",
					"click " + Produce + "Panel-List/Grid/Item-0000", "click " + Produce + "IBtn-Produce", "wait 1");
				InOrder(output,
					// 精钢剑 wants a 精炼石 the bag lacks: alert 268, no stamina spent
					"== UI_Alert  TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_A", "== LifeSkProduceUI",
					"TF-Suffs/Lab-1: [33cc33]精炼石[-]", "TF-Suffs/Lab-C-1: 0/1", "Lab-Tl: 200/200",
					// 青铜剑 made of two 强化石 for 10 stamina, shown in EquipInforUI
					"== LifeSkProduceUI", "TF-Suffs/Lab-C-1: 3/2", "Lab-BagCount: 10/30", "Lab-Tl: 190/200",
					"== EquipInforUI", "TF-0-PubIconAndName/Lab-Name: [ffffff]青铜剑[-]");
			}

			[Fact]
			public void GatherUIMinesInTheFieldsOreVein()
			{
				const string Gather = A + "Panel-GatherUI/Mining-UI/";
				string output = PlayerRun.Play(Sessions.ToMainScreen.Then(
					"click GameRoot/MainUI/Menus-Right/Menu-1204", "click " + A + "Panel-WorldMap/Tex-WorldMap",
					"click " + A + "Panel-WorldMap/Tex-WorldMap/TF-Icon/Str-MapIcon", "wait 10",
					"click GameRoot/UI_Root/Camera/GatherMark/Gather_Mark0", "wait 3",
					"click " + Gather + "TF-4/IBtn-Left", "print",
					"click " + Gather + "TF-4/IBtn-Right", "wait 11", "print"));
				InOrder(output,
					// 野外's entry lies in the ore vein's area: its mark walks the role to the vein, GatherUI opens;
					// hanging up before mining starts: alert 254
					"== UI_Alert  TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_A", "== GatherUI", "Lab-TitleName: 挖矿 Lv.1", "Lab-Tl: 200/200",
					"TF-Grid-1/Lab-1: [ffffff]红晶石[-]", "TF-Grid-2/Lab-2: [ffffff]强化石[-]", "SmallMap/Lab_MapName: 野外", "SmallMap/Lab_Pos: 0,-16",
					// ten seconds of mining gain one of the two for a stamina point (act 651)
					"== GatherUI", "Lab-Tl: 199/200", "TF-3/Lab-Content-1: 获得： [ffffff]", "Lab-StartOrStop: 停止");
			}
		}
	}
}
