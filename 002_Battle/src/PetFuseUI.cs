/*
 * Runs the pet fusion screen: the player picks a main pet and then a vice pet from filtered lists,
 * and the screen works out which pet the pair would produce, shows its model, stats, material need
 * and success rate, and sends the fusion request to the server. The two chosen pets and the result
 * number dstPetNum are the shared state. ChangeDstPetNum flips isDstPetChange, and Update then
 * redraws the left-side panels on its next run. The flags isStuffEnough and isLvEnough, and the
 * spend values, are computed during that redraw and in the cost panel, then checked by the click
 * handlers before SendPetFuse is called. callBack applies the server's answer: it charges the
 * player, updates goods, swaps the two pets for the new one and clears the selection.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

public partial class PetFuseUI : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
	/// <summary>
	/// Values for chooseType. CHOOSETYPE_MAIN fills the choose list with candidate main pets, and
	/// CHOOSETYPE_VICE fills it with pets that can pair with the current mainPet.
	/// </summary>
	private const int CHOOSETYPE_VICE = 1;
	private const int CHOOSETYPE_MAIN = 2;

	/// <summary>
	/// Single live instance. Awake sets it and DestroyUI resets it to null, and OpenUI uses that
	/// null to decide whether to build the panel from its prefab or just reactivate it.
	/// </summary>
	private static PetFuseUI self       = null;

	//--------左边容器----------
	private GameObject leftContainer 	= null;

	/// <summary>
	/// Main pet slot. UpdatePetContainer tells it apart from the vice slot only by its name
	/// "Child-MainPet".
	/// </summary>
	private GameObject mainPetContainer = null;

	/// <summary>
	/// Vice pet slot. Clicking it opens the vice choose list, but only after a main pet is set.
	/// </summary>
	private GameObject vicePetContainer = null;

	//--------选宠物容器----------
	private GameObject choosePetContainer 		= null;
	//--------宠物融合容器----------
	private GameObject fuseContainer       		= null;
	//--------宠物详情容器----------
	private GameObject detailsContainer       		= null;
	//--------材料容器----------
	private GameObject stuffContainer 	= null;
	//--------天赋容器----------
	private GameObject aptitudeContainer = null;
	//--------强化信息容器----------
	private GameObject basicInfoContainer = null;
	//--------选宠物列表----------
	private GameObject prefabPetLineObj = null;
	
	/// <summary>
	/// Scrollable list of selectable pets. DoPetRefresh resets its scroll position one frame after
	/// the list is rebuilt.
	/// </summary>
	private GameObject petListObj 		= null;

	/// <summary>
	/// Scroll view of the pet list.
	/// </summary>
	private UIScrollView petScrollView  = null;

	/// <summary>
	/// Grid that holds one row per three pets. UpdateChooseView empties and refills it on every
	/// call.
	/// </summary>
	private GameObject petGridObj 		= null;

	/// <summary>
	/// Title label of the choose panel, set per choose type.
	/// </summary>
	private GameObject chooseTitleLab 	= null;
	//--------融合配方列表----------
	private GameObject fuseListContainer	= null;

	/// <summary>
	/// Recipe list panel, filled once by InitFuseList.
	/// </summary>
	private GameObject fuseList				= null;
	
	/// <summary>
	/// Scroll view of the recipe list. DoFuseRefresh resets it after the first frame.
	/// </summary>
	private UIScrollView fuseScrollView		= null;

	/// <summary>
	/// Template for one recipe row, cloned once per entry in the PetFuseTools arrays.
	/// </summary>
	private GameObject fusePetPrefab		= null;
	
	// 当前选中的主宠  副宠
	private Pet mainPet 				= null;

	/// <summary>
	/// The vice pet can only be chosen after the main pet. Picking a new main pet sets it back to
	/// null.
	/// </summary>
	private Pet vicePet 				= null;

	/// <summary>
	/// Label shown when the choose list is empty. It is found lazily on the first UpdateChooseView.
	/// </summary>
	private GameObject noPet            = null;

	/// <summary>
	/// Degrees added on each OnGUI call while rotation is on. OnMyPress sets the sign of _angle
	/// from it.
	/// </summary>
	private const int _rotateAngle		= 2;
	//---------融合后相关变量-------------
	private GameObject mainPetLvLab 	= null;
	/// <summary>
	/// Level labels of the two slots, cached by UpdatePetContainer. Update rewrites them with the
	/// required level when a pet is too low.
	/// </summary>
	private GameObject vicePetLvLab 	= null;
	/// <summary>
	/// Star level of the result pet. It is written by UpdateStuffContainer, and both the level
	/// check in Update and the cost lookup in UpdateFuseView read it afterwards.
	/// </summary>
	private int dstPetStarLevel			= 0;
	/// <summary>
	/// Set by UpdateStuffContainer when the bag holds at least the needed count. Button-Fuse
	/// refuses to open the cost panel while it is false.
	/// </summary>
	private bool isStuffEnough 			= false;
	/// <summary>
	/// Pet number of the fusion result. 0 means there is no result yet, which hides the model, the
	/// left panels and the material info.
	/// </summary>
	private int dstPetNum 				= 0;
	/// <summary>
	/// Flipped by ChangeDstPetNum rather than set to true, and set back to false by Update after it
	/// redraws.
	/// </summary>
	private bool isDstPetChange 		= false;
	/// <summary>
	/// Labels and containers of the result's basic info. UpdateDstBasicInfo looks them up lazily
	/// while dstPetNameLab is still null.
	/// </summary>
	private GameObject dstPetNameLab	= null;
	private GameObject dstPetStarContainer = null;
	private GameObject dstPetElementContainer = null;
	private GameObject dstElement1		= null;
	/// <summary>
	/// Second element cell. It is hidden when the result pet has only one element pair.
	/// </summary>
	private GameObject dstElement0		= null;
	// 初级融合与高级融合花费显示
	private GameObject generalSpendLab 			= null;
	/// <summary>
	/// Cost value labels in the fuse panel, cached on the first UpdateFuseView.
	/// </summary>
	private GameObject specialSpendLab   		= null;
	// 显示金币 砖石 2种砖石
	private GameObject dataValuesContainer		= null;
	/// <summary>
	/// Cost of the money fusion from the last UpdateFuseView. It is compared with Money before
	/// sending and deducted in callBack.
	/// </summary>
	private int generalSpend			= 0;
	/// <summary>
	/// Cost of the diamond fusion. It is compared with Diamond plus DiamondOfBind and deducted in
	/// callBack.
	/// </summary>
	private int specialSpend			= 0;
	/// <summary>
	/// Info panel inside the details container, found lazily.
	/// </summary>
	private GameObject petInfo 			= null;

	/// <summary>
	/// While true, OnGUI turns the model by _angle on every call. OnMyPress toggles it.
	/// </summary>
	private bool isLongTouchBegin		= false;

	/// <summary>
	/// Per-call rotation step: -_rotateAngle for the left button, +_rotateAngle for the right one.
	/// </summary>
	private int _angle					= 0;

	/// <summary>
	/// Remembers which list is open, so a click on a list item fills the matching slot.
	/// </summary>
	private int chooseType = CHOOSETYPE_MAIN;
	/// <summary>
	/// Recomputed in Update whenever the result changes. It stays false if either chosen pet is
	/// below the required level.
	/// </summary>
	private bool isLvEnough = true;
	/// <summary>
	/// 1 for the money fusion, 2 for the diamond fusion. It is set on the button click and read
	/// again in callBack to choose which currency to charge.
	/// </summary>
	private int fuseType = 1;
	
	public PetFuseUI()
	{
		
	}

	/// <summary>
	/// Returns the cached instance, or null when no panel exists or it was destroyed.
	/// </summary>
	public static PetFuseUI GetInstance()
	{
		return self;
	}
	
	/// <summary>
	/// Builds the panel from its prefab on first use, or reactivates the existing one, then
	/// registers it with UIManager. The first path relies on the new instance's Awake having
	/// assigned self before UISet and the return use it.
	/// </summary>
	public static UI OpenUI(int id, UI preUI = null, System.Object objEx = null)
	{
		if(null == PetFuseUI.GetInstance())
		{
			GameObject tempObj = UIManager.MakeUI("UI/Prefabs/Panel-PetFuse", GameRoot.root_AllUI);
			tempObj.name = "Panel-PetFuse";
			// Moves the whole new hierarchy to layer 23.
			Tools.setLayerRecursively(tempObj, 23);
		}
		else
		{
			PetFuseUI.GetInstance().gameObject.SetActive(true);
			
		}
		UIManager.UISet(id, self, preUI);

		return self;
	}
	
	/// <summary>
	/// Caches the sub-panels by matching child names against the prefab's layout. A child whose
	/// name does not match leaves its field null, and most later methods check for that before
	/// touching it.
	/// </summary>
	void Awake()
	{
		self = this;

		// Only direct children are scanned here. Deeper nodes are reached through
		// Tools.findObjInChild.
		for(int i = 0; i < this.gameObject.transform.childCount; i++)
		{
			// 左边容器初始化
			if(this.gameObject.transform.GetChild(i).name.Equals("Child-LeftContainer"))
			{
				leftContainer = this.gameObject.transform.GetChild(i).gameObject;

				// The left container holds the result pet's aptitude and basic info panels.
				foreach(Transform child in leftContainer.transform)
				{
					if(child.name.Equals("Child-Aptitudes"))
					{
						aptitudeContainer = child.gameObject;
					}
					else if(child.name.Equals("Child-Basic-Info"))
					{
						basicInfoContainer = child.gameObject;
					}
				}

			}
			// 右边容器初始化
			else if(this.gameObject.transform.GetChild(i).name.Equals("Child-RightContainer"))
			{
				Transform rightTrans = this.gameObject.transform.GetChild(i);

				// The right container holds the material panel and the two pet slots.
				foreach(Transform child in rightTrans)
				{
					if(child.name.Equals("Child-Stuff"))
					{
						stuffContainer = child.gameObject;
					}
					else if(child.name.Equals("Child-MainPet"))
					{
						mainPetContainer = child.gameObject;
					}
					else if(child.name.Equals("Child-VicePet"))
					{
						vicePetContainer = child.gameObject;
					}
				}
			}

			// 选宠物容器
			if(this.gameObject.transform.GetChild(i).name.Equals("Panel-Choose"))
			{
				choosePetContainer = this.gameObject.transform.GetChild(i).gameObject;

				// The choose title label sits under the "Choose-Tile" node.
				GameObject tile = Tools.findObjInChild(choosePetContainer, "Choose-Tile");
				chooseTitleLab = Tools.findObjInChild(tile, "Label");

				petListObj = Tools.findObjInChild(choosePetContainer, "Panel-PetList");
				petScrollView = petListObj.GetComponent<UIScrollView>();
				petGridObj = Tools.findObjInChild(petListObj, "Grid");

			}
			else if(this.gameObject.transform.GetChild(i).name.Equals("Panel-Pet-Details"))
			{
				detailsContainer = this.gameObject.transform.GetChild(i).gameObject;
			} 
			else if(this.gameObject.transform.GetChild(i).name.Equals("Child-Prefab"))
			{
				GameObject temp = this.gameObject.transform.GetChild(i).gameObject;

				// prefabPetLineObj is a row template with three item cells. fusePetPrefab is the
				// template for one recipe row.
				prefabPetLineObj = Tools.findObjInChild(temp, "Child-Line");
				fusePetPrefab = Tools.findObjInChild(temp, "Child-Pet-");
			}
			else if(this.gameObject.transform.GetChild(i).name.Equals("Panel-Fuse"))
			{
				fuseContainer = this.gameObject.transform.GetChild(i).gameObject;
			
			}
			else if(this.gameObject.transform.GetChild(i).name.Equals("Panel-FuseList"))
			{
				fuseListContainer = this.gameObject.transform.GetChild(i).gameObject;

				fuseList = Tools.findObjInChild(fuseListContainer, "Panel-List");
				fuseScrollView = fuseList.GetComponent<UIScrollView>();
			
			}
		}

	}
	
	/// <summary>
	/// Registers with TouchCenter only while the panel is enabled, so OnMyClick and OnMyPress stop
	/// receiving touches once it is hidden.
	/// </summary>
	void OnEnable()
	{
		TouchCenter.registerListener(this);

		
	}
	
	void OnDisable()
	{
		TouchCenter.unRegisterListener(this);

	}
	
	// Use this for initialization
	void Start () {
		// 原始状态刷新视图
		UpdatePetContainer(mainPetContainer, null);
		// Both slots start empty, with the add label showing.
		UpdatePetContainer(vicePetContainer, null);
		// dstPetNum is 0 here, so the material panel shows zero, an empty name and 0% rate, and
		// hides the material texture.
		UpdateStuffContainer(dstPetNum);
		// The recipe list is built only here. Start runs once per component, so reopening a
		// reactivated panel does not duplicate rows.
		InitFuseList();

		// The scroll reset is deferred to a coroutine so that it runs after the grid has laid out
		// the new rows.
		this.StartCoroutine("DoFuseRefresh");

	}

	/// <summary>
	/// Waits to the end of the frame so the grid's Reposition has placed the rows before the scroll
	/// view is reset to its start.
	/// </summary>
	private IEnumerator DoFuseRefresh()
	{
		yield return new WaitForEndOfFrame();
		
		this.fuseScrollView.ResetPosition();
	}

	private IEnumerator DoPetRefresh()
	{
		yield return new WaitForEndOfFrame();
		
		this.petScrollView.ResetPosition();
	}

	/// <summary>
	/// Shows the 3D model of the result pet, or hides the model and its shadow when dstPetNum is 0.
	/// </summary>
	private void InitPetModel()
	{
		string rolePath 	= string.Empty;
		float scaleRate 	= 1;
		
		// Logged before the path and scale are looked up, so it shows the empty path and scale 1.
		Print.printString("petNum = " + dstPetNum + "  rolePath = " + rolePath + "  scaleRate = " + scaleRate);
		
		if(0 == dstPetNum)
		{
			if(Globals.uIRole)
			{
				Globals.uIRole.Show(false);
				
				Globals.uIRole.ShowShadow(false);
				
			}
		}
		else
		{
			// Model path and UI scale both come from the result pet number.
			rolePath 	= Pet.GetModelPathByPetNum(dstPetNum);
			scaleRate 	= Pet.GetScaleRateByPetNum(TYPE_PetScale.Scale_UI, dstPetNum);
			
			// Loads the model into the shared UI role at a fixed panel position and keeps the
			// returned instance for scaling and attachments.
			GameObject obj	= Globals.uIRole.SetUIRole(rolePath, new Vector3(-195, -80, 0), true, 100, 150);
			
			Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(dstPetNum));
			
			Globals.uIRole.Show(true);
			
			Globals.uIRole.ShowShadow(true);
			
			// Sets the touch zone of the displayed model.
			Globals.uIRole.SetTouchZone(-189f, 18, 140f, 200f);
			
			if(null != obj)
			{
				obj.transform.localScale 	= new Vector3(scaleRate, scaleRate, scaleRate);
				obj.transform.localRotation	= Quaternion.Euler(0, 195, 0);
				// 宠物武器、翅膀渲染
				if(null != obj)
				{
					GameObject dstObj	= null;
					GameObject tempObj	= null;
					
					// The two arrays are read in parallel: widgetArr[i] is attached to the node
					// named nameArr[i]. The loop bound is widgetArr.Length, so nameArr is indexed
					// up to that length.
					int[] widgetArr		= Pet.GetWidgetNumByPetNum(dstPetNum);
					string[] nameArr	= Pet.GetWidgetNameByPetNum(dstPetNum);
					
					for(int index = 0; null != nameArr && null != widgetArr && index < widgetArr.Length; index++)
					{
						// Attachments always use the first widget stage.
						string widgetPath	= Widget.GetWidgetPath(widgetArr[index], WidgetStage.FirstStage);
						
						if(null != nameArr[index] && !nameArr[index].Equals(string.Empty))
						{
							// Searches the whole model hierarchy for the named attachment node,
							// not just its direct children.
							dstObj	= Tools.findObjInChildAll(obj, nameArr[index]);
						
							if(null != dstObj && null != widgetPath && !widgetPath.Equals(string.Empty))
							{
								tempObj	= Tools.makeInstance(widgetPath);
								
								if(null != tempObj)
								{
									// After parenting, the local transform is reset so the
									// attachment sits exactly on the node with the node's
									// orientation and scale.
									tempObj.transform.parent		= dstObj.transform;
									tempObj.transform.localScale 	= Vector3.one;
									tempObj.transform.localRotation	= Quaternion.Euler(0, 0, 0);
									tempObj.transform.localPosition	= Vector3.zero;
									
									// Attachments go to layer 22.
									Tools.setLayerRecursively(tempObj, 22);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Opens the choose panel. It records the choose type, hides the model, rebuilds the
	/// three-per-row pet grid from the filtered list, and schedules a scroll reset.
	/// </summary>
	private void UpdateChooseView(int chooseType)
	{
		this.chooseType = chooseType;

		if(CHOOSETYPE_MAIN == chooseType)
		{
			if(Globals.uIRole)
			{
				Globals.uIRole.Show(false);
			}
		}
		else
		{
			// Vice choosing is only reached with mainPet set, so in practice the model is hidden
			// here as well.
			if(null != mainPet && Globals.uIRole)
			{
				Globals.uIRole.Show(false);
			}
		}

		if(choosePetContainer)
		{
			if(!noPet)
			{
				noPet = Tools.findObjInChild(choosePetContainer, "Label-NoPet");
			}

			List<Pet> canChoosePets = null;
			// 宠物列表
			if(chooseTitleLab)
			{
				string log = string.Empty;
				if(CHOOSETYPE_VICE == chooseType) 
				{
					Tools.setLabelText(chooseTitleLab, "选择副宠");
					// The vice candidates depend on the current main and vice pets. The main
					// candidates depend only on the current main pet.
					canChoosePets = PetFuseTools.GetInstance().GetVicePetsForFuse(mainPet, vicePet, GameData.mainRole.Pets);
					log += "选择副宠 --> 长度";
				}
				else
				{
					Tools.setLabelText(chooseTitleLab, "选择主宠");
					canChoosePets = PetFuseTools.GetInstance().GetMainPetsForFuse(GameData.mainRole.Pets, mainPet);
					log += "选择主宠 --> 长度";
				}
				if(null != canChoosePets)
				{
					log += canChoosePets.Count;
				}
				else
				{
					log += 0;
				}

				Print.printString(log);
			}

			if(petListObj)
			{
				// The children are copied into a list first, because destroying them while
				// indexing with GetChild would shift the indexes.
				List<Transform> childList = new List<Transform>();
				if(petGridObj)
				{
					for(int i = 0; i < petGridObj.transform.childCount; i++)
					{
						childList.Add(petGridObj.transform.GetChild(i));
					}

					for(int i = 0; i < childList.Count; i++)
					{
						// DestroyImmediate empties the grid at once, so the new rows and the
						// Reposition below do not see the old ones.
						DestroyImmediate(childList[i].gameObject);
					}

					GameObject line = null;
					GameObject item = null;
					GameObject name = null;
					GameObject lv 	= null;
					GameObject head = null;

					if(null != canChoosePets && canChoosePets.Count > 0)
					{
						noPet.SetActive(false);
						int extend 	= 0;
						// Row count is the pet count divided by three, rounded up. For 7 pets, 7 /
						// 3 = 2 and 7 % 3 = 1, giving 3 rows. In row 2, cell 0 gets pet index 6
						// and cells 1 and 2 are hidden.
						if(canChoosePets.Count % 3 != 0) extend = 1;

						int lineCount = canChoosePets.Count / 3 + extend;
						
						for(int i =0; i < lineCount; i++)
						{
							line = NGUITools.AddChild(petGridObj, prefabPetLineObj);
							line.name = "Child-Line" + i;
							
							for(int j = 0; j < 3; j++)
							{
								item 	= Tools.findObjInChild(line, "Child-Pet-Item-" + j);
								
								if(j + i * 3 < canChoosePets.Count)
								{
									// The item name carries the pet Id through Tools.addPrefix.
									// OnMyClick strips "Child-Pet-Item-" and parses the rest back
									// to the Id with Tools.str2int.
									item.name = "Child-Pet-Item-" + Tools.addPrefix(canChoosePets[j + i * 3].Id, "0", 8);
									
									lv 		= Tools.findObjInChild(item, "Label-Lv");
									Tools.setLabelText(lv, ("Lv." + canChoosePets[j + i * 3].PetLv.ToString()));

									name	= Tools.findObjInChild(item, "Label-Name");
									Tools.setLabelText(name, canChoosePets[j + i * 3].Name);
									
									head 	= Tools.findObjInChild(item, "Texture");
									Tools.setTextureContent(head, canChoosePets[j + i * 3].IconPath);
								}
								else
								{
									item.SetActive(false);
								}
							}
						}
						// Lays out the new rows in the grid.
						this.petGridObj.GetComponent<UIGrid>().Reposition();
					}
					else
					{
						noPet.SetActive(true);
					}
				}
			}

			choosePetContainer.SetActive(true);
		}
		// Runs even when the choose container is missing, so it expects petScrollView to exist.
		this.StartCoroutine("DoPetRefresh");
	}


	/// <summary>
	/// Fills a slot from a pet, or clears it back to the add state when the pet is null. It also
	/// caches the slot's level label for Update. Any container not named "Child-MainPet" is treated
	/// as the vice slot.
	/// </summary>
	private void UpdatePetContainer(GameObject petContainer, Pet pet)
	{
		if(petContainer)
		{
			GameObject nameLab 	= Tools.findObjInChild(petContainer, "Label-PetName");
			GameObject lvLab 	= Tools.findObjInChild(petContainer, "Label-PetLv");
			// 用已判断当前处于融合过程中哪些 属性要从容器中去获取
			if(petContainer.name.Equals("Child-MainPet"))
			{
				mainPetLvLab = lvLab;
			}
			else
			{
				vicePetLvLab = lvLab;
			}

			GameObject detailInfoBtn 	= Tools.findObjInChild(petContainer, "Button-DetailInfo");
			GameObject headImg	= Tools.findObjInChild(petContainer, "Texture");
			GameObject addLabel 	= Tools.findObjInChild(petContainer, "Label");

			if(null != pet)
			{
				Print.printString("Pet.name = " + pet.Name + " Pet.Id = " + pet.Id);

				// The slot shows the pet's nickname, while the choose list and the details panel
				// use Name.
				Tools.setLabelText(nameLab, pet.PetNick);
				Tools.setLabelText(lvLab, "Lv." + pet.PetLv.ToString());
				Tools.setTextureContent(headImg, pet.IconPath);

				nameLab.SetActive(true);
				lvLab.SetActive(true);
				
				detailInfoBtn.SetActive(true);
				headImg.SetActive(true);
				addLabel.SetActive(false);


			}
			else
			{
				// With no pet, only the add label stays visible.
				nameLab.SetActive(false);
				lvLab.SetActive(false);
				
				detailInfoBtn.SetActive(false);
				headImg.SetActive(false);
				addLabel.SetActive(true);
			}
		}
	}

	// 更新材料容器
	private void UpdateStuffContainer(int dstPetNum)
	{
		// The parameter hides the field of the same name. GetFuseDstStuffInfo returns the material
		// item id at [0] and the needed count at [1].
		if(stuffContainer)
		{
			GameObject stuffNumLab		= null;
			GameObject stuffNameLab		= null;
			GameObject successRateLab 	= null;
			GameObject stuffTex			= null;
			

			stuffNumLab 		= Tools.findObjInChild(stuffContainer, "Label-Amount");
			stuffNameLab		= Tools.findObjInChild(stuffContainer, "Label-StuffName");
			successRateLab		= Tools.findObjInChild(stuffContainer, "Label-SuccessRate");
			stuffTex			= Tools.findObjInChild(stuffContainer, "Texture");

			int[] stuffArr	= null;

			int successRate = 0;

			// With 0 there is no material info and the rate stays 0. dstPetStarLevel and
			// isStuffEnough keep their previous values in that case.
			if(0 != dstPetNum)
			{
				// Writing the field here is what later feeds the level requirement in Update and
				// the costs in UpdateFuseView.
				dstPetStarLevel = Pet.GetPetStarLevel(dstPetNum);
				
				stuffArr   		= PetFuseTools.GetInstance().GetFuseDstStuffInfo(dstPetStarLevel);
				// The success rate depends on the chosen pets, not on the result number.
				successRate		= PetFuseTools.GetInstance().GetSuccessRate(this.mainPet, this.vicePet);
			}

			if(null == stuffArr)
			{
				Tools.setLabelText(stuffNumLab, "0");

				Tools.setLabelText(stuffNameLab, string.Empty);
				Tools.setLabelText(successRateLab, "成功率 " + successRate + "%");
				
				stuffTex.SetActive(false);
			}
			else
			{
				// 通过一个静态方法可以获取道具在背包中的个数
				int stuffCount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stuffArr[0], GameData.mainRole);

				Print.printString("count = " + stuffCount + " stuffArr[0] = " + stuffArr[1]);

				// Example: holding 3 of a needed 5 sets the flag false and shows "3/5" behind the
				// color markup. Holding 5 or more shows the plain "5/5" and sets it true.
				if(stuffCount < stuffArr[1])
				{
					isStuffEnough = false;

				}
				else
				{
					isStuffEnough = true;

				}
				
				Tools.setLabelText(stuffNumLab, stuffCount < stuffArr[1] ? "[e30c0c]" + stuffCount + "/" + stuffArr[1] : stuffCount + "/" + stuffArr[1]);

				// The property looked up with 2 goes to the name label. The one looked up with 1
				// is used below as the texture path.
				string dstDesc 		= Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stuffArr[0], 2);
				
				Tools.setLabelText(stuffNameLab, dstDesc);

				dstDesc 		= Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stuffArr[0], 1);

				Tools.setTextureContent(stuffTex, dstDesc);

				Tools.setLabelText(successRateLab, "成功率 " + successRate + "%");

				stuffTex.SetActive(true);
				
			}
		}   
	}


	/// <summary>
	/// Stores the new result, rebuilds the model at once, and flips the flag so that Update redraws
	/// the panels on its next run.
	/// </summary>
	private void ChangeDstPetNum(int num)
	{
		this.dstPetNum 	= num;

		InitPetModel();

		this.isDstPetChange      = !isDstPetChange;

	}

	
	/// <summary>
	/// Draws one star row per character type, for enum values 1 to 5, into the children
	/// "Child-StarLevel-1" to "Child-StarLevel-5".
	/// </summary>
	private void UpdateDstAptitue()
	{
		if(aptitudeContainer)
		{
			int aptValue			= 0;
			GameObject starCon		= null;
			for(int i = 1; i <= 5; i++)
			{
				aptValue	= Pet.GetPetCharacterStarsByType(dstPetNum, (TYPE_Character)i);

				starCon		= Tools.findObjInChild(aptitudeContainer, "Child-StarLevel-" + i);

				PetUI.PaintPetApLevel(Tools.findObjInChild(starCon, "Child-Stars"), aptValue);
			}
		}
	}

	// 更新基本信息 名称 种族 元素 强化度
	private void UpdateDstBasicInfo()
	{
		// With no result nothing is drawn here. Update hides the whole left container in that
		// case.
		if(0 == dstPetNum) return;

		if(basicInfoContainer)
		{
			// The labels are found only once, keyed on dstPetNameLab being null.
			if(null == dstPetNameLab)
			{
				foreach(Transform trans in basicInfoContainer.transform)
				{
					if(trans.name.Equals("Child-ElementAttr"))
					{
						dstPetElementContainer = trans.gameObject;

						dstElement0 = Tools.findObjInChild(dstPetElementContainer, "Child-Attr-0");
						dstElement1 = Tools.findObjInChild(dstPetElementContainer, "Child-Attr-1");
					}
					else if(trans.name.Equals("Child-StarLevel"))
					{
						dstPetStarContainer	= trans.gameObject;
					}
					else if(trans.name.Equals("Label-Name&Race"))
					{
						dstPetNameLab			= trans.gameObject;
					}
				}
			
			}

			// Shows the result's name followed by the type name of its ethnic number.
			Tools.setLabelText(dstPetNameLab, (Pet.GetPetNameByNumber(dstPetNum) + " " + Pet.GetTypeNameByTypeNum(Pet.GetPetEthnicNum(dstPetNum))));

			GameObject starContainer = Tools.findObjInChild(dstPetStarContainer, "Child-Stars");
			// The star painter gets null for the pet and the number instead, since the result pet
			// does not exist yet.
			PetUI.PaintPetStartLevel(starContainer, null, dstPetNum);

			UpdatePetElement();
		}
	}

	// 更新元素属性
	private void UpdatePetElement()
	{
		// Each entry is an [element id, value] pair. Two pairs fill both cells, a single pair
		// fills only the first, and null hides both.
		int[][] num 		= Pet.GetElementAttrByNum(dstPetNum);

		if(null != num)
		{
			if(2 == num.Length)
			{
				UpdatePetElementCell(dstElement0, num[0]);
				
				UpdatePetElementCell(dstElement1, num[1]);
			}
			else
			{
				UpdatePetElementCell(dstElement0, num[0]);
				
				UpdatePetElementCell(dstElement1, null);
			}
		}
		else
		{
			UpdatePetElementCell(dstElement0, null);
			
			UpdatePetElementCell(dstElement1, null);
		}
	}
	
	// 更新单个元素属性
	private void UpdatePetElementCell(GameObject cell, int[] arr)
	{
		// A null pair hides the cell. Otherwise arr[0] picks the element icon and arr[1] is shown
		// as the value.
		if(cell)
		{
			if(null == arr)
			{
				cell.SetActive(false);
			}
			else
			{
				GameObject temp 	= Tools.findObjInChild(cell, "Sprite-Element");

				Tools.setSpriteContent(temp, RoleBase.GetElementIconName(arr[0]), false);
				
				temp 				= Tools.findObjInChild(cell, "Label-Value");
				
				Tools.setLabelText(temp, arr[1] + "");
				
				cell.SetActive(true);
			}
		}

	}


	/// <summary>
	/// Opens the cost panel. It caches its labels on first use, then looks up the money cost (type
	/// 1) and the diamond cost (type 2) from the dstPetStarLevel field and shows the player's
	/// current currencies.
	/// </summary>
	private void UpdateFuseView(int dstStarLevel)
	{
		if(fuseContainer)
		{
			GameObject spendLab = null;

			if(!generalSpendLab)
			{
				spendLab 	= Tools.findObjInChild(fuseContainer, "Child-General");
				generalSpendLab	= Tools.findObjInChild(spendLab, "Label-Value");

				spendLab 	= Tools.findObjInChild(fuseContainer, "Child-Special");
				specialSpendLab = Tools.findObjInChild(spendLab, "Label-Value");

				dataValuesContainer = Tools.findObjInChild(fuseContainer, "Child-DataValues");
			}

			// These two values are the ones OnMyClick checks and callBack deducts, so the panel
			// must have been opened before a fuse click.
			generalSpend		= PetFuseTools.GetInstance().GetFuseDstSpend(1, dstPetStarLevel);
			Tools.setLabelText(generalSpendLab, generalSpend.ToString());

			specialSpend		= PetFuseTools.GetInstance().GetFuseDstSpend(2, dstPetStarLevel);
			Tools.setLabelText(specialSpendLab, specialSpend.ToString());

			UpdateDataValues(dataValuesContainer);


			fuseContainer.SetActive(true);
		}
	}


	/// <summary>
	/// Writes the role's diamond, money and bound diamond counts into their labels.
	/// </summary>
	private void UpdateDataValues(GameObject obj)
	{
		if(obj)
		{
			GameObject tempObj = Tools.findObjInChild(obj, "Child-Diamond");
			tempObj = Tools.findObjInChild(tempObj, "Label-Value");
			Tools.setLabelText(tempObj, GameData.mainRole.Diamond.ToString());

			tempObj = Tools.findObjInChild(obj, "Child-Money");
			tempObj = Tools.findObjInChild(tempObj, "Label-Value");
			Tools.setLabelText(tempObj, GameData.mainRole.Money.ToString());

			tempObj = Tools.findObjInChild(obj, "Child-DiamondBind");
			tempObj = Tools.findObjInChild(tempObj, "Label-Value");
			Tools.setLabelText(tempObj, GameData.mainRole.DiamondOfBind.ToString());

		}
	}

	/// <summary>
	/// Fills the details panel from one chosen pet and hides the model while it is open.
	/// Button-CloseDetails shows the model again.
	/// </summary>
	private void UpdatePetDetails(Pet pet)
	{
		if(null == pet) return;

		if(!detailsContainer) return;

		if(!petInfo)
		{
			petInfo = Tools.findObjInChild(detailsContainer, "Panel-Info");		
		}
		// Here the pet object and 0 are passed, the reverse of UpdateDstBasicInfo's call.
		PetUI.PaintPetStartLevel(Tools.findObjInChild(petInfo, "Child-Stars"), pet, 0);
		
		GameObject labelTar = Tools.findObjInChild(petInfo, "Lab-Nature");
		
		Tools.setLabelText(labelTar, pet.PetNatureName);
		
		labelTar 	= Tools.findObjInChild(petInfo, "Lab-Race");
		
		Tools.setLabelText(labelTar, Pet.GetTypeNameByTypeNum(pet.Number));
		
		labelTar 	= Tools.findObjInChild(petInfo, "Lab-name");
		
		Tools.setLabelText(labelTar, pet.Name + " Lv." + pet.PetLv);
		
		labelTar 	= Tools.findObjInChild(petInfo, "Lab-Race");
		
		// "Lab-Race" is written twice. The value from PetTypeNum is the one left showing.
		Tools.setLabelText(labelTar, Pet.GetTypeNameByTypeNum(pet.PetTypeNum));
		
		int[][] arr 		= Pet.GetElementAttrByNum(pet.Number);
		
		GameObject element0 = Tools.findObjInChild(petInfo, "Child-Element0");
		
		GameObject element1	= Tools.findObjInChild(petInfo, "Child-Element1");
		
		// Both cells are hidden first, so a pet with one element pair leaves the second one
		// hidden.
		element0.SetActive(false);
		
		element1.SetActive(false);
		
		// At most two element pairs are shown, however many the array holds.
		for(int index = 0; null != arr && index < 2; index++)
		{
			GameObject tempObj;
			
			if(index < arr.Length)
			{
				if(0 == index)
				{
					tempObj = element0;
				}
				else
				{
					tempObj = element1;
				}
				
				labelTar = Tools.findObjInChild(tempObj, "Lab-Value");
				
				Tools.setLabelText(labelTar, string.Empty + arr[index][1]);
				
				labelTar = Tools.findObjInChild(tempObj, "Label-Name");
				
				Tools.setLabelText(labelTar, string.Empty + Pet.GetElementAttrName((TYPE_Element)arr[index][0]));
				
				tempObj.SetActive(true);
				
			}
			
		}
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Hp");
		
		// Combat attributes come from GetAttrValueByAttrType, always called with false as the
		// second argument.
		Tools.setLabelText(labelTar, pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP, false).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Mp");
		
		Tools.setLabelText(labelTar, pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP, false).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Attack");
		
		Tools.setLabelText(labelTar, pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_atk_common, false).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Defense");
		
		Tools.setLabelText(labelTar, pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_def_common, false).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-MagicAttack");
		
		Tools.setLabelText(labelTar, pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_atk_magic, false).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-MagicDefense");
		
		Tools.setLabelText(labelTar, pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_def_magic, false).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Speed");
		
		Tools.setLabelText(labelTar, pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_speed, false).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Hit");
		
		Tools.setLabelText(labelTar, pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_hit, false).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Crit");
		
		Tools.setLabelText(labelTar, pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_crit, false).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Dodge");
		
		Tools.setLabelText(labelTar, pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_dodge, false).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Posion");
		
		// Immunity values, one label per immunity type.
		Tools.setLabelText(labelTar, pet.GetImmunityByType(TYPE_Immunity.Immunity_Poision).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Vertigo");
		
		Tools.setLabelText(labelTar, pet.GetImmunityByType(TYPE_Immunity.Immunity_Vertigo).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Petrifaction");
		
		Tools.setLabelText(labelTar, pet.GetImmunityByType(TYPE_Immunity.Immunity_Petrification).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Chaos");
		
		Tools.setLabelText(labelTar, pet.GetImmunityByType(TYPE_Immunity.Immunity_Chaos).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Cultive-Attack");
		
		// Cultivation values per attribute.
		Tools.setLabelText(labelTar, pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_Attack).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Cultive-Hp");
		
		Tools.setLabelText(labelTar, pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_HP).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Cultive-Mp");
		
		Tools.setLabelText(labelTar, pet.GetCultivateValue (TYPE_CultivateAttr.Cultivate_Mp).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-CultiveDefense");
		
		Tools.setLabelText(labelTar, pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_Def).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-MagicAttack-C");
		
		Tools.setLabelText(labelTar, pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_MagicAtk).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-MagicDefense-C");
		
		Tools.setLabelText(labelTar, pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_MagicDef).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Force");
		
		// Aptitude values per character type.
		Tools.setLabelText(labelTar, pet.GetAptitudeValueByType(TYPE_Character.Character_Force).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Agility");
		
		Tools.setLabelText(labelTar, pet.GetAptitudeValueByType(TYPE_Character.Character_Agility).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Magic");
		
		Tools.setLabelText(labelTar, pet.GetAptitudeValueByType(TYPE_Character.Character_Magic).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Strength");
		
		Tools.setLabelText(labelTar, pet.GetAptitudeValueByType(TYPE_Character.Character_Strength).ToString());
		
		labelTar = Tools.findObjInChild(petInfo, "Lab-Physique");
		
		Tools.setLabelText(labelTar, pet.GetAptitudeValueByType(TYPE_Character.Character_Physique).ToString());

		// The model is hidden because the details panel covers its area.
		if(Globals.uIRole)
		{
			Globals.uIRole.Show(false);
		}
		detailsContainer.SetActive(true);
	}

	/// <summary>
	/// Redraws once after each flip of isDstPetChange. With no result it hides the left panel, the
	/// model and the material info. Otherwise it redraws the info, aptitudes and material, then
	/// checks the pet levels.
	/// </summary>
	void Update()
	{
		if(this.isDstPetChange)
		{
			if(leftContainer)
			{
				if(0 == dstPetNum)
				{
					leftContainer.SetActive(false);

					if(Globals.uIRole)
					{
						Globals.uIRole.Show(false);
					}

					UpdateStuffContainer(0);

				}
				else
				{
					UpdateDstBasicInfo();

					UpdateDstAptitue();

					// This must run before the level check, because it sets the dstPetStarLevel
					// that GetFuseDstNeedLv reads.
					UpdateStuffContainer(dstPetNum);


					int dstLevel = PetFuseTools.GetInstance().GetFuseDstNeedLv(dstPetStarLevel);
					// Example: with a required level of 30 and a main pet at Lv.25, the main label
					// becomes "Lv.25" plus the colored requirement note, and the flag turns false.
					// Labels of pets at or above the level keep their text from
					// UpdatePetContainer.
					this.isLvEnough = true;
					if(mainPetLvLab && null != this.mainPet && this.mainPet.PetLv < dstLevel)
					{
						Tools.setLabelText(mainPetLvLab, "Lv." + this.mainPet.PetLv + " [e30c0c](需要Lv." + dstLevel.ToString() + ")");
						this.isLvEnough = false;
					}

					if(vicePetLvLab && null != this.vicePet&& this.vicePet.PetLv < dstLevel)
					{
						Tools.setLabelText(vicePetLvLab, "Lv." + this.vicePet.PetLv + " [e30c0c](需要Lv." + dstLevel.ToString() + ")");
						this.isLvEnough = false;
					}

					leftContainer.SetActive(true);

				}

			}
			// Cleared even when leftContainer is missing, so a change is handled only once.
			isDstPetChange = false;

		}
	}
	

	/// <summary>
	/// Builds one recipe row per entry of fuseMainPetNumbers, indexing the mix, result and rate
	/// arrays with the same i. Those arrays are read up to that length.
	/// </summary>
	private void InitFuseList()
	{
		if(fuseList)
		{
			int[] mainPets = PetFuseTools.fuseMainPetNumbers;
			int[] mixPets = PetFuseTools.fuseMixPetNumbers;
			int[] fusePets = PetFuseTools.fusePetNumbers;
			int[] ratePets = PetFuseTools.fuseNumbers;

			if(null != mainPets && null != mixPets && null != fusePets)
			{
				GameObject panel = Tools.findObjInChild(fuseList, "Child");
				
				//layout row direction
				for(int i = 0; i < mainPets.Length; i++)
				{
					GameObject item	= NGUITools.AddChild(panel, fusePetPrefab);
					
					// The row name carries the result pet number through Tools.addPrefix.
					item.name 		= "Child-Pet-" + Tools.addPrefix(fusePets[i], "0", 4);
					
					// The "-M" cells show the main pet, the "-D" cells the result pet and the "-V"
					// cells the mix pet.
					GameObject tempObj 	= item.transform.FindChild("Texture-M").gameObject;
					Tools.setTextureContent(tempObj, Pet.GetPetIcon(mainPets[i]));
					
					tempObj 			= item.transform.FindChild("Label-Name-M").gameObject;
					Tools.setLabelText(tempObj, Pet.GetPetNameByNumber(mainPets[i]));
					
					tempObj 			= item.transform.FindChild("Texture-D").gameObject;
					Tools.setTextureContent(tempObj, Pet.GetPetIcon(fusePets[i]));

					tempObj 			= item.transform.FindChild("Label-Name-D").gameObject;
					Tools.setLabelText(tempObj, Pet.GetPetNameByNumber(fusePets[i]));
					
					tempObj 			= item.transform.FindChild("Texture-V").gameObject;
					Tools.setTextureContent(tempObj, Pet.GetPetIcon(mixPets[i]));
					
					tempObj 			= item.transform.FindChild("Label-Name-V").gameObject;
					Tools.setLabelText(tempObj, Pet.GetPetNameByNumber(mixPets[i]));
					
					tempObj 			= item.transform.FindChild("Label-Num").gameObject;
					// "Label-Num" shows the fuseNumbers entry for the recipe.
					Tools.setLabelText(tempObj, ratePets[i].ToString());
					
				}
				// Lays out all rows once they are added.
				panel.GetComponent<UIGrid>().Reposition();
			}
			
		}
	}

	/// <summary>
	/// Unity may call OnGUI several times per frame, and each call while rotation is on multiplies
	/// another _angle-degree turn about Y into the model's rotation.
	/// </summary>
	void OnGUI()
	{
		if(isLongTouchBegin)
		{
			Quaternion  addQuaternion =    Quaternion.AngleAxis(_angle, Vector3.up);
			Globals.uIRole.GetRole().transform.localRotation *= addQuaternion;
		}
	}

	/// <summary>
	/// Returns true, and shows an alert, when either chosen pet has a skill or equipment. It
	/// returns false when either pet is missing, so the send path relies on both being set.
	/// </summary>
	private bool CheckHaveSkillAndEquip()
	{
		if(null != mainPet && null != vicePet)
		{
			if(mainPet.isHaveSkill() || vicePet.isHaveSkill()
				|| mainPet.isHaveEquip() || vicePet.isHaveEquip())
			{
				UI_Alert.ShowAlert("请[e30c0c]卸下[ffffff]已选宠物所穿戴的装备与技能", 1f);

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Dispatches touches by the clicked object's name and returns true when one is handled. Every
	/// click is ignored while the HTTP sender still waits for a result, which also blocks a second
	/// fuse request.
	/// </summary>
	public bool OnMyClick(GameObject obj)
	{
		Print.printString("PetFuseUI -->OnCtrlClick--> obj.name = " + obj.name);

		if(GameData.httpSender.NetNeedWaitResult())
		{
			return false;
		}
		// 融合按钮事件 材料足 等级够 
		if(obj.name.Equals("Button-Fusing-G"))
		{
			// fuseType is recorded before the checks, so callBack charges the currency of the last
			// fuse click.
			fuseType = 1;
			// Compared with the money cost from the last UpdateFuseView.
			if(GameData.mainRole.Money >= generalSpend)
			{
				if(CheckHaveSkillAndEquip()) return true;
				this.SendPetFuse(mainPet.Id, vicePet.Id, fuseType);
			}
			else
			{
				UI_Alert.ShowAlert("金钱不足，无法融合", 1f);
			}

			return true;
		}
		// 融合按钮事件 材料足 等级够 
		if(obj.name.Equals("Button-Fusing-S"))
		{
			fuseType = 2;
			// The diamond fusion may be paid from normal and bound diamonds together.
			if((GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind) >= specialSpend)
			{
				if(CheckHaveSkillAndEquip()) return true;
				this.SendPetFuse(mainPet.Id, vicePet.Id, fuseType);
			}
			else
			{
				UI_Alert.ShowAlert("钻石不足，无法融合", 1f);
			}
			
			return true;
		}

		// 关闭融合界面 返回上一界面
		if(obj.name.Equals("Button-CloseFuse"))
		{
			if(fuseContainer)
			{
				fuseContainer.SetActive(false);

				// Closing the cost panel brings the result model back with its UI animation.
				Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(dstPetNum));
				Globals.uIRole.Show(true);
			}

			return true;
		}
		else if(obj.name.Equals("Button-Close"))
		{
			this.DestroyUI();

			return true;
		}
		else if(obj.name.Equals("Sprite-PetBg"))
		{
			// The slot is identified by the parent of the clicked background. The vice list needs
			// a main pet first.
			if(obj.transform.parent.name.Equals("Child-VicePet"))
			{
				if(null != this.mainPet)
				{
					this.UpdateChooseView(CHOOSETYPE_VICE);
				}
				else
				{
					UI_Alert.ShowAlert("[e30c0c]请先选择主宠", 1f);
				}
			}
			else
			{
				UpdateChooseView(CHOOSETYPE_MAIN);

			}
			
			return true;
		}
		else if(obj.name.Equals("Button-CloseChoose"))
		{
			CloseChoose();
			
			return true;
		}
		else if(obj.name.StartsWith("Child-Pet-Item"))
		{
			// Recovers the pet Id from the item name written by UpdateChooseView.
			int id 	= (Tools.str2int(obj.name.Replace("Child-Pet-Item-", string.Empty)));
			Print.printString("id = " + id + "  chooseType = " + chooseType);
			if(chooseType == CHOOSETYPE_MAIN)
			{
				this.mainPet = GetPetByID(id, GameData.mainRole.Pets);

				UpdatePetContainer(this.mainPetContainer, mainPet);
				// Choosing a main pet clears the vice pet inside the call's argument and resets
				// the result to 0, which hides the result panels on the next Update.
				UpdatePetContainer(vicePetContainer, this.vicePet = null);
				ChangeDstPetNum(0);
			}
			else
			{

				this.vicePet = GetPetByID(id, GameData.mainRole.Pets);
				UpdatePetContainer(this.vicePetContainer, this.vicePet);

				if(null != this.vicePet)
				{
					// The result number is derived from the two pets' numbers.
					dstPetNum = PetFuseTools.GetInstance().GetFuseDstPetNum(this.mainPet.Number, this.vicePet.Number);
					ChangeDstPetNum(dstPetNum);
				}

			}

			this.CloseChoose();
			return true;
		}
		// 融合按钮事件 材料足 等级够 
		else if(obj.name.Equals("Button-Fuse"))
		{
			// A fuse needs both pets, enough level and enough material, checked in that order.
			// Only then do the model hide and the cost panel open.
			if(null != mainPet && null != vicePet)
			{
				if(!isLvEnough)
				{
					UI_Alert.ShowAlert("[e30c0c]宠物等级不满足融合条件", 1f);
					return true;
				}

				if(isStuffEnough)
				{
					Globals.uIRole.Show(false);
					this.UpdateFuseView(dstPetStarLevel);
				}
				else
				{
					UI_Alert.ShowAlert("[e30c0c]材料不足", 1f);
				}
			}
			else if(null == mainPet)
			{
				UI_Alert.ShowAlert("[e30c0c]请先选择主宠", 1f);
			}
			else
			{
				UI_Alert.ShowAlert("[e30c0c]请先选择副宠", 1f);

			}

			return true;
		}

		// 关闭宠物详细信息 显示用
		else if(obj.name.Equals("Button-CloseDetails"))
		{
			// Closes the details panel.
			if(detailsContainer)
			{
				// The model is shown again only when both pets are chosen, since only then is
				// there a result to show.
				if(null != mainPet && null != vicePet && Globals.uIRole)
				{
					Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(dstPetNum));
					Globals.uIRole.Show(true);
				}
				detailsContainer.SetActive(false);
			}
			return true;
		}
		else if(obj.name.Equals("Button-DetailInfo"))
		{
			// The details button belongs to whichever slot is its parent.
			if(obj.transform.parent.name.Equals("Child-MainPet"))
			{
				if(null != this.mainPet)
				{
					this.UpdatePetDetails(this.mainPet);
				}
			}
			else
			{
				if(null != this.vicePet)
				{
					this.UpdatePetDetails(this.vicePet);
				}
			}

			return true;
		}
		else if(obj.name.Equals("Button-FuseList"))
		{
			if(this.fuseListContainer)
			{
				if(Globals.uIRole)
				{
					Globals.uIRole.Show(false);
				}
				this.fuseListContainer.SetActive(true);
			}

			return true;
		}
		else if(obj.name.Equals("Button-CloseList"))
		{
			if(this.fuseListContainer)
			{
				fuseListContainer.SetActive(false);
				// Closing the recipe list restores the model only when a result exists.
				if(Globals.uIRole && null != mainPet && null != vicePet)
				{
					Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(dstPetNum));
					Globals.uIRole.Show(true);
				}
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Linear search of the list. It returns the first pet with a matching Id, and null when there
	/// is no match or the list is null.
	/// </summary>
	private Pet GetPetByID(int id, List<Pet> pets)
	{
		Pet pet = null;
		
		if(null != pets)
		{
			foreach(Pet temp in pets)
			{
				if(null != temp)
				{
					if(temp.Id == id)
					{
						pet = temp;
						break;
					}
				}
			}
		}
		
		return pet;
	}

	/// <summary>
	/// Hides the choose panel and restores the result model when both pets are chosen.
	/// </summary>
	private void CloseChoose()
	{
		if(this.choosePetContainer)
		{
			choosePetContainer.SetActive(false);
			if(null != mainPet && null != vicePet)
			{
				Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(dstPetNum));
				Globals.uIRole.Show(true);
			}
		}
	}




	/// <summary>
	/// Each press event on a turn button toggles rotation, and the button sets the direction.
	/// Example: pressing the left button sets _angle to -2 and starts turning, and the next press
	/// event stops it.
	/// </summary>
	public bool OnMyPress(GameObject obj)
	{
		Print.printString("PetFuseUI -->OnCtrlLongTouch--> obj.name = " + obj.name);
		// 宠物旋转
		if(obj.name.StartsWith("Button-TurnLeft"))
		{
			this._angle = -_rotateAngle;
			
			if(!this.isLongTouchBegin)
			{
				this.isLongTouchBegin = true;
			}
			else
			{
				this.isLongTouchBegin = false;
			}
			return true;
		}
		else if(obj.name.StartsWith("Button-TurnRight"))
		{
			if(!this.isLongTouchBegin)
			{
				this.isLongTouchBegin = true;
			}
			else
			{
				this.isLongTouchBegin = false;
			}
			this._angle = _rotateAngle;
			
			return true;
		}

		return false;
	}

	
	
	
	/// <summary>
	/// Clears the shared UI role model, destroys the panel, then resets self so the next OpenUI
	/// builds a fresh one.
	/// </summary>
	public override void DestroyUI()
	{
		Globals.uIRole.Clear();
		
		base.DestroyUI();
		
		self = null;
	}
	
	/// <summary>
	/// Writes the request in the order action id (short), server time (long), session id (UTF,
	/// empty when null), main pet Id, vice pet Id and fuse type (ints). The reader on the other
	/// side depends on this field order.
	/// </summary>
	private void SendPetFuse(int mainPetId, int vicePetId, int fuseType)
	{
		short actionId  = 1013;
		
		DataOutputStream dataOutputStream  = new DataOutputStream();
		
		dataOutputStream.writeShort(actionId);
		dataOutputStream.writeLong(GameData.GetServerTime());
		dataOutputStream.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
		
		dataOutputStream.writeInt(mainPetId);
		dataOutputStream.writeInt(vicePetId);
		
		dataOutputStream.writeInt(fuseType);
		
		// Debug text for the request, for example "12,34,1" for pets 12 and 34 with the money
		// fusion.
		string infoString = mainPetId + "," + vicePetId + "," + fuseType;
		
		string sendNetDebugInfo = "发送宠物改名:本地参数";
		
		Print.printString("宠物网络请求：" + sendNetDebugInfo);
		
		//发送消息
		
		GameData.httpSender.send(actionId, dataOutputStream.toByteArray(), this, sendNetDebugInfo, infoString, true, 4000L);
	}
	
	/// <summary>
	/// This overload does nothing. Fusion replies are handled in the overload below.
	/// </summary>
	public void callBack(int act, int result, string strData)
	{
		
	}
	
	/**
	 * 为NetListenerEx提供的基于字符串的回调方法。
	 */
	public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
	{
		// Any exception in the reply handling is caught and its stack trace logged, and the
		// finally block always logs the end.
		try
		{
			Print.printString("宠物融合网络请求:联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",netData=" + strData);
			
			// A result of 0 is the accepted path. Any other result shows strData as an alert.
			if(result == 0)
			{
				if(act == 1013)
				{
					// The reply is read as an array: [0] is the outcome (1 means fused), [1] holds
					// the goods changes, and [2] holds the new pet's data.
					JSONObject jsonObject 	= JSON.Load(strData);
						// 更新金钱砖石 融合是消耗的材料道具 所以可以直接在本地处理
						if(this.fuseType == 1)
						{
							// The cost is charged locally from the spend computed when the fuse
							// panel opened, so generalSpend and specialSpend must still match what
							// the server charged; both are taken off the purse.
							GameData.mainRole.AddMoney(-generalSpend, act, 1, "宠物普通融合");
						}
						else
						{
							// The diamond fusion is charged through AddDiamond, with true passed
							// as the last argument.
							GameData.mainRole.AddDiamond(-specialSpend, act, 1, "宠物传承融合", true);
						}

						// Goods are updated on both outcomes, and the material panel is refreshed
						// for the same result number, so consumed material shows at once.
						Goods.UpdateGoodsByJson(act, 1, jsonObject[1], GameData.mainRole);
						// 更新材料信息
						UpdateStuffContainer(dstPetNum);
						// 如果服务器返回结果为成功 则 处理好的宠物
						if((int)jsonObject[0] == 1)
						{
							// On success both slots are cleared first.
							UpdatePetContainer(mainPetContainer, null);
							UpdatePetContainer(vicePetContainer, null);
						
							// 如果服务端返回成功 则从玩家宠物列表中移除
							try
							{
								// Removal has its own try, so a failure there is logged and the
								// new pet is still added.
								Pet.RemovePetFromList(GameData.mainRole.Pets, mainPet.Id);
								Pet.RemovePetFromList(GameData.mainRole.Pets, vicePet.Id);
							}
							catch(Exception exception)
							{
								Print.printString("--->移除主宠副宠抛异常");

								Print.printException(exception);
							}
							// 添加新宠物
							Pet.AddPetToList(GameData.mainRole, new Pet(jsonObject[2], GameData.mainRole));

							if(fuseContainer)
							{
								fuseContainer.SetActive(false);

								// The model is refreshed with the animation of the result number,
								// which is not reset here.
								Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(dstPetNum));

								Globals.uIRole.Show(true);
							}

							// 数据处理
							mainPet = null;
							vicePet = null;

							// The slots are redrawn again after the fields are cleared.
							UpdatePetContainer(mainPetContainer, mainPet);
							UpdatePetContainer(vicePetContainer, vicePet);
							UI_Alert.ShowAlert("[5fed32]融合成功", 1f);
						}
						else
						{
							UI_Alert.ShowAlert("[e30c0c]融合失败", 1f);
						}
					
						// The cost panel is closed on both outcomes. On success this repeats the
						// close done above.
						if(fuseContainer)
						{
							fuseContainer.SetActive(false);
							
							Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(dstPetNum));

							Globals.uIRole.Show(true);
						}
					}
			}
			else
			{
				UI_Alert.ShowAlert(strData, 1f);
			}
			
		}
		catch(System.Exception e)
		{
			Print.printString("宠物融合网络请求异常=" + e.StackTrace);
		}
		finally
		{
			Print.printString("宠物融合联网请求处理结束");
		}
	}
}
