/*
 * Drives a pet equipment screen: six equipment slots for the current pet, a grid of the player's
 * unworn equipment, and popups for wearing, swapping, removing and unlocking slots. SetCurrentPet
 * raises a flag that Start or Update turns into one full InitView redraw. Clicks reach OnMyClick
 * by object name, and popup buttons carry equipment ids inside their own names until they are
 * clicked or closed. Each action sends a request through GameData.httpSender and sets isSending,
 * which blocks further clicks. The callBack for the request then updates the pet's boxes and
 * redraws the affected slot and the grid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

public class PetEquipUI : MonoBehaviour, NetListener, NetListenerEx {
	/// <summary>
	/// Static handle used by the nested MyGameListener to reach this screen; Awake sets it only
	/// while it is null, and Close clears it.
	/// </summary>
	private static PetEquipUI _self;
	private Pet currentPet = null; //当前操作宠物对象
	/// <summary>
	/// Pending-redraw flag: set by SetCurrentPet, consumed by Start or Update, which call InitView
	/// once and then clear it.
	/// </summary>
	private bool isPetChange=false;
	/// <summary>
	/// Set to true after a successful wear (1009) or remove (1010) response, and read through
	/// PostParentChange.
	/// </summary>
	private bool isParentWillChange=false;//主界面父物体即将更改
	
	private GameObject equipMainObj = null;
	private GameObject equipDressObj = null;
	private GameObject equipExchangeObj = null;
	private GameObject equipRemoveObj = null;
	/// <summary>
	/// Slot cells indexed by position minus one; Awake fills it from children named
	/// "Child-Equip-Pos-N".
	/// </summary>
	private GameObject[] equipPosArr = null;
	private GameObject equipListContainerObj=null;//装备平铺列表物体
	private GameObject equipListObj=null;
	private GameObject equipGridObj = null;
	
	private static PetEquipUI myListener;
	private UIScrollView equipScrollView;
	private UIGrid equipUIGrid;
	
	public GameObject nothingObj;
	private GameObject scrollBarObj;
	
	private GameObject prefabEquipLine = null;
	
	//动画
	private GameObject pfbSelectAnim=null;
	private GameObject selectAnim=null;
	private UISprite selectAnimSpr;
	private UISprite selectAnimSp;
	
	
	/// <summary>
	/// Changing the pet does not redraw immediately; the flag makes the next Start or Update call
	/// InitView.
	/// </summary>
	public void SetCurrentPet(Pet pet)
	{
		currentPet = pet;
		Sdk.Print.printString ("SetCurrentPet isPetChange = "+isPetChange);
		// Only ever sets the flag to true; repeated calls before the next frame still produce a
		// single redraw.
		if (!isPetChange) {
			isPetChange = !isPetChange;
		}
	}
	
	/*是否切换父物体(主界面已经关闭时)*/
	public bool PostParentChange() {
		return isParentWillChange;
	}
	
	/// <summary>
	/// Flips the flag rather than clearing it, so calling this while the flag is false sets it to
	/// true.
	/// </summary>
	public void ParentHaveGot() {
		isParentWillChange = !isParentWillChange;
	}
	
	/// <summary>
	/// Clearing _self lets the next instance's Awake claim it.
	/// </summary>
	public void Close()
	{
		_self=null;
	}
	
	/// <summary>
	/// Finds the popups and list parts by fixed child names, so renaming them in the scene leaves
	/// these fields null.
	/// </summary>
	void Awake() {
		if(_self==null){
			_self=this;
		}
		foreach (Transform childTrans in gameObject.transform) {
			if(childTrans.name.Equals("Child-Equip-main")){
				equipMainObj = childTrans.gameObject;
			}else if(childTrans.name.Equals("Child-Equip-dress")){
				equipDressObj = childTrans.gameObject;
			}else if(childTrans.name.Equals("Child-Equip-Operate")){
				equipExchangeObj = childTrans.gameObject;
			}else if(childTrans.name.Equals("Child-Equip-Remove")){
				equipRemoveObj = childTrans.gameObject;
			}
		}
		// The numeric suffix of a slot name becomes the array index, e.g. "Child-Equip-Pos-3"
		// lands in equipPosArr[2]. Suffixes must stay within 1 to 6 to fit the six-entry array.
		if(equipMainObj){
			equipPosArr = new GameObject[6];
			int equipPos = 0;
			foreach (Transform childTrans in equipMainObj.transform) {
				if(childTrans.name.Equals("Child-Equip-List")){
					equipListContainerObj = childTrans.gameObject;
					nothingObj = equipListContainerObj.transform.FindChild("Nothing").gameObject;
					scrollBarObj = equipListContainerObj.transform.FindChild("Scroll Bar Equip").gameObject;
					
					
					equipListObj = equipListContainerObj.transform.FindChild("Panel-Equip-List").gameObject;
					equipScrollView = equipListObj.GetComponent<UIScrollView>();
					equipGridObj = equipListObj.transform.FindChild("UIGrid-Equip").gameObject;
					GameObject prefabContainer = equipListContainerObj.transform.FindChild("Child-PfbContainer").gameObject;
					pfbSelectAnim = prefabContainer.transform.FindChild("Sprite").gameObject;
					prefabEquipLine = prefabContainer.transform.FindChild("Child-Equip-Line").gameObject;
				}else if(childTrans.name.StartsWith("Child-Equip-Pos-")){
					equipPos = Tools.str2int(childTrans.name.Replace("Child-Equip-Pos-",string.Empty));
					equipPosArr[equipPos-1] = childTrans.gameObject;
				}
			}
		}
		// Requires that Child-Equip-List was found above, because equipGridObj is only set in that
		// branch.
		equipUIGrid = equipGridObj.GetComponent<UIGrid>();
	}

	void Start () {
		Print.printString("初始化装备界面 Start currentPet = " + currentPet + "  isPetChange = "+isPetChange);
		// Covers a SetCurrentPet call made before the first frame; later changes are picked up in
		// Update.
		if (isPetChange) {
			InitView();
			isPetChange = !isPetChange;
		}
	}
	
	void Update () {
		if (isPetChange) {
			Print.printString("Update()  isPetChange = " + isPetChange);
			InitView();
			isPetChange = !isPetChange;
		}
	}
	
	/*初始化视图*/
	private void InitView() {
		if(currentPet!=null){
			
			for(int pos=1;pos<=6;pos++){
				UpdateEquipPosCell(pos);
			}
		}
		
		InitEquipList();
	}
	
	/// <summary>
	/// pos is 1-based. Each cell shows one of three states: an open slot with equipment (name and
	/// icon), an open empty slot (blank label, hidden icon), or a locked slot (diamond cost label
	/// and a different background sprite). Boxes that are null are left unchanged.
	/// </summary>
	private void UpdateEquipPosCell(int pos){
		if(equipPosArr!=null&&(pos-1)>=0){
			GameObject cell = equipPosArr[pos-1];
			
			if(cell!=null){
				GameObject label = Tools.findObjInChild(cell,"Label");
				GameObject spriteBg = Tools.findObjInChild(cell,"Sprite-Equip-Bg");
				GameObject icon = Tools.findObjInChild(cell,"Texture-Equip-Icon");
				string text = null;
				if(currentPet._petEquipBoxList[pos-1]!=null){
					if(currentPet._petEquipBoxList[pos-1].isBoxOpen){
						//遍历列表，判断是否有物体
						Pet_Equip eq = currentPet.GetEquipByPos(pos);
						Tools.setSpriteContent(spriteBg,"menubg_slot02");
						Print.printString("初始化装备栏 eq = " + eq + " pos = " + pos);
						if (eq != null) {
							Print.printString("初始化装备栏 eq.id = " + eq.Id);
							icon.SetActive(true);
							// The quality colour tag goes before the name, and a strengthened item
							// gets a yellow suffix, e.g. StrengthLv 3 appends " [f6e021]+3".
							text = Equip_Com.GetColorByQualNum((int)eq.ColorQuality) + eq.Name;
							if (eq.StrengthLv > 0) {
								text = text + " [f6e021]+" + eq.StrengthLv;
							}
							Tools.setLabelText(label, text);
							Tools.setTextureContent (icon, eq.IconPath);
						} else {
							Tools.setLabelText(label,string.Empty,Color.white);
							icon.SetActive(false);
						}
					}else{
						// Locked slots display their unlock cost, which is also the amount checked
						// in OnMyClick and deducted in the 1034 response.
						text = "[e30c0c]消耗钻石x" + Pet_Equip.GetEquipBoxOpenSpend(pos)+ "开启";
						Tools.setLabelText(label, text);
						Tools.setSpriteContent(spriteBg,"menubg_slot03");
						icon.SetActive(false);
					}
				}
			}
		}
	}
	
	
	//特效父物体设置
	private void SetSelectParent(GameObject parent,bool isShow) {
        print("SetSlectParent: parent="+parent.name);
		if(parent!=null){
			if(selectAnim!=null){
				selectAnim.SetActive(isShow);
				selectAnim.transform.parent = parent.transform;
				selectAnim.transform.localPosition = Tools.findObjInChild(parent,"Texture-Equip-Icon").transform.localPosition;
				selectAnim.transform.localScale = Vector3.one;
				selectAnim.transform.localRotation = Quaternion.identity;
				if(selectAnimSp==null){
					selectAnimSp = selectAnim.GetComponent<UISprite>();
				}
				Vector4 v = selectAnimSp.drawingDimensions;
				v.Set(selectAnimSp.drawingDimensions.x,selectAnimSp.drawingDimensions.y,80,80);
			}else{
				selectAnim = NGUITools.AddChild(parent, pfbSelectAnim);
				if(selectAnimSp==null){
					selectAnimSp = selectAnim.GetComponent<UISprite>();
				}
				Vector4 v = selectAnimSp.drawingDimensions;
				v.Set(selectAnimSp.drawingDimensions.x,selectAnimSp.drawingDimensions.y,80,80);
				selectAnim.transform.localPosition = Tools.findObjInChild(parent,"Texture-Equip-Icon").transform.localPosition;
				selectAnim.SetActive(true);
			}
		}
	}
	
	/*初始化装备列表*/
	private List<Pet_Equip> _freeEquipList;
	/// <summary>
	/// Rebuilds the free-equipment grid from scratch. It destroys the old rows, collects every
	/// equipment of the main role with OwnPetId 0, and lays them out four per row from the hidden
	/// row template.
	/// </summary>
	private void InitEquipList() {
		Print.printString("初始化装备库 -->");
		if(equipListObj!=null&&equipGridObj!=null){
			// Children are gathered first and then destroyed, because destroying while indexing
			// into childCount would shift the remaining indexes.
			List<Transform> destroyList = new List<Transform>();
			for(int j=0;j<equipGridObj.transform.childCount;j++){
				destroyList.Add(equipGridObj.transform.GetChild(j));
			}
			Print.printString("销毁长度：" + destroyList.Count);
			for(int j=0;j<destroyList.Count;j++){
				// DestroyImmediate removes the old rows at once, so the Reposition call below does
				// not lay out rows that are about to disappear.
				DestroyImmediate(destroyList[j].gameObject);
			}
			
			prefabEquipLine.SetActive(false);
			//获取可用装备数量
			if(_freeEquipList!=null){
				_freeEquipList.Clear();
			}
			if(_freeEquipList==null){
				_freeEquipList = new List<Pet_Equip>();
			}
			Print.printString("< ------------------------------- 获取未装备的宠物列表 ------------------------------- >");
			Print.printString(" GameData.mainRole._petEquips =  " + (GameData.mainRole._petEquips == null?" null ":GameData.mainRole._petEquips.ToString()+
			                                                        " 长度 = " + GameData.mainRole._petEquips.Count));
			for(int j=0;GameData.mainRole._petEquips!=null&&j<GameData.mainRole._petEquips.Count;j++){
				// Only items whose OwnPetId is 0 count as free; null entries are skipped.
				if(GameData.mainRole._petEquips[j]!=null&&GameData.mainRole._petEquips[j].OwnPetId==0){

					_freeEquipList.Add(GameData.mainRole._petEquips[j]);
				}
			}
			
			Print.printString("< ------------------------------- 获取未装备的宠物列表 ------------------------------- >"+"_freeEquipList.Count = "+_freeEquipList.Count);
			if(_freeEquipList!=null && _freeEquipList.Count>0){
				nothingObj.SetActive(false);
				int gridItemCount = 4;
				int mod = _freeEquipList.Count % gridItemCount;
				// Rows are rounded up: 9 items give 9/4 = 2 full rows plus 1 for the remainder of
				// 1, so 3 rows, and the last row shows one cell and hides three.
				int lineCount = (_freeEquipList.Count/gridItemCount) + (mod>0?1:0);
				GameObject clone = null;
				GameObject tempObj = null;
				GameObject tempObj3 = null;
				for(int j=0;j<lineCount;j++){
					clone = NGUITools.AddChild(equipGridObj,prefabEquipLine);
					clone.name = "Child-Equip-Line" + Tools.addPrefix(j,"0",4);
					clone.SetActive(true);
					for(int i=0;i<gridItemCount;i++){
						tempObj = Tools.findObjInChild(clone,"Child-Equip-Item" + i);
						if((j*4 + i)<_freeEquipList.Count){
							// The highlight always starts on the first free item after a rebuild.
							if(j==0 && i==0){
								Print.printString("selectAnim = " + selectAnim);
								SetSelectParent(tempObj,true);
							}
							Pet_Equip eq = _freeEquipList[j*4 + i];
							tempObj.SetActive(true);
							// The equipment id is encoded in the cell name so that OnMyClick can
							// parse it back with the "Child-Equip-Item-" prefix.
							tempObj.name = "Child-Equip-Item-" + eq.Id;
							tempObj3 = Tools.findObjInChild(tempObj, "Texture-Equip-Icon");
							Tools.setTextureContent(tempObj3, eq.IconPath);
							tempObj.SetActive(true);
						}else{
							tempObj.SetActive(false);
						}
					}
				}
				scrollBarObj.SetActive(true);
			}else{
				scrollBarObj.SetActive(false);
				nothingObj.SetActive(true);
				
			}
			equipUIGrid.hideInactive = false;
			
			equipUIGrid.Reposition();
			// The scroll view reset is deferred to a coroutine so that it runs after this frame's
			// grid reposition.
			StartCoroutine("DoRefresh");
		}
	}
	
	IEnumerator DoRefresh (){
		yield return new WaitForEndOfFrame();
		equipScrollView.ResetPosition();
    }
	
	/// <summary>
	/// Decides which popup a clicked free item opens. If the pet has no open slot, it alerts. If
	/// the pet already wears an item of the same EquipType, it opens the swap view against that
	/// item. If an open slot is empty, it opens the wear view. Otherwise it opens the swap view
	/// against slot 1's item, flagged as an automatic replacement.
	/// </summary>
	private void EquipOperateViewForList(int selectId) {
		Print.printString("选择的装备ID = " + selectId);
		Pet_Equip eq = GetEquipFromList(_freeEquipList,selectId,1);
		if(eq!=null){
			int openedPos = currentPet.GetOpenPosForEquip();
			if(openedPos == 0){
				UI_Alert.ShowAlert("装备栏尚未开启", 1);
				return;
			}
			Pet_Equip eq1 = GetEquipFromList(currentPet._petEquipBoxList,(byte)eq.EquipType,2);
			if(eq1!=null){
				Print.printString("跳转-------------->换装");
				UpdateChangeEquipView(eq,eq1,false);
			}else if(IsHaveEmptyEquipBox(currentPet._petEquipBoxList,currentPet.GetOpenPosForEquip())){
				UpdateDressView(eq);
			}else{
				UpdateChangeEquipView(eq,currentPet._petEquipBoxList[0].petEquip,true);
			}
		}
	}
	
	/// <summary>
	/// Searches the pet's boxes and returns the first worn item that matches condition. opinion 1
	/// compares the id, 2 compares the equip type as a byte, and 3 compares Number; boxes with no
	/// item are skipped.
	/// </summary>
	private Pet_Equip GetEquipFromList(List<PetEquipBox> list,int condition,int opinion) {
		Print.printString("筛选条件： " + condition);
		if (list != null) {
			foreach (PetEquipBox eq in list) {
				if (opinion == 4) {
					if (eq.boxPos <= condition && eq.petEquip == null) {
						return null;
					}
				} else {
					if (eq.petEquip != null) {
						if (opinion == 1) {
							if (eq.petEquip.Id == condition) {
								return eq.petEquip;
							}
						} else if (opinion == 2) {
							if (condition == (byte)eq.petEquip.EquipType) {
								return eq.petEquip;
							}
						} else if (opinion == 3) {
							if(eq.petEquip.Number == condition){
								return eq.petEquip;
							}
						}
					}
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same lookup over a plain equipment list: conditionType 1 matches Id, 2 matches EquipType as
	/// a byte, 3 matches Number. It returns the first match, and null for a null list or when
	/// nothing matches.
	/// </summary>
	private Pet_Equip GetEquipFromList(List<Pet_Equip> list,int condition,int conditionType) {
		if (list != null) {
			foreach (Pet_Equip eq in list) {
				if(eq!=null){
					if (conditionType == 1) {
						if (eq.Id == condition) {
							return eq;
						}
					} else if (conditionType == 2) {
						if (condition == (byte)eq.EquipType) {
							return eq;
						}
					} else if (conditionType == 3) {
						if(eq.Number == condition){
							return eq;
						}
					}
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Only the first openPos boxes are checked; e.g. with openPos 3, only indexes 0 to 2 can
	/// report an empty box.
	/// </summary>
	public bool IsHaveEmptyEquipBox(List<PetEquipBox> list,int openPos) {
		for (int i = 0; i < list.Count; i++) {
			if(i < openPos){
				if (list[i].petEquip == null) {
					return true;
				}
			}
		}
		return false;
	}
	
	private void printEquipIdOnDress(){
		string str = string.Empty;
		if(currentPet._petEquipBoxList!=null){
			for (int i = 0; i < currentPet._petEquipBoxList.Count; i++) {
				PetEquipBox box = currentPet._petEquipBoxList[i];
				if(box.petEquip!=null){
					str += "[" + (i+1) + "," + box.petEquip.Id + "]";
				}
			}
		}
		Print.printString("身上穿戴的装备ID ： " + str);
	}

	public void OnMyPress (GameObject obj) {
	}
	
	/// <summary>
	/// Dispatches on the clicked object's name. Popup buttons are renamed to carry the ids they act
	/// on, and the close handlers restore the plain names so the next popup starts clean.
	/// </summary>
	public void OnMyClick (GameObject obj) {
		// A request is in flight; callBack clears isSending in its finally block.
		if (isSending) {
			return;
		}
		Print.printString ("PetEquip -> OnCtrlClick -> obj.name = " + obj.name);
		if (GameData.httpSender.NetNeedWaitResult()) return;
		if(obj.name.StartsWith("Child-Equip-Item")){//点击装备列表中的宠物装备
			//考虑重复的id 号，这里没有判断宠物下标号
			if(currentPet!=null){
				// The id comes from the cell name set in InitEquipList, e.g. "Child-Equip-Item-57"
				// gives 57.
				int selectedId = Tools.str2int(obj.name.Replace("Child-Equip-Item-",string.Empty));
				EquipOperateViewForList(selectedId);
				SetSelectParent(obj,true);
			}
		}else if(obj.name.StartsWith("Child-Equip-Pos-")){//点击宠物装备位置
			if(currentPet!=null){
				int equipPos = Tools.str2int(obj.name.Replace("Child-Equip-Pos-",string.Empty));
				int openedPos = currentPet.GetOpenPosForEquip();
				// Clicking an open slot only opens the remove view when that slot holds an item;
				// clicking an empty open slot does nothing.
				if(equipPos<=openedPos){
					Pet_Equip eq = currentPet.GetEquipByPos(equipPos);
					if(eq!=null){
						UpdateRemoveEquipView(eq);
					}
				}else{
					// Slots must be unlocked in order: the slot before this one (index equipPos-2)
					// must be open and this one still closed. The check requires equipPos of at
					// least 2, so slot 1 never reaches the unlock prompt.
					if(equipPos-2>=0){
						bool lastOpened = currentPet._petEquipBoxList[equipPos-2].isBoxOpen;
						bool currOpened = currentPet._petEquipBoxList[equipPos-1].isBoxOpen;
						if(lastOpened && !currOpened){
							int spend = Pet_Equip.GetEquipBoxOpenSpend(equipPos);
							// The diamond check happens here before the prompt; the actual
							// deduction happens in callBack once the server accepts act 1034.
							if(Pet_Equip.GetEquipBoxOpenSpend(equipPos)<=GameData.mainRole.GetTotalDiamond()){
								Globals.uIRole.Show(false);
								Globals.uIRole.ShowShadow(false);
								// The confirm listener carries equipPos as its extra object, and
								// MyGameListener passes it on to SendUnlockEquipBox.
								UI_Alert.ShowOperate("解锁","消耗钻石 x" + spend + " 解锁装备栏|是否解锁？",
								                        new MyGameListener(0,"解锁装备栏",equipPos),
								                        new MyGameListener(0,"取消",null)
								                        ,string.Empty,null,0);
							}else{
								UI_Alert.ShowAlert("[e30c0c]钻石[ffffff]不足");
							}
						}else{
							//弹出条件
							UI_Alert.ShowAlert("[e30c0c]请依次解锁");
						}
					}
				}
			}
		}else if(obj.name.Equals("Button-Close-dress")){
			//找寻当前点击按钮的父物体
			foreach (Transform childTrans in obj.transform.parent) {
				if(childTrans.gameObject.name.StartsWith("Button-dress")){
					childTrans.gameObject.name = "Button-dress";
					break;
				}
			}
			if(equipDressObj!=null){
				equipDressObj.SetActive(false);
			}
			Globals.uIRole.Show(true);
			Globals.uIRole.SetRoleAnimation (Pet.GetPetActionOnUI (currentPet.Number));
		}else if(obj.name.StartsWith("Button-dress")){
			string btnName = obj.name;
			int dressId = Tools.str2int (btnName.Replace ("Button-dress", string.Empty));
			obj.name = "Button-dress";
			Pet_Equip eq = GetEquipFromList(_freeEquipList,dressId,1);
			Print.printString("穿装备 -- > " + dressId + " eq = " + eq + " currentPet = " + currentPet);
			if (eq != null) {
				// A pet below the required level cannot wear the item; the wear popup is closed
				// and nothing is sent.
				if (currentPet.PetLv < eq.EquipNeedLv) {
					UI_Alert.ShowAlert("[e30c0c]等级不足", 1f);
					equipDressObj.SetActive(false);
					return;
				}
				int opendPos = currentPet.GetOpenPosForEquip ();
				// The item goes into the lowest-numbered open slot that is empty, sent as dress
				// type 1. If none is empty, no request is sent.
				for (int i=1; i<=opendPos; i++) {
					Pet_Equip pet_eq = currentPet.GetEquipByPos (i);
					if (pet_eq == null) {
						SendDressEquip (currentPet.Id, i, eq.Id, 1, 0);
						break;
					}
				}
			}
		}else if(obj.name.Equals("Button-Close-Remove")){
			foreach (Transform childTrans in obj.transform.parent) {
				if(childTrans.gameObject.name.StartsWith("Button-Remove-Equip")){
					childTrans.gameObject.name = "Button-Remove-Equip";
					break;
				}
			}
			if(equipRemoveObj!=null){
				equipRemoveObj.SetActive(false);
			}
			Globals.uIRole.Show(true);
			Globals.uIRole.SetRoleAnimation (Pet.GetPetActionOnUI(currentPet.Number));
		}else if(obj.name.StartsWith("Button-Remove-Equip")){
			// Removal requires more than one free bag cell; otherwise only an alert is shown.
			if(GameData.mainRole.GetBagSurplusGrid () > 1){
				string btnName = obj.name;
				btnName = btnName.Replace("Button-Remove-Equip-",string.Empty);
				obj.name = "Button-Remove-Equip";
				int id = Tools.str2int(btnName); //卸下装备ID
				if(id>0){
					// The server needs the 1-based slot, so the box holding this id is found and
					// its index plus one is sent.
					for(int i=0;i<currentPet._petEquipBoxList.Count;i++){
						PetEquipBox box = currentPet._petEquipBoxList[i];
						if(box.petEquip!=null && box.petEquip.Id == id){
							SendUndressEquip(currentPet.Id,i+1,id);
							break;
						}
					}
				}
			}else{
				UI_Alert.ShowAlert("背包空间不足");
			}
		}
		
		/* 装备操作界面允许点击事件 */
		if(obj.name.Equals("Button-Close-EqOperate")){
			Globals.uIRole.Show(true);
			Globals.uIRole.SetRoleAnimation (Pet.GetPetActionOnUI (currentPet.Number));
			GameObject dressView = obj.transform.parent.gameObject;
			foreach(Transform childTrans in dressView.transform){
				if(childTrans.gameObject.name.StartsWith("Button-Change-Dress")){
					childTrans.gameObject.name = "Button-Change-Dress";
					break;
				}
			}
			equipExchangeObj.gameObject.SetActive(false);
		}else if(obj.name.StartsWith("Button-Change-Dress-")){
			string btnName = obj.name;
			btnName = btnName.Replace("Button-Change-Dress-",string.Empty);
			obj.name = "Button-Change-Dress";
			// The button name holds "newId#oldId#auto", written by UpdateChangeEquipView; any
			// other shape is ignored.
			int[] ides = Tools.splitStrToIntArr(btnName,"#");
			if(ides!=null&&ides.Length==3){
				Pet_Equip cdEq = GetEquipFromList(_freeEquipList,ides[0],1);
				Pet_Equip tdEq = GetEquipFromList(currentPet._petEquipBoxList,ides[1],1);
				printEquipIdOnDress();
				if(cdEq!=null && currentPet.PetLv < cdEq.EquipNeedLv){
					UI_Alert.ShowAlert("[e30c0c]等级不足", 1f);
					GameObject parent = obj.transform.parent.gameObject;
					Globals.uIRole.Show(true);
					Globals.uIRole.SetRoleAnimation (Pet.GetPetActionOnUI(currentPet.Number));
					parent.SetActive(false);
					return;
				}
				if(cdEq!=null && tdEq!=null){
					// An automatic replacement always targets slot 1, matching
					// EquipOperateViewForList, which chose slot 1's item in that case. Otherwise
					// the slot currently holding the old item is used.
					if(ides[2]==1){
						SendDressEquip(currentPet.Id,1,cdEq.Id,2,tdEq.Id);
					}else{
						//找出位置并发送
						for(int i=0;i<currentPet._petEquipBoxList.Count;i++){
							PetEquipBox box = currentPet._petEquipBoxList[i];
							if(box.petEquip!=null && box.petEquipId==tdEq.Id){
								SendDressEquip(currentPet.Id,i+1,cdEq.Id,2,tdEq.Id);
							}
						}
					}
				}
			}
		}
	}

	/* 更新装备属性界面 */
	private void UpdateEquipInfo(GameObject infoObj,Pet_Equip equip) {
		if(infoObj!=null&&equip!=null && currentPet!=null){
			Print.printString("更新装备属性界面 equip = " + equip);
			//物体查找
			GameObject indic = Tools.findObjInChild(infoObj,"Texture-EqIcon");
			GameObject labType = Tools.findObjInChild(infoObj,"Label-Type");
			GameObject labName = Tools.findObjInChild(infoObj,"Label-Name");
			GameObject labLvValue = Tools.findObjInChild(infoObj,"Label-Lv-Value");
			GameObject labLvDesc = Tools.findObjInChild(infoObj,"Label-Lv-T");
			
			Tools.setTextureContent(indic,equip.IconPath);
			Tools.setLabelText(labType,string.Empty+Pet_Equip.GetEquipTypeName(equip.EquipType));
			Tools.setLabelText(labName,Equip_Com.GetColorByQualNum((int)equip.ColorQuality) + equip.Name + (equip.StrengthLv>0?"[f6e021]+" + equip.StrengthLv:string.Empty));
			Tools.setLabelText(labLvValue,(currentPet.PetLv>=equip.EquipNeedLv?"[ffffff]":"[e30c0c]") + equip.EquipNeedLv + "级");
			
			UILabel lab = labLvDesc.GetComponent<UILabel>();
			if(currentPet.PetLv>=equip.EquipNeedLv){
				lab.color = Color.white;
			}else{
				// Dividing by 255 scales the byte components to Unity's 0 to 1 range, matching the
				// [e30c0c] red used in label text.
				lab.color = new Color(227,12,12,255)/255;
			}
			
			//Attrs
			GameObject attrsParentObj = Tools.findObjInChild(infoObj,"Child-Equip-Attr");
			foreach(Transform trans in attrsParentObj.transform){
				// Every row except the template "Child-Attr-" is destroyed; Destroy is deferred
				// until the end of the frame.
				if(!trans.name.Equals("Child-Attr-")){
					Destroy(trans.gameObject);
				}
			}
			GameObject childAttrObj = Tools.findObjInChild(attrsParentObj,"Child-Attr-");
			childAttrObj.SetActive(false);
			Print.printString("equip.EquipOwnAttrType = " + equip.EquipOwnAttrType + " ");
			//追加属性
			if(equip.EquipOwnAttrType!=null&&equip.EquipOwnAttrType.Length>0){
				GameObject clone = null;
				for(int i=0;i<equip.EquipOwnAttrType.Length;i++){
					clone = NGUITools.AddChild(attrsParentObj,childAttrObj);
					// Each row is placed 22 units lower than the previous one, e.g. row 2 sits 44
					// units below the template.
					clone.transform.localPosition = new Vector3(clone.transform.localPosition.x, clone.transform.localPosition.y - i * 22, clone.transform.localPosition.z);
					clone.name = "Child-Attr-" + i;
					GameObject attrName = Tools.findObjInChild(clone,"Label-AttrName");
					Print.printString("equip.EquipOwnAttrType[i] = " + equip.EquipOwnAttrType[i] + " i = " + i);
					// The attribute type value is used directly as an index into
					// GameTools._baseNameArr.
					Tools.setLabelText(attrName,string.Empty + GameTools._baseNameArr[equip.EquipOwnAttrType[i]]);
					GameObject attrValue = Tools.findObjInChild(clone,"Label-AttrValue");
					Tools.setLabelText(attrValue,"+" + equip.GetEquipAttrByType((GameTools.ROLE_BASE_ATTR)equip.EquipOwnAttrType[i],false));
					
					clone.SetActive(true);
				}
			}
		}
	}
	
	/* 更新穿戴界面 */
	private void UpdateDressView(Pet_Equip equip) {
		Print.printString("编号 ： " + equip.Number + " 名字 ：" + equip.Name + " 类型 :" + equip.EquipType + " 品质:" + equip.ColorQuality);
		
		Globals.uIRole.Show(false);
		equipDressObj.SetActive(true);
		
		GameObject infoObj = Tools.findObjInChild(equipDressObj,"Child-info");
		GameObject btnDress = Tools.findObjInChild(equipDressObj,"Button-dress");
		// The id stored in the button name is read back by the "Button-dress" branch of OnMyClick.
		btnDress.name = "Button-dress" + equip.Id;
		UpdateEquipInfo(infoObj,equip);
	}
	
	/* 更新替换装备界面 */
	private void UpdateChangeEquipView(Pet_Equip newEq,Pet_Equip oldEq,bool isAutoReplace) {
		GameObject leftObj = Tools.findObjInChild(equipExchangeObj,"Child-Left");
		GameObject rightObj = Tools.findObjInChild(equipExchangeObj,"Child-Right");
		UpdateEquipInfo(leftObj,newEq);
		UpdateEquipInfo(rightObj,oldEq);
		GameObject changeEqBtnObj = Tools.findObjInChild(equipExchangeObj,"Button-Change-Dress");
		Print.printString("changeEqBtnObj = " + changeEqBtnObj + "  newEq = " + newEq + "  oldEq = " + oldEq);
		if(newEq!=null && oldEq!=null){
			changeEqBtnObj.name = "Button-Change-Dress-" + newEq.Id + "#" + oldEq.Id + "#" + (isAutoReplace?1:0);
		}
		
		equipExchangeObj.SetActive(true);
		
		Globals.uIRole.Show(false);
	}
	
	private void UpdateRemoveEquipView(Pet_Equip equip) {
		if(equip!=null){
			GameObject leftObj = Tools.findObjInChild(equipRemoveObj,"Child-info");
			UpdateEquipInfo(leftObj,equip);
			
			GameObject rightObj = Tools.findObjInChild(equipRemoveObj,"Button-Remove-Equip");
			// The suffix after "Button-Remove-Equip-" is parsed back as the id to remove.
			rightObj.name = "Button-Remove-Equip-" + equip.Id;
			equipRemoveObj.SetActive(true);
			Globals.uIRole.Show(false);
		}
	}
	
	/// <summary>
	/// Finds the box that holds eq, then either re-dresses it with eq or empties it. It writes the
	/// box back into the list and redraws only that slot.
	/// </summary>
	private void UpdateEquipListByEquip(Pet_Equip eq,bool isDress) {
		if(eq!=null && currentPet!=null){
			for(int i=0;i<currentPet._petEquipBoxList.Count;i++){
				PetEquipBox box = currentPet._petEquipBoxList[i];
				if(box.petEquip!=null && box.petEquipId ==eq.Id){
					//穿上
					if(isDress){
						box.DressEquip(GameData.mainRole,eq);
					}else{
						box.RemoveEquip(GameData.mainRole);
					}
					
					currentPet._petEquipBoxList[i] = box;
					UpdateEquipPosCell(i+1);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Confirmation popup callback. Being nested, it has no instance reference, so it reaches the
	/// screen through the static _self.
	/// </summary>
	class MyGameListener : GameListener {
		public MyGameListener(int act,string strData,object objEx) : base(act,strData,objEx) {
		}
		
		public override void callBack(int act, string strData, object objEx) {
			if("解锁装备栏".Equals(strData)){
				// objEx is the slot position boxed in OnMyClick, so the cast to int holds for this
				// listener.
				_self.SendUnlockEquipBox(_self.currentPet,(int)objEx);
			}else if("取消".Equals(strData)){
				Globals.uIRole.Show(true);
				Globals.uIRole.ShowShadow(true);
			}
		}
	}
	
	private bool isSending = false;
	public void callBack(int act,int result,string strData) {}
	/// <summary>
	/// Network response handler. A result of 0 means success and is routed by act: 1034 unlock,
	/// 1009 wear or swap, 1010 remove. Any other result shows the server's text. isSending is
	/// cleared in finally, so even a thrown exception re-enables clicks.
	/// </summary>
	public void callBack(int act,int result,string strData,string sendDebugInfo,object objEx)
	{
		try {
			Print.printString("宠物网络请求:联网监听" + "act=" + act + "(" + sendDebugInfo + "),result=" + result + ",netData=" + strData);
			if (result == 0) {
				//开通装备栏
				if(act == 1034){
					int pos = (int)objEx;
					currentPet._petEquipBoxList[pos-1].isBoxOpen = true;
					// The deduction uses the same client-side cost that was shown and checked
					// before sending.
					GameData.mainRole.AddDiamond(-Pet_Equip.GetEquipBoxOpenSpend(pos),act,1,"解锁宠物装备栏");
					UI_Alert.ShowAlert("[00ff00]装备栏[ffffff]解锁成功");
					Globals.uIRole.Show(true);
					Globals.uIRole.ShowShadow(true);
					UpdateEquipPosCell(pos);
				}else if ( act == 1009 ) {
					//0 1 2 3 4
					JSONObject equipPos = JSON.Load(((string)objEx));

					int type = (int)equipPos[0];
					int equipPos1 = (int)equipPos[1];
					int equipId1 = (int)equipPos[2];
					int type2 = (int)equipPos[3];
					int oldeEqId1 = (int)equipPos[4];
					//宠物装备穿上成功，更新数据
					Pet_Equip eq1 = GetEquipFromList(_freeEquipList,equipId1,1);
					PetEquipBox peb = currentPet._petEquipBoxList[equipPos1-1];
					Print.printString("穿戴类型  :  type = " + type2 + "     equipPos = " + equipPos1);
					// dressType 1 is a plain wear into an empty slot. Any other value is a swap,
					// and Pet.ChangeEquipList receives the new item and the one it replaced.
					if(type2==1){
						Print.printString("穿戴类型  --->穿装备   --- > type = " + type2 + "     equipPos = " + equipPos1);
						peb.DressEquip(GameData.mainRole,eq1);
						currentPet._petEquipBoxList[equipPos1-1] = peb;
						Print.printString("穿戴装备后 --> " + currentPet._petEquipBoxList[equipPos1-1].petEquip + " id = " + currentPet._petEquipBoxList[equipPos1-1].petEquipId);
						InitEquipList();
						Print.printString("更新装备栏 eq = " + currentPet._petEquipBoxList[equipPos1-1].petEquip);
						UpdateEquipPosCell(equipPos1);
						if(equipDressObj!=null){
							equipDressObj.SetActive(false);
						}
					}else{
						Print.printString("穿戴类型  --->换装备   --- > type = " + type2 + "     equipPos = " + equipPos1);
						Pet_Equip oldEquip =  peb.petEquip;
						currentPet._petEquipBoxList[equipPos1-1].DressEquip(GameData.mainRole,eq1);
						UpdateEquipPosCell(equipPos1);
						Print.printString("更换装备后 --> " + currentPet._petEquipBoxList[equipPos1-1].petEquip + " id = " + currentPet._petEquipBoxList[equipPos1-1].petEquipId);
						Pet.ChangeEquipList(eq1,oldEquip);
						InitEquipList();
						Print.printString("更换 装备栏 eq = " + currentPet._petEquipBoxList[equipPos1-1].petEquip);
						if(equipExchangeObj!=null){
							equipExchangeObj.SetActive(false);
						}
					}
					Globals.uIRole.Show(true);
					Globals.uIRole.SetRoleAnimation (Pet.GetPetActionOnUI(currentPet.Number));
					isParentWillChange = true;
				}else if(act == 1010){
					// objEx here is the text from SendUndressEquip, "[petId,equipPos,equipId]";
					// only index 2, the equipment id, is used.
					JSONObject equipPos = JSON.Load(((string)objEx));
					
					//目标位置 和 装备ID
					int targetPos = (int)equipPos[0];
					int sourcPos = (int)equipPos[1];
					int equipId1 = (int)equipPos[2];
					Pet_Equip eq2 = GetEquipFromList(currentPet._petEquipBoxList,equipId1,1);
					UpdateEquipListByEquip(eq2,false);
					InitEquipList();
					Globals.uIRole.Show(true);
					Globals.uIRole.SetRoleAnimation (Pet.GetPetActionOnUI(currentPet.Number));
					if(equipRemoveObj!=null){
						equipRemoveObj.SetActive(false);
					}
					isParentWillChange = true;
				}
			}else{
				UI_Alert.ShowAlert(strData);
			}
		} catch(System.Exception e) {
			Print.printString("PetTrain 网络回调处理  " + e.StackTrace);
		} finally{
			isSending = false;
		}
	}
	
	/*请求穿装备网络*/
	private void SendDressEquip(int petId,int equipPos,int equipId,int dressType,int oldeEqId){
		isSending = true;
		short act = 1009;
		DataOutputStream dataOut = new DataOutputStream();
        dataOut.writeShort(act);
        dataOut.writeLong(GameData.GetServerTime());
        dataOut.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		dataOut.writeInt(petId);
		dataOut.writeInt(equipId);
		dataOut.writeInt(equipPos);
		string objEx = "[" + petId + "," + equipPos + "," + equipId + "," + dressType + "," + oldeEqId + "]";
		string sendDebugInfo = "发送宠物穿戴装备:本地参数" + objEx;
		Print.printString("宠物网络请求：" + sendDebugInfo);
		GameData.httpSender.send(act, dataOut.toByteArray(), this, sendDebugInfo, objEx);
	}
	
	/// <summary>
	/// Sends act 1034. The boxed pos is the objEx that callBack casts back to int to mark the box
	/// open and charge diamonds.
	/// </summary>
	private void SendUnlockEquipBox(Pet pet,int pos) {
		isSending = true;
		short act = 1034;
		DataOutputStream dataOut = new DataOutputStream ();
		dataOut.writeShort (act);
		dataOut.writeLong (GameData.GetServerTime());
		dataOut.writeUTF (GameData.sessionId!=null?GameData.sessionId:string.Empty);
		dataOut.writeInt (pet.Id);
		dataOut.writeInt (pos);
		string sendDebugInfo = "发送解锁宠物装备栏 :本地参数 pos = " + pos;
		Print.printString ("宠物网络请求：" + sendDebugInfo);
		GameData.httpSender.send (act, dataOut.toByteArray (), this, sendDebugInfo, pos);
	}
	
	/// <summary>
	/// Sends act 1010 with petId, the 1-based slot and the equipment id.
	/// </summary>
	private void SendUndressEquip(int petId,int equipPos,int equipId){
		isSending = true;
		short act = 1010;
		DataOutputStream dataOut = new DataOutputStream();
        dataOut.writeShort(act);
        dataOut.writeLong(GameData.GetServerTime());
        dataOut.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		dataOut.writeInt(petId);
		dataOut.writeInt(equipPos);
		dataOut.writeInt(equipId);
		string objEx = "[" + petId + "," + equipPos + "," + equipId + "]";
		string sendDebugInfo = "发送宠物卸下装备:本地参数" + objEx;
		Print.printString("宠物网络请求：" + sendDebugInfo);
		GameData.httpSender.send(act, dataOut.toByteArray(), this, sendDebugInfo, objEx);
	}
}
