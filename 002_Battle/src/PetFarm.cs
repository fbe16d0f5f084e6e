/*
 * Holds a pet home's farm: static tables parsed once from a text data file, the farm's plots
 * (FarmLand), its crop catalogue (Crop), and the per-plot timers that move plots through watering,
 * weeding and disinfecting troubles. ReadFileData must run before any PetFarm is built, because
 * InitPetFarm creates one Crop per crop row and one FarmLand per land row, and both constructors
 * look up their settings by number in those tables. Server JSON then flows through
 * InitPetFarmJsonData into SetCropJsonData, for unlock state and daily counts, and into
 * SetLandJsonData, which hands each row to FarmLand.AttachJsonData to restore crop, planter pet
 * and trouble timers. Each FarmLand keeps one timer whose DebuffGameListener advances the trouble
 * stage and redraws the bubble over the plot.
 */
using System;
using System.Collections.Generic;

using Sdk;
using Games;
using TinyJSON;
using UnityEngine;


public class PetFarm
{

    //农作物模型地址
    public const string CropPath = @"P1/Maps/Props/scene28_props12/pfb7";


    /// <summary>
    /// Owning home; its HomeOwner decides whether this is the player's own farm (Role) or a visited
    /// friend's (Friend), which changes where pets are looked up and which trouble chain runs.
    /// </summary>
    PetHome farmHome;
    int buildingLv;
    int scienceLv; //农场科技研究等级
    int buildingNum;

    /// <summary>
    /// One FarmLand per land row of the data file, in file order; InitDebuffBuddle uses a plot's
    /// position in this list as the index into the scene's farm objects, so the two orders must
    /// agree.
    /// </summary>
    public List<FarmLand> farmLands;
    List<Crop> cropLibrary;

    /// <summary>
    /// Farm building table: the same position in each array belongs to the same building level,
    /// which GetOpenLandAmountByLv relies on.
    /// </summary>
    public static int[] buildingLvDatas;
    public static int[] buildingOpenLvDatas;
    public static int[] buildLvOpenLandAmountDatas;
    public static int[] buildUpgradeNeedDatas;

    /// <summary>
    /// Land table columns, indexed by a land's position in framlandNumDatas.
    /// </summary>
    static int[] framlandNumDatas;
    static int[] landOpenLvDatas;
    /// <summary>
    /// Per land, a list of float rows split from the data file with '|' between rows and ',' within
    /// a row.
    /// </summary>
    static float[][][] landCropPosDatas;
    static float[][][] landCameraPosDatas;
    static float[][][] bigModelPosDatas;
    static float[][][] middelModelPosDatas;
    static float[][][] smallModelPosDatas;

    static float[][][] debuffBuddlePosDatas;

    /// <summary>
    /// Crop table columns, indexed by a crop's position in cropNumDatas.
    /// </summary>
    static int[] cropNumDatas;
    static string[] cropNameDatas;
    static string[] cropIconDatas;
    static string[] cropModelPathDatas;
    static string[] cropAwardPathDatas;

    static int[] cropHarvestNeedMinuteDatas;
    static int[] cropDailyPlantTimesDatas;
    static int[][] cropHarvestAwardDatas;
    static int[] cropOpenBuildingLvDatas;
    static int[] cropOpenNeedAmountDatas;

    /// <summary>
    /// Set at the end of ReadFileData even when the file could not be read, so the tables are
    /// parsed at most once per run.
    /// </summary>
    static bool isHaveRead = false;

    /// <summary>
    /// Must be called after ReadFileData; otherwise the tables are null and the farm starts with no
    /// crops and no plots.
    /// </summary>
    public PetFarm(PetHome farmHome, int buildingNum, int buildingLv, int scienceLv)
    {
        this.farmHome = farmHome;
        this.buildingNum = buildingNum;
        this.buildingLv = buildingLv;
        this.scienceLv = scienceLv;
        InitPetFarm();
    }

    /// <summary>
    /// Same as the four-argument constructor but leaves scienceLv at zero.
    /// </summary>
    public PetFarm(PetHome pethome, int buildingNum, int buildinglv)
    {
        farmHome = pethome;
        this.buildingNum = buildingNum;
        buildingLv = buildinglv;
        InitPetFarm();
    }

    public PetHome FarmHome
    {
        get { return farmHome; }
    }

    public int BuildingLv
    {
        get { return buildingLv; }
        set { buildingLv = value; }
    }

    public int ScienceLv
    {
        get { return scienceLv; }
        set { scienceLv = value; }
    }

    public int BuildingNum
    {
        get { return buildingNum; }
        set { buildingNum = value; }
    }

    public List<Crop> CropLibrary
    {
        get { return cropLibrary; }
    }

    /// <summary>
    /// Sums PlantedTimes over every crop, giving today's plantings across the whole farm.
    /// </summary>
    public int GetTodayPlantTimes()
    {
        int result = 0;
        for (int i = 0; i < cropLibrary.Count; i++)
        {
            result += cropLibrary[i].PlantedTimes;
        }
        return result;
    }

    //重置农场信息
    public void ResetFarmInfo()
    {
        // Only the daily counts are zeroed; plots, crop unlock state and timers are left as they
        // are.
        for (int i = 0; i < cropLibrary.Count; i++)
        {
            cropLibrary[i].PlantedTimes = 0;
        }
    }

