/*
 * Runs a pet exchange screen. A scrolling list on the left groups pets by unlock level. A panel on
 * the right shows the chosen pet's name, stars, aptitudes, elements, talent, required material and
 * 3D model. OpenUI creates the panel prefab once, and Awake stores that instance in the static
 * self. Start then builds a hidden summary panel, looks up the shaders, builds the list and fills
 * the right panel. Clicks come through the touch listener registered in OnEnable: picking a cell
 * changes curSelectPetNum, the model and the right panel, and the exchange button sends request
 * 1019. Its reply, in callBack, adds the pet, updates goods and shows the summary panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using TinyJSON;



/// <summary>
/// Acts as a network listener for the exchange request and as a touch listener for every click on
/// the screen.
/// </summary>
public class PetExchangeUI: UI, NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
	/// <summary>
	/// Shared single instance, read by OpenUI, GetInstance and the nested listener. Awake sets it
	/// and DestroyUI clears it.
	/// </summary>
	private static PetExchangeUI self;
	
	/// <summary>
	/// Callback passed to the shortage dialog when the button opens. It reacts only when strData
	/// equals one of two strings, and the dialog passes the second one; act and objEx are ignored.
	/// </summary>
	public class MyGameListener : GameListener {
		public MyGameListener(int act,string strData,object objEx):base(act,strData,objEx){}
		public override void callBack(int act, string strData, object objEx){

			if("抽取卡片".Equals(strData) || "跳转".Equals(strData)){
				// With a previous screen, module 309 is opened only when that screen is a
				// StrengthenUI. If the module is locked, its open-condition text is shown instead;
				// any other previous screen just closes this one.
				if(PetExchangeUI.self.PreUI){
					if(PetExchangeUI.self.PreUI.GetType() == typeof(StrengthenUI)){
						FunctionModule fm = FunctionModule.GetFunctionModuleByNum(309);
						if(fm!=null){
							if(fm.IsOpen){
								UIManager.OpenUI(309,PetExchangeUI.self,null,true);
							} else {
								UI_Alert.ShowAlert(fm.GetOpenConditionDesc(), 1f);
							}
						}

					} else {
						PetExchangeUI.self.DestroyUI();
					}
				} else {
					// With no previous screen, CheckFunctionOpen returns a non-empty message when
					// module 309 cannot be opened yet, and that message is shown instead of
					// opening.
					string alertInfo = FunctionModule.CheckFunctionOpen(GameData.mainRole,309);
					if(!string.IsNullOrEmpty(alertInfo)) {
						UI_Alert.ShowAlert(alertInfo, 1f);
					} else {
						UIManager.OpenUI(309,PetExchangeUI.self,null,true);
					}
				}
				
			}
		}
	}

    private string fmName = string.Empty;
	/// <summary>
	/// Builds the panel prefab only while self is null. Later calls just reactivate the existing
	/// instance. UISet then receives whatever self holds after the new panel's Awake has stored it.
	/// </summary>
	static public UI OpenUI (int id,UI preUI, object objEx = null) {
		
		if(Print.isPrint)
		{
			Print.printWarning("PetExchangeUI - > id = " + id + " - > preUI = " + preUI + " - > objEx = " + objEx);
		}
		
		if(self == null)
		{
			GameObject petExchangeUIPanel = UIManager.MakeUI("UI/Prefabs/Panel-PetExchangeUI", GameRoot.root_AllUI);
			petExchangeUIPanel.name = "Panel-PetExchangeUI";
		}
        else
        {
            GetInstance().gameObject.SetActive(true);
        }
		
		UIManager.UISet(id, self, preUI);
		
		return self;
	}
	
	
	public static PetExchangeUI GetInstance() {
        return self;
    }
    
    /**
    * 更加单例模式，保证此对象只有一个，可以避免一些错误
    */
    void Awake ()
	{
		// Only the first instance claims self. A second panel would keep running but could not be
		// reached through GetInstance or OpenUI.
		if (!self)
		{
			self = this;
		}
	}
	
    public override void DestroyUI() {
        
        base.DestroyUI();

		// Clearing self makes the next OpenUI create a fresh panel and run Start again, which
		// rebuilds the list.
		self = null;
    }
	
	
	/**============================================= Private Data =============================================*/
	private List<GameObject>					exchangeCellObjs;			// 宠物列表cell	
	
	// 单列表cell背景prefab
	private GameObject							cellTitlePrefab;
    
    // 单列表cell行prefab
    private GameObject                          cellLinePrefab;
	
	// 右边宠物信息
	private GameObject							petNameObj;				// 宠物名字
	private GameObject							aptitudeContainer;			// 资质容器
	private GameObject							elementContainer;			// 属性容器
	private GameObject							exchangeContainer;			// 兑换容器
	private GameObject							talentContainer;			// 天赋容器
	private GameObject							starLevelContainer;			// 星级容器
	
	// 左边列表容器
	private GameObject							petGridContainer;
	
    // 左边宠物列表的容器，用于处理拉取
    private GameObject                          petListPanel;
    
    private UIScrollView                        petScrollView;
    
	/// <summary>
	/// Stays 0 until a cell is selected. UpdateRightInfo hides every right-hand section for values
	/// of 0 or less, and the exchange button and network reply both read this value.
	/// </summary>
	private int                                 curSelectPetNum;            // 当前选择的宠物果实Item
    
    private Shader                              nomalShader;                // 正常Shader
    private Shader                              grayShader;                 // 灰度Shader
    
    private PetAbstractInfoUI                   abstractInfo;               // 兑换信息消息框
    private GameObject                          abstractInfoObj;
    
    private UIScrollBar                         scrollBar;                   // 滚动条，用于处理模型和滚动列表同步
    
    // 记录每个列表偏移y值,数组从小到大，所以从最后开始 （以下简称item） 
    private int[]                               offYArr;
    
    // 当前选择的兑换列表中Cell
    private GameObject                          curSelectExchangeCell;
    
    // 角色
    private UIRole                              uiRole;
    
    // 兑换获取宠物材料是否足够
    private bool                                isNeedEnough;
    
    /// <summary>
    /// Material name stored by UpdateExchangeNeed and reused in the shortage message built in
    /// OnMyClick.
    /// </summary>
    private string                              needName;
    
    /// <summary>
    /// Cell whose select sprite is currently shown. It is used to clear that highlight and to
    /// ignore repeated clicks on the same cell.
    /// </summary>
    private GameObject                          lastClickObj;
	
    /**
    * 第一次加载时执行的函数 
    */
    void Start ()
	{
        
        // The summary panel is created as a hidden child at depth 25, so it draws above the list.
        // It is shown only after a successful exchange reply.
        abstractInfoObj                         = Tools.makeInstance("UI/Prefabs/Panel-PetAbstractInfoUI");
        abstractInfoObj.transform.parent        = this.gameObject.transform;
        abstractInfoObj.transform.localScale    = Vector3.one;
        abstractInfoObj.transform.localPosition = Vector3.zero;
        abstractInfoObj.GetComponent<UIPanel>().depth = 25;
        abstractInfoObj.SetActive(false);
        
        abstractInfoObj.name                    = "Panel-PetAbstractInfoUI";
        
        abstractInfo                            = abstractInfoObj.GetComponent<PetAbstractInfoUI>();
        
        // Both shaders are looked up by name. UpdatePetCell gives locked cells the gray one and
        // all other cells the normal one.
        nomalShader                             = Shader.Find("Unlit/Transparent Colored");
        
        grayShader                              = Shader.Find("Unlit/Transparent Gray");
        
		// InitView may auto-select the first pet of the open group, which already calls
		// UpdateRightInfo. The next call repeats it with curSelectPetNum, which is still 0 if
		// nothing was selected, hiding the right side.
		InitView();
        UpdateRightInfo(curSelectPetNum);
    }
	
	/**
	* 初始化UI 
	*/
	private void InitView()
	{
        // Only direct children with the names checked below are used. A missing name leaves its
        // fields null, and the null checks in the update methods then skip that section.
        Transform tempTransform = null;
        // ScrowView

        for (int i = 0; i < this.transform.childCount; i++)
        {
            tempTransform = this.transform.GetChild(i);
            
            //레이아웃
            if(tempTransform.name.Equals("Child-Prefab"))
            {
                cellTitlePrefab = Tools.findObjInChild(tempTransform.gameObject, "Child-Title");
                cellLinePrefab  = Tools.findObjInChild(tempTransform.gameObject, "Child-Pet-Line");
            }
            // 우
            else if(tempTransform.name.Equals("Child-Right"))
            {
                petNameObj          = Tools.findObjInChild(tempTransform.gameObject, "Label-Name");
                
                aptitudeContainer   = Tools.findObjInChild(tempTransform.gameObject, "Child-Aptitude");
                elementContainer    = Tools.findObjInChild(tempTransform.gameObject, "Child-Element");
                
                exchangeContainer   = Tools.findObjInChild(tempTransform.gameObject, "Child-Exchange");
                
                talentContainer     = Tools.findObjInChild(tempTransform.gameObject, "Child-Talent");
                
                starLevelContainer  = Tools.findObjInChild(tempTransform.gameObject, "StarLevel");
            }
            // 좌
            else if(tempTransform.name.Equals("Child-Left"))
            {
                // The scroll view and the grid both belong to this panel, so the rows created
                // later are moved by scrolling.
                petListPanel    = tempTransform.FindChild("Panel-PetList").gameObject;
                
                petScrollView   = petListPanel.GetComponent<UIScrollView>();
                
                petGridContainer= Tools.findObjInChild(petListPanel, "Grid");
                
                scrollBar       = Tools.findObjInChild(tempTransform.gameObject, "Scroll Bar").GetComponent<UIScrollBar>();
            }
        }
        
        
        uiRole          = base.transform.FindChild("UI-Role").GetComponent<UIRole>();
        
		InitExchangeList ();
        
        // DoRefresh is started by name and calls ResetPosition only after the end of this frame,
        // once the rows created by InitExchangeList exist.
        StartCoroutine("DoRefresh");
	}
    
    IEnumerator DoRefresh()
    {
        yield return new WaitForEndOfFrame();

        petScrollView.ResetPosition();
    }
	
	/**
	* 初始化宠物兑换表
	*/
	private void InitExchangeList()
	{
		// 获取宠物兑换表
		int[] allExchangeLevels = PetExchange.GetInstance().GetAllExchangeLevel();
		
		if(Print.isPrint)
		{
			Print.printString("petListPanel = " + petListPanel + "  petGridContainer = " + petGridContainer + " allLevels = " + (allExchangeLevels == null ? "null" : "allLevels"));
		}
		
		if(petListPanel && petGridContainer)
		{	
			// 清空原来容器
			List<Transform> oldCellTransArr = new List<Transform>();
			// Children are gathered into a list first because DestroyImmediate detaches each one
			// at once. Removing them while indexing childCount directly would shift the indices
			// and skip every second child.
			for(int i = 0; i < petGridContainer.transform.childCount; i++)
			{
				oldCellTransArr.Add( petGridContainer.transform.GetChild(i) );
			}
			
			for(int i = 0; i < oldCellTransArr.Count; i++)
			{
				DestroyImmediate( oldCellTransArr[i].gameObject );
			}
			
			// 存储宠物兑换表中的宠物
			GameObject tempContainer;
			int[] tempPetNums = null;
			int offY = 0;
            
            if(allExchangeLevels != null)
            {
                offYArr = new int[allExchangeLevels.Length];
            }
            
            // 兑换 开启显示
            int tFlag = -1;
            exchangeCellObjs = new List<GameObject>();

            int[] tmpArr = null;
            // Collects levels up to and including the first level above the role's level, relying
            // on the table being in ascending order. Example: levels {10,20,30,40} with role level
            // 25 give {10,20,30}. Level 30 is kept as a locked preview and 40 is left out.
            for(int i = 0; i < allExchangeLevels.Length; i++)
            {
                tmpArr = Tools.addToIntArr(tmpArr, allExchangeLevels[i]);
                if(GameData.mainRole.Lv < allExchangeLevels[i])
                {
                    break;
                }
            }
            
            if(tmpArr != null)
            {
                // Groups are built from the highest level down. Continuing the example, 30 is
                // locked (flag −1) and 20 becomes the current group (flag 0, with its first pet
                // selected). Level 10 is shown as already open (flag 1). If the role's level
                // reaches every level, the loop never breaks and the highest level becomes the
                // current group.
                for(int i = tmpArr.Length - 1; i >= 0; i-- )
                {
                    // 这里容器必须为直接子物体，不然GameGrid会添加Transform组件而不是添加UIPanel，导致后暂时不知道什么问题
                    tempContainer = NGUITools.AddChild(petGridContainer);
                    tempContainer.name = string.Format("line-{0}",i);
                   
                    // Each group container is placed at the running offset collected from the
                    // groups built before it.
                    tempContainer.transform.localPosition = new Vector3(tempContainer.transform.localPosition.x, offY, tempContainer.transform.localPosition.z);
                    
                    tempPetNums = PetExchange.GetInstance().GetPetNumsByLevel(tmpArr[i]);
                    
                    // A level with no pets gets an empty container and leaves tFlag unchanged, so
                    // a lower level can still become the current group.
                    if(tempPetNums != null)
                    {
                        // 还未开启，灰色状态
                        if(GameData.mainRole.Lv < tmpArr[i])
                        {
                            offY += InitListCell(tmpArr[i],PetExchange.GetInstance().GetPetNumsByLevel(tmpArr[i]), tempContainer);
                        }
                        // 未达成兑换条件
                        else if(tFlag < 0)
                        {
                            offY += InitListCell(tmpArr[i],PetExchange.GetInstance().GetPetNumsByLevel(tmpArr[i]), tempContainer, 0);
                            tFlag = 0;
                        }
                        // 可兑换状态
                        else
                        {
                            offY += InitListCell(tmpArr[i],PetExchange.GetInstance().GetPetNumsByLevel(tmpArr[i]), tempContainer, 1);
                        }
                    
                    }
                    
                    // Indexed by the level's position in the table, not by build order. It records
                    // the running offset after that group.
                    offYArr[i] = offY;
                }
            }
		}
	}
	
	/**
	* 初始化列表 
	*/
	private int InitListCell(int level, int[] numbers, GameObject cellContainer, int flag = -1)
	{
		if(Print.isPrint)
		{
			Print.printString("cellContainer = " + (cellContainer == null ? "null" : "cellContainer" + "   cellTitlePrefab = " + (cellTitlePrefab == null ? "null" : " cellTitlePrefab")));
		}
		int tempY = 0;
		GameObject titleObj, lineObj;
		
		int offY 		= 0;
		
		if(cellContainer == null)
		{
			return offY;
		}
		
		titleObj = NGUITools.AddChild(cellContainer, cellTitlePrefab);
		UpdateCellTitle(titleObj, level, flag);
		titleObj.SetActive(true);
		
		if(Print.isPrint)
		{
			Print.printString ("numbers.Length = " + numbers.Length);
		}
		// Example: 7 pets give 2 full rows plus 1 extra, so 3 rows. They are placed at y −50, −145
		// and −240 under the title, and the two unused slots of the last row are hidden.
		int maxLineNum 	= numbers.Length / 3;
		int leftCellNum = numbers.Length % 3;
		
		tempY 			= -50;
		offY 			+= 50;
		
		int tempMaxLineNum = leftCellNum > 0 ? (maxLineNum + 1) : maxLineNum;
		
		GameObject tempPetCell;
		for(int i = 0; i < tempMaxLineNum ; i++)
		{
			lineObj = NGUITools.AddChild(cellContainer, cellLinePrefab);
			
            offY += 95;
            
            lineObj.transform.localPosition = new Vector3(lineObj.transform.localPosition.x, tempY, lineObj.transform.localPosition.z);
            
			lineObj.SetActive(true);
            tempY -= 95;
			
			// Slots are looked up as Child-0, Child-1 and so on, up to the row prefab's child
			// count. A filled slot is renamed Child-Pet-<number>, which is the prefix OnMyClick
			// uses to recognise a pet click.
			for(int j = 0; j < lineObj.transform.childCount; j++)
			{
				tempPetCell = Tools.findObjInChild (lineObj, "Child-" + j);
				
				
				if(Print.isPrint)
				{
					Print.printString ("tempPetCell = " + (tempPetCell == null ? "null" : "tempPetCell"));
				}
				
				if(j + i * 3 < numbers.Length)
				{
					tempPetCell.name = "Child-Pet-" + numbers[j + 3 * i];
					UpdatePetCell(tempPetCell, numbers[j + 3 * i], flag);
					tempPetCell.SetActive(true);
					
					// The pet number travels on the cell's UILink. SetSelectParent reads it back
					// from there rather than from the name.
					tempPetCell.GetComponent<UILink>().LinkObject = numbers[j + 3 * i];
					
					exchangeCellObjs.Add(tempPetCell);
					
					// Only the very first pet of the current (flag 0) group is selected
					// automatically.
					if(flag == 0 && j + 3 * i == 0)
					{
						SetSelectParent(tempPetCell);
					}
				}
				else
				{
					tempPetCell.SetActive(false);
				}
			}
		}
		
		// Returns tempY, which equals −50 − 95 × rows. With three rows that is −335, and the
		// caller adds it to its running offset.
		return tempY;
	}
	
    /// <summary>
    /// Flag 0 shows the current-exchange text and −1 shows the unlock level. Every other value
    /// shows the opened text.
    /// </summary>
    private void UpdateCellTitle(GameObject titleObj, int level, int flag = -1)
    {
        if(titleObj)
		{
			GameObject labelObj = Tools.findObjInChild(titleObj, "Label");
            
            if(flag == 0)
            {
                Tools.setLabelText(labelObj, "当前可兑换");
            }
            else if(flag == -1)
            {
                Tools.setLabelText(labelObj, string.Format("{0} 级后开启", level));
            }
            else
            {
                Tools.setLabelText(labelObj, "已开启兑换");
            }
		}
    }
    
	
	/**
	* 更新宠物Cell
	*/
	private void UpdatePetCell(GameObject petCellObj, int petNum, int flag = -1)
	{
		if(!petCellObj)
		{
			return;
		}
		
		GameObject   	tempObj     = petCellObj.transform.FindChild("Label").gameObject;
		
		Tools.setLabelText (tempObj, Pet.GetPetNameByNumber(petNum));
		
		tempObj = petCellObj.transform.FindChild("Texture").gameObject;
        
        if(flag == -1)
        {
            tempObj.GetComponent<UITexture>().shader = grayShader;
        }
        else
        {
            tempObj.GetComponent<UITexture>().shader = nomalShader;
        }
        
		Tools.setTextureContent( tempObj, Pet.GetPetIcon(petNum) );
		
		// 兑换特殊标签
		tempObj = petCellObj.transform.FindChild("Sprite-Tag").gameObject;
        
        // The special tag sprite appears only in the current group, and only for pets whose
        // exchange tag equals 1.
        if(flag == 0)
        {
            if(PetExchange.GetInstance().GetPetExchangeTagByNum(petNum) == 1)
            {
                tempObj.SetActive(true);
            }
            else
            {
                tempObj.SetActive(false);
            }
        }
        else
        {
            tempObj.SetActive(false);
        }
	}

	
    /**
    * 设置选中父组件
    */
    private void SetSelectParent(GameObject parent, bool isShow = true)
    {
		UnityEngine.MonoBehaviour.print("SetSlectParent: parent="+parent);
		
        // The selection is stored even for null. Model and right panel are refreshed only when the
        // linked number is positive.
        curSelectExchangeCell = parent;
        if(parent != null)
        {
            int petNum = (int)parent.GetComponent<UILink>().LinkObject;

            if(Print.isPrint)
            {
                Print.printString("SetSelectParent ----- > petNum = " + petNum);
            }

            if(petNum > 0)
            {
                curSelectPetNum = petNum;
                InitPetModel(petNum);
                UpdateRightInfo(petNum);
            }

            // The previous cell loses its select sprite before the new one gains it. With no
            // previous cell, only the new one is highlighted.
            if(lastClickObj)
            {
                ChangeAnimStatus(lastClickObj, false);
                ChangeAnimStatus(parent, true);
            }
            else
            {
                ChangeAnimStatus(parent, true);
            }
            
            lastClickObj = parent;
        }
        
    }
    
    private void ChangeAnimStatus(GameObject parent, bool isShow)
    {
        if(parent)
        {
            GameObject sprSel = Tools.findObjInChild(parent, "Sprite-Select");
            if(sprSel)
            {
                sprSel.SetActive(isShow);
            }
        }
    }
    
    /**
    * 显示宠物模型
    */
    private void InitPetModel(int petNum)
    {
        // Loads the pet's model at a fixed position and size and sets a fixed touch zone. It then
        // plays the pet's UI action.
        GameObject role = uiRole.SetUIRole(
        Pet.GetModelPathByPetNum(petNum), 
        new Vector3(100.0f, -90.0f, 0.0f), 
        true, 
        100.0f, 150.0f);
        
        uiRole.SetTouchZone(100, 0, 140, 200);
        
        uiRole.SetRoleAnimation(Pet.GetPetActionOnUI(petNum));

        if(null != role)
        {
            // The scale comes from the pet's UI scale rate, and the model is turned 195 degrees
            // around the vertical axis.
            float scaleRate = Pet.GetScaleRateByPetNum(TYPE_PetScale.Scale_UI, petNum);
            role.transform.localScale = new Vector3(scaleRate, scaleRate, scaleRate);
            role.transform.localRotation = Quaternion.Euler(0f, 195f, 0f);
            
            // 가시광선과 무기의 처리
            if( null != role)
            {
                GameObject TransNode;
                GameObject ChildInstance;
                
                int[] equipWidgetNums = Pet.GetWidgetNumByPetNum(petNum);
                string[] bindingNodeName = Pet.GetWidgetNameByPetNum(petNum);
                
                // Widget numbers and binding node names are paired by index, so the name array
                // must hold at least as many entries as the number array. Entries with an empty
                // node name, a missing node or an empty path are skipped.
                for(int i = 0; bindingNodeName != null && equipWidgetNums != null && i < equipWidgetNums.Length; i++)
                {
                    string strPath = Widget.GetWidgetPath(equipWidgetNums[i], WidgetStage.FirstStage);
                    if(bindingNodeName[i] != null && !bindingNodeName[i].Equals(string.Empty))
                    {
                        TransNode = Tools.findObjInChildAll(role, bindingNodeName[i]);
                        if(TransNode != null && strPath != null && !strPath.Equals(string.Empty))
                        {
                            ChildInstance = Tools.makeInstance(strPath);
                            if(ChildInstance != null)
                            {
                                
                                // The attachment is placed exactly on the bone with identity local
                                // transform. Layer 22 is applied to its whole hierarchy.
                                ChildInstance.transform.parent = TransNode.transform;
                                ChildInstance.transform.localScale = Vector3.one;
                                ChildInstance.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

                                ChildInstance.transform.localPosition = Vector3.zero;

                                Tools.setLayerRecursively(ChildInstance, 22);
                            }
                        }
                    }
                }
            }
        }
    }
    
    /**
    * 更新右边详细信息
    */
	private void UpdateRightInfo(int petNum)
	{
        if(Print.isPrint)
        {
            Print.printString("更新右边内容 -------------------------- > petNum = " + petNum);
        }
		// 名字
		if(petNameObj)
		{
			if(petNum > 0)
			{
				Tools.setLabelText(petNameObj,Pet.GetPetNameByNumber(petNum));
				petNameObj.SetActive(true);
			}
			else
			{
				petNameObj.SetActive(false);
			}
		}
		
        if(starLevelContainer)
        {
            if(petNum > 0)
            {
                PetUI.PaintPetStartLevel(starLevelContainer, null, petNum);
                starLevelContainer.SetActive(true);
            }
            else
            {
                starLevelContainer.SetActive(false);
            }
        }
        
        // 资质
		if(aptitudeContainer)
		{
			GameObject tempContObj = null;
			
			if(petNum > 0)
			{
				// The five aptitude slots Child-0 to Child-4 map to TYPE_Character values 1 to 5.
				for(int i = 0; i < 5; i++)
				{
					tempContObj = Tools.findObjInChild(aptitudeContainer, "Child-" + i);
		 
					PetUI.PaintPetApLevel(tempContObj, Pet.GetPetCharacterStarsByType(petNum, (TYPE_Character)(i + 1))); 
				}
				
				aptitudeContainer.SetActive(true);
			}
			else
			{
				aptitudeContainer.SetActive(false);
			}
			
		}
	
		// 属性
		if(elementContainer)
		{
			if(petNum > 0)
			{
				elementContainer.SetActive(true);
				PetUI.UpdateElementContent(elementContainer, petNum);
			}
			else
			{
                elementContainer.SetActive(false);
            }
		}
		
		// 天赋
		UpdateTalentContent(petNum);
		
		// 兑换所需要的
		UpdateExchangeNeed(petNum);
		
	}
	
	/**
	* 更新天赋
	*/
	private void UpdateTalentContent(int petNum)
	{
		if(talentContainer)
		{
			if(petNum > 0)
			{
				GameObject labelDesc = Tools.findObjInChild(talentContainer, "Label-Desc");
				Tools.setLabelText(labelDesc, Pet.GetTalentDescByPetNum(petNum, false, 1));
				talentContainer.SetActive(true);
			}
			else
			{
				talentContainer.SetActive(false);
			}
		}
	}
	
    /**
	* 更新兑换需要
	*/
	private void UpdateExchangeNeed(int petNum)
	{
		if(exchangeContainer)
		{
			if(petNum > 0)
			{
                // The first entry is the material's item number and the second is the required
                // count. With no data, the whole exchange section is hidden.
                int[] exchangeData = PetExchange.GetInstance().GetExchangeNeedData(petNum);
				if(exchangeData != null)
				{
					// 当前数量
					GameObject labelAmount = Tools.findObjInChild(exchangeContainer, "Label-Amount");
					int tempValue = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, exchangeData[0], GameData.mainRole, - 1);
					Tools.setLabelText(labelAmount, tempValue.ToString());
				
					labelAmount = Tools.findObjInChild(exchangeContainer, "Label-Need");
                    needName = Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, exchangeData[0]);
					// Example: owning 3 with 5 needed gives 3 − 5 = −2. isNeedEnough becomes
					// false, and the 5 is wrapped in color markup. The exchange button checks
					// isNeedEnough before sending anything.
					if(tempValue - exchangeData[1] >= 0)
					{
                        isNeedEnough = true;
						Tools.setLabelText(labelAmount, exchangeData[1].ToString());
					}
					else
					{
                        isNeedEnough = false;
						Tools.setLabelText(labelAmount, "[e30c0c]" + exchangeData[1].ToString() + "[-]");
					}
					// 图标
					labelAmount = Tools.findObjInChild(exchangeContainer, "Texture-Icon");
					Tools.setTextureContent( labelAmount, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, exchangeData[0], 1));
						
					exchangeContainer.SetActive(true);
				}
				else
				{
					exchangeContainer.SetActive(false);
					
				}
			}
			else
			{
				exchangeContainer.SetActive(false);
			}
		}
	}
	
	
    /**
    * 由runtimeData 来更新UI
    **/
    public override void ShowUI()
    {
        base.ShowUI();
        
        // 设置操作对应的模型
        InitPetModel(curSelectPetNum);
        
        self.gameObject.SetActive(true);
        
        UpdateExchangeNeed(curSelectPetNum);
    }
    
    
    /**
    * OnEnable函数,对象是激活的情况下执行 
    */
    void OnEnable()
    {
		
        // Registration follows activation, so clicks reach this screen only while it is active.
        // OnDisable removes it again.
        TouchCenter.registerListener( this );
    }



    /**
    * OnDisable函数
    * 对象是关闭的情况下执行 
    */
    void OnDisable()
    {   
        TouchCenter.unRegisterListener( this );
    }

	
    /**
	* 点击事件
	*/
	public bool OnMyClick(GameObject obj)
	{
        // While a request is awaiting its result, every click is refused. This also stops a second
        // exchange from being sent before the first reply arrives.
        if(GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
		// The summary panel gets the click first. Its close button hides it, and its other button
		// opens module 801 only if CheckFunctionOpen returns no message.
		if(abstractInfo != null && abstractInfo.OnMyClick( obj ))
        {
            if(obj.Equals(abstractInfo.btn_Close))
            {
                abstractInfoObj.SetActive(false);
            }
            
            else if(obj.Equals(abstractInfo.btn_OpenPFW))
            {
                string alertInfo = FunctionModule.CheckFunctionOpen(GameData.mainRole,801);
				if(Tools.isNull(alertInfo)) {
                	abstractInfoObj.SetActive(false);
					UIManager.OpenUI(801, self as UI, null, true);
				} else {
					UI_Alert.ShowAlert(alertInfo, 1f);
				}
            }
            return true;
        }
		if(obj.name.Equals("Button-Close"))
		{
			DestroyUI();
			
			return true;
		}
        else if(obj.name.Equals("Button-Exchange"))
        {
            // Checks run in order: free pet capacity, then material count, then the role's level
            // against the pet's exchange level. Only when all pass is the request sent.
            if(Pet.isAllowAddToPetList(GameData.mainRole))
            {
                if(isNeedEnough)
                {
					int level = PetExchange.GetInstance().GetPetExchangeLevel(
	                                                  curSelectPetNum);
					if(GameData.mainRole.Lv >= level)
					{
						SendExchangePet(curSelectPetNum);
					}
					else
					{
						UI_Alert.ShowAlert("当前人物等级不满足兑换条件", 1f);
					}
                }
                else
                {
                    // The shortage dialog names the material and module 309. Its confirm action is
                    // a MyGameListener carrying the string that listener reacts to.
                    fmName = FunctionModule.GetFunctionModuleByNum(309).FmName;
                    string content = needName + "[ffffff]不足，无法兑换|<spr>menubg_sts24</>在[e30c0c]" + fmName + "[-]中可以获取" + needName;
		            UI_Alert.ShowOperate2("兑换宠物", content, "前往", new MyGameListener(0,"跳转",null), string.Empty, null, 0);
                }
            }
            else
            { 
                UI_Alert.ShowAlert("可携带的宠物已达上限", 1f);
            }
            
            return true;
        }
        else if(obj.name.StartsWith("Child-Pet-"))
        {
            // Clicking the already selected cell is consumed without reloading the model.
            if(!obj.Equals(lastClickObj))
            {
                SetSelectParent(obj);
            }
            
            return true;
        }
		
		return false;
	}
	
	/**
	* 按下事件
	*/
	public bool OnMyPress(GameObject obj)
	{
		
		return false;
	}
    
    /**
    * 兑换宠物
    */
    private void SendExchangePet(int petNum)
    {	
        // The packet holds, in this order, the action number as a short, the server time as a
        // long, the session id (an empty string when null) and the pet number. The reply arrives
        // at the five-argument callBack.
        short act = 1019;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(petNum);
        		
        string strSend = string.Format("{0}{1}","发送兑换宠物:本地参数", petNum);
        
        if(Print.isPrint){
            Print.printString("宠物兑换网络请求：" + strSend);
        }
        GameData.httpSender.send(act, dos.toByteArray (), this, strSend, petNum, true, 4000L);
    }
    
    
    /**
    * 网络请求监听接口: 请求失败回掉，params:act, result
    */
    public void callBack(int act, int result, string strData) {}

    /**
    * 网络请求监听接口: 请求回掉，params:act, result, requestParams
    */
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try{
            if(Print.isPrint)
            {
                Print.printString("宠物兑换网络请求:联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",netData=" + strData);
            }
            
            if(result == 0)
            {
                if(1019 == act)
                {
                    
                    if(Tools.isNull(strData))
                    {     
                        return;
                    }
                    
                    JSONObject jo = JSON.Load(strData);
                    UI_Alert.ShowAlert("获得" + Pet.GetPetNameByNumber(curSelectPetNum) + "一只", 1f);
				
                    Pet pet = new Pet(jo[0], GameData.mainRole);
                    
                    Pet.AddPetToList(GameData.mainRole, pet);
                    
                    Goods.UpdateGoodsByJson(act, 1, jo[1], GameData.mainRole);
                    // The material count is refreshed after goods change, so isNeedEnough reflects
                    // the spent items before the next click.
                    UpdateExchangeNeed(curSelectPetNum);
                    abstractInfo.SetCurPet(pet);
                    abstractInfo.gameObject.SetActive(true);
                    
                    PetAppreciate.MeetPetAppreciateCard(GameData.mainRole, pet.Number);
                    
				}
            }
        }
        catch(System.Exception e)
        {
            // Any exception in handling the reply is swallowed and only printed when logging is
            // enabled.
            if(Print.isPrint)
            {
                Print.printString("兑换宠物网络请求处理异常");
            }
            if(Print.isPrint)
            {
                Print.printException(e);
            }
        }
    }
}
