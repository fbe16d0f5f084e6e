/*
 * Holds one pet home, either the player's own or a visited friend's, built from a positional
 * server JSON array into building and science levels, pet work states, farm land and crops, and a
 * log list sorted newest first. Static arrays filled once by ReadFileData from pet_home.txt are
 * parallel tables. Most lookups find a position with Sdk.Tools.getIndexByInt in one array and read
 * the same position in another. SetBuildingOpenState sets the static curEnterPetHome and groups
 * scene objects per building, which later calls rely on. InitPetHomeAgent and ChangePetHomeAgent
 * keep pet agents in step with pet states, while OnPress, OnDrag and CameraLogic turn taps and
 * drags into clicks, camera moves and a watering request answered in callBack.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 宠物家园实体类
/// </summary>
public class PetHome : Sdk.NetListener, Sdk.NetListenerEx
{
    #region 成员变量
    private const string TAG="PetHome ";
    /// <summary>
    ///  摄像机最大移动速度
    /// </summary>
    private const float maxSpeed_Camera = 50f;

    #region 家园配置数据

    /// <summary>
    /// 家园类型
    /// </summary>
    public Type_PetHome petHomeType = Type_PetHome.Type_HomeOfSelf;

    /// <summary>
    /// 家园拥有者
    /// </summary>
    private object homeOwner;

    /// <summary>
    /// 当前进入的家园对象
    /// </summary>
    static public PetHome curEnterPetHome;

    /// <summary>
    /// 好友家园对象
    /// </summary>
    static public PetHome petHomeOfFriend;

    /// <summary>
    /// 宠物农场
    /// </summary>
    private PetFarm petFarm;

    /// <summary>
    /// 好友家园的建筑数据队列
    /// </summary>
    private List<PetHomeBuilding> buildingOfFriend;

    /// <summary>
    /// 好友家园中的宠物队列
    /// </summary>
    public List<Pet> petsInHomeOfFriend;


    #endregion

    #region 家园建筑等级科技

    /// <summary>
    /// 仓库等级
    /// </summary>
    int lv_StoreBuilding = 0;

    /// <summary>
    /// 训练室建筑等级
    /// </summary>
    int lv_TrainBuilding = 0;

    /// <summary>
    /// 训练室科技等级
    /// </summary>
    int lv_TrainScience = 0;

    /// <summary>
    /// 工场等级
    /// </summary>
    int lv_WorkBuilding = 0;

    /// <summary>
    /// 工场科技等级
    /// </summary>
    int lv_WorkScience = 0;

    /// <summary>
    /// 探险室等级
    /// </summary>
    int lv_ExploreBuilding = 0;

    /// <summary>
    /// 探险室科技等级
    /// </summary>
    int lv_ExploreScience = 0;

    /// <summary>
    /// 合成室建筑等级
    /// </summary>
    int lv_ProduceBuilding = 0;

    /// <summary>
    /// 合成室科技等级
    /// </summary>
    int lv_ProduceScience = 0;

    /// <summary>
    /// 作业室已开放格子数量
    /// </summary>
    int workShopOpenAmount = 0;

    /// <summary>
    /// 研发室建筑等级
    /// </summary>
    int lv_ResearchBuilding = 0;

    /// <summary>
    /// 研发室科技等级
    /// </summary>
    int lv_ResearchScience = 0;

    /// <summary>
    /// 农场建筑等级
    /// </summary>
    int lv_FarmBuilding = 0;

    /// <summary>
    /// 农场科技等级
    /// </summary>
    int lv_FarmScience = 0;
    #endregion

    #region 家园 3D 物体

    /// <summary>
    /// 一级菜单 UI 家园Obj所在分组
    /// </summary>
    public static PickableObject[][] homeBuildingGroups;

    #region Npc宠物 3D物体

    /// <summary>
    /// 家园宠物代理管理者
    /// </summary>
    public HPMgrAgents homeMgrAgent;

    /// <summary>
    /// 农场宠物代理队列
    /// </summary>
    public List<HPAgent> farmAgents;

    /// <summary>
    /// 打工宠物代理
    /// </summary>
    public HPAgent workAgent;

    /// <summary>
    /// 训练宠物代理
    /// </summary>
    public HPAgent trainAgent;

    /// <summary>
    /// 闲置宠物代理队列
    /// </summary>
    public List<HPAgent> freeAgents;
    #endregion

    #endregion
    #endregion

    #region 构造函数

    /// <summary>
    /// 构造函数，通过好友返回的 JSON 数据构造好友家园的数据
    /// </summary>
    /// <param name="friend">好友</param>
    /// <param name="data">好友家园数据</param>
    public PetHome(Friend friend, TinyJSON.JSONObject data)
    {

        // Builds a friend's home from a positional array: [0] building levels and [1] science
        // levels as [buildingNum, level] pairs, [2] training, [3] working, [4] exploring, [5] farm
        // land, [6] crops and [7] pets. Every pet starts free, and the later passes move pets into
        // other states by id. numArr_Building must already be loaded by ReadFileData, because the
        // building loop reads its Length.
        Sdk.Print.printString(" --- > construct a object of Class PetHome by jsonData , whick belong to friend");
        // homeOwner holds a Friend here, not a Role, so code that casts HomeOwner to Role must run
        // only when the home type is 1.
        homeOwner = friend;
        petHomeType = Type_PetHome.Type_HomeOfFriend;

		// 记录好友家园对象
		if(petHomeOfFriend == null)
		{
			// Only the first friend home is recorded; later friend homes leave petHomeOfFriend
			// unchanged while it is non-null.
			petHomeOfFriend = this;
		}

        // Either list may be null; the loops below test for null and then leave every building at
        // its defaults.
        TinyJSON.JSONObject buildingData = data[0];
        TinyJSON.JSONObject scienceData = data[1];

        // 建筑队列
        buildingOfFriend = new List<PetHomeBuilding>();
        // buildingObj, num and lv are reused on each pass of the loops below.
        PetHomeBuilding buildingObj = null;
        int num = 0;
        int lv = 0;

        // 农场对象
        petFarm = new PetFarm(this, (int)BuildingNum.Building_Farm, 0);

        // 组织第一二个队列
        for (int i = 0; i < numArr_Building.Length; i++)
        {
            // One PetHomeBuilding is made for each configured building number, in numArr_Building
            // order. buildingOfFriend[j] therefore lines up with row j of modelArr2_Building and
            // homeBuildingGroups, which SetBuildingOpenState relies on.
            buildingObj = new PetHomeBuilding(numArr_Building[i]);

            // 先循环建筑列表判断是否当前建筑开启
            for (int j = 0; buildingData != null && j < buildingData.Count; j++)
            {
                // Each entry is [buildingNum, level]; the break keeps the first matching entry for
                // a building.
                num = (int)buildingData[j][0];
                lv = (int)buildingData[j][1];
                if (buildingObj.buildingNum == num)
                {
                    // Setting BuildingLv also sets isOpen, so a building with no entry in data[0]
                    // stays closed. For example, data[0] = [[1,3],[7,2]] opens the store at level
                    // 3 and the farm at level 2, and leaves the others closed.
                    buildingObj.BuildingLv = lv;

                    // 同步农场建筑等级
                    if (num == (int)PetHome.BuildingNum.Building_Farm)
                    {
                        // The farm's level is also copied into the PetFarm object, which owns farm
                        // logic for this home.
                        petFarm.BuildingLv = lv;
                    }
                    break;
                }
            }

            // 再循环科技研发列表判断是否当前建筑开启
            for (int j = 0; scienceData != null && j < scienceData.Count; j++)
            {
                // Science entries use the same [buildingNum, level] shape as building entries.
                num = (int)scienceData[j][0];
                lv = (int)scienceData[j][1];
                if (buildingObj.buildingNum == num)
                {
                    // scienceLv is a plain field, so a science entry alone never marks a building
                    // as open.
                    buildingObj.scienceLv = lv;

                    break;
                }
            }

            // 添加好友家园的建筑对象 到队列中
            buildingOfFriend.Add(buildingObj);
        }

        // 好友家园中的宠物数据
        TinyJSON.JSONObject petData = data[7];

        // Pet entries are read as [id, number, name, level].
        petsInHomeOfFriend = new List<Pet>();
        Sdk.Print.printString(" ---- > 好友家园数据 --- > petData = "+(petData == null?"null":petData.ToJson()));
        Pet newPet ;

        for (int i = 0; petData!=null && i < petData.Count; i++)
        {

            // A new Pet is made for each entry; PetTag 2 marks it as a friend-home pet.
            newPet = new Pet();

            newPet.PetTag = 2;// 1 表示自己家园的宠物 2 表示好友家园中的宠物
			// InitPet takes the number from index 1 before Id, Name and PetLv are assigned from
			// the same entry.
			newPet.InitPet((int)petData[i][1]);
			newPet.Id = (int)petData[i][0];
			newPet.Name = (string)petData[i][2];
			// After the level is set, each pet is put in the free state with zero times, which the
			// passes below may override.
			newPet.PetLv = (int)petData[i][3];

            // 开始设置宠物工作状态
            newPet.ChangePetWorkState(Pet.Pet_STATE.State_Free, 0, 0);

			// The list order follows data[7]; the state passes below search it linearly by Id.
			petsInHomeOfFriend.Add(newPet);
        }

        TinyJSON.JSONObject tempData;

        //分别设置宠物状态
        tempData = data[2];
        // id and both end times are reused by the training and working passes.
        int id = 0;
        long endTime;
        long endTime2;

        // Training entries are [petId, endTime, endTime2]. Both times go to ChangePetWorkState
        // unconverted, and an id with no matching pet is ignored.
        for (int i=0; tempData!=null && i<tempData.Count; i++ )
        {
			id = (int)tempData[i][0];
			endTime = (long)tempData[i][1];
			endTime2 = (long)tempData[i][2];

			for (int j=0; petsInHomeOfFriend!=null && j<petsInHomeOfFriend.Count; j++)
            {
				if (petsInHomeOfFriend[j].Id == id)
                {
					Sdk.Print.printString(" --- > 好友家园中训练 ---- > petId =  " + id);
					// Only the first pet with a matching Id changes, because of the break.
					petsInHomeOfFriend[j].ChangePetWorkState(Pet.Pet_STATE.State_Train, endTime, endTime2);
                    break;
                }
            }
        }

		// Working entries have the same [petId, endTime, endTime2] shape as training entries.
		tempData = data[3];
		Sdk.Print.printString("  -- > workData = " + (tempData != null ? tempData.ToJson() : " null "));

		for (int i = 0; tempData != null && i < tempData.Count; i++)
		{
			id = (int)tempData[i][0];
			endTime = (long)tempData[i][1];
			endTime2 = (long)tempData[i][2];
		
			for (int j = 0; petsInHomeOfFriend != null && j < petsInHomeOfFriend.Count; j++)
			{
				if (petsInHomeOfFriend[j].Id == id)
				{
					// The matched pet switches to State_Work with both times as given.
					petsInHomeOfFriend[j].ChangePetWorkState(Pet.Pet_STATE.State_Work, endTime, endTime2);
					break;
				}
			}
		}


		// Exploring entries are [groupNum, [petIds], endTime].
		tempData = data[4];
		int groupNum = 0;
		TinyJSON.JSONObject petIdList = null;
		for (int i = 0; tempData != null && i < tempData.Count; i++)
		{
			groupNum = (int)tempData[i][0];
			petIdList = tempData[i][1];
			endTime = (long)tempData[i][2];

			// A group with no pet ids is skipped.
			if (petIdList == null || petIdList.Count == 0)
			{
				continue;
			}

			// Every pet is checked against the group's id list; the inner break only stops the id
			// scan. A pet listed in two groups keeps the endTime of the later group.
			for (int j = 0; petsInHomeOfFriend != null && j < petsInHomeOfFriend.Count; j++)
			{
				for (int k = 0; k < petIdList.Count; k++)
				{
					if (petsInHomeOfFriend[j].Id == (int)petIdList[k])
					{
						// Explore state gets the group's endTime and 0 as its second time value.
						petsInHomeOfFriend[j].ChangePetWorkState(Pet.Pet_STATE.State_Explore, endTime, 0);
						break;
					}
				}
			}
		}

       


        // 农场数据
        tempData = data[5];
        // 设置初始化
        petFarm.SetLandJsonData(tempData);


        // crop队列数据
        tempData = data[6];
        // Land data is applied to the farm first, then the crop list from data[6].
        petFarm.SetCropJsonData(tempData);
    }

    /// <summary>
    /// 只有主角才能拥有系统宠物家园，好友只允许进入
    /// 构造函数，通过系统返回的 JSON 数据构造主角的家园数据
    /// </summary>
    /// <param name="homeJsonData">家园json数据</param>
    /// <param name="homeOwner">家园的所有者</param>
    public PetHome(object homeOwner, TinyJSON.JSONObject homeJsonData)
    {
        // Builds the player's own home. homeOwner must be a Role whenever the training, working or
        // exploring lists hold entries, because those passes cast it to Role.
        this.homeOwner = homeOwner;
        // The farm is created before the empty check, so PetFarm is non-null even when the early
        // return below is taken.
        petFarm = PetFarm.InitPetFarmJsonData(this, (int)BuildingNum.Building_Farm, 0, 0, null, null);

        // Null input, an empty array or empty serialised text return at once, leaving every level
        // at 0 and the log empty.
        if (homeJsonData == null || homeJsonData.Count == 0 || homeJsonData.ToJson().Length == 0)
        {
            return;
        }
        // Building entries are [buildingNum, level] pairs.
        TinyJSON.JSONObject temp = homeJsonData[0];

        int num = 0;
        int lv = 0;
        int buildingLv = 0;
        int scienceLv = 0;
        // Numbers 1 to 6 map to the BuildingNum values and their fields. Number 7 (farm) goes to a
        // local that is applied to PetFarm later, and any other number is ignored. lv_FarmBuilding
        // is not set here.
        for (int i = 0; i < temp.Count; i++)
        {
            TinyJSON.JSONObject t = temp[i];
            num = (int)t[0];
            lv = (int)t[1];
            if (num == 1) { Lv_StoreBuilding = lv; }
            else if (num == 2) { Lv_TrainBuilding = lv; }
            else if (num == 3) { Lv_WorkBuilding = lv; }
            else if (num == 4) { Lv_ExploreBuilding = lv; }
            else if (num == 5) { Lv_ProduceBuilding = lv; } 
            else if (num == 6) { Lv_ResearchBuilding = lv; }
            else if (num == 7) { buildingLv = lv; }
        }
        // Science entries skip number 1, since the store has no science field, and send number 7
        // to the farm local.
        temp = homeJsonData[1];
        for (int i = 0; i < temp.Count; i++)
        {
            TinyJSON.JSONObject t = temp[i];
            num = (int)t[0];
            lv = (int)t[1];
            if (num == 2) { Lv_TrainScience = lv; }
            else if (num == 3) { Lv_WorkScience = lv; } 
            else if (num == 4) { Lv_ExploreScience = lv; } 
            else if (num == 5) { Lv_ProduceScience = lv; } 
            else if (num == 6) { Lv_ResearchScience = lv; } 
            else if (num == 7) { scienceLv = lv; } 
        }
        #region 初始化状态和数量
		// action and petIdTlist are reused for the training, working and exploring lists.
		TinyJSON.JSONObject action = null;
		TinyJSON.JSONObject petIdTlist = null;
		Sdk.Print.printString("< -----------------------------------------------训练数据--------------------------------------------------- >");
		// Training entries are [petId, endTime, receiveTime]. ChangePetStateById finds the pet in
		// the owner's Pets and, for the main role, replaces receiveTime with 0.
		action = homeJsonData[2];
        for (int i=0; action!=null && i<action.Count; i++)
        {
            petIdTlist = action[i];

            // The third element is boxed as long, which ChangePetStateById expects as extendData
            // for non-explore states.
            ChangePetStateById((Role)homeOwner, (int)petIdTlist[0], Pet.Pet_STATE.State_Train, (long)petIdTlist[1],(long)petIdTlist[2]);
        }
		Sdk.Print.printString("< -----------------------------------------------训练数据--------------------------------------------------- >");

		Sdk.Print.printString("< -----------------------------------------------打工数据--------------------------------------------------- >");
		// Working entries have the same shape and go through the same call with State_Work.
		action = homeJsonData[3];
		for (int i = 0; action != null && i < action.Count; i++)
		{
			petIdTlist = action[i];
			ChangePetStateById((Role)homeOwner, (int)petIdTlist[0], Pet.Pet_STATE.State_Work, (long)petIdTlist[1], (long)petIdTlist[2]);
		}
		Sdk.Print.printString("< -----------------------------------------------打工数据--------------------------------------------------- >");

		Sdk.Print.printString("< -----------------------------------------------探险数据--------------------------------------------------- >");
		// Exploring entries are [groupNum, [petIds], javaEndTime].
		action = homeJsonData[4];
		{
			long timeSpan;
			int groupNum;
			for (int i = 0; action != null && i < action.Count; i++)
			{
				petIdTlist = action[i];
				// groupNum is passed below as extendData, which ChangePetStateById unboxes as an
				// int for explore.
				groupNum = (int)petIdTlist[0];

				// 转换时间
				timeSpan = Sdk.Tools.JavaTimeToUnityTime((long)petIdTlist[2]);

				

				// 设置探险出战队员
				for (int j = 0; petIdTlist[1] != null && j < petIdTlist[1].Count; j++)
				{
					 // ChangePetStateById turns this end time into remaining seconds against
					 // GameData.GetServerTime and assigns the pet to the explore team.
					 ChangePetStateById((Role)homeOwner, (int)petIdTlist[1][j], Pet.Pet_STATE.State_Explore, timeSpan, groupNum);
				}
			}
		}
		Sdk.Print.printString("< -----------------------------------------------探险数据--------------------------------------------------- >");

		Sdk.Print.printString("< -----------------------------------------------农场数据--------------------------------------------------- >");
		// Land is at index 5 and crops at index 6.
		action = homeJsonData[5];
		TinyJSON.JSONObject cropData = homeJsonData[6];
		// Farm science and building levels are set on PetFarm before crops and land are applied.
		petFarm.ScienceLv = scienceLv;
		petFarm.BuildingLv = buildingLv;
		petFarm.SetCropJsonData(cropData);
		// Land data is applied only when the list has entries.
		if (action.Count > 0)
		{
			petFarm.SetLandJsonData(action);
		}
		Sdk.Print.printString("< -----------------------------------------------农场数据--------------------------------------------------- >");
        #endregion

		#region 日志数据初始化
		Sdk.Print.printString("< -----------------------------------------------日志数据--------------------------------------------------- >");
		// Log entries are [javaTime, [act, arg1, arg2, ...]].
		TinyJSON.JSONObject logJd = homeJsonData[7];
		TinyJSON.JSONObject logContent = null;
		for (int i = 0; i < logJd.Count; i++)
		{
			// The time is converted and stored as a boxed long in datas[0], which the sort below
			// and AddHomeLog's sort both cast back to long.
			long logTime = Sdk.Tools.JavaTimeToUnityTime((long)logJd[i][0]);
			logContent = logJd[i][1];
			// PetHomeLog is a struct, so each field is assigned before the value is added to the
			// list.
			PetHomeLog log;
			log.logAct = (int)logContent[0];
			log.datas = new List<object>();
			log.datas.Add(logTime);
			// Arguments after the act code are kept as JSONObject values, from index 1 of the
			// content array.
			for (int j = 1; j < logContent.Count; j++)
			{
				log.datas.Add(logContent[j]);
			}

			// 写入到队列中
			listPetHomeLog.Add(log);
		}

		// Sorted newest first, because the comparer compares r to l. For example, times 100, 300
		// and 200 become 300, 200, 100.
		if (listPetHomeLog.Count > 1)
		{
			listPetHomeLog.Sort((PetHomeLog l, PetHomeLog r) =>
			{  return ((long)r.datas[0]).CompareTo((long)l.datas[0]); });
		}

		Sdk.Print.printString("< -----------------------------------------------日志数据--------------------------------------------------- >");
		#endregion
    }

	/// <summary>
	/// 宠物家园科技建筑数据队列
	/// </summary>
	static public List<ResearchScienceInfo> listRS_Info = new List<ResearchScienceInfo>();

	/// <summary>
	/// 宠物家园商店配置
	/// </summary>
	static private Dictionary<int, PetHomeShopItemInfo> _dcPetHomeShopItemInfo = new Dictionary<int, PetHomeShopItemInfo>();

	/// <summary>
	/// 宠物家园日志内容配置
	/// </summary>
	static private Dictionary<int, string> _dcPetHomeLogTemplates = new Dictionary<int, string>();
    #endregion

    #region 主要属性

    /// <summary>
    /// 家园类型
    /// </summary>
    public Type_PetHome PetHomeType
    {
        // Defaults to Type_HomeOfSelf from the field initialiser; only the friend constructor
        // changes it.
        get
        {
            return petHomeType;
        }
    }

    /// <summary>
    /// 家园拥有者
    /// </summary>
    public object HomeOwner
    {
        get
        {
            // Holds a Role for the player's home and a Friend for a friend's home.
            return homeOwner;
        }
    }

    /// <summary>
    /// 农场对象
    /// </summary>
    public PetFarm PetFarm
    {
        get
        {
            // Set in both constructors, so it is non-null after either one runs.
            return petFarm;
        }
    }
    #endregion

    #region 静态方法

	/// <summary>
    /// 根据拥有者获取家园建筑的等级
    /// </summary>
    /// <param name="role">家园拥有者</param>
    /// <param name="buildingNum">建筑编号</param>
    /// <returns>建筑的等级</returns>
    public static int GetHomeBuildingLv(Role role,int buildingNum)
    {
        // Returns 0 when the role has no PetHome or the number matches no building.
        int retLv = 0;
        if (role.PetHome != null)
        {
            // The number is cut to a byte before matching, so only its low 8 bits count: 263
            // becomes 7 and reads the farm.
            switch ((BuildingNum)(byte)buildingNum)
            {
                case BuildingNum.Building_Explore:
                    retLv = role.PetHome.Lv_ExploreBuilding;
                    break;
                case BuildingNum.Building_Farm:
                    // The farm's level is read from PetFarm.BuildingLv, not from lv_FarmBuilding.
                    retLv = role.PetHome.PetFarm.BuildingLv;
                    break;
                case BuildingNum.Building_Produce:
                    retLv = role.PetHome.Lv_ProduceBuilding;
                    break;
                case BuildingNum.Building_Research:
                    retLv = role.PetHome.Lv_ResearchBuilding;
                    break;
                case BuildingNum.Building_Store:
                    retLv = role.PetHome.Lv_StoreBuilding;
                    break;
                case BuildingNum.Building_Train:
                    retLv = role.PetHome.Lv_TrainBuilding;
                    break;
                case BuildingNum.Building_Work:
                    retLv = role.PetHome.Lv_WorkBuilding;
                    break;
                default:
                    break;
            }
        }
        return retLv;
    }

    /// <summary>
    /// 根据建筑编号获取当前配置 建筑最大等级
    /// </summary>
    /// <param name="buildingNum">建筑编号</param>
	/// <returns>建筑的最大等级</returns>
    public static int GetBuildingMaxLv(int buildingNum)
    {
        // Returns -1 when the number matches no building or the level table has not been loaded.
        int retLv = -1;
        int[] lvArr = null;
        switch ((BuildingNum)(byte)buildingNum)
        {
            case BuildingNum.Building_Explore:
                lvArr = PetExplore.lvArr_Building;
                break;
            case BuildingNum.Building_Farm:
                lvArr = PetFarm.buildingLvDatas;
                break;
            case BuildingNum.Building_Produce:
                lvArr = workshopBuildingLvDatas;
                break;
            case BuildingNum.Building_Research:
                lvArr = researchBuildingLvDatas;
                break;
            case BuildingNum.Building_Store:
                lvArr = PetHome.lvArr_StoreBuilding;
                break;
            case BuildingNum.Building_Train:
                lvArr = PetTrain.lvArr_Building;
                break;
            case BuildingNum.Building_Work:
                lvArr = PetWork.lvArr_Building;
                break;
            default:
                break;
        }
        if (lvArr != null)
        {
            // The last entry of the level table is taken as the maximum, so the config rows must
            // be in rising level order.
            retLv = lvArr[lvArr.Length - 1];
        }
        return retLv;
    }

	/// <summary>
	/// 根据建筑等级获取 建筑开放格数
	/// </summary>
	/// <returns>The build lv open amount.</returns>
	/// <param name="buildingNum">Building number.</param>
	/// <param name="buildingLv">Building lv.</param>
	public static int GetBuildLvOpenAmount(int buildingNum , int buildingLv)
	{
		// Finds the position of buildingLv in the building's level table and returns the amount at
		// the same position in its parallel table. With store levels [1,2,3] and counts [5,8,12],
		// level 2 gives position 1 and returns 8.
		int openAmount = -1;
		int[] tempLvArr = null;
		int[] tempAmountArr = null;
		switch((BuildingNum)(byte)buildingNum)
		{
		case BuildingNum.Building_Explore:
			tempLvArr = PetExplore.lvArr_Building;
			tempAmountArr = PetExplore.explorePetCountArr_Science;
			Sdk.Print.printString( "-- buildingLvs -- > " + tempLvArr + "  ----- > openAmounts ---- >" + tempAmountArr);
			break;
		case BuildingNum.Building_Farm:
			tempLvArr = PetFarm.buildingLvDatas;
			tempAmountArr = PetFarm.buildLvOpenLandAmountDatas;
			break;
		case BuildingNum.Building_Produce:
			tempLvArr = workshopBuildingLvDatas;
			tempAmountArr = workshopRevertPointDatas;
			break;
		case BuildingNum.Building_Research:
			tempLvArr = researchBuildingLvDatas;
			tempAmountArr = researchOpenPetEquipBoxAmountDatas;
			break;
		case BuildingNum.Building_Store:
			tempLvArr = PetHome.lvArr_StoreBuilding;
			tempAmountArr = PetHome.storePetCountArr_StoreBuilding;
			break;
		case BuildingNum.Building_Train:
			tempLvArr = PetTrain.lvArr_Building;
			tempAmountArr = PetTrain.sameTimeTrainPetCountArr_Building;
			break;
		case BuildingNum.Building_Work:
			tempLvArr = PetWork.lvArr_Building;
			tempAmountArr = PetWork.sameTimeWorkPetCountArr_Building;
			break;
		default:
			break;
		}
		if(tempLvArr != null)
		{
			// A negative index, meaning the level is not listed, leaves the result at -1.
			int tempIndex = Sdk.Tools.getIndexByInt(tempLvArr , buildingLv);
			if(-1 < tempIndex)
			{
				// The amount table is read at the same index, so it must be at least as long as
				// the level table.
				openAmount = tempAmountArr[tempIndex];
			}
		}
		return openAmount;
	}

	/// <summary>
	/// 获取建筑升级条件
	/// </summary>
	/// <returns>返回int数组中0号元素为人开放需求角色等级，1号元素为升级需求资源数量</returns>
	/// <param name="buildingNum">Building number.</param>
	/// <param name="buildingLv">Building lv.</param>
	public static int[] GetBuildingUpgradeCondition(int buildingNum , int buildingLv)
	{
		// Both values stay -1 when the building is unknown or the level is not in its table.
		int[] upgradeCData = new int[2]{-1 , -1};
		int[] tempLvArr = null;
		int[] tempOpenNeedLvArr = null;
		int[] tempUpgradeNeedAmountArr = null;
		switch((BuildingNum)(byte)buildingNum)
		{
		case BuildingNum.Building_Explore:
			tempLvArr = PetExplore.lvArr_Building;
			tempOpenNeedLvArr = PetExplore.openNeedRoleLvArr_Building;
			tempUpgradeNeedAmountArr = PetExplore.lvUpNeedStuffArr_Building;
			break;
		case BuildingNum.Building_Farm:
			tempLvArr = PetFarm.buildingLvDatas;
			tempOpenNeedLvArr = PetFarm.buildingOpenLvDatas;
			tempUpgradeNeedAmountArr = PetFarm.buildUpgradeNeedDatas;
			break;
		case BuildingNum.Building_Produce:
			tempLvArr = workshopBuildingLvDatas;
			tempOpenNeedLvArr = workshopOpenNeedLvDatas;
			tempUpgradeNeedAmountArr = workshopUpgradeNeedDatas;
			break;
		case BuildingNum.Building_Research:
			tempLvArr = researchBuildingLvDatas;
			tempOpenNeedLvArr = researchOpenNeedLvDatas;
			tempUpgradeNeedAmountArr = researchUpgradeNeedAmountDatas;
			break;
		case BuildingNum.Building_Store:
			tempLvArr = PetHome.lvArr_StoreBuilding;
			tempOpenNeedLvArr = PetHome.openNeedRoleLvArr_StoreBuilding;
			tempUpgradeNeedAmountArr = PetHome.lvUpNeedStuffArr_StoreBuilding;
			break;
		case BuildingNum.Building_Train:
			tempLvArr = PetTrain.lvArr_Building;
			tempOpenNeedLvArr = PetTrain.openNeedRoleLvArr_Building;
			tempUpgradeNeedAmountArr = PetTrain.lvUpNeedStuffArr_Building;
			break;
		case BuildingNum.Building_Work:
			tempLvArr = PetWork.lvArr_Building;
			tempOpenNeedLvArr = PetWork.openNeedRoleLvArr_Building;
			tempUpgradeNeedAmountArr = PetWork.lvUpNeedStuffArr_Building;
			break;
		default:
			break;
		}

		if(tempLvArr != null)
		{
			// The required role level and the upgrade cost come from the same row as the matched
			// level.
			int tempIndex = Sdk.Tools.getIndexByInt(tempLvArr , buildingLv);
			if(-1 < tempIndex)
			{
				upgradeCData[0] = tempOpenNeedLvArr[tempIndex];
				upgradeCData[1] = tempUpgradeNeedAmountArr[tempIndex];
			}
		}

		return upgradeCData;
	}

    /// <summary>
    /// 根据建筑类型增加相应建筑的等级
    /// </summary>
    /// <param name="role">宠物家园主人</param>
    /// <param name="buildingNum">建筑类型</param>
    /// <param name="value">增加的量</param>
    public static void AddBuildingLv(Role role, int buildingNum, int value)
    {
        // Does nothing when the role has no PetHome. The value is added without limits, so a
        // negative value lowers the level.
        if (role.PetHome != null)
        {
            switch ((BuildingNum)(byte)buildingNum)
            {
                case BuildingNum.Building_Explore:
                    role.PetHome.Lv_ExploreBuilding += value;
                    break;
                case BuildingNum.Building_Farm:
                    if (role.PetHome.PetFarm != null)
                    {
                        // The farm path also calls CheckLandOpen and mirrors the change into
                        // lv_FarmBuilding. If PetFarm is null, the farm level is left unchanged.
                        role.PetHome.PetFarm.BuildingLv += value;
						role.PetHome.PetFarm.CheckLandOpen();
						
						// 同步记录家园中的农场建筑等级
						role.PetHome.lv_FarmBuilding += value;
                    }
                    break;
                case BuildingNum.Building_Produce:
                    role.PetHome.Lv_ProduceBuilding += value;
                    break;
                case BuildingNum.Building_Research:
                    role.PetHome.Lv_ResearchBuilding += value;
                    break;
                case BuildingNum.Building_Store:
                    role.PetHome.Lv_StoreBuilding += value;
                    break;
                case BuildingNum.Building_Train:
                    role.PetHome.Lv_TrainBuilding += value;
                    break;
                case BuildingNum.Building_Work:
                    role.PetHome.Lv_WorkBuilding += value;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 通过宠物id查到并改变相应宠物的状态
    /// </summary>
    /// <param name="role"></param>
    /// <param name="petId"></param>
    /// <param name="state"></param>
    /// <param name="stateEndTime"></param>
    public static void ChangePetStateById(Role role, int petId, Pet.Pet_STATE state, long stateEndTime,object extendData = null)
    {
		// Searches role.Pets linearly by Id and changes only the first match; null entries are
		// skipped, and an unknown id changes nothing.
		if(role != null && role.Pets != null)
		{
			for (int i = 0; i < role.Pets.Count; i++)
			{
				if(role.Pets[i] != null)
				{
					if (petId == role.Pets[i].Id)
					{
						if (state == Pet.Pet_STATE.State_Explore)
						{
							// For explore, extendData must be a boxed int team number. The
							// remaining time is (stateEndTime − server time)/1000, so 1,060,000
							// against 1,000,000 gives 60. The pet's own timer is then set to zero,
							// because PetExplore keeps the timing.
							int exploreTeamAndCurTimeDValue = (int)extendData;
							PetExplore.SetExploreTeam(exploreTeamAndCurTimeDValue,role.Pets[i],(stateEndTime - GameData.GetServerTime())/1000);
							role.Pets[i].ChangePetWorkState(state, 0, 0);
						}
						else
						{
							// For every other state extendData must be a boxed long, because it is
							// unboxed directly.
							long stateReceiveTime = (long)extendData;
							// The main role's pets always receive 0 as their receive time,
							// whatever was passed.
							if (role.Equals(GameData.mainRole))
							{stateReceiveTime = 0L;}
							role.Pets[i].ChangePetWorkState(state, stateEndTime, stateReceiveTime);
						}
						break;
					}
				}
			}
		}
    }
    #endregion

    #region WorkShop 作业室
	/// <summary>
	/// Direct access to the store level that the own-home constructor and AddBuildingLv write.
	/// </summary>
	public int Lv_StoreBuilding
	{
		get
		{
			return lv_StoreBuilding;
		}
		set
		{
			lv_StoreBuilding = value;
		}
	}

	/// <summary>
	/// 通过宠物站建筑等级读取宠物站的宠物开放数量
	/// </summary>
	/// <returns>The store pet amount by store lv.</returns>
	public int GetStorePetAmountByStoreLv()
	{
		// Looks up the current store level in the store level table and returns the count at the
		// same position. It returns 0 when the level is not listed or the count table is not
		// loaded.
		int index = Sdk.Tools.getIndexByInt(lvArr_StoreBuilding , Lv_StoreBuilding);
		if(-1 < index && storePetCountArr_StoreBuilding != null)
		{
			return storePetCountArr_StoreBuilding[index];
		}

		return 0;
	}

    /// <summary>
    /// 训练室建筑等级
    /// </summary>
    public int Lv_TrainBuilding
    {
        get
        {
            return this.lv_TrainBuilding;
        }
        set
        {
            this.lv_TrainBuilding = value;
        }

    }

    /// <summary>
    /// 训练室科技等级
    /// </summary>
    public int Lv_TrainScience
    {
        get
        {
            return this.lv_TrainScience;
        }
        set
        {
            this.lv_TrainScience = value;
        }

    }

    /// <summary>
    /// 工场建筑等级
    /// </summary>
    public int Lv_WorkBuilding
    {
        get
        {
            return this.lv_WorkBuilding;
        }
        set
        {
            this.lv_WorkBuilding = value;
        }

    }
    
    /// <summary>
    /// 工场科技等级
    /// </summary>
    public int Lv_WorkScience
    {
        get
        {
            return this.lv_WorkScience;
        }
        set
        {
            this.lv_WorkScience = value;
        }

    }

    /// <summary>
    /// 探险室建筑等级
    /// </summary>
    public int Lv_ExploreBuilding
    {
        get
        {
            return this.lv_ExploreBuilding;
        }
        set
        {
            this.lv_ExploreBuilding = value;
        }

    }

    /// <summary>
    /// 探险室科技等级
    /// </summary>
    public int Lv_ExploreScience
    {
        get
        {
            return this.lv_ExploreScience;
        }
        set
        {
            this.lv_ExploreScience = value;
        }

    }

    /// <summary>
    /// 合成室建筑等级
    /// </summary>
    public int Lv_ProduceBuilding
    {
        get
        {
            return this.lv_ProduceBuilding;
        }
        set
        {
            this.lv_ProduceBuilding = value;
        }

    }

    /// <summary>
    /// 合成室科技等级
    /// </summary>
    public int Lv_ProduceScience
    {
        get
        {
            return this.lv_ProduceScience;
        }
        set
        {
            this.lv_ProduceScience = value;
        }

    }

    /// <summary>
    /// 当前工作室开放的栏位数量
    /// </summary>
    public int WorkShopOpenAmount
    {
        get
        {
            return workShopOpenAmount;
        }
        set
        {
            workShopOpenAmount = value;
        }
    }

    /// <summary>
    /// 研发室建筑等级
    /// </summary>
    public int Lv_ResearchBuilding
    {
        get
        {
            return this.lv_ResearchBuilding;
        }
        set
        {
            this.lv_ResearchBuilding = value;
        }
    }

    /// <summary>
    /// 研发室科技等级
    /// </summary>
    public int Lv_ResearchScience
    {
        get
        {
            return this.lv_ResearchScience;
        }
        set
        {
            this.lv_ResearchScience = value;
        }
    }

    /// <summary>
    /// 农场建筑等级
    /// </summary>
    public int Lv_FarmBuilding
    {
        // In this class only AddBuildingLv and OpenBuildingByUIState write this field; the
        // own-home constructor writes the farm level to PetFarm instead.
        get
        {
            return this.lv_FarmBuilding;
        }
        set
        {
            this.lv_FarmBuilding = value;
        }
    }

    /// <summary>
    /// 农场科技等级
    /// </summary>
    public int Lv_FarmScience
    {
        get
        {
            return this.lv_FarmScience;
        }
        set
        {
            this.lv_FarmScience = value;
        }
    }
    #endregion

	#region WorkShop 储物柜
	/// <summary>
	/// 研发师工坊储物柜的物品数据队列
	/// </summary>
	public class WorkShopItem
	{
		/// <summary>
		/// 物品类型
		/// </summary>
		public int type;
		
		/// <summary>
		/// 物品唯一编号
		/// </summary>
		public int num;
		
		/// <summary>
		/// 物品数量
		/// </summary>
		public int count;
		
		/// <summary>
		/// 物品需求数量
		/// </summary>
		public int needAmount;
		
		/// <summary>
		/// 物品状态
		/// </summary>
		public bool soldOut;
		
	}

	/// <summary>
	/// 设置工作室的物品
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="soldItem">Sold item.</param>
	public void SetWorkShopItem(TinyJSON.JSONObject item, TinyJSON.JSONObject soldItem)
	{
		// soldItem holds positions in the item array, not item numbers: soldOut.Contains(i) tests
		// the loop index. With soldItem [0,2], the items at positions 0 and 2 are marked sold.
		List<int> soldOut = new List<int>();
		// 从服务器获取卖完的物品题目
		for (int i = 0;i < soldItem.Count;i++)
		{
			soldOut.Add((int)soldItem[i]);
		}
		WorkShopItem tempWSItem;
		for (int i = 0;i < item.Count;i++)
		{
			// Each item entry is [type, num, count, needAmount]. Entries are appended to
			// listWorkShopItem, and entries already there stay.
			tempWSItem = new WorkShopItem();
			tempWSItem.type = (int)item[i][0];
			tempWSItem.num = (int)item[i][1];
			tempWSItem.count = (int)item[i][2];
			tempWSItem.needAmount = (int)item[i][3];
			tempWSItem.soldOut = soldOut.Contains(i);

			// 保存当前物品栏项目
			listWorkShopItem.Add(tempWSItem);
		}
	}

	/// <summary>
	/// 记录运行中的家园作业室物品队列
	/// </summary>
	public List<WorkShopItem> listWorkShopItem = new List<WorkShopItem>();


	/// <summary>
	/// One exchange entry of a research level, parsed from "id,cost" pairs in ReadFileData.
	/// </summary>
	public class RS_ExchangeItem
	{
		/// <summary>
		/// 商品Id，
		/// 商品为碎片或成品。
		/// </summary>
		public int id;
		
		/// <summary>
		/// 需要存储池碎片的数量
		/// </summary>
		public int cost;

		/// <summary>
		/// 当前设备品质
		/// </summary>
		public int quality
		{
			get
			{
				// Quality is worked out on each read from the id through Pet_Equip, so it follows
				// the equipment table rather than a stored value.
				return Pet_Equip.GetEquipQuility(id);
			}
		}
	}
	
	/// <summary>
	/// 研发师工坊研发师信息
	/// </summary>
	public class ResearchScienceInfo
	{
		/// <summary>
		/// 当前研发师等级
		/// </summary>
		public int lv;
		
		/// <summary>
		/// 需求研发室开启等级
		/// </summary>
		public int openLv;
		
		/// <summary>
		/// 兑换物品数据队列
		/// </summary>
		public List<RS_ExchangeItem> items;
		
		/// <summary>
		/// 升级所需铜币数量
		/// </summary>
		public int lvUpCost;

		/// <summary>
		/// items is created here so the config parser can add exchange entries straight away.
		/// </summary>
		public ResearchScienceInfo()
		{
			items = new List<RS_ExchangeItem>();
		}
	}
	#endregion

	#region 家园建筑数据
	/// <summary>
	/// 家园建筑数据
	/// </summary>
	public class PetHomeBuilding
	{
		/// <summary>
		/// 建筑编号
		/// </summary>
		public int buildingNum;

		/// <summary>
		/// 建筑等级
		/// </summary>
		private int buildingLv;

		/// <summary>
		/// 科技等级
		/// </summary>
		public int scienceLv;

		/// <summary>
		/// 建筑是否开启
		/// </summary>
		public bool isOpen;

		/// <summary>
		/// 扩展数据
		/// </summary>
		public object extendData;

		/// <summary>
		/// isOpen starts false and becomes true only through the BuildingLv setter.
		/// </summary>
		public PetHomeBuilding(int buildingNum)
		{
			this.buildingNum = buildingNum;
		}

		/// <summary>
		/// 建筑等级，设置后建筑即为开启状态
		/// </summary>
		public int BuildingLv
		{
			get
			{
				return buildingLv;
			}
			set
			{
				buildingLv = value;
				// Any assigned level, including 0, marks the building as open.
				isOpen = true;
			}
		}
	}

	/// <summary>
	/// 作业室建筑等级信息
	/// </summary>
	public class ProduceBuildingLevelInfo
	{
		public int lv;
		public int opelLv;
		public int recoverPoint;
		public int cost;
	}

	/// <summary>
	/// 作业室科技等级信息
	/// </summary>
	public class ProduceScienceLevelInfo
	{
		public int lv;
		public int opelLv;
		public int exchangeNum;
		public int cost;
	}
	#endregion

	#region 宠物家园日志
	/// <summary>
	/// 宠物家园商店信息队列
	/// </summary>
	public class PetHomeShopItemInfo
	{
		public int num;
		public string name;
		public int id;
		public int needAmount;
	}

	#region 宠物家园日志枚举数据
	/// <summary>
	/// 宠物家园类型
	/// </summary>
	public enum Type_PetHome
	{
		/// <summary>
		/// Used as the value of GetCurEnterPetHomeType: 1 for own home, 2 for friend home, and -1
		/// when no home is entered.
		/// </summary>
		Type_HomeOfSelf = 1,			// 自己的家园
		Type_HomeOfFriend = 2			// 好友的家园
	}

	/// <summary>
	/// 宠物家园筑物类型
	/// </summary>
	public enum BuildingNum : byte
	{
		/// <summary>
		/// These values match the literal numbers 1 to 7 that the own-home constructor maps to
		/// level fields.
		/// </summary>
		Building_Store = 1,				// 仓库
		Building_Train = 2,				// 训练室
		Building_Work = 3,				// 工场
		Building_Explore = 4,			// 探险室
		Building_Produce = 5,			// 作业室
		Building_Research = 6,			// 研发师工坊
		Building_Farm = 7				// 农场
	}

	/// <summary>
	/// 宠物家园积分操作类型
	/// </summary>
	public enum PH_Score_type : int
	{
		/// <summary>
		/// GetPetHomeScoreByOperate looks these int values up in homeOperateNumDatas, which the
		/// pethome_score config section fills.
		/// </summary>
		PH_Score_None							= 0,	// 无类型
		PH_Score_Building						= 1,	// 家园升级建筑
		PH_Score_Plant							= 2,	// 家园种植宠物
		PH_Score_WorkStudio						= 3,	// 家园作业室物品制作
		PH_Score_Research						= 4,	// 家园研发师工坊升级
		PH_Score_Train							= 5,	// 家园训练室宠物训练
		PH_Score_Working						= 6,	// 家园工厂宠物打工
		PH_Score_Adventure						= 7,	// 家园探险宠物
		PH_Score_Farm							= 8,	// 家园农场放置
		PH_Score_Friend_wakePet					= 9,	// 叫醒好友宠物
		PH_Score_Friend_Help					= 10,	// 帮忙完成好友农场宠物焦虑的事件操作
	}

	/// <summary>
	/// 宠物家园日志数据
	/// 根据每一ths数据均为升建筑，升科技，升宠物，获取积分，兑换商品几个类型。
	/// 需要做到记录每一步所做的操作（或者只记录同步返回的操作）。
	/// </summary>
	public enum HomeLogAct
	{
		DEFAULT,								// 只改积分，不记日志（日志类型从1起，与日志模板行号一致）
		/// <summary>
		/// The value 1 keys the first note line, because ReadFileData stores templates from key 1.
		/// DEFAULT is 0 and has no template, so AddHomeLog ignores it.
		/// </summary>
		LogAct_ShopSpend,						// 家园购物商品获取
		LogAct_ObtainTrainAwards,				// 家园训练宠物结算时更新获取到的训练奖励信息
		LogAct_ObtainWorkAwards,				// 家园打工宠物结算时更新获取到的打工奖励信息
		LogAct_ObtainExploreAwards,				// 家园探险宠物结算时更新获取到的 宠物装备和道具
		LogAct_GatherCrop,						// 家园农场采摘
		LogAct_WakeUpFriendzPet,				// 叫醒好友家园宠物
		LogAct_WeedForFriendFarm,				// 除草好友宠物农场
		LogAct_DisinfectForFriendFarm,			// 除虫好了宠物农场
        LogAct_WaterFromSelfzFarm,              // 浇水自己宠物农场
		LogAct_UpgradeBuildingLevel,			// 升级建筑等级
		LogAct_ExchangInWorkStudio,				// 兑换工场中的物品,经验
	}

	/// <summary>
	/// 宠物家园操作产生Buddle的类型
	/// </summary>
	public enum HomeBuddleOperateType
	{
		/// <summary>
		/// These int values are looked up in homeBuddleOperateNumDatas to find stamina cost, timing
		/// and bubble path.
		/// </summary>
		HomeBuddleOperate_Awake		= 1,		// 敲醒宠物
		HomeBuddleOperate_Weed		= 2,		// 除草
		HomeBuddleOperate_Disinfect	= 3,		// 灭虫
		HomeBuddleOperate_Water		= 4			// 浇水
	}

	/// <summary>
	/// 宠物家园日志格式
	/// </summary>
	public struct PetHomeLog
	{
		/// <summary>
		/// datas[0] is always the time as a boxed long, and the sort comparers depend on it.
		/// </summary>
		public int logAct;
		public List<object> datas;
	}

	#endregion


	#region 家园日志属性
	/// <summary>
	/// 返回当前宠物家园商店的配置资料
	/// </summary>
	static public Dictionary<int ,PetHomeShopItemInfo> PH_ShopItemInfo
	{
		get
		{
			// Returns the shared static dictionary itself, so changes made by a caller are seen
			// everywhere.
			return _dcPetHomeShopItemInfo;
		}
	}
	
	/// <summary>
	/// 宠物家园日志内容模板
	/// </summary>
	static public Dictionary<int , string> PH_NoteTemplates
	{
		get
		{
			// Keys run from 1 upward in the order of the lines in the notes config section.
			return _dcPetHomeLogTemplates;
		}
	}
		
	/// <summary>
	/// 好友家园日志队列
	/// </summary>
	public List<PetHomeLog> listPetHomeLog = new List<PetHomeLog>();

	/// <summary>
	/// 添加一条家园日志，并按时间倒序排列
	/// </summary>
	/// <param name="logAct">日志类型</param>
	/// <param name="args">日志数据，首个元素为时间</param>
	public void AddHomeLog(HomeLogAct logAct, params object[] args)
	{
		// A log is added only when a template exists for its act code, so DEFAULT (0) is never
		// recorded.
		if (_dcPetHomeLogTemplates != null)
		{
			int act = (int)logAct;
			if (_dcPetHomeLogTemplates.ContainsKey(act))
			{
				PetHomeLog log;
				log.logAct = act;
				log.datas = new List<object>();
				// args[0] must be the time as a long, because the sort casts datas[0] to long; a
				// null args array leaves datas empty.
				for (int i = 0; args != null && i < args.Length; i++)
				{
					log.datas.Add(args[i]);
				}

				listPetHomeLog.Add(log);
				// The whole list is sorted again after each add, newest first, by comparing r's
				// time to l's.
				listPetHomeLog.Sort((PetHomeLog l, PetHomeLog r) =>
				{  return ((long)r.datas[0]).CompareTo((long)l.datas[0]); });
			}
		}
	}

	#endregion
	#endregion

    #region 逻辑相关
    #region 公共的一些方法

    /// <summary>
    /// 设置宠物家园建筑物的显示状态
    /// </summary>
    /// <param name="petHome">主角或好友的宠物家园对象</param>
    static public void SetBuildingOpenState(PetHome petHome)
    {
        // Must run after ReadFileData, because it reads modelArr2_Building, and before
        // InitPetHomeAgent, which works on curEnterPetHome.
        Sdk.Print.printString("< --------------------------- 家园设置开启 --------------------------- >");

        // Clear removes the previous home's agents and sets curEnterPetHome to null before the new
        // home is recorded.
        Clear();

        curEnterPetHome = petHome;

        // homeBuildingGroups gets one row per configured building; rows with no model list stay
        // null.
        string modelName = null;

        // 设置9个Obj
        homeBuildingGroups = new PickableObject[modelArr2_Building.Length][];

        // 双重防护
        if (curEnterPetHome != null)
        {
            Transform bakObj;

            PickableObject[] bakObjs;

            // Each model name of building j is looked up under Root_MapObj. A missing transform or
            // PickableObject leaves a null slot in that building's group.
            for (int j = 0; j < modelArr2_Building.Length; j++)
            {
                if (modelArr2_Building[j] != null)
                {
                    bakObjs = new PickableObject[modelArr2_Building[j].Length];
                    for (int i = 0; i < modelArr2_Building[j].Length; i++)
                    {
                        modelName = modelArr2_Building[j][i];
                        // Transform.Find searches the children of the map root by name or by a
                        // slash-separated path.
                        bakObj = Games.Game.GetInstance().Root_MapObj.transform.Find(modelName);
                        if (null != bakObj)
                        {
                            // 拿出所有脚本
                            bakObjs[i] = bakObj.GetComponent<PickableObject>();
                            if (null != bakObjs[i])
                            {
                                // 判断是否是自己的家园，如果是所有者自己家园，通过等级限制开启建筑
                                if (GetCurEnterPetHomeType() == 1)
                                {
                                    // In the player's own home, CheckFunctionOpen returning null
                                    // means the building is usable (Normal). Any returned message
                                    // disables it.
                                    Role ownHomeRole = (Role)curEnterPetHome.homeOwner;
                                    if (ownHomeRole != null)
                                    {
                                        string str = FunctionModule.CheckFunctionOpen(ownHomeRole, functionIdArr_Building[j]);
                                        if (str == null)
                                        {
                                            // 无限制，直接就设置状态为普通状态
                                            bakObjs[i].state = PickableObject.PickableState.kPSNormal;
                                        }
                                        else
                                        {
                                            // 等级不足，直接就设置状态为禁用状态
                                            bakObjs[i].state = PickableObject.PickableState.kPSDisabled;
                                        }
                                    }
                                }
                                else if (GetCurEnterPetHomeType() == 2)
                                {
                                    // 所有访问好友家园，通过是否建好终端设置是否开放状态
                                    if (curEnterPetHome.buildingOfFriend[j].isOpen)
                                    {
                                        // In a friend's home the building's isOpen flag decides;
                                        // this needs buildingOfFriend[j] to line up with row j,
                                        // which holds because both follow config row order.
                                        bakObjs[i].state = PickableObject.PickableState.kPSNormal;
                                    }
                                    else
                                    {
                                        bakObjs[i].state = PickableObject.PickableState.kPSDisabled;
                                    }
                                }
                            }
                        }

                    }
                    // The group is stored even if some of its slots are null.
                    homeBuildingGroups[j] = bakObjs;
                }
            }
        }

        Sdk.Print.printString("< --------------------------- 家园设置开启 --------------------------- >");
    }

    /// <summary>
    /// 初始化家园宠物到家园天地，需要清理的时候，上一家园也要清理
    /// </summary>
    static public void InitPetHomeAgent()
    {
        // Does nothing when no home has been entered. The first call creates and loads the agent
        // manager; later calls drop the agent references and clear every agent first.
        if (curEnterPetHome != null)
        {
            if (curEnterPetHome.homeMgrAgent == null)
            {
                curEnterPetHome.homeMgrAgent = new HPMgrAgents();
                curEnterPetHome.homeMgrAgent.Load();
            }
            else
            {
                // 建议每次清空所有队列
                curEnterPetHome.farmAgents = null;
                curEnterPetHome.trainAgent = null;
                curEnterPetHome.workAgent = null;
                curEnterPetHome.freeAgents = null;
                Sdk.Print.printString(" --- > InitPetHomeAgent  ----- > 清除所有地图宠物");
                curEnterPetHome.homeMgrAgent.ClearAllAgents();
            }

            // Collects pets that are planting, for the farm agents.
            List<Pet> petCatArr = new List<Pet>();

            Pet trainPet = null;
            Pet workPet = null;

            List<Pet> curPets = null;
            // The player's own home uses the owner Role's pets; a friend's home uses the pets
            // built from the friend's data.
            if (GetCurEnterPetHomeType() == 1)
            {
                curPets = ((Role)curEnterPetHome.HomeOwner).Pets;
            }
            else if (GetCurEnterPetHomeType() == 2)
            {
                curPets = curEnterPetHome.petsInHomeOfFriend;
            }

            if (curPets != null && curPets.Count >= 0)
            {
                // 判断农里是否有宠物
                if (petCatArr.Count <= 3)
                {
                    // Takes up to the first 3 planting pets in list order.
                    for (int i = 0; i < curPets.Count; i++)
                    {
                        if (curPets[i].CurState == Pet.Pet_STATE.State_Plant)
                        {
                            petCatArr.Add(curPets[i]);
                            if (petCatArr.Count >= 3)
                            {
                                break;
                            }
                        }

                    }
                }


                // 开始寻找家园中的训练宠物
                if (trainPet == null)
                {
                    // Only the first training pet gets an agent, because the home shows one
                    // trainer.
                    for (int i = 0; i < curPets.Count; i++)
                    {
                        if (curPets[i].CurState == Pet.Pet_STATE.State_Train)
                        {
                            trainPet = curPets[i];
                            break;
                        }
                    }
                }

                // 开始寻找家园中的打工宠物
                if (workPet == null)
                {
                    // Only the first working pet gets an agent.
                    for (int i = 0; i < curPets.Count; i++)
                    {
                        if (curPets[i].CurState == Pet.Pet_STATE.State_Work)
                        {
                            workPet = curPets[i];
                            break;
                        }
                    }
                }

                // Up to 3 free pets are collected for walking agents.
                List<Pet> freePetArr = null;

                // 判断有无空闲宠物
                for (int i = 0; i < curPets.Count; i++)
                {
                    if (curPets[i].CurState == Pet.Pet_STATE.State_Free)
                    {
                        if (freePetArr == null)
                        {
                            freePetArr = new List<Pet>();
                        }
                        freePetArr.Add(curPets[i]);
                        if (freePetArr.Count >= 3)
                        {
                            break;
                        }
                    }
                }

                // --------------------- 设置空闲宠物
                if (freePetArr != null)
                {
                    curEnterPetHome.freeAgents = new List<HPAgent>();
                    // Agents are spawned by each pet's Number, not its Id, while the UILink
                    // attached below keeps the Pet itself.
                    int[] petNumArr = new int[freePetArr.Count];
                    Sdk.Print.printString(" -- > numArr.Length = " + petNumArr.Length);
                    for (int i = 0; i < freePetArr.Count; i++)
                    {
                        petNumArr[i] = freePetArr[i].Number;
                    }

                    // The string key chooses the agent behaviour; the result list is read by
                    // index, in step with freePetArr.
                    curEnterPetHome.freeAgents = curEnterPetHome.homeMgrAgent.SpawnByIds("散步", petNumArr);

                    for (int i = 0; i < curEnterPetHome.freeAgents.Count; i++)
                    {
                        HPAgent agent = curEnterPetHome.freeAgents[i];
                        // Unity's bool conversion is false for a null or destroyed agent, which is
                        // then skipped.
                        if (agent)
                        {
                            UILink link = agent.gameObject.GetComponent<UILink>();
                            if (link)
                            {
                                // An agent that already has a UILink keeps its link and is not
                                // relinked.
                                continue;
                            }

                            link = agent.gameObject.AddComponent<UILink>();
                            link.LinkObject = freePetArr[i];
                        }
                    }
                }
            }


            // --------------------- 设置农场宠物
            Sdk.Print.printString(" --- > farmPetArr.Count = " + petCatArr.Count);
            // Farm agents are spawned only when planting pets were found; each is linked to its
            // pet and put to sleep if the pet is lazing.
            if (petCatArr.Count != 0)
            {
                int[] farmPetNumArr = new int[petCatArr.Count];
                for (int i = 0; i < petCatArr.Count; i++)
                {
                    farmPetNumArr[i] = petCatArr[i].Number;
                    Sdk.Print.printString("farmPetNumArr[" + i + "] =  " + farmPetNumArr[i]);
                }
                Sdk.Print.printString(" ---- > 装载务农 --- > " + farmPetNumArr);

                curEnterPetHome.farmAgents = curEnterPetHome.homeMgrAgent.SpawnByIds("务农", farmPetNumArr);
                // Indexes farmAgents by petCatArr positions, so SpawnByIds must return one agent
                // per number passed.
                for (int i = 0; i < petCatArr.Count; i++)
                {
                    HPAgent agent = curEnterPetHome.farmAgents[i];
                    if (agent)
                    {

                        UILink link = agent.gameObject.GetComponent<UILink>();
                        if (link)
                        {
                            continue;
                        }

                        link = agent.gameObject.AddComponent<UILink>();
                        link.LinkObject = petCatArr[i];
                        if (petCatArr[i].IsLazing)
                        {
                            agent.Sleep();
                        }
                    }
                }
            }


            // --------------------- 设置训练宠物
            Sdk.Print.printString(" --- > trainPet = " + trainPet);
            if (trainPet != null)
            {
                // Spawns a single trainer and takes element [0] of the returned list.
                curEnterPetHome.trainAgent = curEnterPetHome.homeMgrAgent.SpawnByIds("训练", new int[] { trainPet.Number })[0];
                Sdk.Print.printString(" ---- > 装载训练 --- > " + trainPet.Number);
                if (curEnterPetHome.trainAgent)
                {
                    // The train and work agents get a new UILink without the existing-link check
                    // used for walking and farm agents.
                    UILink link = curEnterPetHome.trainAgent.gameObject.AddComponent<UILink>();
                    link.LinkObject = trainPet;
                    if (trainPet.IsLazing)
                    {
                        curEnterPetHome.trainAgent.Sleep();
                    }
                }
            }
            
            // --------------------- 设置打工宠物
            Sdk.Print.printString(" --- > workPet = " + workPet);
            if (workPet != null)
            {
                curEnterPetHome.workAgent = curEnterPetHome.homeMgrAgent.SpawnByIds("打工", new int[] { workPet.Number })[0];
                Sdk.Print.printString(" ---- > 装载打工 --- > " + workPet.Number);
                if (curEnterPetHome.workAgent)
                {
                    UILink link = curEnterPetHome.workAgent.gameObject.AddComponent<UILink>();
                    link.LinkObject = workPet;
                    if (workPet.IsLazing)
                    {
                        curEnterPetHome.workAgent.Sleep();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 初始化家园农场土地上面的危险动画
    /// </summary>
    static public void InitHomeDebuffBuddle()
    {
        // Needs curEnterPetHome to be set. Each farm land rebuilds its debuff bubble, and null
        // lands are logged and skipped.
        for (int i = 0; curEnterPetHome.petFarm.farmLands != null && i < curEnterPetHome.petFarm.farmLands.Count; i++)
        {
            if (curEnterPetHome.petFarm.farmLands[i] == null)
            {
				Sdk.Print.printError("curEnterPetHome.petFarm.farmLands[" + i + "] = " + (curEnterPetHome.petFarm.farmLands[i]));
                continue;
            }
            curEnterPetHome.petFarm.farmLands[i].InitDebuffBuddle();
        }
    }

    /// <summary>
    /// 改变家园agent的状态
    /// </summary>
    /// <param name="pet">状态发生改变的宠物</param>
    /// <param name="fromState">从哪种状态改变 </param>
    /// <param name="toState">至到哪种状态改变 </param>
    static public void ChangePetHomeAgent(Pet pet, Pet.Pet_STATE fromState, Pet.Pet_STATE toState)
    {
        // Runs only while the game is in the pet home scene, then returns at once for a null pet.
        if (!Games.Game.GetInstance().isInPetHome)
        {
            return;
        }

        HPAgent agent = null;
        UILink link = null;
        //设置空闲变化的宠物
        int delIndex = -1;
        bool hasFind = false;
        if (pet == null)
        {
            return;
        }

        // A pet turning free always gets a walking agent when fewer than 6 slots are used, or when
        // a null slot exists among the first 6; with all 6 slots filled it gets none.
        if (toState == Pet.Pet_STATE.State_Free)
        {
            // 加入新空闲宠物
            if (curEnterPetHome.freeAgents == null)
            {
                curEnterPetHome.freeAgents = new List<HPAgent>();
            }

            if (curEnterPetHome.freeAgents.Count < 6)
            {
                // The spawned agent is linked to the pet so later searches can match by Id.
                agent = curEnterPetHome.homeMgrAgent.SpawnByIds("散步", new int[] { pet.Number })[0];
                link = agent.gameObject.AddComponent<UILink>();
                link.LinkObject = pet;
                curEnterPetHome.freeAgents.Add(agent);
            }
            else
            {
                for (int j = 0; j < 6; j++)
                {
                    if (null == curEnterPetHome.freeAgents[j])
                    {
                        agent = curEnterPetHome.homeMgrAgent.SpawnByIds("散步", new int[] { pet.Number })[0];
                        link = agent.gameObject.AddComponent<UILink>();
                        link.LinkObject = pet;
                        curEnterPetHome.freeAgents[j] = agent;
                        break;
                    }
                }
            }

            // ------------------------------从务农到空闲
            if (fromState == Pet.Pet_STATE.State_Plant)
            {
                // Leaving the farm: the agent linked to this pet is destroyed and its slot becomes
                // null, then it is refilled with a main-role pet that is in store, planting, and
                // has no farm agent yet.
                if (curEnterPetHome.farmAgents != null)
                {
                    Sdk.Print.printString(" --- > 清除农田 -- > pet.name = " + pet.Name + " ---- > pet.num = " + pet.Number + " --- > pet.id = " + pet.Id);
                    for (int i = 0; i < curEnterPetHome.farmAgents.Count; i++)
                    {
                        agent = curEnterPetHome.farmAgents[i];
                        if (agent)
                        {
                            link = agent.gameObject.GetComponent<UILink>();
                            // Every farm agent must carry a UILink whose LinkObject is a Pet, or
                            // the cast fails.
                            Pet agentPet = (Pet)link.LinkObject;
                            Sdk.Print.printString(" --- > 搜索 --- >agentPet.name = " + agentPet.Name + " ---- > agentPet.num = " + agentPet.Number + " --- > agentPet.id = " + agentPet.Id);
                            if (pet.Id == agentPet.Id)
                            {
                                // DestroyImmediate removes the object at once, so the later Unity
                                // null checks in this same call already see the agent as gone.
                                GameObject.DestroyImmediate(agent.gameObject);
                                curEnterPetHome.farmAgents[i] = null;
                                agent = null;
                                delIndex = i;
                                Sdk.Print.printString(" --- > 找到 --- > delIndex = " + delIndex);
                                break;
                            }
                        }
                    }

                    // 搜寻场景中是否有正在务农的队员NPC
                    if (-1 < delIndex)
                    {
                        // The refill candidates come from GameData.mainRole.Pets, scanned in
                        // order, and the first eligible pet takes the freed slot.
                        for (int i = 0; i < GameData.mainRole.Pets.Count; i++)
                        {
                            if (GameData.mainRole.Pets[i].Position_Pet == Position_Pet.Position_InStore
                                && GameData.mainRole.Pets[i].CurState == Pet.Pet_STATE.State_Plant)
                            {
                                hasFind = false;
                                for (int j = 0; j < curEnterPetHome.farmAgents.Count; j++)
                                {
                                    agent = curEnterPetHome.farmAgents[j];
                                    if (agent)
                                    {
                                        link = agent.gameObject.GetComponent<UILink>();
                                        Pet agentPet = (Pet)link.LinkObject;
                                        if (GameData.mainRole.Pets[i].Id == agentPet.Id)
                                        {
                                            hasFind = true;
                                            break;
                                        }
                                    }
                                }
                                if (hasFind)
                                {
                                    continue;
                                }
                                agent = curEnterPetHome.homeMgrAgent.SpawnByIds("务农", new int[] { GameData.mainRole.Pets[i].Number })[0];
                                link = agent.gameObject.AddComponent<UILink>();
                                Sdk.Print.printString(" --- > 添加 --- >GameData.mainRole.Pets[i].name = " + GameData.mainRole.Pets[i].Name + " ---- > GameData.mainRole.Pets[i].num = " + GameData.mainRole.Pets[i].Number + " --- > GameData.mainRole.Pets[i].id = " + GameData.mainRole.Pets[i].Id + " -- > i = " + i);
                                link.LinkObject = GameData.mainRole.Pets[i];
                                // The new agent goes into the same index that was freed, so farm
                                // slot positions stay fixed.
                                curEnterPetHome.farmAgents[delIndex] = agent;
                                break;
                            }
                        }
                    }
                }
            }
            // ------------------------------从训练到空闲
            else if (fromState == Pet.Pet_STATE.State_Train)
            {
                // Leaving training: the trainer is destroyed only if it is linked to this pet, and
                // then the first main-role pet in store and still training takes its place.
                if (null != curEnterPetHome.trainAgent)
                {
                    link = curEnterPetHome.trainAgent.gameObject.GetComponent<UILink>();
                    Sdk.Print.printString(" --- > link.LinkObject =  " + link.LinkObject);
                    Pet agentPet = (Pet)link.LinkObject;
                    if (agentPet != null && pet.Id == agentPet.Id)
                    {
                        GameObject.DestroyImmediate(curEnterPetHome.trainAgent.gameObject);
                        curEnterPetHome.trainAgent = null;

                        // 寻找是否有正在训练的队员
                        for (int i = 0; i < GameData.mainRole.Pets.Count; i++)
                        {
                            if (GameData.mainRole.Pets[i].Position_Pet == Position_Pet.Position_InStore
                                && GameData.mainRole.Pets[i].CurState == Pet.Pet_STATE.State_Train)
                            {
                                agent = curEnterPetHome.homeMgrAgent.SpawnByIds("训练", new int[] { GameData.mainRole.Pets[i].Number })[0];
                                link = agent.gameObject.AddComponent<UILink>();
                                link.LinkObject = GameData.mainRole.Pets[i];
                                curEnterPetHome.trainAgent = agent;
                                break;
                            }
                        }
                    }
                }
            }

            // ------------------------------从打工到空闲
            else if (fromState == Pet.Pet_STATE.State_Work)
            {
                // Leaving work follows the same steps as leaving training, using the worker agent
                // and State_Work.
                if (null != curEnterPetHome.workAgent)
                {
                    link = curEnterPetHome.workAgent.gameObject.GetComponent<UILink>();
                    Pet agentPet = (Pet)link.LinkObject;
                    if (agentPet != null && pet.Id == agentPet.Id)
                    {
                        GameObject.DestroyImmediate(curEnterPetHome.workAgent.gameObject);
                        curEnterPetHome.workAgent = null;

                        // 寻找是否有正在工作的队员
                        for (int i = 0; i < GameData.mainRole.Pets.Count; i++)
                        {
                            if (GameData.mainRole.Pets[i].Position_Pet == Position_Pet.Position_InStore
                                && GameData.mainRole.Pets[i].CurState == Pet.Pet_STATE.State_Work)
                            {
                                agent = curEnterPetHome.homeMgrAgent.SpawnByIds("打工", new int[] { GameData.mainRole.Pets[i].Number })[0];
                                link = agent.gameObject.AddComponent<UILink>();
                                link.LinkObject = GameData.mainRole.Pets[i];
                                curEnterPetHome.workAgent = agent;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // 从空闲中移除
            delIndex = -1;
            // Any state other than free removes this pet's walking agent and leaves a null slot at
            // its index.
            for (int i = 0; curEnterPetHome.freeAgents != null && i < curEnterPetHome.freeAgents.Count; i++)
            {
                agent = curEnterPetHome.freeAgents[i];
                if (agent)
                {
                    link = agent.gameObject.GetComponent<UILink>();
                    Pet agentPet = (Pet)link.LinkObject;
                    if (pet.Id == agentPet.Id)
                    {

                        // The agent is destroyed at once and its slot nulled, so the duplicate
                        // check below skips it.
                        GameObject.DestroyImmediate(agent.gameObject);
                        curEnterPetHome.freeAgents[i] = null;
                        agent = null;
                        delIndex = i;
                        break;
                    }
                }
            }

            // 搜寻场景中是否有正在散步的队员NPC
            if (-1 < delIndex)
            {
                // The freed walking slot is refilled with the first main-role pet in store and
                // free that has no walking agent.
                for (int i = 0; i < GameData.mainRole.Pets.Count; i++)
                {
                    if (GameData.mainRole.Pets[i].Position_Pet == Position_Pet.Position_InStore
                        && GameData.mainRole.Pets[i].CurState == Pet.Pet_STATE.State_Free)
                    {
                        hasFind = false;
                        for (int j = 0; j < curEnterPetHome.freeAgents.Count; j++)
                        {
                            agent = curEnterPetHome.freeAgents[j];
                            if (agent)
                            {
                                link = agent.gameObject.GetComponent<UILink>();
                                Pet agentPet = (Pet)link.LinkObject;
                                if (GameData.mainRole.Pets[i].Id == agentPet.Id)
                                {
                                    hasFind = true;
                                    break;
                                }
                            }
                        }
                        if (hasFind)
                        {
                            continue;
                        }
                        agent = curEnterPetHome.homeMgrAgent.SpawnByIds("散步", new int[] { GameData.mainRole.Pets[i].Number })[0];
                        link = agent.gameObject.AddComponent<UILink>();
                        link.LinkObject = GameData.mainRole.Pets[i];
                        curEnterPetHome.freeAgents[delIndex] = agent;
                        break;
                    }
                }
            }


            // 从其他状态变为农耕
            if (toState == Pet.Pet_STATE.State_Plant)
            {
                if (curEnterPetHome.farmAgents == null)
                {
                    curEnterPetHome.farmAgents = new List<HPAgent>();
                }

                // Farm agents use at most 3 slots: append while there are fewer than 3 entries,
                // otherwise reuse a null slot; with 3 live agents the pet gets none.
                if (3 > curEnterPetHome.farmAgents.Count)
                {
                    agent = curEnterPetHome.homeMgrAgent.SpawnByIds("务农", new int[] { pet.Number })[0];
                    link = agent.gameObject.AddComponent<UILink>();
                    link.LinkObject = pet;
                    curEnterPetHome.farmAgents.Add(agent);
                }
                else
                {
                    for (int j = 0; j < 3; j++)
                    {
                        if (null == curEnterPetHome.farmAgents[j])
                        {
                            agent = curEnterPetHome.homeMgrAgent.SpawnByIds("务农", new int[] { pet.Number })[0];
                            link = agent.gameObject.AddComponent<UILink>();
                            link.LinkObject = pet;
                            curEnterPetHome.farmAgents[j] = agent;
                            break;
                        }
                    }
                }
            }

            else if (toState == Pet.Pet_STATE.State_Train)
            {
                // A new trainer is spawned only when none exists, so a second training pet is not
                // shown.
                if (null == curEnterPetHome.trainAgent)
                {
                    agent = curEnterPetHome.homeMgrAgent.SpawnByIds("训练", new int[] { pet.Number })[0];
                    link = agent.gameObject.AddComponent<UILink>();
                    link.LinkObject = pet;
                    curEnterPetHome.trainAgent = agent;
                }
            }
            else if (toState == Pet.Pet_STATE.State_Work)
            {
                // The worker slot has the same single-occupant rule as the trainer.
                if (null == curEnterPetHome.workAgent)
                {
                    agent = curEnterPetHome.homeMgrAgent.SpawnByIds("打工", new int[] { pet.Number })[0];
                    link = agent.gameObject.AddComponent<UILink>();
                    link.LinkObject = pet;
                    curEnterPetHome.workAgent = agent;
                }
            }
        }
    }

    /// <summary>
    /// 进入宠物家园的家园类型
    /// </summary>
    /// <returns></returns>
    public static int GetCurEnterPetHomeType()
    {
        // Returns -1 when no home is entered, otherwise the Type_PetHome value: 1 for own home, 2
        // for friend home.
        int retNum = -1;
        if (curEnterPetHome != null)
        {
            retNum = (int)curEnterPetHome.PetHomeType;
        }

        return retNum;
    }

    /// <summary>
    /// 清空宠物家园的资源
    /// </summary>
    static public void Clear()
    {
        // Clears and unloads the agent manager, drops every agent reference, then forgets the
        // current home. homeBuildingGroups is left as it is.
        if (curEnterPetHome != null)
        {
            if (curEnterPetHome.homeMgrAgent != null)
            {
                curEnterPetHome.homeMgrAgent.ClearAllAgents();
                curEnterPetHome.homeMgrAgent.Unload();
                curEnterPetHome.farmAgents = null;
                curEnterPetHome.freeAgents = null;
                curEnterPetHome.trainAgent = null;
                curEnterPetHome.workAgent = null;
                curEnterPetHome.homeMgrAgent = null;
            }
            curEnterPetHome = null;
        }
    }

    /// <summary>
    /// 初始化农场
    /// </summary>
    static public void InitFarmLandContent()
    {
        // Does nothing without a current home and farm. Needs SetBuildingOpenState to have filled
        // homeBuildingGroups.
        if (curEnterPetHome != null && curEnterPetHome.petFarm != null)
        {
            PickableObject[] tempObjs;
            // The farm's building number picks its row, whose objects stand for the lands in land
            // order.
            int index = Sdk.Tools.getIndexByInt(numArr_Building, curEnterPetHome.petFarm.BuildingNum);
            tempObjs = homeBuildingGroups[index];

            // All crop models are cleared first, so only lands handled below show crops.
            PetFarmUI.ClearAllCrops(tempObjs);
            if (curEnterPetHome.PetFarm.farmLands != null)
            {
                PetFarm.FarmLand land;
                for (int i = 0; i < curEnterPetHome.PetFarm.farmLands.Count; i++)
                {
                    land = curEnterPetHome.PetFarm.farmLands[i];
                    Sdk.Print.printString("-- > InitFarmLandContent ---- > land = "+land+ " tempObjs[i] = "+tempObjs[i]);
                    // Land i is paired with group object i; a missing object or null land is
                    // skipped.
                    if (tempObjs[i] && land != null)
                    {
                        // A flag of 0 is handled as an open land; any other value disables the
                        // land's object.
                        if (land.GetLandOpenFlag() == 0)
                        {
                            Sdk.Print.printString(" -- > InitFarmLandContent -- > land.CurCrop = "+land.CurCrop);
                            if (land.CurCrop != null)
                            {
                                if (land.CurPlanter != null)
                                {
                                    // The last PlantCrop argument is true when the planter has no
                                    // work timer or the timer has run out, and false while it is
                                    // still running.
                                    if (land.CurPlanter.MyTime_WorkState == null || land.CurPlanter.MyTime_WorkState.IsTimeOut)
                                    {
                                        PetFarmUI.PlantCrop(land.CurCrop, tempObjs[i].transform, land.LandCropPos, true);
                                    }
                                    else
                                    {
                                        PetFarmUI.PlantCrop(land.CurCrop, tempObjs[i].transform, land.LandCropPos, false);
                                    }
                                }
                            }
                            else
                            {
                                // An open land with no crop has its crop model cleared.
                                PetFarmUI.ClearCrop(tempObjs[i].transform);
                            }
                        }
                        else
                        {
                            tempObjs[i].state = PickableObject.PickableState.kPSDisabled;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="isDown"></param>
    public static void OnPress(bool isDown)
    {
        // The ray starts at the pointer position through the main camera.
        Ray ray = Globals.mainCamera.ScreenPointToRay(Input.mousePosition);

        // The ray is drawn for 5 seconds when GameSet.isUseLogout is set.
        if (GameSet.isUseLogout)
        {
            Debug.DrawRay(ray.origin, ray.direction * 1000f, Color.red, 5.0f);
        }

        RaycastHit hit;

        // Building and bubble taps work only in a home of type 1 whose owner equals the main role;
        // friend homes take the later branch.
        if (GetCurEnterPetHomeType() == 1 && ((Role)curEnterPetHome.homeOwner).Equals(GameData.mainRole))
        {
            // The raycast reaches 1000 units and only hits layers in the given mask.
            if (Physics.Raycast(ray, out hit, 1000f, 8192))
            {
                GameObject obj = hit.transform.gameObject;
                if (obj != null)
                {

                    // 建筑物物体
                    PickableProxy buildingProxy = obj.GetComponent<PickableProxy>();
                    // A press records the building and resets dragAdd. A release counts as a click
                    // only on the same building with dragAdd at most 1.
                    if (buildingProxy != null)
                    {
                        PickableObject buildingPickObj = buildingProxy._Pickable.GetComponent<PickableObject>();
                        if (isDown)
                        {
                            dragAdd = 0;
                            obj_clickBuilding = buildingPickObj;
                        }
                        else
                        {
                            // dragAdd adds the squared length of each scaled drag step. One step
                            // of (1,0) leaves it at 1, still a click, and a second such step makes
                            // 2, which cancels the click.
                            if (obj_clickBuilding == buildingPickObj && dragAdd <= 1f)
                            {
                                ClickBuilding(buildingPickObj);
                            }
                            // The pressed building is forgotten on every release, clicked or not.
                            obj_clickBuilding = null;
                        }
                    }
                    // 农场种植地减益Buddel对象
                    else if (obj.name.StartsWith("Debuff"))
                    {
                        // Debuff bubble objects are named "Debuff" plus their land number, which
                        // is parsed back below.
                        if (isDown)
                        {
                            dragAdd = 0;
                            hitObject = obj;
                        }
                        else
                        {
                            if (hitObject == obj && dragAdd <= 1f)
                            {
                                // Taps are ignored while a watering request is waiting for its
                                // reply.
                                if (curEnterPetHome.isSending)
                                {
                                    return;
                                }

                                // 发送类型
                                int landNum = Sdk.Tools.str2int(obj.name.Replace("Debuff", string.Empty));
                                // List.Find returns the first land whose LandNum matches the
                                // number from the name.
                                PetFarm.FarmLand curLand = curEnterPetHome.petFarm.farmLands.Find(delegate(PetFarm.FarmLand x)
                                {
                                    return (x.LandNum == landNum);
                                });

                                // Sent through the current home object, which then receives the
                                // reply as the listener.
                                curEnterPetHome.SendWaterInSelfHome(curLand);
                            }
                            hitObject = null;
                        }
                    }
                }

            }
        }
        else if (GetCurEnterPetHomeType() == 2)
        {
            // A friend's home uses a different layer mask and hands clicks to FriendPetHome.
            if(Physics.Raycast(ray, out hit, 1000f, 1024))
            {
                GameObject obj = hit.transform.gameObject;
                // Friend-home taps are handled only while FriendPetHome is active.
                if (FriendPetHome.isActive)
                {

                    if (isDown)
                    {
                        dragAdd = 0;
                        friendHomeHitObj = obj;
                    }
                    else
                    {
                        // The same press, release and drag rule as the own-home branch decides
                        // whether this is a click.
                        if (obj == friendHomeHitObj && dragAdd <= 1f)
                        {
                            FriendPetHome.OnPressInFriendHome(obj);
                            
                        }
                        friendHomeHitObj = null;
                    }
                } 
            }
        }
    }

    /// <summary>
    /// 拖拽事件
    /// </summary>
    /// <param name="delta"></param>
    public static void OnDrag(Vector2 delta)
    {
        // Each axis is clamped to ±10 and then scaled by 0.1, so one call moves at most 1 unit per
        // axis. For example, (25,−4) becomes (1,−0.4).
        delta.x = Sdk.Tools.clamp(delta.x, -10f, 10f) * 0.1f;
        delta.y = Sdk.Tools.clamp(delta.y, -10f, 10f) * 0.1f;

        // 摄像机左右（负数X）上下拖动（负数Z）同理！
        Vector3 temp = new Vector3(-delta.x, 0, -delta.y);
        // Screen x drives world −x and screen y drives world −z, so the view follows the finger;
        // (1,−0.4) moves the camera by (−1,0,0.4).
        Globals.mainCamera.transform.position += temp;

        // 控制摄像机的移动范围在一个区间
        float x = Globals.mainCamera.transform.position.x;
        float z = Globals.mainCamera.transform.position.z;
        // The camera stays within x −10..20 and z −40..20; its height is unchanged.
        x = Sdk.Tools.clamp(x, -10, 20);
        z = Sdk.Tools.clamp(z, -40, 20);
        Globals.mainCamera.transform.position = new Vector3(x, Globals.mainCamera.transform.position.y, z);
        // Adds at most 2 per call, which OnPress compares against 1 to tell a tap from a drag.
        dragAdd += delta.sqrMagnitude;
    }
 

    /// <summary>
    /// 设置开启移动和旋转摄像机
    /// </summary>
    /// <param name="endPos"></param>
    /// <param name="isMove"></param>
    /// <param name="endQu"></param>
    /// <param name="isRotate"></param>
    private static void StartMoveAndRotateCamera(Vector3 endPos, bool isMove, Quaternion endQu, bool isRotate)
    {
        // Works out how long each motion takes at maxSpeed_Camera (50 units or degrees per
        // second). When both run, the longer one keeps full speed and the shorter one is slowed so
        // both finish together.
        float timeMove = 0f;
        float distanceMove = 0;
        if (isMove)
        {
            // Local position is recorded, so CameraLogic's move runs in the camera's parent space.
            startPos_CameraMove = Globals.mainCamera.transform.localPosition;
            endPos_CameraMove = endPos;
            Sdk.Print.printVector3(startPos_CameraMove, "PetHome 摄像机开始位置");
            Sdk.Print.printVector3(endPos_CameraMove, "PetHome 摄像机结束位置");
            distanceMove = Vector3.Distance(startPos_CameraMove, endPos_CameraMove);
            Sdk.Print.printString("PetHome 摄像机两点距离=" + distanceMove);
            // For example, a distance of 100 gives 2 seconds.
            timeMove = distanceMove / maxSpeed_Camera;
        }

        float timeRotate = 0f;
        float temraRotate = 0;
        if (isRotate)
        {
            startQu_CameraRotate = Globals.mainCamera.transform.localRotation;
            endQu_CameraRotate = endQu;
            temraRotate = Quaternion.Angle(startQu_CameraRotate, endQu_CameraRotate);
            Sdk.Print.printString("PetHome 摄像机两夹角=" + temraRotate);
            // For example, an angle of 50 degrees gives 1 second.
            timeRotate = temraRotate / maxSpeed_Camera;
        }


        speed_CameraMove = maxSpeed_Camera;
        speed_CameraRotate = maxSpeed_Camera;

        // 如果同时运行
        if (isMove && isRotate)
        {
            // With the move taking 2 s and the turn 1 s, the move keeps 50 and the turn speed
            // becomes 50/2 = 25 degrees per second. Equal times take the else branch, and both
            // keep full speed.
            if (timeMove > timeRotate)
            {
                speed_CameraMove = maxSpeed_Camera;
                speed_CameraRotate = temraRotate / timeMove;
            }
            else
            {
                speed_CameraMove = distanceMove / timeRotate;
                speed_CameraRotate = maxSpeed_Camera;
            }

            // Both start times are set from the same Time.time, which keeps the two motions in
            // step.
            startTime_CameraMove = startTime_CameraRotate = Time.time;
            isMoveCamera = isRotateCamera = true;
        }
        else if (isMove)
        {
            // With only one motion, it runs at full speed and only its flag is raised.
            speed_CameraMove = maxSpeed_Camera;
            startTime_CameraMove = Time.time;
            isMoveCamera = true;
        }
        else if (isRotate)
        {
            speed_CameraRotate = maxSpeed_Camera;
            startTime_CameraRotate = Time.time;
            isRotateCamera = true;
        }
    }

    /// <summary>
    /// 摄像机逻辑
    /// </summary>
    public static void CameraLogic()
    {
        // 开启摄像机移动和旋转
        if (isMoveCamera)
        {
            // Each call moves the camera from the recorded start toward the end by start time and
            // speed. A true return ends the move by clearing its flag.
            if (UI_CreateRole.MoveObj(Globals.mainCamera.transform, startPos_CameraMove, endPos_CameraMove, startTime_CameraMove, speed_CameraMove))
            {
                isMoveCamera = false;
            }
        }

        if (isRotateCamera)
        {
            // Rotation advances the same way and stops when RotateObj reports completion.
            if (UI_CreateRole.RotateObj(Globals.mainCamera.transform, startQu_CameraRotate, endQu_CameraRotate, startTime_CameraRotate, speed_CameraRotate))
            {
                isRotateCamera = false;
            }
        }
    }

    /// <summary>
    /// 学员UI菜单点击，设置按钮，根据相应按钮，镜头拉近到相应建筑进行点击！
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static bool ChooseBuilding(int num)
    {
        // num is a function id, mapped to a building row through functionIdArr_Building. The
        // method returns true whenever the id is known, even if no groups are set.
        Sdk.Print.printString(" --- > 家园选中建筑  ----- > num = " + num);
        bool ret = false;
        int index = Sdk.Tools.getIndexByInt(functionIdArr_Building, num);
        Sdk.Print.printString(" --- > 家园选中建筑 --- > index  = " + index);


        if (index >= 0)
        {

            ret = true;
            if (homeBuildingGroups != null)
            {
                PickableObject[] tempObjs = homeBuildingGroups[index];
                if (tempObjs != null)
                {

                    // 恢复以前选中建筑 为 开启或者关闭状态
                    if (obj_PreChooseBuilding != null)
                    {
                        // The previous selection is found by reference among the groups and set
                        // back to Normal or Disabled by its function module's IsOpen.
                        for (int i = 0; homeBuildingGroups != null && i < homeBuildingGroups.Length; i++)
                        {
                            if (homeBuildingGroups[i].Equals(obj_PreChooseBuilding))
                            {
                                FunctionModule temp = FunctionModule.GetFunctionModuleByNum(functionIdArr_Building[i]);
                                if (temp.IsOpen)
                                {
                                    SetBuildingsPickState(obj_PreChooseBuilding, PickableObject.PickableState.kPSNormal);
                                }
                                else
                                {
                                    SetBuildingsPickState(obj_PreChooseBuilding, PickableObject.PickableState.kPSDisabled);
                                }
                                break;
                            }
                        }
                    }
                    // Moves the camera to the building's choose position without rotating it.
                    Vector3 vector = new Vector3(cameraPosAtChooseArr_Building[index][0], cameraPosAtChooseArr_Building[index][1], cameraPosAtChooseArr_Building[index][2]);
                    StartMoveAndRotateCamera(vector, true, Quaternion.identity, false);
                    obj_PreChooseBuilding = tempObjs;
                    // Marks the new group as Selected. SetBuildingsPickState leaves disabled
                    // objects disabled.
                    SetBuildingsPickState(tempObjs, PickableObject.PickableState.kPSSelected);
                }
            }

        }
        return ret;
    }


    /// <summary>
    /// 设置建筑物的选中状态
    /// </summary>
    /// <param name="objs"></param>
    /// <param name="state"></param>
    static void SetBuildingsPickState(PickableObject[] objs, PickableObject.PickableState state)
    {
        // Disabled is always applied, but any other state is applied only to objects not currently
        // disabled, so a disabled building cannot be lifted by this method.
        if (objs != null)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                Sdk.Print.printString(" ----- > 设置建筑选中状态 --- > obj[" + i + "] = " + objs[i]);
                if (objs[i])
                {
                    Sdk.Print.printString("objs[" + i + "].name = " + objs[i].gameObject.name);
                    if (state == PickableObject.PickableState.kPSDisabled)
                    {
                        objs[i].state = state;
                    }
                    else
                    {
                        if (objs[i].state != PickableObject.PickableState.kPSDisabled)
                        {
                            objs[i].state = state;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 给予与点击物体匹配建筑编号
    /// </summary>
    /// <param name="clickBuildingObj"></param>
    static void ClickBuilding(PickableObject clickBuildingObj)
    {
        // Single-object groups are buildings; groups with several objects are farm lands, where
        // the matched position becomes selectLandIndex.
        Sdk.Print.printString(" ---- > ClickBuilding ---- > clickBuildingObj.name = " + clickBuildingObj.name);
        if (null != clickBuildingObj)
        {
            if (homeBuildingGroups != null)
            {
                selectLandIndex = -1;
                for (int i = 0; i < homeBuildingGroups.Length; i++)
                {
                    if (homeBuildingGroups[i] != null)
                    {
						// A single-object group matches only by equality with its one object.
						if(homeBuildingGroups[i].Length == 1)
						{
	                        if (clickBuildingObj.Equals(homeBuildingGroups[i][0]))
	                        {
								Sdk.Print.printString(" --- > homeBuildingObjs[i][0] -- > "+homeBuildingGroups[i][0]);
								selectBuildGroup = homeBuildingGroups[i];
	                            SetClickBuilding(clickBuildingObj, i);
	                            break;
	                        }
						}
                        else
                        {
                            for (int j = 0; j < homeBuildingGroups[i].Length; j++)
                            {
                                if (clickBuildingObj.Equals(homeBuildingGroups[i][j]))
                                {
                                    selectLandIndex = j;
                                    selectBuildGroup = homeBuildingGroups[i];

                                    // A land click opens the farm UI only if that land is open;
                                    // otherwise an alert is shown and the method returns without
                                    // selecting.
                                    if (GameData.mainRole.PetHome.petFarm.farmLands[selectLandIndex].isOpen == true)
                                    {
                                        SetClickBuilding(clickBuildingObj, i, true);
                                    }
                                    else
                                    {
                                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(4), 1f);
                                    }
                                    return;
                                }
                            }
                        }
                    }

                    if (selectLandIndex > -1)
                    {
                        Sdk.Print.printString(" ---- > homeBuildingIndex = " + selectLandIndex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 恢复点击建筑的上一状态
    /// </summary>
    public static void RecoverBuildLastState()
    {
        // Restores the state that SetClickBuilding saved before forcing the building to Normal.
        Sdk.Print.printString(" --- > 恢复建筑的上一状态 -- > " + curClickBuilding + "   --- > curClickBuildingLastState = " + curClickBuildingLastState);
        if (curClickBuilding)
        {
            curClickBuilding.state = curClickBuildingLastState;
        }
    }

    /// <summary>
    /// 按角色类型和建筑编号判断当前家园中的建筑是否开启
    /// </summary>
    /// <param name="buildingNum"></param>
    /// <returns></returns>
    public static bool IsBuildingOpenByBuildingNum(Role role, int buildingNum)
    {
        // Maps the building number to its row and checks the row's function id against the role.
        // Unknown numbers return false.
        bool ret = false;
        int index = Sdk.Tools.getIndexByInt(numArr_Building, buildingNum);
        if (-1 < index)
        {
            string str = FunctionModule.CheckFunctionOpen(role, functionIdArr_Building[index]);
            if (str == null)
            {
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// 设置点击的建筑物体
    /// </summary>
    /// <param name="clickBuildingObj"></param>
    /// <param name="buildingIndex"></param>
    static public void SetClickBuilding(PickableObject clickBuildingObj, int buildingIndex, bool isFarmLand = false)
    {
        // Always checks the main role. If the function is open, the clicked object's state is
        // saved, it is set to Normal and its UI opens; otherwise the returned message is shown as
        // an alert.
        if (buildingIndex > -1)
        {
            Role role = GameData.mainRole;
            string str = FunctionModule.CheckFunctionOpen(role, functionIdArr_Building[buildingIndex]);
            if (str == null)
            {
                curClickBuildingLastState = clickBuildingObj.state;
                curClickBuilding = clickBuildingObj;
                clickBuildingObj.state = PickableObject.PickableState.kPSNormal;

                if (isFarmLand)
                {
                    // Farm lands pass the main role to OpenUI; other buildings pass null.
                    UIManager.OpenUI(functionIdArr_Building[buildingIndex], null, GameData.mainRole, true);
                }
                else
                {
                    UIManager.OpenUI(functionIdArr_Building[buildingIndex], null, null, true);
                }

                float x = cameraPosAtChooseArr_Building[buildingIndex][0];
                float y = cameraPosAtChooseArr_Building[buildingIndex][1];
                float z = cameraPosAtChooseArr_Building[buildingIndex][2];

                if (!isFarmLand)
                {
                    // pos_MainCamera stores the building's choose position, while rot_MainCamera
                    // stores the camera's current rotation; RecoverMainCamera later restores both.
                    pos_MainCamera = new Vector3(x, y, z);
                    // cameraSetArr_Building row [0] is the target position and row [1] the target
                    // Euler angles, and the camera moves and rotates to both.
                    x = cameraSetArr_Building[buildingIndex][0][0];
                    y = cameraSetArr_Building[buildingIndex][0][1];
                    z = cameraSetArr_Building[buildingIndex][0][2];
                    Vector3 vc = new Vector3(x, y, z);

                    rot_MainCamera = Globals.mainCamera.transform.localRotation;
                    x = cameraSetArr_Building[buildingIndex][1][0];
                    y = cameraSetArr_Building[buildingIndex][1][1];
                    z = cameraSetArr_Building[buildingIndex][1][2];
                    Quaternion qu = Quaternion.Euler(new Vector3(x, y, z));
                    StartMoveAndRotateCamera(vc, true, qu, true);
                }
                else
                {

                    pos_MainCamera = new Vector3(x, y, z);
                    // A land uses its own LandCameraPos, [0] for position and [1] for Euler
                    // angles, when selectLandIndex is within the land list.
                    if (curEnterPetHome.petFarm != null && curEnterPetHome.petFarm.farmLands != null && selectLandIndex < curEnterPetHome.petFarm.farmLands.Count)
                    {
                        PetFarm.FarmLand theLand = curEnterPetHome.petFarm.farmLands[selectLandIndex];
                        if (theLand != null)
                        {
                            pos_MainCamera = new Vector3(x, y, z);
                            x = theLand.LandCameraPos[0][0];
                            y = theLand.LandCameraPos[0][1];
                            z = theLand.LandCameraPos[0][2];
                            Vector3 vc = new Vector3(x, y, z);

                            rot_MainCamera = Globals.mainCamera.transform.localRotation;
                            x = theLand.LandCameraPos[1][0];
                            y = theLand.LandCameraPos[1][1];
                            z = theLand.LandCameraPos[1][2];
                            Quaternion qu = Quaternion.Euler(new Vector3(x, y, z));
                            StartMoveAndRotateCamera(vc, true, qu, true);
                        }
                    }

                }
            }
            else
            {
                // 以弹窗方式 提示玩家 建筑开放等级
                UI_Alert.ShowAlert(str,1);
            }
        }
    }

    /// <summary>
    /// 自己家园浇水请求
    /// </summary>
    /// <param name="land"></param>
    private void SendWaterInSelfHome(PetFarm.FarmLand land)
    {
        // isSending blocks further bubble taps until callBack's finally block clears it.
        isSending = true;

        // 协议
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        // The message is written in order: short action, long server time, UTF session id (empty
        // when null), then int land number.
        short action = 1228;
        dos.writeShort(action);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(land.LandNum);
        // This home is the listener, and the land travels as the extra object so callBack can
        // update it.
        GameData.httpSender.send(action, dos.toByteArray(), this, "发送浇水 --- > 土地编号 = " + land.LandNum, land, true, 4000);
    }

	/// <summary>
	/// Callbacks the back.
	/// </summary>
	/// <param name="act">Act.</param>
	/// <param name="result">Result.</param>
	/// <param name="strData">String data.</param>
    public void callBack(int act, int result, string strData)
    {

    }

	/// <summary>
	/// Callbacks the back.
	/// </summary>
	/// <param name="act">Act.</param>
	/// <param name="result">Result.</param>
	/// <param name="strData">String data.</param>
	/// <param name="sendDebugInfo">Send debug info.</param>
	/// <param name="objEx">Object ex.</param>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
			
        // Handles the watering reply for action 1228; result 0 means success, and any other result
        // shows strData as an alert.
        Sdk.Print.printString(" --- > 家园浇水 --- > act = " + act + " -- > result = " + result + " -- > strData = " + strData + " --- > sendDebugInfo = " + sendDebugInfo + " --- > objEx = " + objEx);

        try
        {
            if (result == 0)
            {
                // 更新
                if (act == 1228)
                {
					// 扣减体力
					int opAction = GetBuddleOperateNeedAction(HomeBuddleOperateType.HomeBuddleOperate_Water);
					// Stamina configured for the water bubble is taken off, and the deduction is
					// skipped when the configured cost is 0.
					if(opAction != 0)
					{
						GameData.mainRole.AddPetHomeActionValue(-(opAction) , act ,(int)1,"农场浇水");
					}

					// 积分获取
					int score = PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_Farm); 
					// The award comes from the pethome_score table for the farm operation and is
					// shown through the alert template.
					UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(5),score), 1f);
					
					// The score is added with a water log entry stamped with server time.
					GameData.mainRole.AddPetHomeScore(score , HomeLogAct.LogAct_WaterFromSelfzFarm , GameData.GetServerTime() , score);

					// objEx is the land passed by SendWaterInSelfHome; its debuff is cleared and
					// its bubble rebuilt.
					PetFarm.FarmLand curLand = (PetFarm.FarmLand)objEx;
					curLand.SetLandCurDebuff(PetFarm.FarmLand.LandDebuff.No_Debuff);
					curLand.InitDebuffBuddle();
                }
            }
            else
            {
                UI_Alert.ShowAlert(strData, 1f);
            }
        }
        catch (Exception e)
        {
            // Any exception while handling the reply is logged, not passed on.
            Sdk.Print.printError("PetHome -- > 家园网络异常");
            Sdk.Print.printException(e);
        }
        finally
        {
            // isSending is reset in every case, even after a failure, so taps work again.
            isSending = false;
        }
    }

    /// <summary>
    /// 复位摄影机位置
    /// </summary>
    public static void RecoverMainCamera()
    {
        // Running moves are stopped first so CameraLogic does not pull the camera away from the
        // restored pose.
        isMoveCamera = false;
        isRotateCamera = false;

        Globals.mainCamera.transform.localPosition = pos_MainCamera;
		Globals.mainCamera.transform.localRotation = rot_MainCamera;
    }

    /// <summary>
    /// 根据建筑编号和宠物模型大小获取宠物在建筑中的坐标表
    /// </summary>
    /// <param name="buildingNum">建筑编号</param>
    /// <param name="sizeType">1 大模型 2 中模型 3 小模型</param>
    /// <returns></returns>
    public static float[][] GetPetPos(BuildingNum buildingNum, int sizeType)
    {
        // Returns the position table for size type 1, 2 or 3 of the given building; unknown
        // buildings or other size types return null.
        int index = Sdk.Tools.getIndexByInt(numArr_Building, (byte)buildingNum);
        if (index >= 0)
        {
            if (sizeType == 1)
            {
                return bigPetPosArr_Building[index];
            }
            if (sizeType == 2)
            {
                return middlePetPosArr_Building[index];
            }
            if (sizeType == 3)
            {
                return smallPetPosArr_Building[index];
            }
        }
        return null;
    }

    /// <summary>
    /// 根据建筑编号获取建筑名称，如工场，船坞等
    /// </summary>
    /// <param name="buildingNum"></param>
    /// <returns></returns>
    public static string GetBuildingName(int buildingNum)
    {
        // Returns an empty string when the number is unknown or names are not loaded.
        string ret = string.Empty;
        int index= Sdk.Tools.getIndexByInt(numArr_Building, buildingNum);
        if (-1 < index)
        {
            if (functionNameArr_Building != null)
            {
                ret = functionNameArr_Building[index];
            }
        }
        return ret;
    }

	/// <summary>
	/// 返回仓库等级表
	/// </summary>
	/// <value>The lv arr store building.</value>
	static public int[] LvArr_StoreBuilding
	{
		get
		{
			// Returns the static array itself, not a copy.
			return lvArr_StoreBuilding;
		}
	}

    /// <summary>
    /// 根据箱子编号获取开启需求，员工等级作业室升级中的箱子数据！
    /// </summary>
    /// <param name="boxNum"></param>
    /// <returns></returns>
    public static int GetWorkShopBoxOpenNeeds(int boxNum)
    {
        // Returns 0 when the box number is unknown or the requirement table is not loaded.
        int needs = 0;
        int index = Sdk.Tools.getIndexByInt(workshopOpenBoxNumDatas, boxNum);
        Sdk.Print.printString(" ---- > BoxNum = " + boxNum + "  ---- > Index----- > " + index);
        if (-1 < index)
        {
            Sdk.Print.printString("workshopOpenBoxNeedDatas = " + workshopOpenBoxNeedDatas);
            if (workshopOpenBoxNeedDatas != null)
            {
                needs = workshopOpenBoxNeedDatas[index];
            }
        }
        return needs;
    }


	/// <summary>
	/// 根据操作方式获取积分
	/// </summary>
	/// <returns>The pet home score by operate.</returns>
	/// <param name="type">Type.</param>
	public static int GetPetHomeScoreByOperate(PH_Score_type type)
	{
		// Returns 0 for an operation with no configured score.
		int index = Sdk.Tools.getIndexByInt(homeOperateNumDatas,(int)type);
		if(index >= 0)
		{
			return homeOperateScoreAwardDatas[index];
		} 
		return 0;
	}

    /// <summary>
    /// 根据操作类型获取需求的体力值
    /// </summary>
    /// <param name="operate"></param>
    /// <returns></returns>
    public static int GetBuddleOperateNeedAction(HomeBuddleOperateType operate)
    {
        // Returns 0 stamina for an operation with no configured row.
        int needAct = 0;
        int index = Sdk.Tools.getIndexByInt(homeBuddleOperateNumDatas, (int)operate);
        if (index >= 0)
        {
            needAct = homeBuddleOperateNeedActionValueDatas[index];
        }
        return needAct;
    }

    /// <summary>
    /// 根据操作类型获取气泡出现的时间点
    /// </summary>
    /// <param name="operate"></param>
    /// <returns></returns>
    public static int GetBuddleAppearMoment(HomeBuddleOperateType operate)
    {
        // Returns 0 when the operation has no configured row.
        int appearMoment = 0;
        int index = Sdk.Tools.getIndexByInt(homeBuddleOperateNumDatas, (int)operate);
        if (index >= 0)
        {
            appearMoment = homeBuddleAppearMomentDatas[index];
        }
        return appearMoment;
    }

    /// <summary>
    /// 根据操作获取消失时间点
    /// </summary>
    /// <param name="operate"></param>
    /// <returns></returns>
    public static int GetBuddleDisappearMoment(HomeBuddleOperateType operate)
    {
        // Returns 0 when the operation has no configured row.
        int disappearMoment = 0;
        int index = Sdk.Tools.getIndexByInt(homeBuddleOperateNumDatas, (int)operate);
        if (index >= 0)
        {
            disappearMoment = homeBuddleDisappearMomentDatas[index];
        }
        return disappearMoment;
    }

    /// <summary>
    /// 根据操作类型获取气泡动画的名称
    /// </summary>
    /// <param name="operate"></param>
    /// <returns></returns>
    public static string GetOperateBuddlePath(HomeBuddleOperateType operate)
    {
        // Returns an empty string when the operation has no configured row.
        string buddleName = string.Empty;
        int index = Sdk.Tools.getIndexByInt(homeBuddleOperateNumDatas, (int)operate);
        if (index >= 0)
        {
            buddleName = homeBuddleOperateBuddlePathDatas[index];
        }
        return buddleName;
    }

	#region 家园科技建筑，创造角色时使用
	/// <summary>
	/// 根据新手引导不同，开启相应领域的建筑和科技
	/// </summary>
	/// <param name="uiState">UI state.</param>
	public void OpenBuildingByUIState(int uiState)
	{
		// Only states 1102 to 1112 are accepted, and only 1102 to 1108 change anything. Each sets
		// one building, and its science where it has one, to level 1; the store has no science
		// field.
		if(uiState > 1101 && uiState <= 1112)
		{
			if(uiState == 1105)
			{
				lv_ExploreBuilding = 1;
				lv_ExploreScience = 1;
			}
			else if(uiState == 1104)
			{
				lv_WorkBuilding = 1;
				lv_WorkScience = 1;
			}
			else if(uiState == 1103)
			{
				lv_TrainBuilding = 1;
				lv_TrainScience = 1;
			}
			else if(uiState == 1106)
			{
				lv_ProduceBuilding = 1;
				lv_ProduceScience = 1;
			}
			else if(uiState == 1107)
			{
				lv_ResearchBuilding = 1;
				lv_ResearchScience = 1;
			}
			else if(uiState == 1102)
			{
				lv_StoreBuilding = 1;
			}
			else if(uiState == 1108)
			{
				lv_FarmBuilding = 1;
				lv_FarmScience = 1;
				// The farm's levels are also pushed into PetFarm, which the constructors and
				// GetHomeBuildingLv read.
				petFarm.BuildingLv = 1;
				petFarm.ScienceLv = 1;
			}
		}
	}
	#endregion

    #endregion
    #endregion

    #region 配置文件读取
    /// <summary>
    /// 读取家园配置文件数据
    /// </summary>
    public static void ReadFileData()
    {
        // Parses the file only while functionIdArr_Building is null, so it runs once; later calls
        // skip to the sub-module readers at the end.
        if (functionIdArr_Building == null)
        {
            string fileText = Sdk.Tools.readTextFile("/Data/pet_home.txt");
            // PetWork reads its own sections from the same text before it is dropped.
            PetWork.ReadFileData(fileText);
            // Each section runs from its header line to "end", with lines split on tabs into
            // columns.
            string[][] buildingLines = Sdk.Tools.getStrLineArrEx2(fileText, "building:", "end", null, "\t");
            string[][] storeBuildingLines = Sdk.Tools.getStrLineArrEx2(fileText, "store_buliding:", "end", null, "\t");
            string[][] workBuildingLines = Sdk.Tools.getStrLineArrEx2(fileText, "work_buliding:", "end", null, "\t");
            string[][] workScienceLines = Sdk.Tools.getStrLineArrEx2(fileText, "work_science:", "end", null, "\t");
            string[][] researchScienceLines = Sdk.Tools.getStrLineArrEx2(fileText, "research_science:", "end", null, "\t");
            string[][] researchBuildingLines = Sdk.Tools.getStrLineArrEx2(fileText, "research_building:", "end", null, "\t");
            string[][] scoreLines = Sdk.Tools.getStrLineArrEx2(fileText, "pethome_score:", "end", null, "\t");
            string[][] shopLines = Sdk.Tools.getStrLineArrEx2(fileText, "shop:", "end", null, "\t");
            string[] noteLines = Sdk.Tools.getStrLineArrEx(fileText, "notes:", "end", null);
            string[][] workshopBuildingLines = Sdk.Tools.getStrLineArrEx2(fileText, "workshop_building:", "end", null, "\t");
            string[][] workshopScienceLines = Sdk.Tools.getStrLineArrEx2(fileText, "workshop_science:", "end", null, "\t");
            string[][] buddleOperateLines = Sdk.Tools.getStrLineArrEx2(fileText, "homeoperateactionvaluedata:", "end", null, "\t");
            // The text is dropped once every section has been split out.
            fileText = null;
            // Resets only the function id, name, model and camera-set arrays; the other tables are
            // appended to below.
            ClearFileData();

            // 建筑配置
            if (buildingLines != null)
            {
                // These per-building tables are sized to the row count and filled by index.
                cameraSetArr_Building = new float[buildingLines.Length][][];
                bigPetPosArr_Building = new float[buildingLines.Length][][];
                middlePetPosArr_Building = new float[buildingLines.Length][][];
                smallPetPosArr_Building = new float[buildingLines.Length][][];
                for (int i = 0; i < buildingLines.Length; i++)
                {
                    // Building row columns: 0 number, 1 name, 2 function id, 3 comma-separated
                    // model names, 5 choose camera position, 6 camera set as "pos|euler", and 7 to
                    // 9 pet positions per model size. Column 4 is not read here.
                    numArr_Building = Sdk.Tools.addToIntArr(numArr_Building, Sdk.Tools.str2int(buildingLines[i][0]));
                    functionNameArr_Building = Sdk.Tools.addToStrArr(functionNameArr_Building, buildingLines[i][1]);
                    functionIdArr_Building = Sdk.Tools.addToIntArr(functionIdArr_Building, Sdk.Tools.str2int(buildingLines[i][2]));
                    modelArr2_Building = Sdk.Tools.addToStrArr2(modelArr2_Building, Sdk.Tools.splitStr(buildingLines[i][3], ",", false), 1);
                    cameraPosAtChooseArr_Building = Sdk.Tools.addToFloatArr2(cameraPosAtChooseArr_Building, Sdk.Tools.splitStrToFloatArr(buildingLines[i][5], ",", false));
                    cameraSetArr_Building[i] = Sdk.Tools.splitStrToFloatArr2(buildingLines[i][6], "|", ",", false);
                    bigPetPosArr_Building[i] = Sdk.Tools.splitStrToFloatArr2(buildingLines[i][7], "|", ",", false);
                    middlePetPosArr_Building[i] = Sdk.Tools.splitStrToFloatArr2(buildingLines[i][8], "|", ",", false);
                    smallPetPosArr_Building[i] = Sdk.Tools.splitStrToFloatArr2(buildingLines[i][9], "|", ",", false);
                }
            }

            // 仓库配置
            if (storeBuildingLines != null)
            {
                for (int i = 0; i < storeBuildingLines.Length; i++)
                {
                    // Store row columns: level, required role level, pet count and upgrade cost,
                    // kept as four parallel arrays.
                    lvArr_StoreBuilding = Sdk.Tools.addToIntArr(lvArr_StoreBuilding, Sdk.Tools.str2int(storeBuildingLines[i][0]));
                    openNeedRoleLvArr_StoreBuilding = Sdk.Tools.addToIntArr(openNeedRoleLvArr_StoreBuilding, Sdk.Tools.str2int(storeBuildingLines[i][1]));
                    storePetCountArr_StoreBuilding = Sdk.Tools.addToIntArr(storePetCountArr_StoreBuilding, Sdk.Tools.str2int(storeBuildingLines[i][2]));
                    lvUpNeedStuffArr_StoreBuilding = Sdk.Tools.addToIntArr(lvUpNeedStuffArr_StoreBuilding, Sdk.Tools.str2int(storeBuildingLines[i][3]));
                }
            }

            // 研发师工坊科技配置
            if (researchScienceLines != null)
            {
                // The list is cleared so a rerun does not duplicate research levels.
                listRS_Info.Clear();
                ResearchScienceInfo info;
                for (int i = 0; i < researchScienceLines.Length; i++)
                {
                    info = new ResearchScienceInfo();
                    info.lv = Sdk.Tools.str2int(researchScienceLines[i][0]);
                    info.openLv = Sdk.Tools.str2int(researchScienceLines[i][1]);
                    // Column 2 holds exchange items as "id,cost" pairs joined by '|'. For example,
                    // "101,5|102,8" gives two items, with costs 5 and 8.
                    string[] itemStrs = researchScienceLines[i][2].Split(new char[] { '|' });
                    RS_ExchangeItem exchangeItem;
                    for (int j = 0; j < itemStrs.Length; j++)
                    {
                        exchangeItem = new RS_ExchangeItem();
                        string[] itemData = itemStrs[j].Split(new char[] { ',' });
                        exchangeItem.id = Sdk.Tools.str2int(itemData[0]);
                        exchangeItem.cost = Sdk.Tools.str2int(itemData[1]);
                        info.items.Add(exchangeItem);
                    }
                    // Column 3 is the upgrade cost of this research level.
                    info.lvUpCost = Sdk.Tools.str2int(researchScienceLines[i][3]);
                    listRS_Info.Add(info);
                }
            }

            // 研发师工坊建筑配置
            if (researchBuildingLines != null)
            {
                for (int i = 0; i < researchBuildingLines.Length; i++)
                {
                    // Research building row columns: level, required level, open box amount and
                    // upgrade cost.
                    researchBuildingLvDatas = Sdk.Tools.addToIntArr(researchBuildingLvDatas, Sdk.Tools.str2int(researchBuildingLines[i][0]));
                    researchOpenNeedLvDatas = Sdk.Tools.addToIntArr(researchOpenNeedLvDatas, Sdk.Tools.str2int(researchBuildingLines[i][1]));
                    researchOpenPetEquipBoxAmountDatas = Sdk.Tools.addToIntArr(researchOpenPetEquipBoxAmountDatas, Sdk.Tools.str2int(researchBuildingLines[i][2]));
                    researchUpgradeNeedAmountDatas = Sdk.Tools.addToIntArr(researchUpgradeNeedAmountDatas, Sdk.Tools.str2int(researchBuildingLines[i][3]));
                }
            }

            // 积分配置
            if (scoreLines != null)
            {
                for (int i = 0; i < scoreLines.Length; i++)
                {
                    // Score rows give the operation number, name and award as parallel arrays.
                    homeOperateNumDatas = Sdk.Tools.addToIntArr(homeOperateNumDatas, Sdk.Tools.str2int(scoreLines[i][0]));
                    homeOperateNameDatas = Sdk.Tools.addToStrArr(homeOperateNameDatas, scoreLines[i][1]);
                    homeOperateScoreAwardDatas = Sdk.Tools.addToIntArr(homeOperateScoreAwardDatas, Sdk.Tools.str2int(scoreLines[i][2]));
                }
            }

            // 商店配置
            if (shopLines != null)
            {
                PetHomeShopItemInfo shopItem;
                for (int i = 0; i < shopLines.Length; i++)
                {
                    shopItem = new PetHomeShopItemInfo();
                    shopItem.num = Sdk.Tools.str2int(shopLines[i][0]);
                    shopItem.name = shopLines[i][1];
                    shopItem.id = Sdk.Tools.str2int(shopLines[i][2]);
                    shopItem.needAmount = Sdk.Tools.str2int(shopLines[i][3]);
                    // Shop items are keyed by num; a repeated num replaces the earlier row.
                    if (_dcPetHomeShopItemInfo.ContainsKey(shopItem.num))
                    {
                        _dcPetHomeShopItemInfo[shopItem.num] = shopItem;
                    }
                    else
                    {
                        _dcPetHomeShopItemInfo.Add(shopItem.num, shopItem);
                    }
                }
            }

            // 日志模板配置
            if (noteLines != null)
            {
                // Note line i is stored under key i+1, matching HomeLogAct values from 1.
                for (int i = 0; i < noteLines.Length; i++)
                {
                    if (_dcPetHomeLogTemplates.ContainsKey(i + 1))
                    {
                        _dcPetHomeLogTemplates[i + 1] = noteLines[i];
                    }
                    else
                    {
                        _dcPetHomeLogTemplates.Add(i + 1, noteLines[i]);
                    }
                }
            }

            // 作业室建筑配置
            if (workshopBuildingLines != null)
            {
                for (int i = 0; i < workshopBuildingLines.Length; i++)
                {
                    // Workshop building rows give level, required level, revert point and upgrade
                    // cost.
                    workshopBuildingLvDatas = Sdk.Tools.addToIntArr(workshopBuildingLvDatas, Sdk.Tools.str2int(workshopBuildingLines[i][0]));
                    workshopOpenNeedLvDatas = Sdk.Tools.addToIntArr(workshopOpenNeedLvDatas, Sdk.Tools.str2int(workshopBuildingLines[i][1]));
                    workshopRevertPointDatas = Sdk.Tools.addToIntArr(workshopRevertPointDatas, Sdk.Tools.str2int(workshopBuildingLines[i][2]));
                    workshopUpgradeNeedDatas = Sdk.Tools.addToIntArr(workshopUpgradeNeedDatas, Sdk.Tools.str2int(workshopBuildingLines[i][3]));
                }
            }

            // 作业室格子配置
            if (workshopScienceLines != null)
            {
                for (int i = 0; i < workshopScienceLines.Length; i++)
                {
                    // Workshop science rows give box number and open requirement.
                    workshopOpenBoxNumDatas = Sdk.Tools.addToIntArr(workshopOpenBoxNumDatas, Sdk.Tools.str2int(workshopScienceLines[i][0]));
                    workshopOpenBoxNeedDatas = Sdk.Tools.addToIntArr(workshopOpenBoxNeedDatas, Sdk.Tools.str2int(workshopScienceLines[i][1]));
                }
            }

            // 气泡操作配置
            if (buddleOperateLines != null)
            {
                for (int i = 0; i < buddleOperateLines.Length; i++)
                {
                    // Bubble rows give operation number, prefab path, stamina cost, appear moment
                    // and disappear moment.
                    homeBuddleOperateNumDatas = Sdk.Tools.addToIntArr(homeBuddleOperateNumDatas, Sdk.Tools.str2int(buddleOperateLines[i][0]));
                    homeBuddleOperateBuddlePathDatas = Sdk.Tools.addToStrArr(homeBuddleOperateBuddlePathDatas, buddleOperateLines[i][1]);
                    homeBuddleOperateNeedActionValueDatas = Sdk.Tools.addToIntArr(homeBuddleOperateNeedActionValueDatas, Sdk.Tools.str2int(buddleOperateLines[i][2]));
                    homeBuddleAppearMomentDatas = Sdk.Tools.addToIntArr(homeBuddleAppearMomentDatas, Sdk.Tools.str2int(buddleOperateLines[i][3]));
                    homeBuddleDisappearMomentDatas = Sdk.Tools.addToIntArr(homeBuddleDisappearMomentDatas, Sdk.Tools.str2int(buddleOperateLines[i][4]));
                }
            }
        }
        // The sub-module readers run on every call, including calls where parsing here was
        // skipped.
        PetWork.ReadFileData(null);
        PetFarm.ReadFileData();
        PetExplore.ReadFileData(null);
        PetTrain.ReadFileData(null);
    }

    /// <summary>
    /// 清除建筑配置数据
    /// </summary>
    private static void ClearFileData()
    {
        // Setting functionIdArr_Building to null would let ReadFileData parse again on its next
        // call.
        functionIdArr_Building = null;
        functionNameArr_Building = null;
        modelArr2_Building = null;
        cameraSetArr_Building = null;
    }
    #endregion

    #region 静态变量区

    /// <summary>
    /// 生成家园中建筑筑的编号
    /// </summary>
    static public int[] numArr_Building = null;

    /// <summary>
    /// 家园建筑物名称数组
    /// </summary>
    static private string[] functionNameArr_Building;


    /// <summary>
    /// 家园功能所对应的功能号
    /// </summary>
    static private int[] functionIdArr_Building;

    /// <summary>
    /// model由参数组成 model数组，根据 下标1，建筑物下标2，型号下标3 展开
    /// </summary>
    static private string[][] modelArr2_Building;

    /// <summary>
    /// 建筑选中后摄像机位置
    /// </summary>
    static private float[][] cameraPosAtChooseArr_Building;

    /// <summary>
    /// 建筑相机设置
    /// </summary>
    static private float[][][] cameraSetArr_Building;
    /// <summary>
    /// 大模型坐标表
    /// </summary>
    static private float[][][] bigPetPosArr_Building;

    /// <summary>
    /// 中模型坐标表
    /// </summary>
    static private float[][][] middlePetPosArr_Building;

    /// <summary>
    /// 小模型坐标表
    /// </summary>
    static private float[][][] smallPetPosArr_Building;
	/// <summary>
	/// 仓库升级需求结晶表
	/// </summary>
	static private int[] lvUpNeedStuffArr_StoreBuilding;
	/// <summary>
	/// 仓库升级开启角色等级表
	/// </summary>
	static private int[] openNeedRoleLvArr_StoreBuilding;
	/// <summary>
	/// 仓库开启数量表
	/// </summary>
	static private int[] storePetCountArr_StoreBuilding;
	/// <summary>
	/// 仓库升级等级表
	/// </summary>
	static private int[] lvArr_StoreBuilding;

    #region 研发室
	/// <summary>
	/// 研发师工坊升级表
	/// </summary>
    static public int[] researchBuildingLvDatas;

	/// <summary>
	/// 研发师工坊开启等级表
	/// </summary>
    static public int[] researchOpenNeedLvDatas;

	/// <summary>
	/// 研发师工坊开启格子表
	/// </summary>
    static public int[] researchOpenPetEquipBoxAmountDatas;

	/// <summary>
	/// 研发师工坊升级需求结晶表
	/// </summary>
    static public int[] researchUpgradeNeedAmountDatas;
    #endregion

    #region 作业室
    /// <summary>
    /// 作业室等级表
    /// </summary>
    static public int[] workshopBuildingLvDatas;

    /// <summary>
    /// 作业室开启需求等级表
    /// </summary>
    static public int[] workshopOpenNeedLvDatas;

    /// <summary>
    /// 作业室转化开始数值表
    /// </summary>
    static public int[] workshopRevertPointDatas;

    /// <summary>
    /// 作业室升级需求表
    /// </summary>
    static public int[] workshopUpgradeNeedDatas;
    /// <summary>
    /// 科技转化率
    /// </summary>
    static public int[] workshopScienceLvDatas;
    /// <summary>
    /// 作业室开启数量表
    /// </summary>
    static public int[] workshopOpenBoxNumDatas;

    /// <summary>
    /// 作业室开启战力表
    /// </summary>
    static public int[] workshopOpenBoxNeedDatas;
    #endregion

    #region 积分操作类型定义
    /// <summary>
    /// Operation numbers of the pethome_score section, parallel to homeOperateScoreAwardDatas.
    /// </summary>
    static public int[] homeOperateNumDatas;

    /// <summary>
    /// 宠物家园日志类型
    /// </summary>
    static public string[] homeOperateNameDatas;

    /// <summary>
    /// Score award per operation, read at the same index as homeOperateNumDatas.
    /// </summary>
    static public int[] homeOperateScoreAwardDatas;
    #endregion

    #region 家园除草，除虫气泡等操作
    /// <summary>
    /// 气泡类型列表
    /// </summary>
    static public int[] homeBuddleOperateNumDatas;

    /// <summary>
    /// 存放气泡预设路径列表
    /// </summary>
    static public string[] homeBuddleOperateBuddlePathDatas;

    /// <summary>
    /// 需求气泡预设类型体力消耗表
    /// </summary>
    static public int[] homeBuddleOperateNeedActionValueDatas;
    /// <summary>
    /// 气泡消失时间表
    /// </summary>
    static public int[] homeBuddleDisappearMomentDatas;

    /// <summary>
    /// 气泡预设类型出现时间表
    /// </summary>
    static public int[] homeBuddleAppearMomentDatas;
    #endregion
    #endregion

    #region 公共变量

    /// <summary>
    /// 按下时点击的建筑物体
    /// </summary>
    private static PickableObject obj_clickBuilding;

    /// <summary>
    /// 地图物体
    /// </summary>
    private static GameObject hitObject;

    /// <summary>
    /// 好友家园物体
    /// </summary>
    private static GameObject friendHomeHitObj;
    
    /// <summary>
    /// 拖拽距离
    /// </summary>
    private static float dragAdd = 0;

    /// <summary>
    /// 一级菜单 UI 家园Obj数组前一选中项
    /// </summary>
    private static PickableObject[] obj_PreChooseBuilding;

    /// <summary>
    /// 摄像机移动中标志
    /// </summary>
    private static bool isMoveCamera;

    /// <summary>
    /// 摄像机移动开始位置
    /// </summary>
    private static Vector3 startPos_CameraMove;

    /// <summary>
    /// 摄像机移动至结束位置
    /// </summary>
    private static Vector3 endPos_CameraMove;

    /// <summary>
    /// 摄像机移动开始时间
    /// </summary>
    private static float startTime_CameraMove;

    /// <summary>
    /// 摄像机移动速度
    /// </summary>
    private static float speed_CameraMove;

    /// <summary>
    /// 摄像机旋转中标志
    /// </summary>
    private static bool isRotateCamera;

    /// <summary>
    /// 摄像机旋转开始角度
    /// </summary>
    private static Quaternion startQu_CameraRotate;

    /// <summary>
    /// 摄像机旋转结束角度
    /// </summary>
    private static Quaternion endQu_CameraRotate;

    /// <summary>
    /// 摄像机旋转开始时间
    /// </summary>
    private static float startTime_CameraRotate;

    /// <summary>
    /// 摄像机旋转速度
    /// </summary>
    private static float speed_CameraRotate;

    /// <summary>
    /// 主角摄像机原位置
    /// </summary>
    private static Vector3 pos_MainCamera;

    /// <summary>
    /// 主角摄像机原角度
    /// </summary>
    private static Quaternion rot_MainCamera;


    /// <summary>
    /// 所选土地的索引值
    /// </summary>
    public static int selectLandIndex;


    /// <summary>
    /// 点击的土地所属建筑组
    /// </summary>
    public static PickableObject[] selectBuildGroup;

    /// <summary>
    ///当前点击的建筑物
    /// </summary>
    public static PickableObject curClickBuilding;

    /// <summary>
    /// 建筑物上一次的状态
    /// </summary>
    private static PickableObject.PickableState curClickBuildingLastState;
    #endregion

    /// <summary>
    /// Set by SendWaterInSelfHome and cleared in callBack; OnPress reads it through curEnterPetHome
    /// to ignore taps during a request.
    /// </summary>
    private bool isSending;

} // class
