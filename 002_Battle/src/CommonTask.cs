/*
 * Loads the task table from /Data/task.txt once into parallel static arrays, where the same index
 * addresses one row in every array, and builds CommonTask instances from the row whose number
 * matches. ReadFileData fills the arrays only while numArr_CommonTask is null, and ClearFileData
 * nulls it so the next read reloads. The constructor copies one row into the Task fields.
 * RefreshAllowAcceptTask and AddToAllowAccept put new instances into role.Tasks in the
 * allow-accept state and then notify TaskManager. CheckAllowAccept tests a row's accept conditions
 * against the role, and GetAwardsNote_Profession turns the profession award text into equipment or
 * item objects.
 */
using UnityEngine;
using System;
using Sdk;

/**
 * 普通任务
 */
public class CommonTask : Task
{
    private const string TAG = "CommonTask ";

    /**
     * cond1=#taskNum#，需要完成的任务编号
       cond2eg=#0/2,n#，需要的组队人数
       cond3=#1/2/3,ids#，需要的队员的性别（1:男;2:女;3:不限）
       cond4eg=#0#，需要的队员数量（保留字段）
       cond5=#nickNameNum#，需要的称号
     */
    int[][] acceptCond;

    //奖励-职业奖品说明
    string awards_Profession;

    //第几个接受事件
    int acceptEventNum;

    //已经接受后的事件
    int acceptedEventNum;

    //任务完成时发生事件编号
    int finishEventNum;

    //已经完成的事件
    int finishedEventNum;

    //复活事件
    int[] recoverEventNum;

    // 环任务会跟踪的场景类型
    int phase_RunRingsTask;

    /********************************************************************************************/

    //编号数组
    static int[] numArr_CommonTask;

    //任务名称数组
    static string[] nameArr_CommonTask;

    //任务类型数组
    static byte[] typeArr_CommonTask;

    //可接任务的地图编号数组
    static int[] acceptMapNumArr_CommonTask;

    //可接任务的NPC编号数组
    static int[] acceptNpcNumArr_CommonTask;

    //完成任务的地图编号数组
    static int[] finishMapNumArr_CommonTask;

    //完成任务的NPC编号数组
    static int[] finishNpcNumArr_CommonTask;

    //可接角色等级数组
    static int[] acceptRoleLvArr_CommonTask;

    //任务附加的 临时任务可接 条件
    static int[][][] acceptCondArr_CommonTask;

    //任务附加的 临时任务完成 条件
    static int[][][] finishCondArr_CommonTask;

    //需要开启的任务地图
    static int[] doTaskMapNumArr_CommonTask;

    //要做任务的地方，格子坐标
    static float[][] doTaskPointArr_CommonTask;

    //任务奖励
    static int[][][] awardArr_CommonTask;

    //任务奖励-职业奖品说明数组
    static string[] award_ProfessionArr_CommonTask;

    //第几个接受事件数组
    static int[] acceptEventNumArr_CommonTask;

    //任务接受时的对话数组
    static string[] acceptNoteArr_CommonTask;

    //任务已经接受后的事件编号数组
    static int[] acceptedEventNumArr_CommonTask;

    //任务完成时发生事件编号
    static int[] finishEventNumArr_CommonTask;

    //任务完成时的对话数组
    static string[] finishNoteArr_CommonTask;

    //已经完成的事件
    static int[] finishedEventNumArr_CommonTask;

    //任务的对话描述
    static string[] noteArr_CommonTask;

    //复活事件
    static int[][] recoverEventNumArr_CommonTask;

    // 环任务会跟踪的场景类型
    static int[] phaseArr_CommonTask;

