/*
 * Tracks which pets are away exploring, grouped into numbered teams kept in one static list, and
 * answers level lookups for the pet house and science building from a tab-separated data file. The
 * team methods create, extend, find and remove teams. A pet is marked as exploring when it starts
 * a new team, and every pet in a team is marked free again when the team is deleted. Each team may
 * own a countdown registered with MyTimeManager, and the countdown's listener unregisters and
 * drops it when it expires. The lookups read parallel arrays that ReadFileData fills once: they
 * find the row index for a level, then read the matching column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/** 宠物探险 */
public class PetExplore
{
  const string TAG = "PetExplore ";

  /// <summary>
  /// Null until the first team is added, by either SetExploreTeam or AddExploreTeam.
  /// </summary>
  private static List<ExploreTeam> exploreTeams;
  /// <summary>
  /// Building-section columns hold one entry per data row, and the same index in each array belongs
  /// to the same row.
  /// </summary>
  public static int[] lvArr_Building;
  public static int[] openNeedRoleLvArr_Building;
  public static int[] explorePetCountArr_Science;
  public static int[] lvUpNeedStuffArr_Building;

  /// <summary>
  /// Science-section columns are parallel in the same way as the building arrays.
  /// </summary>
  public static int[] lvArr_Science;
  private static int[] openNeedExploreBuildingLvDatas;
  private static int[] sameTimeExplorePetTeamCountArr_Building;
  private static int[] timeArr_ExploreData;
  private static int[] lvUpNeedStuffArr_Science;

  /**
* 宠物探险队  一个队可能不止一只宠物
*/
  public class ExploreTeam
  {
    public int num; //队伍编号
    public List<Pet> pets; //宠物列表
    /// <summary>
    /// Null when no countdown is running; SetTime_ExploreEnd sets it and the timeout listener
    /// clears it.
    /// </summary>
    MyTimeManager.MyTime myTime_ExploreEnd;

    public MyTimeManager.MyTime MyTime_ExploreEnd { get { return myTime_ExploreEnd; } }

    public void SetTime_ExploreEnd(long time)
    {
      // Non-positive times are ignored, and any existing timer is left unchanged.
      if (time <= 0) return;

      // The first call creates and registers a timer, while later calls reset the existing one, so
      // repeated calls do not register a second timer.
      if (myTime_ExploreEnd == null)
      {
        myTime_ExploreEnd = new MyTimeManager.MyTime(time, null);
        // The team itself is passed as the listener's extra object, so the callback can tell whose
        // timer ended.
        myTime_ExploreEnd.Listener_TimeOut = new MyGameListener(0, "探险时间到", this);
        MyTimeManager.GetInstance().AddTime(myTime_ExploreEnd);
      }
      else myTime_ExploreEnd.SetMyTime(time);
    }

    class MyGameListener : GameListener
    {
      public MyGameListener(int act, string strData, object objEx) : base(act, strData, objEx)
      {
      }

      public override void callBack(int act, string strData, object objEx)
      {
        // Only this message string is handled, and it is the same string given to the listener
        // when it is created.
        if ("探险时间到".Equals(strData))
        {
          ExploreTeam exploreTeam = (ExploreTeam)objEx;
          // Removing and nulling the timer lets a later SetTime_ExploreEnd register a fresh one
          // instead of resetting an unregistered timer.
          MyTimeManager.GetInstance().RemoveTime(exploreTeam.myTime_ExploreEnd);
          exploreTeam.myTime_ExploreEnd = null;
        }
      }
    }
  }

  /**
 *  得到探险队伍信息
 */
  public static List<ExploreTeam> ExploreTeams
  {
    // May return null before any team exists.
    get { return exploreTeams; }
  }


