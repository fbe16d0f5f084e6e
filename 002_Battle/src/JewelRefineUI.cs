/*
 * Runs the jewel refining panel. On Start it caches its child widgets, reads the source material
 * numbers and the player's count of each, builds a three-column grid of source cells and
 * preselects the first cell. Picking a source cell fills up to three target slots from
 * EquipJewelry and selects the first one. Picking a target recomputes the needed amount and sets
 * isCurSelectSrcEnough, which decides what the refine button does. A refine click sends a request
 * through GameData.httpSender with this panel as listener, and the five-argument callBack then
 * lowers the local count and refreshes the labels. Selection depends on object names: source cells
 * carry their list index and target slots carry their type.
 */
using UnityEngine;
using TinyJSON;
using Sdk;

public class JewelRefineUI : UI, NetListener, NetListenerEx, TouchListener
{
	/// <summary>
	/// Singleton handle. Awake sets it only when it is empty, DestroyUI clears it, and OpenUI
	/// returns it.
	/// </summary>
	private static JewelRefineUI		self;

	private GameObject					refineBtnObj;

	private GameObject[] dstJewelObjs;

	private GameObject alertObj;

	// 已选中的来源宝石及其数量的UI控件引用
	private UILabel srcSelectNeedLab;
	private GameObject srcSelectIconTexture;
	private GameObject srcSelectNameLab;
	private GameObject srcSelectAmountLab;
	// 其他UI控件的引用
	private GameObject srcJewelListPanel;
	private UIScrollView srcScrollView;
	private GameObject srcJewelGrid;

	private GameObject srcItemPrefab;

	private GameObject bagGirdLab;

	/// <summary>
	/// Source material numbers. allSrcAmounts below is a parallel array with the same indices that
	/// holds the player's count of each material, and the refine callback decrements it in place.
	/// </summary>
	private int[] allSrcNums;

	private int[] allSrcAmounts;

	/// <summary>
	/// Written only by UpdateSelectDstNeed. It is false until a target has been selected, and the
	/// refine click checks it.
	/// </summary>
	private bool isCurSelectSrcEnough;

	private GameObject lastSelectDst;

	/// <summary>
	/// Target type, parsed from the name suffix of the selected target slot.
	/// </summary>
	private int curDstType;

	/// <summary>
	/// Index into allSrcNums and allSrcAmounts, parsed from the selected source cell's name. It
	/// stays 0 until a cell is selected.
	/// </summary>
	private int curSelectSrcIndex;

	private GameObject lastSelectSrcObj;

	private GameObject curSelectDstObj;

	public static JewelRefineUI GetInstance()
	{
		return self;
	}
	
	/// <summary>
	/// On first open the prefab is built by MakeUI, and self is read right after, so this relies on
	/// Awake having assigned it during instantiation. Later opens only reactivate the existing
	/// panel.
	/// </summary>
	public static UI OpenUI(int id, UI preUI = null, object objEx = null)
	{
		if (GetInstance () == null) {
			GameObject obj = UIManager.MakeUI ("UI/Prefabs/Panel-JewelRefine", GameRoot.root_AllUI);
			obj.name = "Panel-JewelRefine";
			Tools.setLayerRecursively (obj, 23);
		} else {
			GetInstance ().gameObject.SetActive (true);
		}
		UIManager.UISet (id, self, preUI);
		return self;
	}
	
	/// <summary>
	/// Clearing self makes the next OpenUI build a fresh panel instead of reactivating a destroyed
	/// one.
	/// </summary>
	public override void DestroyUI()
	{
		base.DestroyUI();
		self = null;
	}

	private void Awake()
	{
		Print.printString("宝石提炼 ---- >  Awake()");
		Print.printString(" self = " + self);
		// Only the first instance claims the singleton; a second instance leaves self pointing at
		// the first.
		if(self == null)
		{
			self = this;
		}
		Print.printString(" self = " + self);
	}
	
	private void OnEnable()
	{
		// 注册监听器
		TouchCenter.registerListener(this);
	}
	
	private void OnDisable()
	{
		// 移除监听器
		TouchCenter.unRegisterListener(this);
	}
	
	/// <summary>
	/// The order matters. ObtainGameObject fills the widget fields and InitData fills the arrays,
	/// and InitView reads both.
	/// </summary>
	private void Start()
	{
		ObtainGameObject();
		InitData();
		InitView();
	}
	