    /**
	 * 构造方法
	 **/
    public CommonTask(Role role, int num)
    {
        // Loads the tables on first use, so a task can be built before anything else has read the
        // file.
        ReadFileData();

        // The index found here is used with every parallel array below; a number missing from the
        // table gives a negative index and skips the copy.
        int index = Sdk.Tools.getIndexByInt(numArr_CommonTask, num);
        if (index >= 0)
        {
            Number = numArr_CommonTask[index];
            Name = nameArr_CommonTask[index];

            Type_Task = (TYPE_TASK)typeArr_CommonTask[index];

            AcceptMapNum = acceptMapNumArr_CommonTask[index];

            AcceptNpcNum = acceptNpcNumArr_CommonTask[index];

            FinishMapNum = finishMapNumArr_CommonTask[index];

            FinishNpcNum = finishNpcNumArr_CommonTask[index];

            NeedRoleLv = acceptRoleLvArr_CommonTask[index];

            // acceptCond, FinishCond, DoTaskPoint, Awards and awards_Profession stay null when
            // their column held "0" (or "-1" for the award columns), so readers must check for
            // null.
            acceptCond = acceptCondArr_CommonTask[index];

            FinishCond = finishCondArr_CommonTask[index];

            DoTaskMapNum = doTaskMapNumArr_CommonTask[index];

            DoTaskPoint = doTaskPointArr_CommonTask[index];

            Awards = awardArr_CommonTask[index];

            awards_Profession = award_ProfessionArr_CommonTask[index];

            acceptEventNum = acceptEventNumArr_CommonTask[index];

            AcceptNote = acceptNoteArr_CommonTask[index];

            acceptedEventNum = acceptedEventNumArr_CommonTask[index];

            finishEventNum = finishEventNumArr_CommonTask[index];

            FinishNote = finishNoteArr_CommonTask[index];

            finishedEventNum = finishedEventNumArr_CommonTask[index];

            Note = noteArr_CommonTask[index];

            recoverEventNum = recoverEventNumArr_CommonTask[index];

            phase_RunRingsTask = phaseArr_CommonTask[index];

            // Progress gets one counter per finish condition row, e.g. a FinishCond of two rows
            // gives Progress {0, 0}; with no finish conditions Progress is left unassigned.
            if (FinishCond != null)
            {
                Progress = new int[FinishCond.Length];
            }
        }
        else
        {
            // An unknown number still yields an object, with default field values, after only a
            // warning.
            Print.printWarning(TAG + "普通任务编号不存在，num=" + num);
        }

        // Role is assigned in both branches, so even a warned-about task is tied to its role.
        Role = role;
    }

    // 任务附加的 临时任务可接 条件
    public int[][] AcceptCond
    {
        get { return acceptCond; }
    }

    // 第几个接受事件
    public int AcceptEventNum
    {
        get { return acceptEventNum; }
    }

    // 任务已经接受后的事件
    public int AcceptedEventNum
    {
        get { return acceptedEventNum; }
    }

    // 任务完成时发生事件编号
    public int FinishEventNum
    {
        get { return finishEventNum; }
    }

    //已经完成的事件
    public int FinishedEventNum
    {
        get { return finishedEventNum; }
    }

    // 复活事件编号
    public int[] RecoverEventNum
    {
        get { return recoverEventNum; }
    }

    // 环任务会跟踪的场景类型
    public int Phase_RunRingsTask
    {
        get { return phase_RunRingsTask; }
    }

    /**
     * 通过编号获取任务名称
     **/
    public static string GetName(int num)
    {
        // Looks the number up in the tables as they stand, without calling ReadFileData first, and
        // returns an empty string for a number not in the table.
        int index = Sdk.Tools.getIndexByInt(numArr_CommonTask, num);
        if (index >= 0)
        {
            return nameArr_CommonTask[index];
        }
        return string.Empty;
    }

    /**
     * 通过编号获取任务所需角色的等级
     **/
    public static int GetNeedRoleLv(int num)
    {
        // Unlike GetName, this loads the tables first, so it can be called before any task exists;
        // 0 means the number was not found.
        ReadFileData();

        int index = Sdk.Tools.getIndexByInt(numArr_CommonTask, num);
        if (index >= 0)
        {
            return acceptRoleLvArr_CommonTask[index];
        }
        return 0;
    }