  /**
   *  设置宠物探险队伍
   *
   * @param exploreTeamNum
   *            探险队编号
   * @param pet
   *            宠物对象
   * @param time
   *            探险截至时间
   */
  public static void SetExploreTeam(int exploreTeamNum, Pet pet, long time)
  {
    // Zero or negative team numbers and a null pet are ignored.
    if (exploreTeamNum <= 0 || pet == null) return;

    if (exploreTeams == null) exploreTeams = new List<ExploreTeam>();

    int exploreTeamIndex = -1;

    for (int i = 0; i < exploreTeams.Count; i++)
    {
      if (exploreTeamNum == exploreTeams[i].num)
      {
        exploreTeamIndex = i;
        break;
      }
    }

    // When a team with this number exists, the pet is only appended, and that team's timer and the
    // pet's work state are left as they are.
    if (exploreTeamIndex >= 0)
      exploreTeams[exploreTeamIndex].pets.Add(pet);
    else
    {
      // A new team is built only when no team has this number, and its first pet is marked as
      // exploring.
      pet.ChangePetWorkState(Pet.Pet_STATE.State_Explore, 0, 0);

      ExploreTeam exploreTeam = new ExploreTeam();
      exploreTeam.num = exploreTeamNum;
      exploreTeam.pets = new List<Pet>();
      exploreTeam.pets.Add(pet);
      // A time of zero or less creates the team with no countdown.
      if (time > 0) exploreTeam.SetTime_ExploreEnd(time);
      exploreTeams.Add(exploreTeam);
    }
  }

  public static ExploreTeam AddExploreTeam(int exploreTeamNum, List<Pet> pets, long time)
  {
    Sdk.Print.printWarning("PetExplore AddExploreTeam() exploreTeamNum=" + exploreTeamNum + ",pets=" + pets + ",time" + time);
    // Unlike SetExploreTeam, this requires a positive end time and does not look for an existing
    // team with the same number, so a second entry with that number can be appended;
    // GetExploreTeamByNum returns the earlier one.
    if (exploreTeamNum <= 0 || pets == null || time <= 0) return null;
    ExploreTeam exploreTeam = new ExploreTeam();

    if (exploreTeams == null) exploreTeams = new List<ExploreTeam>();

    // 设置每一个宠物的工作状态
    for (int i = 0; i < pets.Count; i++)
      pets[i].ChangePetWorkState(Pet.Pet_STATE.State_Explore, 0, 0);

    exploreTeam.num = exploreTeamNum;
    exploreTeam.pets = new List<Pet>();

    // The team keeps the caller's list object, so later changes to that list show up in the team.
    exploreTeam.pets = pets;

    exploreTeam.SetTime_ExploreEnd(time);

    exploreTeams.Add(exploreTeam);

    return exploreTeam;
  }

  /**
*  清除探险队伍
*/
  public static void DelExploreTeam(int exploreTeamNum)
  {
    // Does nothing for non-positive numbers, before any team exists, or when no team matches.
    if (exploreTeamNum <= 0 || exploreTeams == null) return;

    int exploreTeamIndex = -1;

    for (int i = 0; i < exploreTeams.Count; i++)
    {
      if (exploreTeamNum == exploreTeams[i].num)
      {
        exploreTeamIndex = i;
        break;
      }
    }

    if (exploreTeamIndex >= 0)
    {
      // 重新设置每一个探险队员的状态
      for (int i = 0; i < exploreTeams[exploreTeamIndex].pets.Count; i++)
        exploreTeams[exploreTeamIndex].pets[i].ChangePetWorkState(Pet.Pet_STATE.State_Free, 0, 0);

      // The pets are set free before the team leaves the list.
      exploreTeams.RemoveAt(exploreTeamIndex);
    }
  }

  public static ExploreTeam GetExploreTeamByNum(int exploreTeamNum)
  {
    Sdk.Print.printWarning("PetExplore GetExploreTeamByNum() exploreTeamNum=" + exploreTeamNum + ",exploreTeams=" + exploreTeams);
    // Returns the first team with the number, or null when none matches or no team has been added
    // yet.
    if (exploreTeamNum <= 0 || exploreTeams == null) return null;

    for (int i = 0; i < exploreTeams.Count; i++)
    {
      if (exploreTeamNum == exploreTeams[i].num) return exploreTeams[i];
    }

    return null;
  }