    /// <summary>
    /// Builds the crop catalogue with crop numbers 1..n, where n is the number of crop rows, and
    /// one plot per land row. Because crops are numbered by position, a crop row whose number is
    /// not its position plus one leaves that Crop with default settings.
    /// </summary>
    void InitPetFarm()
    {
        farmLands = new List<FarmLand>();
        cropLibrary = new List<Crop>();
        if (cropNumDatas != null)
        {
            Crop crop;
            for (int i = 0; i < cropNumDatas.Length; i++)
            {
                crop = new Crop(this, i + 1);
                cropLibrary.Add(crop);
            }
        }
        if (framlandNumDatas != null && framlandNumDatas.Length > 0)
        {
            FarmLand farmland;
            for (int i = 0; i < framlandNumDatas.Length; i++)
            {
                farmland = new FarmLand(this, framlandNumDatas[i]);
                farmLands.Add(farmland);
            }
        }
    }

    //检查农田等级是否满足条件
    public void CheckLandOpen()
    {
        // Only opens plots whose required building level has been reached; it never closes one, so
        // lowering buildingLv leaves opened plots open.
        if (farmLands != null)
        {
            int count = farmLands.Count;
            for (int i = 0; i < count; i++)
            {
                if (farmLands[i] != null && farmLands[i].OpenBuildingLv <= buildingLv)
                {
                    //满足开启要求
                    farmLands[i].isOpen = true;
                }
            }
        }
    }

    //提取农田状态数据
    public void SetLandJsonData(JSONObject landData)
    {
        // Each row's first element is a land number that picks the plot AttachJsonData fills. Both
        // branches attach rows the same way; an owner that is neither a Role nor a Friend gets
        // nothing applied.
        int landNum;
        FarmLand farmLand = null;
        if (farmHome.HomeOwner is Role) //是自己
        {
            Role ownRole = (Role)farmHome.HomeOwner;//自己家的宠物
            for (int i = 0; i < landData.Count; i++)
            {
                landNum = (int)landData[i][0];
                farmLand = farmLands.Find(x => x.LandNum == landNum);
                farmLand.AttachJsonData(landData[i]);
            }
        }
        else if (farmHome.HomeOwner is Friend) //在偷窃，帮助状态
        {
            List<Pet> pets = farmHome.petsInHomeOfFriend;//别人家的宠物
            for (int i = 0; i < landData.Count; i++)
            {
                landNum = (int)landData[i][0];
                farmLand = farmLands.Find(x => x.LandNum == landNum);
                farmLand.AttachJsonData((JSONObject)landData[i]);
            }
        }
    }

    //解析农场作物状态数据
    public void SetCropJsonData(JSONObject cropData)
    {
        // Rows are [crop number, times planted today]. Each library crop takes the first matching
        // row, is unlocked, and has the count added to its current PlantedTimes rather than
        // replacing it; a fresh crop with a daily limit of 5 given 3 ends with 3. Crops with no
        // row stay locked, and a null cropData changes nothing.
        int cropNum = 0;
        int plantTimes = 0;
        for (int i = 0; i < CropLibrary.Count; i++)
        {
            for (int j = 0; cropData != null && j < cropData.Count; j++)
            {
                cropNum = (int)cropData[j][ 0 ];
                plantTimes = (int)cropData[j][ 1 ];
                if (cropNum == CropLibrary[i].CropNum)
                {
                    CropLibrary[i].SetCropOpen();
                    CropLibrary[i].AddPlantedTimes(plantTimes);
                    break;
                }
            }
        }
    }

    //根据农场等级获取可开启的农田数量
    public static int GetOpenLandAmountByLv(int lv)
    {
        // Finds lv's position in buildingLvDatas and reads the amount at the same position. For
        // example, with levels {1,2,3} and amounts {2,4,6}, lv 2 gives 4; a level not in the
        // table, or an unloaded amount table, gives 0.
        int result = 0;
        int index = Tools.getIndexByInt(buildingLvDatas, lv);
        if (index > -1)
        {
            if (buildLvOpenLandAmountDatas != null)
            {
                result = buildLvOpenLandAmountDatas[index];
            }
        }
        return result;
    }

