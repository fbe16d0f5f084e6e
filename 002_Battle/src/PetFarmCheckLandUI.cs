/*
 * Shows one occupied farm plot, with its crop, planted pet, harvest reward and remaining time, and
 * lets the player clear it, gather it, or pay diamonds for a quick gather. SetCurLand must be
 * called before Start, because ObtainComponents paints from curLand at once. Awake stores the
 * instance in the static self field, which the confirmation listener uses to reach back in.
 * Requests go through GameData.httpSender with this object as listener. The five-argument callBack
 * then applies the result locally (land cleared, awards, diamonds, score) and finally notifies
 * parentListener.
 */
using System;
using Sdk;
using UnityEngine;

public class PetFarmCheckLandUI : MonoBehaviour, NetListener, NetListenerEx
{
	/// <summary>
	/// Receives the answer to a confirmation dialog. strData tells the clear dialog from the
	/// quick-harvest one, and any other string does nothing. It works through the static self, so
	/// it always acts on the most recently awakened panel.
	/// </summary>
	public class MyGameListener : GameListener
	{
		public MyGameListener(int act, string strData, object objEx)
			: base(act, strData, objEx)
		{
		}

		public override void callBack(int act, string strData, object objEx)
		{
			if ("铲除作物".Equals(strData))
			{
				PetFarmCheckLandUI.self.SendClearCrop();
			}
			else
			{
				if (!"快速收获".Equals(strData))
				{
					return;
				}
				// The diamond check compares the total with the current cost. For example, 30
				// diamonds and a cost of 40 give -10, so an alert is shown and nothing is sent.
				if (!PetFarmCheckLandUI.self.curLand.CurPlanter.isWorkOver)
				{
					if (GameData.mainRole.GetTotalDiamond() - PetFarmCheckLandUI.self.curLand.GetSpendForFroceGather() < 0)
					{
						UI_Alert.ShowAlert("[e30c0c]钻石不足[ffffff]，不能快速收获", 1f);
					}
					else
					{
						PetFarmCheckLandUI.self.SendGatherCrop(2);
					}
				}
			}
		}
	}

	private PetFarm.FarmLand curLand;

	public GameListener parentListener;

	public static PetFarmCheckLandUI self;

	private UILabel plantedCropNameLab;

	private UITexture plantedCropIconTex;

	private UILabel plantedPetNameLab;

	private UITexture plantedPetIconTex;

	private UILabel plantedPetLvLab;

	private GameObject plantedPetStars;

	private UILabel forceGatherSpendValueLab;

	private UILabel plantedHarvestAmountLab;

	private UILabel plantedHarvestNameLab;

	private UILabel plantedHarvestTimeLab;

	private UITexture plantedHarvestIconTex;

	private GameObject forceGatherBtn;

	private GameObject gatherBtn;

	private GameObject clearBtn;

	private GameObject forceGatherSpendObj;

	private GameObject curCropContainer;

	private GameObject curPlanterContainer;

	private GameObject curHarvestContainer;

	private UILabel vipLimitLabel;

	/// <summary>
	/// The VIP level needed for quick harvest, read once in Awake.
	/// </summary>
	private int vipLimit;

	private string cropHarvestDesc;

	/// <summary>
	/// Gather type of the last harvest request: 1 from the gather button, 2 from the paid quick
	/// harvest. The response reads it to decide whether to deduct diamonds.
	/// </summary>
	private int curGatherType;

	public void SetParentListener(GameListener parentListener)
	{
		this.parentListener = parentListener;
	}

	private void Awake()
	{
		self = this;
		vipLimit = Vip.GetVipFunctionOpenVipLv(Vip.VipFuncType.VipFType_homeAccelerateFarmland);
	}

	private void Start()
	{
		ObtainComponents();
	}

	public void SetCurLand(PetFarm.FarmLand farmLand)
	{
		curLand = farmLand;
	}

