/*
 * A pet-home building upgrade panel that lists the player's open buildings four to a page, shows
 * each one's level, capacity and next-level requirements, and sends an upgrade request when a
 * cell's upgrade button is clicked. Start filters the building numbers down to the open ones,
 * builds four reusable cells, and fills them for the current page. Clicks page through that list,
 * close the panel, or check the level and crystal cost before sending the request. The network
 * callback applies a successful upgrade locally, deducts the cost saved at click time, and redraws
 * only the cell whose button was clicked.
 */
using UnityEngine;
using Sdk;
using System;

public class PetHomeUpgradeUI : UI, NetListener, NetListenerEx, TouchListener
{
	
	/// <summary>
	/// Set in Awake and cleared in DestroyUI, so OpenUI can tell whether a panel already exists.
	/// </summary>
	private static PetHomeUpgradeUI self;

	/// <summary>
	/// The four static tables below are parallel: entry i belongs to the building at position i of
	/// buildingNums, so their order must match PetHome.numArr_Building.
	/// </summary>
	private static string[] buildingNames = new string[]{"仓库", "训练所", "贸易商会", "幻境", "生产工坊", "研究所", "农场"};
	
	private static string[] buildingIcons = new string[]{"icon4811", "icon4814", "icon4813", "icon4816", "icon4815", "icon4817", "icon4812"};

	private static string[] descArr = new string[]{"空间数", "训练位", "打工位", "探险位", "生产点回复", "开启装备栏", "土地数"};

	private static string[] otherDescArr = new string[]{"存放空间", "训练位", "打工位", "探险位", "回复生产", "装备栏", "土地数"};
	
	/// <summary>
	/// All building numbers from PetHome; lookups turn a building number into a table index through
	/// this array.
	/// </summary>
	private int[] buildingNums;

	/// <summary>
	/// Only the buildings open for the main role, built by appending in buildingNums order; stays
	/// null when none are open.
	/// </summary>
	private int[] openBuildingNums;

	/// <summary>
	/// Four pooled cells reused on every page; each cell's UILink holds the building number it
	/// currently shows.
	/// </summary>
	private GameObject[] buidingUpgradeCells;

	private int curPage = 1;

	private int maxPage;

	private GameObject buildingContainer;

	private GameObject buildUpgradePrefab;

	private UILabel stoneAmountLab;

	private UILabel pageLab;

	private GameObject scrollPageContainer;

	/// <summary>
	/// The upgrade button from the last upgrade click, kept so the callback can redraw that same
	/// cell.
	/// </summary>
	private GameObject lastClickObj;
	
	/// <summary>
	/// Crystal cost of the pending upgrade, deducted only when the server reports success.
	/// </summary>
	private int curUpgradeNeed;
	
	// Use this for initialization
	void Start () {
		
		buildingNums = PetHome.numArr_Building ;
		
		bool isOpen = false;
		
		for( int i = 0; buildingNums != null && i < buildingNums.Length; i++){
			
			isOpen = PetHome.IsBuildingOpenByBuildingNum(GameData.mainRole, buildingNums[i]);
			
			if(isOpen){
				// addToIntArr is given null on the first call and returns the growing array.
				openBuildingNums = Sdk.Tools.addToIntArr(openBuildingNums, buildingNums[i]);
			}
		}
		
		if (openBuildingNums != null) {
			
			if (openBuildingNums.Length > 4) {
				if(Print.isPrint)
					Print.printString(" -- openBuildingNums = " + openBuildingNums.Length);
				// Ceiling division into pages of four, e.g. 7 open buildings give 7 / 4 = 1 plus 1
				// for the remainder, so 2 pages. With no open buildings maxPage stays 0.
				maxPage = openBuildingNums.Length / 4 + (openBuildingNums.Length % 4 == 0 ? 0 : 1);
			}else {
				maxPage = 1;
			}
		}
		
		// Components must be looked up before InitView and the page update, which write to these
		// labels and containers.
		ObtainCommponent();
		
		
		InitView();
		
		UpdateUpgradeViewByPage();
		
		pageLab.text = curPage + " / " + maxPage;
		
	}
	