    public static void ReadFileData()
    {
        // Two guards: the read flag, and the building table already holding data.
        if (isHaveRead == true) return;
        if (buildingLvDatas != null) return;
        string str = Tools.readTextFile("/Data/pet_farm.txt");
        if (str != null)
        {
            // Each section runs from its header to the next "end" marker and comes back as rows of
            // string fields.
            string[][] farmbuildingArr = Tools.getStrLineArrEx2(str, "farmbuildingdata:", "end");
            string[][] cropOpenDataArr = Tools.getStrLineArrEx2(str, "cropopendata:", "end");
            string[][] landdataArr = Tools.getStrLineArrEx2(str, "landdata:", "end");
            string[][] framcropdataArr = Tools.getStrLineArrEx2(str, "framcropdata:", "end");

            // Building rows: level, open level, plots opened at that level, upgrade requirement.
            for (int i = 0; farmbuildingArr != null && i < farmbuildingArr.Length; i++)
            {
                buildingLvDatas = Tools.addToIntArr(buildingLvDatas, Tools.str2int(farmbuildingArr[i][0]));
                buildingOpenLvDatas = Tools.addToIntArr(buildingOpenLvDatas, Tools.str2int(farmbuildingArr[i][1]));
                buildLvOpenLandAmountDatas = Tools.addToIntArr(buildLvOpenLandAmountDatas, Tools.str2int(farmbuildingArr[i][2]));
                buildUpgradeNeedDatas = Tools.addToIntArr(buildUpgradeNeedDatas, Tools.str2int(farmbuildingArr[i][3]));
            }
            // Position arrays are sized up front because they are filled by row index, unlike the
            // int and string columns, which are passed through Tools.addToIntArr or addToStrArr
            // once per row.
            if (landdataArr != null)
            {
                bigModelPosDatas = new float[landdataArr.Length][][];
                middelModelPosDatas = new float[landdataArr.Length][][];
                smallModelPosDatas = new float[landdataArr.Length][][];
                landCameraPosDatas = new float[landdataArr.Length][][];
                landCropPosDatas = new float[landdataArr.Length][][];
                debuffBuddlePosDatas = new float[landdataArr.Length][][];
            }
            // Land rows: land number, required building level, then six position fields parsed
            // into float rows for crop, camera, big, middle and small model, and trouble bubble.
            for (int i = 0; landdataArr != null && i < landdataArr.Length; i++)
            {
                framlandNumDatas = Tools.addToIntArr(framlandNumDatas, Tools.str2int(landdataArr[i][0]));
                landOpenLvDatas = Tools.addToIntArr(landOpenLvDatas, Tools.str2int(landdataArr[i][1]));
                landCropPosDatas[i] = Tools.splitStrToFloatArr2(landdataArr[i][2], "|", ",");
                landCameraPosDatas[i] = Tools.splitStrToFloatArr2(landdataArr[i][3], "|", ",");
                bigModelPosDatas[i] = Tools.splitStrToFloatArr2(landdataArr[i][4], "|", ",");
                middelModelPosDatas[i] = Tools.splitStrToFloatArr2(landdataArr[i][5], "|", ",");
                smallModelPosDatas[i] = Tools.splitStrToFloatArr2(landdataArr[i][6], "|", ",");
                debuffBuddlePosDatas[i] = Tools.splitStrToFloatArr2(landdataArr[i][7], "|", ",");
            }
            if (framcropdataArr != null)
            {
                // Crop rows: number, name, icon, model path, award path, growing minutes, daily
                // plant limit (-1 means unlimited, see Crop), comma-separated award ints, required
                // building level, required amount.
                for (int i = 0; i < framcropdataArr.Length; i++)
                {
                    cropNumDatas = Tools.addToIntArr(cropNumDatas, Tools.str2int(framcropdataArr[i][0]));
                    cropNameDatas = Tools.addToStrArr(cropNameDatas, framcropdataArr[i][1]);
                    cropIconDatas = Tools.addToStrArr(cropIconDatas, framcropdataArr[i][2]);
                    cropModelPathDatas = Tools.addToStrArr(cropModelPathDatas, framcropdataArr[i][3]);
                    cropAwardPathDatas = Tools.addToStrArr(cropAwardPathDatas, framcropdataArr[i][4]);

                    cropHarvestNeedMinuteDatas = Tools.addToIntArr(cropHarvestNeedMinuteDatas, Tools.str2int(framcropdataArr[i][5]));
                    cropDailyPlantTimesDatas = Tools.addToIntArr(cropDailyPlantTimesDatas, Tools.str2int(framcropdataArr[i][6]));
                    cropHarvestAwardDatas = Tools.addToIntArr2(cropHarvestAwardDatas, Tools.splitStrToIntArr(framcropdataArr[i][7], ","));
                    cropOpenBuildingLvDatas = Tools.addToIntArr(cropOpenBuildingLvDatas, Tools.str2int(framcropdataArr[i][8]));
                    cropOpenNeedAmountDatas = Tools.addToIntArr(cropOpenNeedAmountDatas, Tools.str2int(framcropdataArr[i][9]));
                }
            }
        }
        isHaveRead = true;
    }

    /// <summary>
    /// Note the argument order: scienceLv comes before buildingLv here but after it in the
    /// constructor. Server state is applied only when both JSON lists are non-empty; otherwise the
    /// farm keeps its defaults, with every plot closed and every crop locked. Crops are applied
    /// before plots.
    /// </summary>
    public static PetFarm InitPetFarmJsonData(PetHome pethome, int buildingNum, int scienceLv, int buildingLv, JSONObject farmLandData, JSONObject cropData)
    {
        PetFarm farm = null;
        farm = new PetFarm(pethome, buildingNum, buildingLv, scienceLv);
        if (farmLandData != null && farmLandData.Count > 0 && cropData != null && cropData.Count > 0)
        {
            farm.SetCropJsonData(cropData);
            farm.SetLandJsonData(farmLandData);
        }
        return farm;
    }

    /// <summary>
    /// A single plot: its layout positions from the land table, whether it is open, the crop and
    /// pet working it, and the time windows of its three trouble types.
    /// </summary>
    public class FarmLand
    {
        public enum LandDebuff
        {
            No_Debuff, //没有负面
            Watering_Debuff, //缺水
            Weeding_Debuff, //长草
            Disinfect_Debuff, //病虫害
        }

        /// <summary>
        /// Stage codes carried by DebuffGameListener: a BEGIN code fires when a trouble window
        /// opens, the matching OVER code when it closes.
        /// </summary>
        public const int ACT_WATERING_BEGIN = 11;
        public const int ACT_WATERING_OVER = 22;
        public const int ACT_WEEDING_BEGIN = 33;
        public const int ACT_WEEDING_OVER = 44;
        public const int ACT_DISINFECT_BEGIN = 55;
        public const int ACT_DISINFECT_OVER = 66;
        /// <summary>
        /// Set to a trouble when SetDebuffTime arms an OVER stage; reset to No_Debuff by the
        /// listener's closing stages and by ClearLand.
        /// </summary>
        public LandDebuff curDebuff = LandDebuff.No_Debuff;