	/// <summary>
	/// Every widget is found by a fixed child name under "Child-CheckLand". A renamed child makes
	/// FindChild return null, and the next call on it throws.
	/// </summary>
	private void ObtainComponents()
	{
		Transform checkLand = base.gameObject.transform.FindChild("Child-CheckLand");
		vipLimitLabel = checkLand.FindChild("Label-Vip-Limit").GetComponent<UILabel>();
		Transform spend = checkLand.FindChild("Child-Force-Gather-Spend");
		forceGatherSpendObj = spend.gameObject;
		forceGatherSpendValueLab = spend.FindChild("Lab-Spend-Value").GetComponent<UILabel>();
		forceGatherBtn = checkLand.FindChild("Button-Force-Gather").gameObject;
		gatherBtn = checkLand.FindChild("Button-Gather").gameObject;
		clearBtn = checkLand.FindChild("Button-Clear-Planted").gameObject;
		Transform planted = checkLand.FindChild("Child-Planted-Pet");
		curPlanterContainer = planted.gameObject;
		plantedPetIconTex = planted.FindChild("Tex-Icon").GetComponent<UITexture>();
		plantedPetLvLab = planted.FindChild("Lab-Lv").GetComponent<UILabel>();
		plantedPetNameLab = planted.FindChild("Lab-Name").GetComponent<UILabel>();
		plantedPetStars = planted.FindChild("Child-Star").gameObject;
		// The planted variable is reused, first for the crop group and then for the harvest group.
		planted = checkLand.FindChild("Child-Planted-Crop");
		curCropContainer = planted.gameObject;
		plantedCropNameLab = planted.FindChild("Lab-Name").GetComponent<UILabel>();
		plantedCropIconTex = planted.FindChild("Tex-Icon").GetComponent<UITexture>();
		planted = checkLand.FindChild("Child-Planted-Harvest");
		curHarvestContainer = planted.gameObject;
		plantedHarvestIconTex = planted.FindChild("Tex-Icon").GetComponent<UITexture>();
		plantedHarvestAmountLab = planted.FindChild("Lab-Amount").GetComponent<UILabel>();
		plantedHarvestNameLab = planted.FindChild("Lab-Harvest-Name").GetComponent<UILabel>();
		plantedHarvestTimeLab = planted.FindChild("Lab-Harvest-Time").GetComponent<UILabel>();
		UpdatePlantedView();
	}

	/// <summary>
	/// A null MyTime_WorkState means the crop is ripe. While it grows, players below vipLimit see
	/// the VIP notice instead of the cost, and a refresh timer starts.
	/// </summary>
	private void UpdatePlantedView()
	{
		Tools.setTextureContent(plantedCropIconTex, curLand.CurCrop.CropIcon);
		plantedCropNameLab.text = curLand.CurCrop.CropName;
		curCropContainer.SetActive(true);
		Tools.setTextureContent(plantedPetIconTex, curLand.CurPlanter.IconPath);
		plantedPetNameLab.text = curLand.CurPlanter.Name;
		plantedPetLvLab.text = string.Format("Lv.{0}", curLand.CurPlanter.PetLv.ToString());
		PetUI.PaintPetStartLevel(plantedPetStars, curLand.CurPlanter, 0);
		curPlanterContainer.SetActive(true);
		Tools.setTextureContent(plantedHarvestIconTex, curLand.CurCrop.AwardPath);
		cropHarvestDesc = PetFarmUI.PaintHarvest(plantedHarvestNameLab, plantedHarvestAmountLab, curLand.CurCrop.HarvestDesc);
		if (curLand.CurPlanter.MyTime_WorkState == null)
		{
			plantedHarvestTimeLab.text = "[5fed32]已成熟";
			forceGatherSpendObj.SetActive(false);
		}
		else
		{
			plantedHarvestTimeLab.text = curLand.CurPlanter.MyTime_WorkState.GetTimeStr(1);
			if (GameData.mainRole.VipLv < vipLimit)
			{
				forceGatherSpendObj.SetActive(false);
				vipLimitLabel.text = string.Format("[e30c0c]Vip Lv.{0}开放[-]", vipLimit);
				vipLimitLabel.gameObject.SetActive(true);
			}
			else
			{
				vipLimitLabel.gameObject.SetActive(false);
				forceGatherSpendObj.SetActive(true);
				forceGatherSpendValueLab.text = curLand.GetSpendForFroceGather().ToString();
			}
			// Invoke looks the method up by its string name, so renaming RefreshHaverstTimeLab
			// would silently stop the countdown.
			Invoke("RefreshHaverstTimeLab", 0.5f);
		}
		curHarvestContainer.SetActive(true);
		// The quick-gather button appears while growing whatever the VIP level, which is why
		// OnMyClick checks the level again.
		if (curLand.CurPlanter.MyTime_WorkState != null)
		{
			clearBtn.SetActive(true);
			gatherBtn.SetActive(false);
			forceGatherBtn.SetActive(true);
		}
		else
		{
			clearBtn.SetActive(false);
			gatherBtn.SetActive(true);
			forceGatherBtn.SetActive(false);
			forceGatherSpendObj.SetActive(false);
		}
	}