	void OnEnable() {
		TouchCenter.registerListener(this);
	}
	
	private void InitView(){
		
		// Cells are placed in a 2x2 grid: top-left, top-right, bottom-left, bottom-right.
		for(int i = 0; i < 4; i++){
			
			GameObject obj = Instantiate(buildUpgradePrefab) as GameObject;
			
			obj.transform.parent = buildingContainer.transform;
			
			obj.transform.localScale = Vector3.one;
			
			obj.name = "Child-Upgrade-" + i;
			
			if(i == 0){
				obj.transform.localPosition = new Vector3(-183, 98, 0);
			}else if( i == 1){
				obj.transform.localPosition = new Vector3(183, 98, 0);
			}else if(i == 2){
				obj.transform.localPosition = new Vector3(-183, -80, 0);
			}else{
				obj.transform.localPosition = new Vector3(183, -80, 0);
			}
			
			// Cells start hidden; UpdateUpgradeViewByPage shows only those given a building.
			obj.SetActive(false);
			
			obj.AddComponent<UILink>();
			
			buidingUpgradeCells = Tools.addToObjArr(buidingUpgradeCells, obj);
		}
		
		//init stone account
		stoneAmountLab.text = GameData.mainRole.PetHomeAssets.ToString();
		
	}
	
	
	/// <summary>
	/// Returns an empty string when the number is not in buildingNums.
	/// </summary>
	private string GetBuildingName(int num){
		
		string buildingName = string.Empty ;
		
		int index = Tools.getIndexByInt(buildingNums, num);
		
		if(-1 < index && buildingNames != null){
			buildingName = buildingNames[index];
		}
		
		return buildingName ;
	}
	
	/// <summary>
	/// Redraws one cell from the building number in its UILink; the buildingNum argument is not
	/// read. A number missing from buildingNums leaves the cell as it was.
	/// </summary>
	private void InitUpgrageCell(GameObject obj, int buildingNum = 0){
		
		if(obj){
			
			Transform tran = obj.transform ;
			
			// link object
			int linkObj = 0;
			
			
			linkObj =  (int) tran.GetComponent<UILink>().LinkObject ;
			
			
			int index = Tools.getIndexByInt(buildingNums, linkObj);
			
			if(-1 < index){
				
				// current level
				int curLv = PetHome.GetHomeBuildingLv(GameData.mainRole, linkObj);
				
				//next level
				int nextLv = curLv + 1;
				
				//building max level
				int buildingMaxLv = PetHome.GetBuildingMaxLv(linkObj) ;
				
				// building icon
				tran.FindChild("Sprite-Building-Icon").GetComponent<UISprite>().spriteName = buildingIcons[index] ;
				
				//desc lable description
				tran.FindChild("Lab-Desc").GetComponent<UILabel>().text = descArr[index] ;
				
				//building name and current level
				tran.FindChild("Lab-BuildingLv").GetComponent<UILabel>().text = GetBuildingName(linkObj) + " " +"Lv." + curLv;
				
				//Building description
				int amount = PetHome.GetBuildLvOpenAmount(linkObj, curLv);
				
				if(Print.isPrint){
					Print.printString("建筑 --- > " + GetBuildingName(linkObj) + " --- > 开放个数 --- > " + amount);
				}
				
				// Negative or zero amounts are shown as "0".
				tran.FindChild("Lab-Desc-Content").GetComponent<UILabel>().text = amount  > 0 ? amount.ToString() : "0";
				
				
				// unlock condition
				Transform childNext = tran.FindChild("Child-Next");
				// Below max level the next-level panel is shown; at max level it is hidden and the
				// max marker is shown instead.
				if(curLv < buildingMaxLv){
					
					childNext.gameObject.SetActive(true);
					
					tran.FindChild("Sprite-Max").gameObject.SetActive(false);

					
					childNext.FindChild("Lab-Upgrade-Condition").GetComponent<UILabel>().text = string.Format("Lv. {0} 升级条件", nextLv);
					
					// needArr[0] is compared with the role level and needArr[1] with the crystal
					// assets, the same indices OnMyClick checks.
					int[] needArr = PetHome.GetBuildingUpgradeCondition(linkObj, curLv + 1);
					
					string tempStr = string.Empty;
					if(GameData.mainRole.Lv < needArr[0]){
						// The [e30c0c] tag colours the requirement red when the role level is too
						// low, and white otherwise.
						childNext.FindChild("Lab-Role-Lv").GetComponent<UILabel>().text = string.Format("[e30c0c]主角 Lv. {0}", needArr[0]);
					}else {
						childNext.FindChild("Lab-Role-Lv").GetComponent<UILabel>().text = string.Format("[ffffff]主角 Lv. {0}", needArr[0]);
					}

					childNext.FindChild("Label-Other-Desc").GetComponent<UILabel>().text = otherDescArr[index] ;
					
					
					childNext.FindChild("Lab-Cur-Count").GetComponent<UILabel>().text = amount > 0 ? amount.ToString() : "0" ;
					
					int upAmount = PetHome.GetBuildLvOpenAmount(linkObj, nextLv);
					
					childNext.FindChild("Lab-Next-Count").GetComponent<UILabel>().text = upAmount > 0 ? upAmount.ToString() : "0";

					tempStr = string.Empty;
					if(GameData.mainRole.PetHomeAssets < needArr[1]){
						// Red prefix only when the player cannot afford the cost.
						tempStr = "[e30c0c]";
					}
					
					childNext.FindChild("Lab-Need-Amount").GetComponent<UILabel>().text = tempStr + needArr[1].ToString();
					
				}else {
					
					childNext.gameObject.SetActive(false);
					
					tran.FindChild("Sprite-Max").gameObject.SetActive(true);
				}
				
			}
		}
		
	}
	