	/// <summary>
	/// The paths below are fixed prefab names. If a child is missing, the .gameObject access on the
	/// null Transform throws.
	/// </summary>
	private void ObtainGameObject()
	{
		Transform childMainTr = gameObject.transform.FindChild("Child-Main");
		bagGirdLab = childMainTr.FindChild("Label-Bag").gameObject;
		
		Transform childInfoTr = childMainTr.FindChild("Child-Refine-Info");
		alertObj = childInfoTr.transform.FindChild("Sprite-Alert").gameObject;

		Transform spriteJewelTr = childInfoTr.FindChild("Sprite-Jewel");
		srcSelectIconTexture = spriteJewelTr.FindChild("Texture").gameObject;
		srcSelectAmountLab = spriteJewelTr.FindChild("Label-Amount").gameObject;
		srcSelectNameLab = spriteJewelTr.FindChild("Label-Name").gameObject;
		
		Transform spriteCurInfoTr = childInfoTr.FindChild("Sprite-CurInfo");
		srcSelectNeedLab = spriteCurInfoTr.FindChild("Label").GetComponent<UILabel>();
		
		Transform childJewelListTr = childMainTr.FindChild("Child-Refining");
		refineBtnObj = childJewelListTr.FindChild("Button-Refine").gameObject;

		// There are exactly three target slots, Child-Select-0 to Child-Select-2. UpdateRefineDst
		// later renames each slot to Child-Select-<type>.
		dstJewelObjs = new GameObject[3];
		for(int i = 0; i < dstJewelObjs.Length; i++)
		{
			dstJewelObjs[i] = childJewelListTr.FindChild("Child-Select-" + i).gameObject;
		}

		srcJewelListPanel = childMainTr.FindChild("Panel-JewelList").gameObject;
		srcScrollView = srcJewelListPanel.GetComponent<UIScrollView>();
		srcJewelGrid = srcJewelListPanel.transform.FindChild("Grid").gameObject;

		Transform childPreTr = gameObject.transform.FindChild("Child-Prefab");
		srcItemPrefab = childPreTr.FindChild("Child-Line-").gameObject;
	}