        PetFarm landBelongFarm;
        int landNum;
        Crop curCrop;
        int curCropNum = 0;
        public bool isWatered = false; //浇水
        public bool isWeeded = false; //除草
        public bool isDisinfected = false; //杀虫
        /// <summary>
        /// The plot's single trouble timer, registered with MyTimeManager once and then reused by
        /// SetDebuffTime for each later stage.
        /// </summary>
        MyTimeManager.MyTime myTime_LandDebuff;

        public long lazeBeginMoment = 0;
        public long lazeOverMoment = 0;
        /// <summary>
        /// Window bounds in server-time milliseconds, either from the server through
        /// JavaTimeToUnityTime or computed in the PlantCrop overload that takes objects.
        /// </summary>
        public long wateringBeginMoment = 0;
        public long wateringOverMoment = 0;
        public long weedingBeginMoment = 0;
        public long weedingOverMoment = 0;
        public long disinfectBeginMoment = 0;
        public long disinfectOverMoment = 0;
        Pet curPlanter = null;
        int curPlanterId = 0;

        float[][] landCropPos;
        float[][] landCameraPos;
        float[][] showBigModelPos;
        float[][] showMiddleModelPos;
        public float[][] debuffBuddlePos;
        float[][] showSmallModelPos;

        public bool isOpen = false;
        /// <summary>
        /// Stays -1 when the land number has no row in the land table; GetLandOpenFlag reports that
        /// as -1.
        /// </summary>
        int openBuildingLv = -1;

        /// <summary>
        /// Looks up the land number's row; when it is missing, every position array stays null.
        /// </summary>
        public FarmLand(PetFarm farm, int landNum)
        {
            landBelongFarm = farm;
            this.landNum = landNum;
            isOpen = false;
            int index = Tools.getIndexByInt(framlandNumDatas, landNum);
            if (index > -1)
            {
                landCropPos = landCropPosDatas[index];
                openBuildingLv = landOpenLvDatas[index];
                landCameraPos = landCameraPosDatas[index];

                showBigModelPos = bigModelPosDatas[index];
                showSmallModelPos = smallModelPosDatas[index];
                showMiddleModelPos = middelModelPosDatas[index];
                debuffBuddlePos = debuffBuddlePosDatas[index];
            }
        }

        public PetFarm LandBelongFarm
        {
            get { return landBelongFarm; }
        }

        public int LandNum
        {
            get { return landNum; }
        }

        public Crop CurCrop
        {
            get { return curCrop; }
        }

        public MyTimeManager.MyTime MyTime_LandDebuff
        {
            get { return myTime_LandDebuff; }
        }