  /// <summary>
  /// 通过宠物屋等级得到需求主角等级
  /// </summary>
  /// <param name="buildingLv"></param>
  /// <returns></returns>
  public static int GetNeedRoleLv(int buildingLv)
  {
    ReadFileData();

    // Finds the row whose building level equals buildingLv and reads the role level from the same
    // row; a level that is not in the file gives 0.
    int index = Sdk.Tools.getIndexByInt(lvArr_Building, buildingLv);
    if (index >= 0)
      return openNeedRoleLvArr_Building[index];
    return 0;
  }

  /// <summary>
  /// 根据建筑物等级得到可以探险宠物的数量
  /// </summary>
  /// <param name="buidlingLv"></param>
  /// <returns></returns>
  public static int GetMaxExplorePetAmount(int buidlingLv)
  {
    ReadFileData();

    // For example, if the building levels were 1, 2, 3 and the pet counts 1, 2, 4, level 2 sits at
    // index 1 and returns 2.
    int index = Sdk.Tools.getIndexByInt(lvArr_Building, buidlingLv);
    if (index >= 0)
      return explorePetCountArr_Science[index];
    return 0;
  }

  /// <summary>
  /// 根据探险宠物数量得到宠物屋的等级
  /// </summary>
  /// <param name="amount"></param>
  /// <returns></returns>
  public static int GetExplorePetAmountNeedBuildingLv(int amount)
  {
    // This is the reverse lookup, from a pet count to the building level in the matching row. It
    // does not call ReadFileData, so it reads the arrays as they were already loaded.
    int index = Sdk.Tools.getIndexByInt(explorePetCountArr_Science, amount);
    if (index >= 0)
      return lvArr_Building[index];
    return 0;
  }

  /// <summary>
  /// 根据科技馆等级得到最大的探险队数量
  /// </summary>
  /// <param name="scienceLv">科技馆等级</param>
  /// <returns></returns>
  public static int GetMaxExploreTeamAmount(int scienceLv)
  {
    int index = Sdk.Tools.getIndexByInt(lvArr_Science, scienceLv);
    // The team count is read from the third science column, and the null check returns 0 before
    // the science data is loaded.
    if (-1 < index && sameTimeExplorePetTeamCountArr_Building != null) return sameTimeExplorePetTeamCountArr_Building[index];
    return 0;
  }

  /// <summary>
  /// 得到科技馆最大的等级
  /// </summary>
  /// <returns></returns>
  public static int GetMaxScienceLv()
  {
    int maxLvBuilding = 0;
    // Takes the last loaded science level as the maximum, which holds when rows are listed in
    // ascending level order; returns 0 before loading.
    if (lvArr_Science != null) maxLvBuilding = lvArr_Science[lvArr_Science.Length - 1];
    return maxLvBuilding;
  }

  /// <summary>
  /// 根据科技馆等级得到探险时间
  /// </summary>
  /// <param name="scienceLv"></param>
  /// <returns></returns>
  public static int GetTimeByExplore(int scienceLv)
  {
    ReadFileData();

    // The explore time comes from the fourth column of the science row matching scienceLv.
    int index = Sdk.Tools.getIndexByInt(lvArr_Science, scienceLv);
    if (index >= 0)
      return timeArr_ExploreData[index];
    return 0;
  }

  /// <summary>
  /// 根据等级得到升级所需要的精灵石数量
  /// </summary>
  /// <param name="scienceLv"></param>
  /// <returns></returns>
  public static int GetSciencLvNeedStonesByLv(int scienceLv)
  {
    int needStoneAm = 0;
    int index = Sdk.Tools.getIndexByInt(lvArr_Science, scienceLv);
    // The upgrade cost comes from the last column of the matching science row, and is 0 when the
    // level is absent or the data is not loaded.
    if (index > -1 && lvUpNeedStuffArr_Science != null) return lvUpNeedStuffArr_Science[index];
    return needStoneAm;
  }