	/// <summary>
	/// Takes the open buildings at indices (curPage-1)*4 up to curPage*4, e.g. page 2 covers
	/// indices 4 to 7, fills the first cells with them and hides the rest.
	/// </summary>
	private void UpdateUpgradeViewByPage(){
		
		if(buidingUpgradeCells != null && openBuildingNums != null){
			
			int minIndex = (curPage - 1) * 4;
			
			int maxIndex = curPage * 4;
			
			if(Print.isPrint)
				Print.printString("maxPage = " + maxPage);
			
			int[] tempArr = null;
			
			for( int i = 0; i < openBuildingNums.Length; i++){
				
				// Entries equal to 6 are dropped after the slice, so a page can show fewer than
				// four cells.
				if( i >= minIndex && i < maxIndex && openBuildingNums[i] != 6){
					tempArr = Tools.addToIntArr(tempArr, openBuildingNums[i]);
				}
			}
			
			if(tempArr != null){
				
				for( int i = 0; i < 4; i++){
					
					if(i < tempArr.Length ){
						
						buidingUpgradeCells[ i].GetComponent<UILink>().LinkObject = tempArr[i];
						
						InitUpgrageCell(buidingUpgradeCells[i]);
						
						buidingUpgradeCells[i].SetActive(true);
					}else {
						
						buidingUpgradeCells[i].SetActive(false);
					}
				}
				
				scrollPageContainer.SetActive(true);
			}else {
				// The page controls are hidden when the current page has nothing to show.
				scrollPageContainer.SetActive(false);
			}
			
		}else {
			scrollPageContainer.SetActive(false);
		}
	}
	
	private void ObtainCommponent(){
		
		Transform gameObjTran = gameObject.transform ;
		
		stoneAmountLab = gameObjTran.FindChild("Lab-Stone-Amount").GetComponent<UILabel>();
		
		scrollPageContainer = gameObjTran.FindChild("Child-ScrollPage").gameObject;
		
		pageLab = scrollPageContainer.transform.FindChild("Lab-Page").GetComponent<UILabel>();
		
		buildUpgradePrefab = gameObjTran.FindChild("Child-Prefab").FindChild("Child-Upgrade").gameObject ;
		
		buildingContainer = gameObjTran.FindChild("Child-Building-Container").gameObject;
	}
	
	public static PetHomeUpgradeUI GetInstance(){
		return self;
	}
	