        /// <summary>
        /// Arms the trouble timer for stage debuffAct, due at changeMoment in server-time ms. When
        /// that moment has passed, it catches up to the stage still running: on the own farm a
        /// missed watering start becomes the watering end stage if that window is still open; on a
        /// friend's farm a missed weeding start falls through weeding end, disinfect start and
        /// disinfect end in turn. A set isWatered stops the watering chain, a set isWeeded skips to
        /// disinfecting, and a set isDisinfected stops there; a negative moment or a fully passed
        /// chain arms nothing.
        /// </summary>
        public void SetDebuffTime(int debuffAct, long changeMoment)
        {
            if (changeMoment < 0) return;
            long missTime = changeMoment - GameData.GetServerTime();
            if (missTime <= 0) //时间已过
            {
                if (landBelongFarm.farmHome.HomeOwner is Role) //自己家
                {
                    if (debuffAct == ACT_WATERING_BEGIN)
                    {
                        if (!isWatered)
                        {
                            missTime = wateringOverMoment - GameData.GetServerTime();
                            if (missTime <= 0)
                            {
                                return;
                            }
                            else
                            {
                                debuffAct = ACT_WATERING_OVER;
                            }
                        }
                    }
                }
                else //偷别人家
                {
                    // Example with now = 100000: weeding from 40000 to 80000 and not weeded,
                    // disinfect starting at 160000 and not disinfected gives DISINFECT_BEGIN with
                    // 60000 ms left, so a 60 s timer is armed and curDebuff stays unchanged until
                    // it fires.
                    if (debuffAct == ACT_WEEDING_BEGIN)
                    {
                        if (!isWeeded)
                        {
                            changeMoment = weedingOverMoment;
                            missTime = changeMoment - GameData.GetServerTime();
                            if (missTime > 0)
                            {
                                debuffAct = ACT_WEEDING_OVER;
                            }
                            else
                            {
                                debuffAct = ACT_DISINFECT_BEGIN;
                                changeMoment = disinfectBeginMoment;
                                if (!isDisinfected)
                                {
                                    missTime = changeMoment - GameData.GetServerTime();
                                    if (missTime <= 0)
                                    {
                                        changeMoment = disinfectOverMoment;
                                        missTime = changeMoment - GameData.GetServerTime();
                                        if (missTime <= 0)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            debuffAct = ACT_DISINFECT_OVER;
                                        }
                                    }
                                    else
                                    {
                                        debuffAct = ACT_DISINFECT_BEGIN;
                                    }
                                }
                            }
                        }
                        else
                        {
                            debuffAct = ACT_DISINFECT_BEGIN;
                            changeMoment = disinfectBeginMoment;
                            if (!isDisinfected)
                            {
                                missTime = changeMoment - GameData.GetServerTime();
                                if (missTime <= 0)
                                {
                                    changeMoment = disinfectOverMoment;
                                    missTime = changeMoment - GameData.GetServerTime();
                                    if (missTime <= 0)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        debuffAct = ACT_DISINFECT_OVER;
                                    }
                                }
                                else
                                {
                                    debuffAct = ACT_DISINFECT_BEGIN;
                                }
                            }
                        }
                    }
                }
            }
            // Only OVER stages set a visible trouble; BEGIN stages just wait for the window to
            // open. missTime / 1000 turns milliseconds into the seconds the timer takes, so 90500
            // ms gives 90 s.
            if (missTime > 0)
            {
                if (debuffAct == ACT_WATERING_OVER)
                {
                    SetLandCurDebuff(LandDebuff.Watering_Debuff);
                }
                else if (debuffAct == ACT_DISINFECT_OVER)
                {
                    SetLandCurDebuff(LandDebuff.Disinfect_Debuff);
                }
                else if (debuffAct == ACT_WEEDING_OVER)
                {
                    SetLandCurDebuff(LandDebuff.Weeding_Debuff);
                }
                // The first armed stage creates and registers the timer with a listener holding
                // the stage code and this plot; later stages only reset its duration.
                if (myTime_LandDebuff == null)
                {
                    myTime_LandDebuff = new MyTimeManager.MyTime(missTime / 1000, new DebuffGameListener(debuffAct, "农田负面状态", this));
                    MyTimeManager.GetInstance().AddTime(myTime_LandDebuff);
                }
                else
                {
                    myTime_LandDebuff.SetMyTime(missTime / 1000);
                }
            }
        }

        public void SetLandCurDebuff(LandDebuff debuff)
        {
            curDebuff = debuff;
        }

        /// <summary>
        /// Timer callback that walks a plot through its trouble stages: the own farm runs the
        /// watering pair, a friend's farm runs weeding and then disinfecting. It acts only when the
        /// string tag matches the one given in SetDebuffTime.
        /// </summary>
        public class DebuffGameListener : GameListener
        {
            public DebuffGameListener(int act, string strData, object objEx)
                : base(act, strData, objEx)
            {

            }

            /// <summary>
            /// BEGIN stages set Act to the matching OVER code and rearm the timer to the window's
            /// end. Closing stages clear the trouble and unregister the timer, except WEEDING_OVER,
            /// which clears weeding and rearms for the disinfect start. Every stage redraws the
            /// bubble.
            /// </summary>
            public override void callBack(int act, string strData, object objEx)
            {
                FarmLand farmLand = (FarmLand)objEx;
                if ("农田负面状态".Equals(strData))
                {
                    if (act == ACT_WATERING_BEGIN)
                    {
                        //今即将开始缺水状态
                        Act = ACT_WATERING_OVER;
                        farmLand.SetDebuffTime(Act, farmLand.wateringOverMoment);
                        farmLand.InitDebuffBuddle();
                    }
                    else if (act == ACT_WATERING_OVER)
                    {
                        farmLand.SetLandCurDebuff(LandDebuff.No_Debuff);
                        farmLand.InitDebuffBuddle();
                        MyTimeManager.GetInstance().RemoveTime(farmLand.MyTime_LandDebuff);
                    }
                    else if (act == ACT_WEEDING_BEGIN)
                    {
                        Act = ACT_WEEDING_OVER;
                        farmLand.SetDebuffTime(Act, farmLand.weedingOverMoment);
                        farmLand.InitDebuffBuddle();
                    }
                    else if (act == ACT_WEEDING_OVER)
                    {
                        Act = ACT_DISINFECT_BEGIN;
                        farmLand.SetLandCurDebuff(LandDebuff.No_Debuff);
                        farmLand.SetDebuffTime(Act, farmLand.disinfectBeginMoment);
                        farmLand.InitDebuffBuddle();
                    }
                    else if (act == ACT_DISINFECT_BEGIN)
                    {
                        Act = ACT_DISINFECT_OVER;
                        farmLand.SetDebuffTime(Act, farmLand.disinfectOverMoment);
                        farmLand.InitDebuffBuddle();
                    }
                    else if (act == ACT_DISINFECT_OVER)
                    {
                        farmLand.SetLandCurDebuff(LandDebuff.No_Debuff);
                        farmLand.InitDebuffBuddle();
                        MyTimeManager.GetInstance().RemoveTime(farmLand.MyTime_LandDebuff);
                    }
                }
            }
        }

        //初始化病害
        public void InitDebuffBuddle()
        {
            // Draws nothing unless the game is inside a pet home and it is this farm's home. The
            // plot's position in farmLands picks its scene object within the building group whose
            // index getIndexByInt finds for the value 7.
            if (!Game.GetInstance().isInPetHome) return;
            if (!landBelongFarm.farmHome.Equals(PetHome.curEnterPetHome)) return;
            int index = landBelongFarm.farmLands.FindIndex(x => x.landNum == landNum);
            int buildingIndex = Tools.getIndexByInt(PetHome.numArr_Building, 7);

            PickableObject[] farmArr = PetHome.homeBuildingGroups[buildingIndex];
            //清除原农田农田病害
            Transform childDebuff = farmArr[index].gameObject.transform.FindChild("Debuff" + landNum);
            if (childDebuff)
            {
                GameObject.DestroyImmediate(childDebuff.gameObject);
            }
            string path = string.Empty;
            if (curDebuff == LandDebuff.Watering_Debuff)
            {
                
                path = PetHome.GetOperateBuddlePath(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Water);
            }
            else if (curDebuff == LandDebuff.Weeding_Debuff)
            {
                path = PetHome.GetOperateBuddlePath(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Weed);
            }
            else if (curDebuff == LandDebuff.Disinfect_Debuff)
            {
                path = PetHome.GetOperateBuddlePath(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Disinfect);
             }
            //创建病虫，除草，缺水
            if (!string.IsNullOrEmpty(path))
            {
                 
                // debuffBuddlePos rows are used as local position [0], Euler rotation [1] and
                // local scale [2], each as x, y, z.
                Vector3 pos;
                GameObject debuffFlag = Tools.makeInstance(path);
                QuestMark qm = debuffFlag.GetComponent<QuestMark>();
                pos.x = debuffBuddlePos[0][0];
                pos.y = debuffBuddlePos[0][1];
                pos.z = debuffBuddlePos[0][2];
                debuffFlag.transform.parent = farmArr[index].gameObject.transform;
                debuffFlag.transform.localPosition = pos;
                debuffFlag.name = "Debuff" + landNum;
                qm.Restart();
                // The bubble's layer differs between the own farm and a friend's farm.
                if (landBelongFarm.farmHome.HomeOwner is Role) //是自己
                {
                    debuffFlag.layer = 13;
                }
                else//是别人
                {
                    debuffFlag.layer = 10;
                }

                debuffFlag.transform.localRotation = Quaternion.Euler(debuffBuddlePos[1][0], debuffBuddlePos[1][1], debuffBuddlePos[1][2]);
                pos.x = debuffBuddlePos[2][0];
                pos.y = debuffBuddlePos[2][1];
                pos.z = debuffBuddlePos[2][2];
                debuffFlag.transform.localScale = pos;
            }
        }

        /// <summary>
        /// Row layout by index: 0 land number, 1 crop number, 2 planter pet id, 3 and 4 crop start
        /// and end, 5, 8 and 11 the watered, weeded and disinfected flags (1 means true), and 6-7,
        /// 9-10 and 12-13 the watering, weeding and disinfect windows. A one-element row just marks
        /// the plot open and empty.
        /// </summary>
        public void AttachJsonData(JSONObject data)
        {
            isOpen = true;
            if (data.Count > 1)
            {
                curCropNum = (int)data[1];
                curPlanterId = (int)data[2];
                long cropBeginTime = (long)data[3];
                long cropOverTime = (long)data[4];
                isWatered = (int)data[5] == 1 ? true : false;
                wateringBeginMoment = Tools.JavaTimeToUnityTime((long)data[6]);
                wateringOverMoment = Tools.JavaTimeToUnityTime((long)data[7]);
                isWeeded = (int)data[8] == 1 ? true : false;
                weedingBeginMoment = Tools.JavaTimeToUnityTime((long)data[9]);
                weedingOverMoment = Tools.JavaTimeToUnityTime((long)data[10]);
                isDisinfected = (int)data[11] == 1 ? true : false;
                disinfectBeginMoment = Tools.JavaTimeToUnityTime((long)data[12]);
                disinfectOverMoment = Tools.JavaTimeToUnityTime((long)data[13]);
                PlantCrop(curCropNum, curPlanterId);
                // The own farm restores the planter's work state and starts the watering chain; a
                // friend's farm starts the weeding chain and updates the pet only if it is found
                // in petsInHomeOfFriend. Crop start and end are passed on without
                // JavaTimeToUnityTime.
                if (landBelongFarm.farmHome.HomeOwner is Role)
                {
                    PetHome.ChangePetStateById((Role)landBelongFarm.farmHome.HomeOwner, curPlanterId, Pet.Pet_STATE.State_Plant, cropBeginTime, cropOverTime);
                    SetDebuffTime(ACT_WATERING_BEGIN, wateringBeginMoment);
                }
                else if (landBelongFarm.farmHome.HomeOwner is Friend)
                {
                    List<Pet> pets = landBelongFarm.farmHome.petsInHomeOfFriend;
                    Pet pet = pets.Find(x => x.Id == curPlanterId);
                    
                    SetDebuffTime(ACT_WEEDING_BEGIN, weedingBeginMoment);
                    if (pet != null)
                    {
                        pet.ChangePetWorkState(Pet.Pet_STATE.State_Plant, cropBeginTime, cropOverTime);
                    }
                }
            }
        }

        /// <summary>
        /// Prefers the resolved Crop's number and falls back to the stored number when PlantCrop
        /// found no matching crop.
        /// </summary>
        public int CurCropNum
        {
            get
            {
                if (curCrop != null)
                {
                    return curCrop.CropNum;
                }
                return curCropNum;
            }
        }

        public Pet CurPlanter
        {
            get { return curPlanter; }
        }

        /// <summary>
        /// Prefers the resolved pet's id and falls back to the stored id when no pet was found.
        /// </summary>
        public int CurPlanterId
        {
            get
            {
                if (curPlanter != null)
                {
                    return curPlanter.Id;
                }
                return curPlanterId;
            }
        }

        public int OpenBuildingLv
        {
            get { return openBuildingLv; }
        }

        public float[][] LandCropPos
        {
            get { return landCropPos; }
        }

        public float[][] LandCameraPos
        {
            get { return landCameraPos; }
        }

        public float[][] ShowBigModelPos
        {
            get { return showBigModelPos; }
        }

        public float[][] ShowMiddleModelPos
        {
            get { return showMiddleModelPos; }
        }

        public float[][] DebuffBuddlePos
        {
            get { return debuffBuddlePos; }
        }

        public float[][] ShowSmallModelPos
        {
            get { return showSmallModelPos; }
        }

        /// <summary>
        /// 1 selects the big positions, 2 the middle ones, and any other value, including 0, 3 or
        /// negatives, the small ones.
        /// </summary>
        public float[][] GetModelPosData(int modelType)
        {
            float[][] result = null;
            if (modelType == 1)
            {
                result = showBigModelPos;
            }
            else if (modelType == 2)
            {
                result = showMiddleModelPos;
            }
            else
            {
                result = showSmallModelPos;
            }
            return result;
        }

        //获取农田状态 0 已经开启 大于0 需要农场等级开启 -1无法识别
        public int GetLandOpenFlag()
        {
            // Returns 0 when open, -1 when the land has no table row, or the required building
            // level while the farm is below it. A closed plot whose level is met is opened here.
            // Example: openBuildingLv 3 with farm level 2 returns 3; at level 3 the plot opens and
            // 0 is returned.
            if (!isOpen)
            {
                if (openBuildingLv == -1)
                {
                    return openBuildingLv;
                }
                if (openBuildingLv > landBelongFarm.buildingLv)
                {
                    isOpen = false;
                    return openBuildingLv;
                }
            }
            isOpen = true;
            return 0;
        }

        /// <summary>
        /// Remaining work time in minutes, rounded up by whole seconds: 125 s gives 2 + 1 = 3,
        /// while 120.5 s gives 2 + 0 = 2 because the fraction of a second is dropped. Returns 0
        /// with no planter or no work timer.
        /// </summary>
        public int GetSpendForFroceGather()
        {
            if (curPlanter != null && curPlanter.MyTime_WorkState != null)
            {
                return (int)(curPlanter.MyTime_WorkState.SurplusTime.TotalMilliseconds / 1000 / 60) + ((int)(curPlanter.MyTime_WorkState.SurplusTime.TotalMilliseconds / 1000) % 60 == 0 ? 0 : 1);
            }
            return 0;
        }


        /// <summary>
        /// Restores a planting from ids only; it neither counts a planting nor changes the pet's
        /// state. If the crop number or pet id is not found, curCrop or curPlanter keep their
        /// previous objects, and CurCropNum and CurPlanterId report those objects over the stored
        /// ids.
        /// </summary>
        public void PlantCrop(int cropNum, int petid)
        {
            curPlanterId = petid;
            curCropNum = cropNum;

            for (int i = 0; i < landBelongFarm.cropLibrary.Count; i++)
            {
                if (landBelongFarm.cropLibrary[i].CropNum == cropNum)
                {
                    curCrop = landBelongFarm.cropLibrary[i];
                    break;
                }
            }
            if (landBelongFarm.farmHome.HomeOwner is Role)
            {
                Role myRole = (Role)landBelongFarm.farmHome.HomeOwner;
                for (int i = 0; i < myRole.Pets.Count; i++)
                {
                    if (myRole.Pets[i].Id == petid)
                    {
                        curPlanter = myRole.Pets[i];
                        break;
                    }
                }
            }
            else if (landBelongFarm.farmHome.HomeOwner is Friend)
            {
                for (int i = 0; i < landBelongFarm.farmHome.petsInHomeOfFriend.Count; i++)
                {
                    if (landBelongFarm.farmHome.petsInHomeOfFriend[i].Id == petid)
                    {
                        curPlanter = landBelongFarm.farmHome.petsInHomeOfFriend[i];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Local planting: counts one planting, puts the pet to work for the crop's minutes
        /// converted to seconds, and schedules the watering window. Both buddle values are
        /// multiplied by 60 * 1000, so with an appear value of 30 and a disappear value of 10
        /// watering starts 1,800,000 ms from now and ends 600,000 ms after that.
        /// </summary>
        public void PlantCrop(ref Crop crop, ref Pet pet)
        {
            curCrop = crop;
            crop.AddPlantedTimes(1);
            curCropNum = crop.CropNum;
            pet.ChangePetWorkState(Pet.Pet_STATE.State_Plant, 0, 0);
            pet.SetTime_WorkState(crop.CropNeedMinutes * 60);
            wateringBeginMoment = GameData.GetServerTime() + PetHome.GetBuddleAppearMoment(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Water) * 60 * 1000;
            wateringOverMoment = wateringBeginMoment + PetHome.GetBuddleDisappearMoment(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Water) * 60 * 1000;
            SetDebuffTime(ACT_WATERING_BEGIN, wateringBeginMoment);
            PetHome.ChangePetHomeAgent(pet, Pet.Pet_STATE.State_Free, Pet.Pet_STATE.State_Plant);
            curPlanter = pet;
            curPlanterId = pet.Id;
        }

        //清理农田
        public void ClearLand()
        {
            // Resets the plot to empty: drops the crop, stops and forgets the trouble timer, and
            // frees the planter by removing its work timer and moving it from planting back to
            // free.
            curCrop = null;
            curCropNum = 0;
            Pet pet = curPlanter;
            if (myTime_LandDebuff != null)
            {
                MyTimeManager.GetInstance().RemoveTime(myTime_LandDebuff);
            }
            myTime_LandDebuff = null;
            curDebuff = LandDebuff.No_Debuff;
            if (pet != null)
            {
                MyTimeManager.GetInstance().RemoveTime(pet.MyTime_WorkState);
                pet.MyTime_WorkState = null;
                pet.ChangePetWorkState(Pet.Pet_STATE.State_Free, 0, 0);
                PetHome.ChangePetHomeAgent(pet, Pet.Pet_STATE.State_Plant, Pet.Pet_STATE.State_Free);
            }
            curPlanter = null;
            curPlanterId = 0;
        }

        public void GatherCrop()
        {
            
        }
    }

    /// <summary>
    /// One entry of the crop catalogue: table settings looked up by crop number, unlock state and
    /// today's planting count.
    /// </summary>
    public class Crop
    {
        PetFarm farm;
        string cropName;//作物命名
        int cropNum;//作物编号
        string cropIcon; //作物图标

        int cropNeedMinutes;//采集所需分钟
        int dailyPlantTimes; //每日种植次数
        int[] harvestAwards; //采集收获
        public object[] HarvestDesc { get; set; } //采集奖励说明

        int plantedTimes; //已种植数量

        int openBuildingLv;//解锁建筑等级
        int openNeedAmount;//解锁所需数量
        string modelPath;//模型地址
        bool isOpen = false;//是否解锁
        string awardPath;

        public Crop(PetFarm farm, int cropNum)
        {
            this.farm = farm;
            this.cropNum = cropNum;
            InitCrop();
        }

        public string CropName
        {
            get { return cropName; }
        }

        public int CropNum
        {
            get { return cropNum; }
        }

        public string CropIcon
        {
            get { return cropIcon; }
        }

        public int CropNeedMinutes
        {
            get { return cropNeedMinutes; }
        }

        public int DailyPlantTimes
        {
            get { return dailyPlantTimes; }
        }

        public int[] HarvestAwards
        {
            get { return harvestAwards; }
        }

        public int PlantedTimes
        {
            get { return plantedTimes; }
            set { plantedTimes = value; }
        }

        public int OpenBuildingLv
        {
            get { return openBuildingLv; }
        }

        public int OpenNeedAmount
        {
            get { return openNeedAmount; }
        }

        public string ModelPath
        {
            get { return modelPath; }
        }

        public bool IsOpen
        {
            get { return isOpen; }
        }

        public string AwardPath
        {
            get { return awardPath; }
        }

        /// <summary>
        /// A daily limit of -1 means unlimited. Otherwise the check asks whether one more planting
        /// fits and then adds the full count; with a limit of 5 and 4 planted, adding 1 gives 5 and
        /// returns true, and a further call returns false.
        /// </summary>
        public bool AddPlantedTimes(int times)
        {
            if (dailyPlantTimes == -1)
            {
                plantedTimes += times;
                return true;
            }
            else if (plantedTimes + 1 > dailyPlantTimes)
            {
                return false;
            }
            else
            {
                plantedTimes += times;
                return true;
            }
        }

        //获取农作物种植次数，信息
        public string GetPlantTimesDescStr()
        {
            // Unlimited crops get a fixed label; otherwise "planted/limit", such as "3/5",
            // prefixed by a bracketed tag once the limit is reached.
            string result = string.Empty;
            if (dailyPlantTimes == -1)
            {
                result = @"无限制";
            }
            else
            {
                if (plantedTimes >= dailyPlantTimes)
                {
                    result = "[e30c0c]";
                }
                result += plantedTimes + "/" + dailyPlantTimes;
            }
            return result;
        }

        /// <summary>
        /// True when unlimited or still under today's limit; 5 of 5 is refused.
        /// </summary>
        public bool isAllowPlantByTimes()
        {
            if (dailyPlantTimes == -1)
            {
                return true;
            }
            else if (plantedTimes < dailyPlantTimes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the crop's row from the static tables; a crop number with no row keeps defaults.
        /// HarvestDesc is filled only on the own farm: the single award row is wrapped as a one-row
        /// array for GetAwardsNote and the first result row is kept. Crops start locked until
        /// SetCropOpen.
        /// </summary>
        void InitCrop()
        {
            int index = Tools.getIndexByInt(cropNumDatas, cropNum);
            if (index > -1)
            {
                cropName = cropNameDatas[index];
                cropIcon = cropIconDatas[index];
                awardPath = cropAwardPathDatas[index];
                cropNeedMinutes = cropHarvestNeedMinuteDatas[index];
                dailyPlantTimes = cropDailyPlantTimesDatas[index];
                openBuildingLv = cropOpenBuildingLvDatas[index];
                openNeedAmount = cropOpenNeedAmountDatas[index];
                harvestAwards = cropHarvestAwardDatas[index];
                int[][] resultAwards = null;
                resultAwards = Tools.addToIntArr2(resultAwards, harvestAwards);
                if (farm.farmHome.HomeOwner is Role)
                {
                    object[][] temp = GameTools.GetAwardsNote(resultAwards, (Role)farm.farmHome.HomeOwner);
                    HarvestDesc = temp[0];
                }

                modelPath = cropModelPathDatas[index];
                isOpen = false;
            }
        }

        /// <summary>
        /// -1 when unlocked; otherwise the required building level while the farm is below it, or
        /// -2 when the level is met but the crop is still locked. Example: required level 4 gives 4
        /// at farm level 3 and -2 at level 5.
        /// </summary>
        public int GetCropPlantFlag()
        {
            int result = -1;
            if (!IsOpen)
            {
                if (farm.buildingLv >= openBuildingLv)
                {
                    result = -2;
                }
                else
                {
                    result = openBuildingLv;
                }
            }
            return result;
        }

        /// <summary> 设置宠物种子开启 </summary>
        public void SetCropOpen()
        {
            if (!isOpen) { isOpen = true; }
        }
    }
}