    /**
	 * 取任务奖励-职业奖品说明
	 **/
    public object[][] GetAwardsNote_Profession()
    {
        // Stays null unless at least one entry has a leading 1, so callers get null for no awards
        // as well as for a missing column.
        object[][] result = null;

        // Entries are separated by "|" and each entry holds one string per series separated by
        // "#"; awards_Profession can be null when column 13 was "0" or "-1".
        string[][] profession_Num_type_typeNum_Count = Sdk.Tools.splitStrToStrArr2(awards_Profession, "|", "#", false);

        if (profession_Num_type_typeNum_Count != null)
        {
            for (int i = 0; i < profession_Num_type_typeNum_Count.Length; i++)
            {
                // The main role's Series picks the column, offset by one: Series 1 reads the first
                // "#" part and Series 2 the second. The main role is used here, not this task's
                // Role.
                string currStr = profession_Num_type_typeNum_Count[i][GameData.mainRole.Series - 1];

                // Each part reads as num,type,typeNum,grade with an optional fifth count, e.g.
                // "1,t,100,2,5" gives type t, typeNum 100, grade 2 and count 5.
                int[] num_type_typeNum_Count = Sdk.Tools.splitStrToIntArr(currStr, ",", false);

                int num = num_type_typeNum_Count[0];

                // Only parts whose first value is 1 produce an award; any other value drops that
                // entry.
                if (num == 1)
                {
                    int type = num_type_typeNum_Count[1];

                    int typeNum = num_type_typeNum_Count[2];

                    int grade = num_type_typeNum_Count[3];

                    // Count defaults to 1 when the fifth value is absent, and it is passed on only
                    // for common equipment.
                    int count = 1;
                    if (num_type_typeNum_Count.Length > 4)
                    {
                        count = num_type_typeNum_Count[4];
                    }

                    // The three equipment kinds are paired with tag 3 and any other goods type
                    // with tag 2, so the first element of each result pair tells the caller which
                    // class the second element is.
                    if (type == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                    {
                        Equip_Com tempEquip_Com = new Equip_Com(typeNum, count, 1);

                        result = Sdk.Tools.addToObjectArr2(result, new object[] { 3, tempEquip_Com }, 1);
                    }
                    else if (type == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                    {
                        Equip_Gem tempEquip_Gem = new Equip_Gem(typeNum);

                        result = Sdk.Tools.addToObjectArr2(result, new object[] { 3, tempEquip_Gem }, 1);
                    }
                    else if (type == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                    {
                        Equip_Fashion tempEquip_Fashion = new Equip_Fashion(typeNum);

                        result = Sdk.Tools.addToObjectArr2(result, new object[] { 3, tempEquip_Fashion }, 1);
                    }
                    else
                    {
                        // Item receives the grade value; the equipment constructors above ignore
                        // it.
                        Item tempItem = new Item((Goods.GOODS_TYPE)type, typeNum, grade);

                        result = Sdk.Tools.addToObjectArr2(result, new object[] { 2, tempItem }, 1);
                    }
                }
            }
        }
        return result;
    }

    /**
     * 检测 所有 可接任务。临时任务()
     **/
    public static void RefreshAllowAcceptTask(Role role)
    {
        // Does nothing until ReadFileData has filled the tables; it does not load them itself.
        if (numArr_CommonTask != null)
        {
            bool isCallBack = false;

            for (int i = 0; i < numArr_CommonTask.Length; i++)
            {
                int currTaskNum = numArr_CommonTask[i];

                // A row is offered only if the role does not already hold it, has not finished it
                // and meets every accept condition.
                if (TaskManager.GetTaskByNum(role.Tasks, currTaskNum, "CommonTask") == null
                    && !Sdk.Tools.intArrContain(role.EndTaskNums, currTaskNum)
                    && CheckAllowAccept(role, currTaskNum))
                {
                    // 是临时任务
                    if (typeArr_CommonTask[i] == (int)TYPE_TASK.TEMPORARY)
                    {
                        // Temporary tasks are added only when their row has accept conditions; a
                        // temporary task with an empty condition column is never offered here.
                        CommonTask tempTask = new CommonTask(role, currTaskNum);

                        if (tempTask.acceptCond != null)
                        {
                            role.Tasks = TaskManager.AddTaskToArr(role.Tasks, tempTask);
                            tempTask.State_Task = Task.STATE_TASK.STATE_AllowAccept;

                            isCallBack = true;
                        }
                    }
                    else
                    {
                        // Non-temporary tasks that pass the checks are always added.
                        CommonTask tempTask = new CommonTask(role, currTaskNum);
                        role.Tasks = TaskManager.AddTaskToArr(role.Tasks, tempTask);
                        tempTask.State_Task = Task.STATE_TASK.STATE_AllowAccept;

                        isCallBack = true;

                    }
                }
            }

            // Sorting and the callback run once after the whole loop, and only when at least one
            // task was added.
            if (isCallBack)
            {
                // 显示所有可接任务
                Sdk.Tools.sort(role.Tasks, 1);

                TaskManager.GetInstance().CallBack(role);
            }

        }
    }

    /**
     * 检测 一个 任务 是否 可接
     **/
    private static bool CheckAllowAccept(Role role, int num)
    {
        // Starts as true, so a row with no conditions, or a number not in the table, counts as
        // acceptable.
        bool result = true;

        // Each condition row is [kind, values...]; the first failing row stops the loop and sets
        // the result to false.
        int index = Sdk.Tools.getIndexByInt(numArr_CommonTask, num);
        if (index >= 0)
        {
            int[][] cond = acceptCondArr_CommonTask[index];

            if (cond != null)
            {
                for (int i = 0; i < cond.Length; i++)
                {
                    // cond1=#taskNum#，需要完成的任务编号
                    if (cond[i][0] == (int)ACCEPTCOND_TASK.ROLE_FINISH_TASK)
                    {
                        // The task number in the second value must already be in the role's
                        // finished list.
                        if (!Sdk.Tools.intArrContain(role.EndTaskNums, cond[i][1]))
                        {
                            result = false;
                            break;
                        }
                    }
                    // cond2eg=#0/2,n#，需要的组队人数
                    else if (cond[i][0] == (int)ACCEPTCOND_TASK.NEED_TEAM)
                    {
                        // Fails without a team, or when the team is smaller than the second value,
                        // e.g. a required 2 with MemberCount 1.
                        if (role.SelfTeam == null || role.SelfTeam.MemberCount < cond[i][1])
                        {
                            result = false;
                            break;
                        }
                    }
                    // cond3=#1/2/3,ids#，需要的队员的性别（1:男;2:女;3:不限）
                    else if (cond[i][0] == (int)ACCEPTCOND_TASK.TEAM_SEX)
                    {
                        // Collects every value after the kind, e.g. a row of TEAM_SEX,1,2 gives
                        // sexArr {1, 2}, and the role's Series must be one of them.
                        int[] sexArr = null;
                        for (int j = 1; j < cond[i].Length; j++)
                        {
                            sexArr = Sdk.Tools.addToIntArr(sexArr, cond[i][j]);
                        }

                        if (!Sdk.Tools.intArrContain(sexArr, role.Series))
                        {
                            result = false;
                            break;
                        }
                    }
                    // cond4eg=#0#，需要的队员数量（保留字段）
                    else if (cond[i][0] == (int)ACCEPTCOND_TASK.TEAM_COUNT)
                    {
                        // 暂且不管
                    }
                    // cond5=#nickNameNum#，需要的称号
                    else if (cond[i][0] == (int)ACCEPTCOND_TASK.NEED_NICKNAME)
                    {
                        // Requires the role's current nickname number to equal the second value
                        // exactly.
                        if (role.Nickname.Number != cond[i][1])
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // The warning does not change the result, so an unknown number is still reported as
            // acceptable.
            Print.printWarning(TAG + "检测可接任务出错，不存在的任务编号：" + num);
        }
        return result;
    }

    /**
	 * 将一个 普通任务 加入 可接任务列表
	 **/
    public static void AddToAllowAccept(Role role, int num)
    {
        // Skips the accept-condition and temporary-type checks that RefreshAllowAcceptTask
        // applies; only duplicates and finished tasks are excluded.
        if (TaskManager.GetTaskByNum(role.Tasks, num, "CommonTask") == null
            && !Sdk.Tools.intArrContain(role.EndTaskNums, num))
        {
            CommonTask tempTask = new CommonTask(role, num);
            role.Tasks = TaskManager.AddTaskToArr(role.Tasks, tempTask);
            tempTask.State_Task = Task.STATE_TASK.STATE_AllowAccept;

            Print.printString(TAG + "新加入的好感度任务=" + num);

            // Calls back without sorting role.Tasks, unlike RefreshAllowAcceptTask.
            TaskManager.GetInstance().CallBack(role);
        }
    }

    /**
     * 读取文件数据
     **/
    public static void ReadFileData()
    {
        // numArr_CommonTask doubles as the loaded flag; if parsing fails it stays null and the
        // next call tries again.
        if (numArr_CommonTask == null)
        {
            string content = Sdk.Tools.readTextFile("/Data/task.txt");

            // Only lines between the "data:" and "dataEnd" markers are read, and each line is
            // split on tabs into columns.
            string[][] iniInfos = Sdk.Tools.getStrLineArrEx2(content, "data:", "dataEnd", null, "\t");

            if (iniInfos != null)
            {
                // Jagged arrays are sized to the row count up front and written by index, so a
                // skipped "0" column leaves null in that slot; the flat arrays are grown by one
                // append per row. Both stay aligned only because every row appends to each flat
                // array exactly once.
                acceptCondArr_CommonTask = new int[iniInfos.Length][][];

                finishCondArr_CommonTask = new int[iniInfos.Length][][];

                awardArr_CommonTask = new int[iniInfos.Length][][];

                award_ProfessionArr_CommonTask = new string[iniInfos.Length];

                doTaskPointArr_CommonTask = new float[iniInfos.Length][];

                for (int i = 0; i < iniInfos.Length; i++)
                {
                    // Column 0 is the task number, the key every other lookup searches.
                    numArr_CommonTask = Sdk.Tools.addToIntArr(numArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][0]));
                    nameArr_CommonTask = Sdk.Tools.addToStrArr(nameArr_CommonTask, iniInfos[i][1]);
                    typeArr_CommonTask = Sdk.Tools.addToByteArr(typeArr_CommonTask, Sdk.Tools.str2byte(iniInfos[i][2]));
                    acceptMapNumArr_CommonTask = Sdk.Tools.addToIntArr(acceptMapNumArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][3]));
                    acceptNpcNumArr_CommonTask = Sdk.Tools.addToIntArr(acceptNpcNumArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][4]));
                    finishMapNumArr_CommonTask = Sdk.Tools.addToIntArr(finishMapNumArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][5]));
                    finishNpcNumArr_CommonTask = Sdk.Tools.addToIntArr(finishNpcNumArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][6]));
                    acceptRoleLvArr_CommonTask = Sdk.Tools.addToIntArr(acceptRoleLvArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][7]));

                    // Condition columns use "|" between rows and "," inside a row, e.g. "a,b|c,d"
                    // becomes {{a,b},{c,d}}; "0" means no conditions.
                    if (!iniInfos[i][8].Equals("0"))
                    {
                        acceptCondArr_CommonTask[i] = Sdk.Tools.splitStrToIntArr2(iniInfos[i][8], "|", ",", false);
                    }

                    if (!iniInfos[i][9].Equals("0"))
                    {
                        finishCondArr_CommonTask[i] = Sdk.Tools.splitStrToIntArr2(iniInfos[i][9], "|", ",", false);
                    }

                    doTaskMapNumArr_CommonTask = Sdk.Tools.addToIntArr(doTaskMapNumArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][10]));

                    if (!iniInfos[i][11].Equals("0"))
                    {
                        doTaskPointArr_CommonTask[i] = Sdk.Tools.splitStrToFloatArr(iniInfos[i][11], ",", false);
                    }

                    // For the award columns both "0" and "-1" mean no award.
                    if (!iniInfos[i][12].Equals("0") && !iniInfos[i][12].Equals("-1"))
                    {
                        awardArr_CommonTask[i] = Sdk.Tools.splitStrToIntArr2(iniInfos[i][12], "|", ",", false);
                    }

                    if (!iniInfos[i][13].Equals("0") && !iniInfos[i][13].Equals("-1"))
                    {
                        award_ProfessionArr_CommonTask[i] = iniInfos[i][13];
                    }

                    // Column 14 is not read; parsing resumes at column 15.
                    acceptEventNumArr_CommonTask = Sdk.Tools.addToIntArr(acceptEventNumArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][15]));
                    acceptNoteArr_CommonTask = Sdk.Tools.addToStrArr(acceptNoteArr_CommonTask, iniInfos[i][16]);
                    acceptedEventNumArr_CommonTask = Sdk.Tools.addToIntArr(acceptedEventNumArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][17]));
                    finishEventNumArr_CommonTask = Sdk.Tools.addToIntArr(finishEventNumArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][18]));
                    finishNoteArr_CommonTask = Sdk.Tools.addToStrArr(finishNoteArr_CommonTask, iniInfos[i][19]);
                    finishedEventNumArr_CommonTask = Sdk.Tools.addToIntArr(finishedEventNumArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][20]));
                    noteArr_CommonTask = Sdk.Tools.addToStrArr(noteArr_CommonTask, iniInfos[i][21]);
                    // Column 22 is split on "," into this task's list of recover event numbers.
                    recoverEventNumArr_CommonTask = Sdk.Tools.addToIntArr2(recoverEventNumArr_CommonTask, Sdk.Tools.splitStrToIntArr(iniInfos[i][22], ",", false));

                    // 环任务会跟踪的场景类型
                    if (iniInfos[i].Length > 23)
                    {
                        phaseArr_CommonTask = Sdk.Tools.addToIntArr(phaseArr_CommonTask, Sdk.Tools.str2int(iniInfos[i][23]));
                    }
                    else
                    {
                        // Rows shorter than 24 columns get phase 0, so older tables without that
                        // column still parse.
                        phaseArr_CommonTask = Sdk.Tools.addToIntArr(phaseArr_CommonTask, 0);
                    }
                }
            }
            else
            {
                // Reached when the file gives no data rows; numArr_CommonTask stays null.
                Print.printWarning(TAG + "读取普通任务数据失败，数据为空。");
            }
        }
    }

    /**
     * 清除文件数据
     **/
    public static void ClearFileData()
    {
        // Nulling numArr_CommonTask makes the next ReadFileData reload the file, and it is also
        // the array that RefreshAllowAcceptTask checks before doing anything.
        numArr_CommonTask = null;
        nameArr_CommonTask = null;
        typeArr_CommonTask = null;
        acceptMapNumArr_CommonTask = null;
        acceptNpcNumArr_CommonTask = null;
        finishMapNumArr_CommonTask = null;
        finishNpcNumArr_CommonTask = null;
        acceptRoleLvArr_CommonTask = null;
        acceptCondArr_CommonTask = null;
        finishCondArr_CommonTask = null;
        doTaskMapNumArr_CommonTask = null;
        doTaskPointArr_CommonTask = null;
        awardArr_CommonTask = null;
        award_ProfessionArr_CommonTask = null;
        acceptEventNumArr_CommonTask = null;
        acceptNoteArr_CommonTask = null;
        acceptedEventNumArr_CommonTask = null;
        finishEventNumArr_CommonTask = null;
        finishNoteArr_CommonTask = null;
        finishedEventNumArr_CommonTask = null;
        noteArr_CommonTask = null;
        recoverEventNumArr_CommonTask = null;
    }
}