  public static int GetScienceOpenNeedBuildingLv(int scienceLv)
  {
    int openNeedLv = 0;

    int index = Sdk.Tools.getIndexByInt(lvArr_Science, scienceLv);
    // Reads the building level needed to open this science level from the second science column,
    // giving 0 when no row matches.
    if (-1 < index && openNeedExploreBuildingLvDatas != null) openNeedLv = openNeedExploreBuildingLvDatas[index];

    return openNeedLv;
  }

  public static void ReadFileData(string strData = null)
  {
    Sdk.Print.printString("< ---------------------------------------------------读取探险数据----------------------------------------------------->");
    Sdk.Print.printString(" --- >lvArr_Building = " + lvArr_Building);
    // Loading happens only while lvArr_Building is null, so repeated calls reuse the arrays. The
    // strData argument is overwritten by the file contents before it is read.
    if (lvArr_Building == null)
    {
      strData = Sdk.Tools.readTextFile("/Data/pet_home_explore.txt");
      // Each section runs from its header line to an end marker and is split into tab-separated
      // columns, one string array per row.
      string[][] bulidingLvDataArr = Sdk.Tools.getStrLineArrEx2(strData, "explore_building:", "end", null, "\t");
      string[][] scienceLvDataArr = Sdk.Tools.getStrLineArrEx2(strData, "explore_upgrade:", "end", null, "\t");
      strData = null;

      ClearFileData();
      Sdk.Print.printString(" bulidingLvDataArr = " + bulidingLvDataArr + "  scienceLvDataArr = " + scienceLvDataArr);
      if (bulidingLvDataArr != null)
      {
        // Each row appends one value to every building array, keeping them parallel, so all of row
        // i's values sit at index i.
        for (int i = 0; i < bulidingLvDataArr.Length; i++)
        {
          lvArr_Building = Sdk.Tools.addToIntArr(lvArr_Building, Sdk.Tools.str2int(bulidingLvDataArr[i][0]));
          openNeedRoleLvArr_Building = Sdk.Tools.addToIntArr(openNeedRoleLvArr_Building, Sdk.Tools.str2int(bulidingLvDataArr[i][1]));
          explorePetCountArr_Science = Sdk.Tools.addToIntArr(explorePetCountArr_Science, Sdk.Tools.str2int(bulidingLvDataArr[i][2]));
          lvUpNeedStuffArr_Building = Sdk.Tools.addToIntArr(lvUpNeedStuffArr_Building, Sdk.Tools.str2int(bulidingLvDataArr[i][3]));
        }
      }

      if (scienceLvDataArr != null)
      {
        for (int i = 0; i < scienceLvDataArr.Length; i++)
        {
          // Science rows use five columns: level, required building level, team count, explore
          // time and upgrade cost.
          lvArr_Science = Sdk.Tools.addToIntArr(lvArr_Science, Sdk.Tools.str2int(scienceLvDataArr[i][0]));
          openNeedExploreBuildingLvDatas = Sdk.Tools.addToIntArr(openNeedExploreBuildingLvDatas, Sdk.Tools.str2int(scienceLvDataArr[i][1]));
          sameTimeExplorePetTeamCountArr_Building = Sdk.Tools.addToIntArr(sameTimeExplorePetTeamCountArr_Building, Sdk.Tools.str2int(scienceLvDataArr[i][2]));
          timeArr_ExploreData = Sdk.Tools.addToIntArr(timeArr_ExploreData, Sdk.Tools.str2int(scienceLvDataArr[i][3]));
          lvUpNeedStuffArr_Science = Sdk.Tools.addToIntArr(lvUpNeedStuffArr_Science, Sdk.Tools.str2int(scienceLvDataArr[i][4]));
        }
      }
    }

    Sdk.Print.printString("lvArr_Building = " + lvArr_Building);

    Sdk.Print.printString("< ---------------------------------------------------读取探险数据----------------------------------------------------->");
  }

  private static void ClearFileData()
  {
  }

}