	/// <summary>
	/// Reschedules itself every 0.5 s while growing, recomputing the time text and the quick-gather
	/// cost. Once ripe, it swaps to the plain gather button and stops rescheduling.
	/// </summary>
	private void RefreshHaverstTimeLab()
	{
		if (curLand.CurPlanter.MyTime_WorkState != null)
		{
			plantedHarvestTimeLab.text = curLand.CurPlanter.MyTime_WorkState.GetTimeStr(1);
			forceGatherSpendValueLab.text = curLand.GetSpendForFroceGather().ToString();
			Invoke("RefreshHaverstTimeLab", 0.5f);
		}
		else
		{
			plantedHarvestTimeLab.text = "[5fed32]已成熟";
			forceGatherSpendObj.SetActive(false);
			clearBtn.SetActive(false);
			forceGatherBtn.SetActive(false);
			gatherBtn.SetActive(true);
		}
	}

	/// <summary>
	/// Dispatches on the clicked object's name. Clear and quick harvest go through a confirmation
	/// dialog whose answer reaches MyGameListener, while plain gather sends type 1 directly.
	/// </summary>
	public void OnMyClick(GameObject click)
	{
		Print.printString(" --- > CheckLandUI --- > click = " + click.name);
		if (click.name.Equals("Button-Clear-Planted"))
		{
			GameListener mlistener3 = new MyGameListener(0, "铲除作物", null);
			UI_Alert.ShowOperate("铲除", curLand.CurCrop.CropName + "尚未成熟|是否铲除？", mlistener3, null, string.Empty, null, 0);
		}
		else if (click.name.Equals("Button-Force-Gather"))
		{
			if (GameData.mainRole.VipLv < vipLimit)
			{
				UI_Alert.ShowAlert(string.Format("[e30c0c]Vip Lv.{0}开启", vipLimit), 1f);
			}
			else
			{
				GameListener mlistener3 = new MyGameListener(0, "快速收获", null);
				UI_Alert.ShowOperate("铲除", curLand.CurCrop.CropName + "尚未成熟,消耗" + curLand.GetSpendForFroceGather() + "钻石快速收获|是否收获？", mlistener3, null, string.Empty, null, 0);
			}
		}
		else if (click.name.Equals("Button-Gather"))
		{
			SendGatherCrop(1);
		}
	}

	public void OnMyPress(GameObject press)
	{
	}

	/// <summary>
	/// Packet layout: short act, long server time, UTF session id (empty when null), int land
	/// number. The response arrives in the five-argument callBack.
	/// </summary>
	private void SendClearCrop()
	{
		short type = NetAct.ACT_HOMELAND_FARM_WEED;
		DataOutputStream dataOutputStream = new DataOutputStream();
		dataOutputStream.writeShort(type);
		dataOutputStream.writeLong(GameData.GetServerTime());
		dataOutputStream.writeUTF((GameData.sessionId != null) ? GameData.sessionId : string.Empty);
		dataOutputStream.writeInt(curLand.LandNum);
		string text = "发送铲除作物 -- >  土地编号 -- > curLand.landNum = " + curLand.LandNum;
		Print.printString("农场网络 -- > " + text);
		GameData.httpSender.send(type, dataOutputStream.toByteArray(), this, text, null, true, 4000L);
	}