    public static UI OpenUI(int id, UI preUI, object objEx = null )
    {
        if ( GetInstance() == null )
        {
            // Awake runs when the prefab is made and sets self, so self is set by the time UISet
            // below uses it.
            GameObject go = UIManager.MakeUI("UI/Prefabs/PetHome/Panel-PetHomeUpgrade", GameRoot.root_AllUI);
            go.name = "Panel-PetHomeUpgrade"; // for MainUI.IsSystemUiOpend()
            // Applies layer 23 to the panel and all of its children.
            go.setLayerRecursively( 23 );
        }
        else
        {
            self.ShowUI();
        }

        UIManager.UISet(id, self, preUI);

        return self;
    }

    void Awake()
    {
		// set static self pointer
        self = this;
    }
	
	/// <summary>
	/// Clears self after the base teardown, so the next OpenUI builds a new panel.
	/// </summary>
	public override void DestroyUI()
	{
		MainUI.GetInstance().SetPetHomeLabelValue(null);
		
		base.DestroyUI();
		
		self = null;
	}
	
	public bool OnMyClick(GameObject obj)
	{
		
		// Clicks are ignored while an earlier request still waits for its result.
		if(GameData.httpSender.NetNeedWaitResult())
		return false ;
		
		if(Print.isPrint)
			Print.printString(" ---- > PetHomeUpgradeUI -- > OnMyClick -- > obj.name = " + obj.name);
		
		if("Button-Left".Equals(obj.name)){
			
			if(maxPage == 1)
				return true ;
			// Moving left from page 1 wraps round to maxPage.
			curPage = curPage - 1 == 0 ? maxPage : curPage -= 1;
			
			if(pageLab){
				pageLab.text = curPage + " / " + maxPage;
			}
			
			UpdateUpgradeViewByPage();
			
			return true;
		}
		
		if("Button-Right".Equals(obj.name)){
			
			if(maxPage == 1)
			return  true ;
			
			// Moving right on the last page gives maxPage - 1, e.g. page 2 of 2 goes to page 1.
			curPage = curPage + 1 > maxPage ? maxPage - 1 : curPage += 1;
			
			if(pageLab){
				pageLab.text = curPage + " / " + maxPage;
			}
			
			UpdateUpgradeViewByPage();
			
			return  true;
		}
		
		if("Button-Close".Equals(obj.name)){
			DestroyUI();
			return true ;
		}
		
		if("Button-Upgrage".Equals(obj.name)){
			
			lastClickObj = obj ;
			
			// The button sits two levels below its cell, and the cell's UILink holds the building
			// number.
			Transform parTran = obj.transform.parent.parent;
			
			if(parTran != null){
				
				int linkObj = (int) parTran.GetComponent<UILink>().LinkObject  ; 
				
				int curLv = PetHome.GetHomeBuildingLv(GameData.mainRole, linkObj);
				
				// The requirements are for the next level, curLv + 1.
				int[] noReferences = PetHome.GetBuildingUpgradeCondition(linkObj, curLv + 1);
				
				// Reset first, so a failed lookup leaves no stale cost for the callback to deduct.
				curUpgradeNeed = 0 ;
				
				if(noReferences != null){
					
					
					curUpgradeNeed = noReferences[1];
					
					string buildingName = GetBuildingName(linkObj);
					
					if(Print.isPrint)
					{
						Print.printString("----- > 发送建筑升级 --- > 建筑编号 -> "+linkObj+" -- >建筑当前等级 -- > " 
							+ curLv + " -- > 升级消费 - > " + curUpgradeNeed + " ---- > buildingName = " + buildingName);
					}
					
					// condition is not enough
					if(GameData.mainRole.Lv < noReferences[0]){
						
						UI_Alert.ShowAlert( "主角等级不满足[00ff00]" + buildingName + "[ffffff]升级条件", 1);
						
						return  true ;
					}
					
					if(GameData.mainRole.PetHomeAssets < noReferences[1]){
						
						UI_Alert.ShowAlert( "[e30c0c]水晶资材[ffffff]数量不满足[00ff00]" + buildingName + "[ffffff]升级条件", 1);
						
						return true ;
					}
					
					// Sent only after both the level check and the cost check pass.
					SendBuildUpgrade(linkObj);
				}
			}
			
			return true ;
		}
		
		return false ;
	}
	
