/*
 * Runs a three-step planting flow on one farm plot: pick a crop from the farm's crop library, pick
 * a free pet, then confirm. It also has a side panel for unlocking locked crops. plantingState
 * decides which of the three step panels is active. OnMyClick routes clicks by object name or
 * cached button reference, changes the state and then calls ChangeViewByState. The owner supplies
 * the land, the free pets and the parent listener through the setters; these are dereferenced when
 * the pet step, model preview and response handling run. Requests go out through
 * GameData.httpSender with this object as listener, and isSending blocks clicks until the
 * five-argument callBack applies the result and clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using UnityEngine;

/// <summary>
/// 宠物农场 -> 种植
/// </summary>
public class PetFarmPlantingUI :MonoBehaviour  , NetListener,Sdk.NetListenerEx
{

	/// <summary>
	/// Each value maps to exactly one active step panel in ChangeViewByState; the Commit value also
	/// refreshes the confirmation panel.
	/// </summary>
	public enum PlantingState
	{
		PlantingState_SelectCrop,
		PlantingState_SelectPet,
		PlantingState_Commit,
		
	}


	/// <summary>
	/// Assigned to the most recently awakened instance in Awake.
	/// </summary>
	private static PetFarmPlantingUI self;

	/// <summary>
	/// 种植作物次数限制
	/// </summary>
	private const int PLANT_MAX_TIMES = 999;

	/// <summary>
	/// 宠物模型的位置
	/// </summary>
	private Vector3 petModelPos = new Vector3(200,-63,0);


	/// <summary>
	/// 当前选择的土地
	/// </summary>
	private PetFarm.FarmLand curLand;

	/// <summary>
	/// 种植界面状态
	/// </summary>
	private PlantingState plantingState;

	/// <summary>
	/// 开始界面
	/// </summary>
	public GameListener parentListener;

	/// <summary>
	/// 当前选择种植的宠物
	/// </summary>
	private Pet curSelectPet;

	/// <summary>
	/// 当前选择种植的作物
	/// </summary>
	private PetFarm.Crop curSelectCrop;

	/// <summary>
	/// 可选择的宠物列表
	/// </summary>
	private List<Pet> freePets;

	/// <summary>
	/// 选择成长作物界面
	/// </summary>
	private GameObject selectCropContainer;

	/// <summary>
	/// 选择宠物界面
	/// </summary>
	private GameObject selectPetContainer;

	/// <summary>
	/// 确认种植界面
	/// </summary>
	private GameObject commitPlantContainer;

	/// <summary>
	/// 成长作物 预制体
	/// </summary>
	private GameObject prefabCropObj;

	/// <summary>
	/// 宠物预制体
	/// </summary>
	private GameObject prefabPetObj;

	/// <summary>
	/// 成长作物容器
	/// </summary>
	private GameObject cropContainer;

	/// <summary>
	/// 作物列表ui的父类
	/// </summary>
	private GameObject cropListPanel;

	/// <summary>
	/// 当前选择的作物收获信息容器
	/// </summary>
	private GameObject selectHarvestContainer;

	/// <summary>
	/// 当前选择的作物收获数量
	/// </summary>
	private UILabel curSelectCropHarvestAmountLab;

	/// <summary>
	/// 种植界面中的 当前选择的作物收获名称
	/// </summary>
	private UILabel curSelectCropHarvestNameLab;

	/// <summary>
	/// 当前选择的作物收获时间
	/// </summary>
	private UILabel curSelectCropHarvestTimeLab;

	/// <summary>
	/// 当前选择的作物收获的图标
	/// </summary>
	private UITexture curSelectCropHarvestIconTex;

	/// <summary>
	/// 选择的作物的图标
	/// </summary>
	private UITexture curSelectCropIconTex;

	/// <summary>
	/// 当前成长作物的种植次数
	/// </summary>
	private UILabel curTodayPlantedTimesLab;

	/// <summary>
	/// 宠物的下拉框
	/// </summary>
	private UIPopupList popuPets;

	/// <summary>
	/// 种植界面 宠物列表背景 的ui
	/// </summary>
	private GameObject petsContainerPanel;

	/// <summary>
	///  种植界面 宠物列表滚动视图
	/// </summary>
	private UIScrollView petScrollView;

	/// <summary>
	/// 宠物的列表的界面
	/// </summary>
	private GameObject petsTabelObj;

	/// <summary>
	/// 宠物列表的ui列表
	/// </summary>
	private UITable petsTable;

	/// <summary>
	/// 宠物容器列表表格
	/// </summary>
	private List<GameObject> petsTableCells;


	/// <summary>
	/// 种植界面 选择的作物的容器
	/// </summary>
	private GameObject commitSelectCropContainer;

	/// <summary>
	/// 种植界面 选择宠物的容器
	/// </summary>
	private GameObject commitSelectPetContainer;

	/// <summary>
	/// 种植界面 选择作物收获容器
	/// </summary>
	private GameObject commitSelectHarvestContainer;

	/// <summary>
	/// 种植界面 选择的作物的名称
	/// </summary>
	private UILabel commitSelectCropNameLab;
	
	/// <summary>
	/// 选择作物的图标
	/// </summary>
	private UITexture commitSelectCropIconTex;

	/// <summary>
	/// 种植界面 选择宠物的名称
	/// </summary>
	private UILabel commitSelectPetNameLab;

	/// <summary>
	/// 选择的宠物的等级
	/// </summary>
	private UILabel commitSelectPetLvLab;

	/// <summary>
	/// 选择宠物的图标
	/// </summary>
	private UITexture commitSelectPetIconTex;

	/// <summary>
	/// 选择宠物的星级容器
	/// </summary>
	private GameObject commitSelectPetStarsObj;

	/// <summary>
	/// 种植作物的收获
	/// </summary>
	private UILabel commitSelectHarvestNameLab;

	/// <summary>
	/// 种植作物 种植作物收获数量
	/// </summary>
	private UILabel commitSelectHarvestAmountLab;

	/// <summary>
	/// 种植作物 种植作物收获时间
	/// </summary>
	private UILabel commitSelectHarvestTimeLab;

	/// <summary>
	/// 种植作物 收获作物的图片
	/// </summary>
	private UITexture commitSelectHarvestIconTex;

	/// <summary>
	/// 解锁作物的容器
	/// </summary>
	private GameObject openCropContainer;

	/// <summary>
	/// 解锁容器中的 解锁作物图像
	/// </summary>
	private GameObject openCropTexIcon;
	
	/// <summary>
	/// 解锁作物的名称
	/// </summary>
	private UILabel openCropNameLab;

	/// <summary>
	/// 解锁需要花费水晶资材
	/// </summary>
	private UILabel openNeedLab;

	/// <summary>
	/// 解锁容器中 已有的水晶资材
	/// </summary>
	private UILabel openHaveLab;

	/// <summary>
	/// 跳转到宠物界面的按钮
	/// </summary>
	private GameObject nextToPetBtn;


	/// <summary>
	/// 返回选择作物的按钮
	/// </summary>
	private GameObject backToCropBtn;

	/// <summary>
	/// 下一步种植确认宠物的按钮
	/// </summary>
	private GameObject nextToCommitBtn;

	/// <summary>
	/// 无宠物的提示lab
	/// </summary>
	private GameObject noPetLab;

	/// <summary>
	/// 提示该作物今日种植次数已满的提示
	/// </summary>
	private UILabel cropAlertLab;

	/// <summary>
	/// 当前点击的宠物容器
	/// </summary>
	private GameObject lastClickPetObj;

	/// <summary>
	/// 作物收获信息的描述
	/// </summary>
	private string cropHarvestDesc;

	/// <summary>
	/// 最后一次点击的作物容器
	/// </summary>
	private GameObject lastCliclCropObj;

	/// <summary>
	/// 上一次对象
	/// </summary>
	private GameObject lastClick;

	/// <summary>
	/// 点击了解锁按钮的作物容器
	/// </summary>
	private GameObject openObject;

	/// <summary>
	/// 是否正在发送请求
	/// </summary>
	private bool isSending;

	/// <summary>
	/// 设置 控制栏的 listener
	/// </summary>
	/// <param name="parentListener">Parent listener.</param>
	public void SetParentListener(GameListener parentListener)
	{
		// After a successful planting response, this listener receives callBack(0, its own
		// StrData, null).
		this.parentListener = parentListener;
	}

	/// <summary>
	/// 设置当前选择的土地
	/// </summary>
	/// <param name="farmLand">Farm land.</param>
	public void SetCurLand(PetFarm.FarmLand farmLand)
	{
		// The land supplies per-model-type preview positions in SetPetSelect and its LandNum to
		// the plant request, and it is updated by PlantCrop when that request succeeds.
		curLand = farmLand;
	}

	/// <summary>
	/// 设置空闲的宠物
	/// </summary>
	/// <param name="pets">Pets.</param>
	public void SetFreePets(List<Pet> pets)
	{
		// Only the reference is stored. OnPopuChange later removes matching pets from this same
		// list object before pointing the field at a new list.
		freePets = pets;
	}
	

	/// <summary>
	/// Awake runs before Start, so the first ChangeViewByState call in Start always shows the crop
	/// step.
	/// </summary>
	void Awake(){
		self = this;
		plantingState = PlantingState.PlantingState_SelectCrop;
	}


	/// <summary>
	/// 获取所有的组件
	/// </summary>
	private void ObtainComponents()
	{
		// Every lookup uses an exact child name. If a child is renamed, FindChild returns null and
		// the chained member access throws, so the prefab layout and these strings must change
		// together.
		Transform tran = gameObject.transform.FindChild("Child-Prefab");
		// These two hidden templates are cloned once per crop by InitCrops and once per free pet
		// by InitPlantPetList.
		prefabCropObj = tran.FindChild("Child-Crop").gameObject;
		prefabPetObj = tran.FindChild("Child-Pet").gameObject;

		tran = gameObject.transform.FindChild("Child-SelectCrop");
		selectCropContainer=tran.gameObject;
		nextToPetBtn = tran.FindChild("Button-Next-Pet").gameObject;
		cropAlertLab = tran.FindChild("Lab-CropAlert").GetComponent<UILabel>();

		cropListPanel = tran.FindChild("Panel-CropContainer").gameObject;
		cropContainer = cropListPanel.transform.FindChild("Child-CropContainer").gameObject;
		selectHarvestContainer = tran.FindChild("Child-Select-Harvest").gameObject;
		curSelectCropHarvestAmountLab = selectHarvestContainer.transform.FindChild("Lab-Harvest-Amount").GetComponent<UILabel>();
		curSelectCropHarvestTimeLab=selectHarvestContainer.transform.FindChild("Lab-Harvest-Time").GetComponent<UILabel>();
		curSelectCropHarvestNameLab = selectHarvestContainer.transform.FindChild("Lab-Harvest-Name").GetComponent<UILabel>();
		curSelectCropHarvestIconTex=selectHarvestContainer.transform.FindChild("Tex-Select-Harvest").GetComponent<UITexture>();
		curSelectCropIconTex = selectHarvestContainer.transform.FindChild("Tex-Select-Crop").GetComponent<UITexture>();
		curTodayPlantedTimesLab = tran.FindChild("Lab-Today-Times").GetComponent<UILabel>();


		tran = gameObject.transform.FindChild("Child-SelectPet");
		selectPetContainer = tran.gameObject;
		nextToCommitBtn = tran.FindChild("Button-Next-Commit").gameObject;
		backToCropBtn = tran.FindChild("Button-Back-Crop").gameObject;
		noPetLab = tran.FindChild("Lab-NoPet").gameObject;
		popuPets = tran.FindChild("Panel").FindChild("PopupListSelectPet").GetComponent<UIPopupList>();
		petsContainerPanel = tran.FindChild("Panel-Pets").gameObject;
		petScrollView = petsContainerPanel.GetComponent<UIScrollView>();
		petsTabelObj = petsContainerPanel.transform.FindChild("Table").gameObject;
		petsTable = petsTabelObj.GetComponent<UITable>();

		tran = gameObject.transform.FindChild("Child-CommitPlant");
		commitPlantContainer =tran.gameObject;
		commitSelectCropContainer = tran.FindChild("Child-Cur-Crop").gameObject;
		commitSelectCropNameLab = commitSelectCropContainer.transform.FindChild("Lab-Name").GetComponent<UILabel>();
		commitSelectCropIconTex = commitSelectCropContainer.transform.FindChild("Tex-Icon").GetComponent<UITexture>();

		commitSelectPetContainer = tran.FindChild("Child-Cur-Pet").gameObject;
		commitSelectPetNameLab = commitSelectPetContainer.transform.FindChild("Lab-Name").GetComponent<UILabel>();
		commitSelectPetLvLab = commitSelectPetContainer.transform.FindChild("Lab-Lv").GetComponent<UILabel>();
		commitSelectPetIconTex = commitSelectPetContainer.transform.FindChild("Tex-Icon").GetComponent<UITexture>();
		commitSelectPetStarsObj = commitSelectPetContainer.transform.FindChild("Child-Start").gameObject;

		commitSelectHarvestContainer = tran.FindChild("Child-Cur-Harvest").gameObject;
		commitSelectHarvestNameLab = commitSelectHarvestContainer.transform.FindChild("Lab-Harvest-Name").GetComponent<UILabel>();
		commitSelectHarvestTimeLab = commitSelectHarvestContainer.transform.FindChild("Lab-Harvest-Time").GetComponent<UILabel>();
		commitSelectHarvestAmountLab = commitSelectHarvestContainer.transform.FindChild("Lab-Amount").GetComponent<UILabel>();
		commitSelectHarvestIconTex = commitSelectHarvestContainer.transform.FindChild("Tex-Icon").GetComponent<UITexture>();

		/// 解锁容器的
		tran = gameObject.transform.FindChild("Panel-OpenCrop");
		openCropContainer = tran.gameObject;
		openCropTexIcon = openCropContainer.transform.FindChild("Tex-Crop").gameObject;
		openCropNameLab = openCropContainer.transform.FindChild("Label-CropName").GetComponent<UILabel>();

		// The need and have labels share the name Label-Amount and are told apart only by their
		// parent objects.
		openNeedLab = openCropContainer.transform.FindChild("Child-NeedAsset").FindChild("Label-Amount").GetComponent<UILabel>();
		openHaveLab = openCropContainer.transform.FindChild("Child-HaveAsset").FindChild("Label-Amount").GetComponent<UILabel>();
	}


	void Start(){
		// Components must be looked up first because InitCrops and ChangeViewByState use the
		// cached fields. InitCrops also selects the first crop before the first view is shown.
		ObtainComponents();
		InitCrops();
		ChangeViewByState();
	}

	/// <summary>
	/// 滚动刷新.
	/// </summary>
	/// <returns>The refresh.</returns>
	private IEnumerator ScrollRefresh(){

		// Waiting until the end of the frame lets the cells created this frame and the requested
		// table layout settle before the scroll view snaps back to its start.
		yield return new WaitForEndOfFrame();

		petScrollView.ResetPosition();
	}

	/// <summary>
	/// 根据选择状态 切换界面
	/// </summary>
	private void ChangeViewByState()
	{
		// Only the three step panels are toggled here. The unlock panel keeps whatever visibility
		// it had.
		Print.printString(" --- > 农场 --- > plantingState = " + plantingState);
		switch(plantingState)
		{
		case PlantingState.PlantingState_SelectCrop:
		{

			Print.printString(" -- > 切换至选择作物");
			commitPlantContainer.SetActive(false) ;
			selectCropContainer.SetActive(true);
			selectPetContainer.SetActive(false);
			break;
		}
		case PlantingState.PlantingState_SelectPet:
		{
			Print.printString(" -- > 切换至选择宠物");
			commitPlantContainer.SetActive(false) ;
			selectCropContainer.SetActive(false);
			selectPetContainer.SetActive(true);
			break;
		}
		case PlantingState.PlantingState_Commit:
		{
			Print.printString(" -- > 切换至确认种植");
			commitPlantContainer.SetActive(true) ;
			selectCropContainer.SetActive(false);
			selectPetContainer.SetActive(false);
			// The confirmation panel is refilled on every entry, so it always reflects the latest
			// curSelectCrop and curSelectPet.
			UpdateCommit();
			break;
		}
		default:break;
		}
	}

	/// <summary>
	/// 初始化种植宠物的列表
	/// </summary>
	private  void InitPlantPetList()
	{
		// With no crop selected nothing is rebuilt, but the scroll reset at the end still runs.
		if (curSelectCrop != null) {
			List<Transform> lList =new List<Transform>();
			//清空旧的列表

			for(int i=0;i<petsTabelObj.transform.childCount;i++){
				lList.Add(petsTabelObj.transform.GetChild(i));
			}
			for(int i=0;i<lList.Count;i++){
				DestroyImmediate(lList[i].gameObject);
			}
			lList.Clear();


			GameObject chldObj=null;
			if(curSelectCrop!=null )
			{
				// freePets must be non-null here. An empty list hides the next button and shows
				// the no-pet hint instead.
				if(freePets.Count>0 )
				{
					for(int i=0;i<freePets.Count;i++){
						 chldObj=NGUITools.AddChild(petsTabelObj,prefabPetObj);
						chldObj.GetComponent<UILink>().LinkObject=freePets[i];
						// The Child-Pet prefix is what OnMyClick matches with StartsWith to route
						// a click to pet selection.
						chldObj.name="Child-Pet-"+i;
						UpdatePetCell(chldObj);
						
						// The first pet is selected automatically, so the commit step always has a
						// curSelectPet when the list is not empty. The previous highlighted cell
						// was just destroyed, and Unity's overloaded bool treats it as false, so
						// SetPetSelect skips clearing it.
						if(i==0)
						{
							SetPetSelect(chldObj);
						}
					}
					//初始化后再排列位置
					petsTabelObj.GetComponent<UITable>().Reposition();
					// Besides the immediate Reposition, this asks the table to lay out again on
					// its next update.
					petsTabelObj.GetComponent<UITable>().repositionNow=true;

					// Moving on to the commit step is only possible when at least one pet cell
					// exists.
					nextToCommitBtn.SetActive(true);
					noPetLab.SetActive(false);
				}else
				{
					nextToCommitBtn.SetActive(false);
					noPetLab.SetActive(true);
				}
			}else
			{
				nextToCommitBtn.SetActive(false);
				noPetLab.SetActive(true);

			}
		}

		StartCoroutine("ScrollRefresh");

	}

	/// <summary>
	/// 初始化作物
	/// </summary>
	private void InitCrops()
	{
		// Crop cells are built once from Start. A null library leaves the list empty and
		// curSelectCrop null, which disables the pet step later.
		if(GameData.mainRole.PetHome.PetFarm.CropLibrary != null)
		{
			GameObject cropCellObj;
			List<PetFarm.Crop> cropLSit = GameData.mainRole.PetHome.PetFarm.CropLibrary ;
			for(int i=0;i< cropLSit.Count ;i++)
			{
				cropCellObj =NGUITools.AddChild(cropContainer,prefabCropObj);
				// The Child-Crop prefix is what OnMyClick matches to route a click to
				// SetCropSelect.
				cropCellObj.name ="Child-Crop-" + i;
				cropCellObj.transform.localPosition= Vector3.zero;
				// UILink carries the data item. UpdateCropCell, SetCropSelect and the unlock
				// handler read it back with a cast.
				cropCellObj.GetComponent<UILink>().LinkObject = cropLSit[i];
				UpdateCropCell(cropCellObj);

				// If the first crop is locked it does not become curSelectCrop. With flag -2 this
				// also opens the unlock panel right at start.
				if(i==0)
				{
					SetCropSelect(cropCellObj);
				}

			}

			cropContainer.GetComponent<UITable>().Reposition();
		}

	}
	/// <summary>
	/// Updates the crop cell.
	/// </summary>
	/// <param name="cropCellObj">Crop cell object.</param>
	private void UpdateCropCell(GameObject cropCellObj)
	{
		if(cropCellObj)
		{

			// A cell whose link is null is hidden rather than drawn.
			PetFarm.Crop crop =(PetFarm.Crop) cropCellObj.GetComponent<UILink>().LinkObject ;
			if(crop != null)
			{
				GameObject cropIconObj = cropCellObj.transform.FindChild("Tex-Icon").gameObject;
				UILabel timesLab = cropCellObj.transform.FindChild("Lab-Times").GetComponent<UILabel>();
				UILabel cropNameLab =  cropCellObj.transform.FindChild("Lab-Name").GetComponent<UILabel>();
				UISprite  cropSprite = cropCellObj.transform.FindChild("Sprite").GetComponent<UISprite>();

				// Open crops show the icon, plain name and planted-times text returned by the
				// crop.
				if(crop.IsOpen)
				{
					cropSprite.spriteName = "menubg_slot02";
					Sdk.Tools.setTextureContent(cropIconObj,crop.CropIcon);
					cropIconObj.SetActive(true);
					timesLab.text = crop.GetPlantTimesDescStr();
					cropNameLab.text = crop.CropName;
				}else
				{
					// Locked crops get an NGUI color tag on the name and a hidden icon.
					cropNameLab.text = "[808080]" + crop.CropName;
					cropIconObj.SetActive(false);
					cropSprite.spriteName = "menubg_slot03";
					// A flag of -2 shows an unlock prompt, and 0 or more shows the required farm
					// level (for example, 5 gives "需要农场Lv.5"). Any other negative value leaves the
					// label's existing text.
					int flag = crop.GetCropPlantFlag();
					if(flag == -2) {
						timesLab.text = "[f5de20]点击解锁";
					}
					else if(0 <= flag)
					{
						timesLab.text = "[e30c0c]需要农场Lv."+flag;
					}
				}

				cropCellObj.SetActive(true);
			}else{
				cropCellObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Sets the crop select.
	/// </summary>
	/// <param name="cropCellObj">Crop cell object.</param>
	private void SetCropSelect(GameObject cropCellObj)
	{
		if(cropCellObj)
		{
			// Only open crops change curSelectCrop and the next button. A locked crop leaves the
			// current selection in place.
			PetFarm.Crop crop =(PetFarm.Crop) cropCellObj.GetComponent<UILink>().LinkObject ;
			if(crop == null) return;

			if (crop.IsOpen)
			{

				// -1 is shown as unlimited. Otherwise the text is planted/limit, for example 2/5.
				if(crop.DailyPlantTimes == -1)
				{
					curTodayPlantedTimesLab.text  = "今日种植次数:" + "无限制";
				}else
				{
					curTodayPlantedTimesLab.text  = "今日种植次数:" + crop.PlantedTimes + "/" +
														crop.DailyPlantTimes ;

				}

				// Clearing the old highlight first keeps exactly one crop cell marked.
				if(lastCliclCropObj)lastCliclCropObj.transform.FindChild("Spr-Select").gameObject.SetActive(false);
				lastCliclCropObj = cropCellObj;
				curSelectCrop=crop;
				lastCliclCropObj.transform.FindChild("Spr-Select").gameObject.SetActive(true);
				
				Tools.setTextureContent(curSelectCropIconTex,curSelectCrop.CropIcon);
				Tools.setTextureContent(curSelectCropHarvestIconTex,curSelectCrop.AwardPath);

				// PaintHarvest fills both harvest labels from HarvestDesc and returns a
				// description string.
				cropHarvestDesc = PetFarmUI.PaintHarvest(curSelectCropHarvestNameLab,curSelectCropHarvestAmountLab,curSelectCrop.HarvestDesc);
				// Minutes are converted to seconds for GetTimeStr, so 30 minutes is passed as
				// 1800.
				Tools.setLabelText(curSelectCropHarvestTimeLab,PetFarmUI.GetTimeStr(curSelectCrop.CropNeedMinutes*60));

				// The per-crop daily limit is checked before the farm-wide count against
				// PLANT_MAX_TIMES (999). The first limit reached supplies the alert text, and
				// either one hides the next button.
				if(!curSelectCrop.isAllowPlantByTimes())
				{
					Tools.setLabelText(cropAlertLab,"[e30c0c]该作物今日种植次数已满");
					nextToPetBtn.SetActive(false);
					cropAlertLab.gameObject.SetActive(true);
				}else if(GameData.mainRole.PetHome.PetFarm.GetTodayPlantTimes() >= PLANT_MAX_TIMES)
				{
					Tools.setLabelText(cropAlertLab,"[e30c0c]今日农场种植次数已用尽");
					nextToPetBtn.SetActive(false);
					cropAlertLab.gameObject.SetActive(true);
				}else
				{
					nextToPetBtn.SetActive(true);
					cropAlertLab.gameObject.SetActive(false);
				}
			}else
			{
				// For -2, the cell is remembered in openObject so that Button-OpenCrop knows which
				// crop to unlock. A level requirement only shows a short alert.
				int flag = crop.GetCropPlantFlag();
				if(flag == -2) {
					openObject = cropCellObj;
					UpdateOpenCropView(crop);

				}else if (0 <=flag)
				{
					UI_Alert.ShowAlert("解锁需要[f5de20]农场[e30c0c] Lv."+flag,1.0f);
				}
	
			}


		}
	}


	/// <summary>
	/// 更新解锁的界面
	/// </summary>
	/// <param name="crop">Crop.</param>
	private void UpdateOpenCropView(PetFarm.Crop crop)
	{
		// Once the crop is open the panel is hidden; this is how it closes after a successful
		// unlock response.
		if(openCropContainer)
		{
			if(!crop.IsOpen)
			{
				Tools.setTextureContent(openCropTexIcon,crop.CropIcon);
				openCropNameLab.text = crop.CropName;
				// The required amount gets a color tag when assets fall short. For example, assets
				// 80 and need 100 shows a tagged "100".
				openNeedLab.text =GameData.mainRole.PetHomeAssets >= crop.OpenNeedAmount ? crop.OpenNeedAmount.ToString() : "[e30c0c]"+crop.OpenNeedAmount;
				openHaveLab.text = GameData.mainRole.PetHomeAssets.ToString();
				openCropContainer.SetActive(true);
			}else
			{
				openCropContainer.SetActive(false);
			}


		}
	}

	/// <summary>
	/// Sets the pet select.
	/// </summary>
	/// <param name="selectObj">Select object.</param>
	public void SetPetSelect(GameObject selectObj)
	{
		// The old highlight is always cleared. Passing the already selected cell therefore leaves
		// nothing highlighted, which is why OnMyClick skips that case.
		if(lastClickPetObj)lastClickPetObj.transform.FindChild("Spr-Select").gameObject.SetActive(false);
		if(selectObj && !selectObj.Equals(lastClickPetObj))
		{
			lastClickPetObj = selectObj;
			lastClickPetObj.transform.FindChild("Spr-Select").gameObject.SetActive(true);
			curSelectPet = (Pet)lastClickPetObj.GetComponent<UILink>().LinkObject;
			if(curSelectPet!=null)
			{
				// The preview position depends on curLand and the pet's model type, so curLand
				// must be set before any pet is selected.
				PetFarmUI.AddPetModel(curSelectPet.Body,curLand.GetModelPosData(curSelectPet.ModelType),curSelectPet.getScaleRate(TYPE_PetScale.Scale_HomeLand));
			}
			
		}

	}


	/// <summary>
	/// 更新宠物列表的 item 
	/// </summary>
	/// <param name="petCellObj">Pet cell object.</param>
	private void UpdatePetCell(GameObject petCellObj)
	{
		if(petCellObj)
		{
			
			Pet pet =(Pet) petCellObj.GetComponent<UILink>().LinkObject ;
			if(pet != null)
			{
				UILabel lvLab =  petCellObj.transform.FindChild("Lab-Lv").GetComponent<UILabel>();
				Tools.setLabelText(lvLab,"Lv."+pet.PetLv);

				lvLab =  petCellObj.transform.FindChild("Lab-Name").GetComponent<UILabel>();
				Tools.setLabelText(lvLab,pet.PetNick);

				GameObject iconObj = petCellObj.transform.FindChild("Tex-Icon").gameObject;
				Tools.setTextureContent(iconObj,pet.IconPath);

				GameObject starObj = petCellObj.transform.FindChild("Child-Star").gameObject;
				// The returned star count centers the stars: x = 55 + (100 - count*20)/2, so 3
				// stars gives 75 and 5 stars gives 55. Integer division applies.
				int count = PetUI.PaintPetStartLevel(starObj,pet);

				Vector3 pos = starObj.transform.localPosition;
				pos.x= 55+(100 - count*20)/2;
				starObj.transform.localPosition= pos;

				petCellObj.SetActive(true);
			}else{
				petCellObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 更新确认界面
	/// </summary>
	private void UpdateCommit()
	{
		// Nothing is refilled unless both a crop and a pet are selected.
		if (curSelectCrop != null && curSelectPet != null) {
			Tools.SetUITexture(commitSelectCropIconTex,curSelectCrop.CropIcon);
			Tools.setLabelText(commitSelectCropNameLab,curSelectCrop.CropName);
			commitSelectCropContainer.SetActive(true);

			Print.printString(" ---- > "+curSelectPet.IconPath);
			Tools.setTextureContent(commitSelectPetIconTex, curSelectPet.IconPath);
			Tools.setLabelText( commitSelectPetLvLab,"Lv."+curSelectPet.PetLv);
			Tools.setLabelText(commitSelectPetNameLab ,curSelectPet.Name);
			int lvStar = PetUI.PaintPetStartLevel(commitSelectPetStarsObj, curSelectPet);
			commitSelectPetContainer.SetActive(true);

			Tools.setTextureContent(commitSelectHarvestIconTex,curSelectCrop.AwardPath);
			PetFarmUI.PaintHarvest(commitSelectHarvestNameLab ,commitSelectHarvestAmountLab ,curSelectCrop.HarvestDesc);
			Tools.setLabelText(commitSelectHarvestTimeLab,PetFarmUI.GetTimeStr(curSelectCrop.CropNeedMinutes*60));
			commitSelectHarvestContainer.SetActive(true);

		}
	}

	/// <summary>
	/// 初始化下拉框 选项
	/// </summary>
	private void InitPopupOptions()
	{
		// The options are rebuilt on every entry to the pet step. The first item shows the
		// free-pet count when there is one (for example, "全部 4"), followed by the ethnic names.
		if(popuPets)
		{
			/// 宠物
			

			string[] optionNames = Pet.GetEthnicNames();
			if (popuPets.items != null)
				popuPets.items.Clear();
			
			Print.printString(optionNames==null ? "optionNames = null" : "optionNames.length = "+optionNames.Length);

			string defaultOption = "全部";
		
			Print.printString(" curSelectFreePets = "+(freePets==null ? " null ":freePets.Count.ToString()));
			if(freePets != null && freePets.Count> 0)
			{
				defaultOption = "全部"+" "+freePets.Count;
			}
			popuPets.items.Add(defaultOption);
			
			if(optionNames!=null )
			{
				
				for( int i=0;i< optionNames.Length ;i++)
				{
					popuPets.items.Add(optionNames[i]);
					
				}
			}
		}
	}

	/// <summary>
	/// 需要选择宠物过滤 选择宠物界面的 ui
	/// </summary>
	/// <param name="click">Click.</param>
	public void OnMyClick(GameObject click)
	{
		// While a request is pending every click is ignored. The flag is cleared in the finally
		// block of callBack.
		if (isSending) {
			return ;
		}

		Print.printString(" ---- > PlantingUI -- > click.name = " +click.name);
		// Name-prefix checks come before reference checks. Any object whose name starts with these
		// prefixes is treated as a cell.
		if(click.name.StartsWith("Child-Crop"))
		{
			SetCropSelect(click);
		}
		else if(click.name.StartsWith("Child-Pet")){

			if(!click.Equals(lastClickPetObj))
			{
				SetPetSelect(click);
			}


		}else if("Button-OpenCrop".Equals(click.name))
		{
			/// 解锁作物
			PetFarm.Crop crop=(PetFarm.Crop)openObject.GetComponent<UILink>().LinkObject;
			// openObject is set only in SetCropSelect for crops with flag -2, so this handler
			// depends on the unlock panel having been opened that way.
			if(crop != null)
			{
				// This finds the crop's position in the library so that crops can only be unlocked
				// in library order.
				int index = -1;
				for (int i=0;i<GameData.mainRole.PetHome.PetFarm.CropLibrary.Count;i++)
				{
					if(crop.Equals(GameData.mainRole.PetHome.PetFarm.CropLibrary[i]))
					{
						index = i;
						break;
					}
				}
				// Index 0, or -1 when the crop is not found, skips the previous-crop check.
				// Otherwise the crop before it must already be open.
				if(index>0 )
				{
					if(GameData.mainRole.PetHome.PetFarm.CropLibrary[ (index-1)]!=null
					   && !GameData.mainRole.PetHome.PetFarm.CropLibrary[ (index-1)].IsOpen)
					{
						UI_Alert.ShowAlert("请解锁[00ff00] " + GameData.mainRole.PetHome.PetFarm.CropLibrary[ (index-1)].CropName,1.0f);
						return;
					}
				}

				// The request is sent only when the stored assets cover the unlock cost. Otherwise
				// an alert shows the cost.
				if(crop.OpenNeedAmount > GameData.mainRole.PetHomeAssets)
				{
					UI_Alert.ShowAlert(string.Format("解锁需要[e30c0c]水晶资材 x {0}",crop.OpenNeedAmount),1.0f);
				}else
				{
					SendOpenCrop(crop);
				}

			}
		}else if("Button-GiveUp".Equals(click.name))
		{
			//放弃解锁 放弃
			if(openCropContainer)
			{
				openCropContainer.SetActive(false);
			}
		}
		else if(click.Equals(nextToPetBtn)) {
			// The popup and pet list are rebuilt on each entry, so they reflect the current
			// freePets and curSelectCrop.
			InitPopupOptions();
			Print.printString(" -------- > OnMyClick --- ------> InitPlantPetList");
			InitPlantPetList();
			plantingState = PlantingState.PlantingState_SelectPet;
			ChangeViewByState();
		}else if(click.Equals(nextToCommitBtn)) {
			plantingState = PlantingState.PlantingState_Commit;
			ChangeViewByState();
		}
		else if(click.Equals(backToCropBtn))
		{
			plantingState = PlantingState.PlantingState_SelectCrop;
			ChangeViewByState();
			openNeedLab.drawingDimensions.Set(0,0,0,0);
			// Going back to crop selection removes the pet preview model placed by SetPetSelect.
			PetFarmUI.ClearPetModel(null);
		}
		else if(click.name.Equals("Button-Back-Pet"))
		{
			plantingState = PlantingState.PlantingState_SelectPet;
			ChangeViewByState();
		}else if(click.name.Equals("Button-Commit-Plant")) {
			// The state stays at Commit while the request is in flight. callBack handles the
			// outcome.
			SendPlantCrop();
		}
	}

	/// <summary>
	/// 宠物 选项 发生的变化
	/// </summary>
	public void OnPopuChange()
	{
		// This acts only while the pet panel is visible. Pets whose PetTypeName equals the chosen
		// option move to the front in their original order; for example, [A(x), B(y), C(x)] with x
		// chosen becomes [A, C, B].
		Print.printString("popuPets .value = "+popuPets.value);
		if(freePets!= null && selectPetContainer.activeSelf)
		{
			List<Pet> labPets = new List<Pet>();
			for(int i=0;i<freePets.Count;i++)
			{
				if(freePets[i] != null
				   && popuPets.value.Equals(freePets[i].PetTypeName))
				{
					labPets.Add(freePets[i]);
					freePets.RemoveAt(i);
					// Stepping back after RemoveAt keeps the loop on the element that shifted into
					// index i.
					i--;

				}
			}
			// When no pet matches, the order and the list shown are left unchanged.
			if(labPets.Count > 0)
			{
				labPets.AddRange(freePets);
				freePets = labPets;
				Print.printString(" ----- > OnPopuChange 0----- -------->");
				InitPlantPetList();
			}
			
		}
		
	}

	/// <summary>
	/// Sends the plant crop.
	/// </summary>
	private void SendPlantCrop()
	{
		// The body is the protocol short, server time as a long, the session id (empty when null),
		// then the land number, crop number and pet id. callBack tells the response apart by act.
		isSending = true;
		short protocol = 1220;

		DataOutputStream dataOut =new DataOutputStream();
		dataOut.writeShort(protocol);
		dataOut.writeLong(GameData.GetServerTime());
		dataOut.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		dataOut.writeInt(curLand.LandNum);
		dataOut.writeInt(curSelectCrop.CropNum);
		dataOut.writeInt(curSelectPet.Id);

		string sendDebugInfo="发送种植作物 -- >  土地编号 -- > curLand.landNum = "+curLand.LandNum + " --- >  curSelectCrop.CropNum = "+curSelectCrop.CropNum + " -- > "+curSelectPet.Id;
		Print.printString("农场网络 -- > " +sendDebugInfo);
		
		GameData.httpSender.send(protocol,dataOut.toByteArray(),this,sendDebugInfo,null,true,4000L);
	}


	/// <summary>
	/// 发送解锁作物的请求
	/// </summary>
	/// <param name="crop">Crop.</param>
	private void SendOpenCrop(PetFarm.Crop crop)
	{
		// Same header as the plant request, followed only by the crop number.
		isSending = true;

		short protocol = 1226;
		DataOutputStream dataOut =new DataOutputStream();
		dataOut.writeShort(protocol);
		dataOut.writeLong(GameData.GetServerTime());
		dataOut.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		dataOut.writeInt(crop.CropNum);
		string sendDebugInfo="发送种植作物 -- >  土地编号 -- > CropNum = "+crop.CropNum ;
		Print.printString("农场网络 -- > " + sendDebugInfo);
		GameData.httpSender.send(protocol,dataOut.toByteArray(),this,sendDebugInfo,openObject,true,4000L);
	}



	/// <summary>
	/// This overload does nothing. Responses to this screen's requests are handled by the
	/// five-argument overload.
	/// </summary>
	public void callBack(int act, int result, String strData)
	{

	}

	public void callBack(int act, int result, String strData, string sendDebugInfo, System.Object objEx)
	{
		try {
			Print.printString("农场 -> act  = " + act
			                  +" result = " + result 
			                  +" strData = " + strData
			                  +" sendDebugInfo = "+ sendDebugInfo
			                  +" objEx  = " + objEx);
			// Result 0 means success. Any other result shows strData as an alert.
			if (result == 0) {
				
				if (act == 1220) {

					// The crop and pet are passed by ref, so PlantCrop may replace curSelectCrop
					// and curSelectPet. The success alert reads the crop afterwards.
					curLand.PlantCrop(ref curSelectCrop, ref curSelectPet);

					Print.printString(" -- > curLand.CurCrop ="+curLand.CurCrop.ModelPath);

					// The scene parent for the crop model comes from the static
					// PetHome.selectLandIndex, not from curLand.
					PetFarmUI.PlantCrop(curLand.CurCrop,PetHome.selectBuildGroup [PetHome.selectLandIndex].transform,curLand.LandCropPos);
					// The parent listener is notified with its own StrData so that it can refresh
					// after planting.
					parentListener.callBack(0,parentListener.StrData,null);

					UI_Alert.ShowAlert("成功种植一颗[5fed32] " + curSelectCrop.CropName +" [ffffff] ",1.0f);
					
					// 成长助手任务

					Assistant.AddAssistantTaskProgress(GameData.mainRole,Assistant.TypeModule_Assistant.TypeModule_Active,
					                                   3,1);
					

				}else if(act == 1226 )
				{
					// The crop is read again from openObject. Assets are reduced locally by the
					// unlock cost and the cell is redrawn as open; UpdateOpenCropView then hides
					// the panel because the crop is now open.
					PetFarm.Crop crop = (PetFarm.Crop)openObject.GetComponent<UILink>().LinkObject;
					GameData.mainRole.PetHomeAssets -= crop.OpenNeedAmount;
					crop.SetCropOpen();
					UpdateCropCell(openObject);
					UpdateOpenCropView(crop);
					UI_Alert.ShowAlert("成功解锁[5fed32] " + crop.CropName +" [ffffff]，赶快种植吧 ",1.0f);
				}
			}else{
				UI_Alert.ShowAlert(strData,1.0f);
			}
			
		}catch(Exception e)
		{
			// Exceptions are only logged. The finally block clears isSending on every path, so
			// clicks resume once any response arrives.
			Print.printException(e);
		}finally{
			isSending = false;
		}
	}
}