	/// <summary>
	/// Same header as the clear request, plus one byte for the gather type, which is stored in
	/// curGatherType before sending.
	/// </summary>
	private void SendGatherCrop(byte gatherType = 1)
	{
		short type = NetAct.ACT_HOMELAND_FARM_HARVEST;
		DataOutputStream dataOutputStream = new DataOutputStream();
		dataOutputStream.writeShort(type);
		dataOutputStream.writeLong(GameData.GetServerTime());
		dataOutputStream.writeUTF((GameData.sessionId != null) ? GameData.sessionId : string.Empty);
		dataOutputStream.writeInt(curLand.LandNum);
		dataOutputStream.writeByte(gatherType);
		curGatherType = gatherType;
		string text = "发送收获作物 -- >  土地编号 -- > curLand.landNum = " + curLand.LandNum + " -- > 收获类型 -- > gatherType = " + gatherType;
		Print.printString("农场网络 -- > " + text);
		GameData.httpSender.send(type, dataOutputStream.toByteArray(), this, text, null, true, 4000L);
	}

	public void callBack(int act, int result, string strData)
	{
	}

	/// <summary>
	/// Result 0 is success; any other result shows strData as an alert. Exceptions are caught and
	/// logged, so a failure here leaves the panel in place.
	/// </summary>
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		try
		{
			Print.printString("农场 -> act  = " + act + " result = " + result + " strData = " + strData + " sendDebugInfo = " + sendDebugInfo + " objEx  = " + objEx);
			if (result == 0)
			{
				if (act == NetAct.ACT_HOMELAND_FARM_WEED)
				{
					Print.printString(" ---- > 铲除作物 curLand.planterId = " + curLand.CurPlanterId);
					UI_Alert.ShowAlert("成功铲除[5fed32]" + curLand.CurCrop.CropName, 1f);
					curLand.ClearLand();
					PetFarmUI.ClearCrop(PetHome.selectBuildGroup[PetHome.selectLandIndex].transform);
				}
				else if (act == NetAct.ACT_HOMELAND_FARM_HARVEST)
				{
					// The cost, awards and crop name are all read from curLand before ClearLand
					// runs. Clearing first would lose the crop data these steps need.
					if (curGatherType == 2)
					{
						GameData.mainRole.AddDiamond(-curLand.GetSpendForFroceGather(), act, 1, "农场快速收获", true);
					}
					GameTools.GetAwards(new int[1][] { curLand.CurCrop.HarvestAwards }, act, 1, "农场收获", GameData.mainRole);
					int petHomeScoreByOperate = PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_Plant);
					UI_Alert.ShowAlert("成功收获 " + cropHarvestDesc + " ，家园积分 [00ff00]+" + petHomeScoreByOperate, 1f);
					GameData.mainRole.AddPetHomeScore(petHomeScoreByOperate, PetHome.HomeLogAct.LogAct_GatherCrop, GameData.GetServerTime(), curLand.CurCrop.CropName, petHomeScoreByOperate);
					curLand.ClearLand();
					PetFarmUI.ClearCrop(PetHome.selectBuildGroup[PetHome.selectLandIndex].transform);
					Print.printString(" --- > 角色水晶资材数量 --- > stones = " + GameData.mainRole.PetHomeAssets);
				}
				// On success of either request the parent is called back with its own StrData, so
				// SetParentListener must have been called beforehand.
				parentListener.callBack(0, parentListener.StrData, null);
			}
			else
			{
				UI_Alert.ShowAlert(strData, 1f);
			}
		}
		catch (Exception exception)
		{
			Print.printString("家园农场网络异常");
			Print.printException(exception);
		}
	}
}