	public bool OnMyPress(GameObject obj)
	{
		return false ;
	}
	
	
	/// <summary>
	/// Writes the action code, server time, session id (empty if null) and building number in that
	/// order. The building number is also passed as the extra object, so the callback gets it back
	/// as objEx.
	/// </summary>
	private void SendBuildUpgrade(int buildingNum){
		
		short sendAct = 1203 ;
		
		DataOutputStream dos = new DataOutputStream();
				
		dos.writeShort(sendAct);
				
		dos.writeLong(GameData.GetServerTime());
		
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
					
		dos.writeInt(buildingNum);
					
		string debugInfo = " -- >发送家园建筑升级 -- > 建筑编号 --->  " + buildingNum;
		
		GameData.httpSender.send(sendAct, dos.toByteArray(), this, debugInfo, buildingNum, true, 4000L);
	}

	 #region NetListener implementation
	public void callBack(int act, int result, string strData) {
		
	}
	
	/// <summary>
	/// A result of 0 means success; any other result shows strData as an alert.
	/// </summary>
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx) {
		
		if(Print.isPrint)
			
			Print.printString("家园建筑升级 - > act = " + act + " result = " + result + " strData = " + strData +
					" sendDebugInfo = " + sendDebugInfo + " objEx = " + objEx); 
		
		try{
			
			if(result == 0){
				
				if(act == 1203){
					
					// objEx is the building number passed in SendBuildUpgrade.
					int buildingNum = (int) objEx ;
					
					//建筑等级添加1级
					PetHome.AddBuildingLv(GameData.mainRole, buildingNum ,1);
					

					string buildingName = GetBuildingName(buildingNum);
					
					//结算显示积分奖励
					int tempRewardScore =  PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_Building);
					
					int curLv =  PetHome.GetHomeBuildingLv(GameData.mainRole, buildingNum);
					
					GameData.mainRole.AddPetHomeScore(tempRewardScore, PetHome.HomeLogAct.LogAct_UpgradeBuildingLevel,
						GameData.GetServerTime(),
						 buildingName,
						curLv,
						tempRewardScore);
					
					//弹出提示
					string scoreStr = "恭喜，[00ff00]" + buildingName + "[ffffff]成功升至 [00ff00]Lv."+ curLv + "，家园积分 [00ff00]+ " + tempRewardScore;
					
					UI_Alert.ShowAlert(scoreStr, 1);
					
					// update cell view
					InitUpgrageCell(lastClickObj.transform.parent.parent.gameObject);
					
					//update stone account
					GameData.mainRole.PetHomeAssets -= curUpgradeNeed ;

					stoneAmountLab.text = GameData.mainRole.PetHomeAssets.ToString();


                    // 可能是农场升级，需要设置一下是否开放．
                    if (buildingNum == 7)
                    {
                        // Finds this building's group of scene objects by its position in
                        // numArr_Building.
                        int arrIndex = Sdk.Tools.getIndexByInt(PetHome.numArr_Building, 7);
                        PickableObject[] objs = PetHome.homeBuildingGroups[arrIndex];
                        if (objs != null)
                        {
                            int arrLen = objs.Length;
							// The first openAmount objects are enabled and the rest disabled, e.g.
							// openAmount 3 with 5 objects enables indices 0–2 and disables 3–4.
							int openAmount = PetFarm.GetOpenLandAmountByLv( GameData.mainRole.PetHome.PetFarm.BuildingLv );
                            for (int i = 0; i < arrLen; i++)
                            {
								if ( i < openAmount)
                                {
                                    objs[i].state = PickableObject.PickableState.kPSNormal;
                                }
                                else
                                {
                                    objs[i].state = PickableObject.PickableState.kPSDisabled;
                                }
                            }
                        }
                    }
				}
				
			}else {
				
				UI_Alert.ShowAlert(strData, 1);
				
			}
		}catch(Exception e){
			
			// Exceptions in the callback are only printed when printing is on; no state is rolled
			// back.
			if(Print.isPrint)
				
			Print.printString(" --- >家园建筑升级 网络回调异常");
			
			if(Print.isPrint)
				Print.printException(e);
		}
	}
	
	#endregion
}