	private void InitData()
	{
		allSrcNums = EquipJewelry.GetAllJewelSrcNums();
		// If there is no source list, allSrcAmounts stays null and InitView takes its empty
		// branch.
		if(allSrcNums != null)
		{
			allSrcAmounts = new int[allSrcNums.Length];
			for(int i = 0; i < allSrcNums.Length; i++)
			{
				allSrcAmounts[i] = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, allSrcNums[i], GameData.mainRole, -1);
			}
		}
	}

	private void InitView()
	{
		// 更新背包格数信息
		Tools.setLabelText(bagGirdLab, (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open);

		// With no source list, the panel shows 0/0, hides the selected icon, amount, target slots
		// and refine button, and builds no grid.
		if(allSrcNums == null)
		{
			srcSelectIconTexture.SetActive(false);
			srcSelectAmountLab.SetActive(false);
			srcSelectNeedLab.text = 0 + "/" + 0;
			// 刷新可提炼的宝石信息
			if (dstJewelObjs != null)
			{
				for (int i = 0; dstJewelObjs != null && i < dstJewelObjs.Length; i++)
				{
                    if (dstJewelObjs[i])
                    {
						dstJewelObjs[i].SetActive(false);
                    }
				}
			}
			// 提炼按钮不可用
			refineBtnObj.SetActive(false);
		}
		else// 开始初始化物品列表
		{
			InitSrcList();
		}
	}

	private void InitSrcList()
	{
		if(srcJewelListPanel && srcJewelGrid && srcItemPrefab && allSrcNums != null && allSrcAmounts != null)
		{
			// Rounds the row count up. For example, 7 sources give 7 % 3 = 1 and 7 / 3 = 2, so
			// there are 3 rows, and row 2 shows column 0 and hides columns 1 and 2.
			int mode = allSrcNums.Length % 3;
			int loopNum = allSrcNums.Length / 3 + (mode == 0 ? 0 : 1);
			for(int row = 0; row < loopNum; row++)
			{
				GameObject lineObj = NGUITools.AddChild(srcJewelGrid, srcItemPrefab);
				lineObj.name = srcItemPrefab.name + row;
				lineObj.SetActive(true);

				for(int column = 0; column < 3; column++)
				{
					Transform cellTr = lineObj.transform.FindChild("Child-Jewel-" + column);
					if(column  + row* 3 < allSrcNums.Length)
					{
						// The cell is renamed with its flat index, column + row * 3 (row 1, column
						// 2 gives 5). SetSelectSrcJewel parses that suffix back with str2int to
						// find curSelectSrcIndex.
						cellTr.name = "Child-Jewel-" + Tools.addPrefix(column + row * 3, "0", 4);
						cellTr.gameObject.SetActive(true);
						// 刷新列表项
						UpdateScrCell(allSrcNums[column + row * 3], allSrcAmounts[column + row * 3], cellTr);
						// 如果是第一行第一列的话选中显示
						if(column + row * 3 == 0)
						{
							UpdateSelectSrcAmount(allSrcNums[column + row * 3], allSrcAmounts[column + row * 3]);
							SetSelectSrcJewel(cellTr.gameObject);
						}
					}else
					{
						cellTr.gameObject.SetActive(false);
					}
				}
			}
		}
		// Starts even when the guard above fails. DoRefresh waits until the end of the frame
		// before resetting the scroll view, after the rows added in this frame.
		StartCoroutine("DoRefresh");
	}

	private System.Collections.IEnumerator DoRefresh()
	{
		yield return new WaitForEndOfFrame();
		// 重新定位
		srcScrollView.ResetPosition();
	}

	/// <summary>
	/// Writes amount, name (property 2) and icon (property 1) of a stuff item into one grid cell.
	/// The refine callback also uses it to refresh the selected cell.
	/// </summary>
	private void UpdateScrCell(int num, int amount, Transform cellTr)
	{
		Print.printString("刷新列表项 num = " + num + " amount = " + amount + " name = " + Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, num, 2));
		// ！！ 这种方式是查找到列表项下的子对象而不是列表项的整个引用！！
		GameObject amountLab = cellTr.FindChild("Label-Amount").gameObject;
		Tools.setLabelText(amountLab, amount.ToString());
		GameObject nameLab = cellTr.FindChild("Label-Name").gameObject;
		Tools.setLabelText(nameLab, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, num, 2));
		GameObject iconTexture = cellTr.FindChild("Texture").gameObject;
		Tools.setTextureContent(iconTexture, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, num, 1));
	}

	private void UpdateSelectSrcAmount(int num, int amount)
	{
		Tools.setLabelText(srcSelectAmountLab, amount.ToString());
		Tools.setLabelText(srcSelectNameLab, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, num, 2));
		Tools.setTextureContent(srcSelectIconTexture, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, num, 1));
	}

	/// <summary>
	/// Slot i shows types[i], and slots beyond the returned types, or all slots when types is null,
	/// are hidden. Slot 0 is selected through SetSelectDst before it is activated, which also
	/// recomputes the needed amount.
	/// </summary>
	private void UpdateRefineDst(int num)
	{
		int[] types = EquipJewelry.GetDstJewelTypesBySrcNum(num);
		if(dstJewelObjs != null)
		{
			for(int i = 0; i < dstJewelObjs.Length; i++)
			{
				if(types != null && i < types.Length)
				{
					dstJewelObjs[i].name = "Child-Select-" + types[i];
					GameObject iconTexture = dstJewelObjs[i].transform.FindChild("Texture").gameObject;
					Tools.setTextureContent(iconTexture, EquipJewelry.GetDstJewelIconStrByType(types[i]));
					GameObject infoLab = dstJewelObjs[i].transform.FindChild("Label-Info").gameObject;
					Tools.setLabelText(infoLab, EquipJewelry.GetDstJewelNameByType(types[i]));
					GameObject noteLab = dstJewelObjs[i].transform.FindChild("Label-Note").gameObject;
					Tools.setLabelText(noteLab, EquipJewelry.GetDstJewelNoteByType(types[i]));
					// 默认选中第一宝石
					if(i == 0)
					{
						SetSelectDst(dstJewelObjs[i]);
					}
					dstJewelObjs[i].SetActive(true);

				}else
				{
					dstJewelObjs[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Builds the "held/need" label for the selected source and target. For example, held 3 and
	/// need 5 gives "[e30c0c]3/5" with the alert shown and the flag false, while held 6 and need 5
	/// gives "6/5". If srcNum is not in allSrcNums (index -1), nothing changes.
	/// </summary>
	private void UpdateSelectDstNeed(int type, int srcNum)
	{
		int index = Tools.getIndexByInt(allSrcNums, srcNum);
		if(index > -1)
		{
			string tempStr = string.Empty;
			int amount = EquipJewelry.GetRefineJewelNeed(srcNum, type);
			if(amount > allSrcAmounts[index])
			{
				tempStr += "[e30c0c]";
				alertObj.SetActive(true);
				isCurSelectSrcEnough = false;
			}else
			{
				isCurSelectSrcEnough = true;
				alertObj.SetActive(false);
			}
			tempStr += allSrcAmounts[index] + "/" + amount;
			srcSelectNeedLab.text = tempStr;
		}
	}

	/// <summary>
	/// Moves the highlight animation from the previous target to this one and parses the type from
	/// its name. It uses the current curSelectSrcIndex, so SetSelectSrcJewel must update the index
	/// before calling UpdateRefineDst.
	/// </summary>
	private void SetSelectDst(GameObject curSelectObj)
	{
		GameObject sprAnim;
		//上一个被选择的src需要更新引用对象
		if(lastSelectDst)
		{	
			sprAnim = lastSelectDst.transform.FindChild("Sprite-Anim").gameObject;
			sprAnim.SetActive(false);
		}
		// 改变当前引用对象
		curDstType = Tools.str2int(curSelectObj.name.Replace("Child-Select-", string.Empty));
		UpdateSelectDstNeed(curDstType, allSrcNums[curSelectSrcIndex]);
		lastSelectDst = curSelectObj;
		sprAnim = lastSelectDst.transform.FindChild("Sprite-Anim").gameObject;
		sprAnim.SetActive(true);
	}

	private void SetSelectSrcJewel(GameObject curSelectSrcObj)
	{
		// Reselecting the same cell does nothing. On the first call lastSelectSrcObj is null, so
		// Equals is false and the selection proceeds.
		if(!curSelectSrcObj.Equals(lastSelectSrcObj))
		{
			GameObject sprAnim;
			//上一个被选择的src需要更新引用对象
			if(lastSelectSrcObj)
			{	
				sprAnim = lastSelectSrcObj.transform.FindChild("Sprite-Anim").gameObject;
				sprAnim.SetActive(false);
			}
			// 改变当前引用对象
			lastSelectSrcObj = curSelectSrcObj;
			sprAnim = lastSelectSrcObj.transform.FindChild("Sprite-Anim").gameObject;
			sprAnim.SetActive(true);
			// 切换需要消耗的材料
			curSelectSrcIndex = Tools.str2int(curSelectSrcObj.name.Replace("Child-Jewel-", string.Empty));
			UpdateSelectSrcAmount(allSrcNums[curSelectSrcIndex], allSrcAmounts[curSelectSrcIndex]);
			UpdateRefineDst(allSrcNums[curSelectSrcIndex]);
		}
	}

	#region TouchListener implementation

	/// <summary>
	/// Returns false without acting while a network request is pending. Otherwise it dispatches on
	/// the clicked object's name and returns true for each name it handles.
	/// </summary>
	public bool OnMyClick(GameObject obj)
	{
		Print.printString("宝石提炼 --- > OnMyClick --- > obj.name = " + obj.name);
		// 同一时间只处理一个网络请求
		if (GameData.httpSender.NetNeedWaitResult ())
			return false;

		//关闭界面
		if(obj.name.Equals("Button-Close"))
		{
			DestroyUI();
			return true;
		}

		if(obj.name.StartsWith("Child-Jewel-"))
		{
			SetSelectSrcJewel(obj);
			return true;
		}
		
		if(obj.name.StartsWith("Child-Select-"))
		{
			if(!obj.Equals(lastSelectDst))
			{
				curSelectDstObj = obj;
				SetSelectDst(obj);
			}
			return true;
		}

		if(obj.name.Equals("Button-Refine"))
		{
			// 如果材料不充足什么都不做
			if(isCurSelectSrcEnough)
			{
				// Client 端先做背包格数预判断
				if(GameData.mainRole.GetBagSurplusGrid() < 1)
				{
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(264), 1.0f);
				}else
				{
					// 发送提炼请求
					SendRefineJewel(allSrcNums[curSelectSrcIndex], curDstType);
				}
			}else
			{
				string tempStr = Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, allSrcNums[curSelectSrcIndex], 2);
				UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(265), tempStr), 1.0f);
			}
			return true;
		}
		return false;
	}
	
	public bool OnMyPress(GameObject obj)
	{
		return false;
	}

	/// <summary>
	/// The payload order is a short command, a long server time, a UTF session id (empty when
	/// null), then the source number and the target type as ints. The same pair is passed as
	/// "src|dst" text, for example "12|3".
	/// </summary>
	private void SendRefineJewel(int srcNum, int dstType)
	{
		short act = (short)COMMAND.SERVER_COMMAND_REFINE_JEWEL_2604;
		DataOutputStream dataOut = new DataOutputStream ();
		dataOut.writeShort (act);
		dataOut.writeLong (GameData.GetServerTime ());
		dataOut.writeUTF (GameData.sessionId == null ? "" : GameData.sessionId);
        
		dataOut.writeInt (srcNum);
		dataOut.writeInt (dstType);

		string save_data = srcNum + "|" + dstType;
		string sendDebugInfo = "发送提炼宝石请求" + save_data;
		Print.printString("宝石体谅网络请求：" + sendDebugInfo);
		
		//向服务器发送请求
		GameData.httpSender.send (act, dataOut.toByteArray(), this, sendDebugInfo, save_data, true, 4000);
	}

	#endregion

	#region NetListenerEx implementation
	/// <summary>
	/// The three-argument overload is left empty; refine results arrive through the five-argument
	/// overload below.
	/// </summary>
	public void callBack(int act, int result, string strData)
	{
	}

	/// <summary>
	/// Acts only on result 0 for the refine command. Empty data shows failure alert 266; otherwise
	/// the panel updates the goods from the JSON and refreshes the selected material.
	/// </summary>
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		Print.printString("宝石提炼 act = " + act + " result = " + result + " strData = " + strData + " sendDebugInfo = " + sendDebugInfo + " objEx = " + objEx);
		try
		{
			if(result == 0 && act == (short)COMMAND.SERVER_COMMAND_REFINE_JEWEL_2604)
			{
				if(Tools.isNull(strData))
				{
					// 提炼失败
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(266), 1.0f);
				}else
				{
					if(Tools.isNull(strData))
					{
						return;
					}

					JSONObject root = JSON.Load(strData);
					// A failure while updating the goods is only logged, and the local refresh
					// below still runs.
					try
					{
						// 提炼成功更新本地缓存
						Goods.UpdateGoodsByJson(act, 1, root, GameData.mainRole);
					}catch(System.Exception e)
					{
						Print.printError(e.StackTrace);
					}

					// 刷新材料的信息
					int comsuption = EquipJewelry.GetRefineJewelNeed(allSrcNums[curSelectSrcIndex], curDstType);
					allSrcAmounts[curSelectSrcIndex] -= comsuption;
					UpdateScrCell(allSrcNums[curSelectSrcIndex], allSrcAmounts[curSelectSrcIndex], lastSelectSrcObj.transform);
					UpdateSelectDstNeed(curDstType, allSrcNums[curSelectSrcIndex]);
					UpdateSelectSrcAmount(allSrcNums[curSelectSrcIndex], allSrcAmounts[curSelectSrcIndex]);

					// 需要更新Clent的背包格数信息
					Tools.setLabelText(bagGirdLab, (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open);

					// 提示语譬如(提炼成功，获得[5fed32]剧毒 x 1[ffffff])
					string showTips = "提炼成功";
					// Only entries with type 5 are listed, each named as a gem stone with its
					// amount; other entries add nothing to the tip.
					for(int i = 0; root != null && i < root.Count; i++)
					{
						if((int)root[i]["type"] == 5)
						{
							showTips += "，获得[5fed32]" + Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_GEM_Stone, (int)root[i]["num"], 2) + " x " + (int)root[i]["amount"] + "[ffffff]";
						}
					}
					UI_Alert.ShowAlert(showTips, 1.0f);
				}
			}
		}
		catch(System.Exception e) 
		{
			// Any exception in handling, including a JSON parse failure, is logged and the panel
			// stays as it was.
			Print.printString("宝石提炼-- >网络请求异常");
			Print.printException(e);
		}
	}

	#endregion
}
