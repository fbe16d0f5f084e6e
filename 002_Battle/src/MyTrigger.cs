/*
 * Handles what happens when the main role's collider enters, stays in or leaves a scene trigger,
 * and branches on the trigger's type. Event triggers check whether the event has already finished
 * and whether its required tasks have been accepted, then ask the event manager to run the event.
 * Exit triggers look up the destination through the parallel exit and entrance arrays in MapData
 * and send a map-change, family-scene or copy-map request. Random-enemy and gather triggers write
 * the current zone number or trigger into shared fields on the Game singleton, and those fields
 * are cleared again on exit. Every handler first passes through IsAllowResponseTrigger.
 */
using Sdk;
using Games;

using UnityEngine;

/// <summary>
/// Unity calls the OnTrigger methods on this component when another collider touches this object's
/// trigger collider. The handlers act only when that collider belongs to the main role.
/// </summary>
public class MyTrigger : MonoBehaviour
{
    /// <summary>
    /// Prefix for log lines, so output from every trigger instance can be found with one search.
    /// </summary>
    private const string TAG = "MyTrigger ";

    /// <summary>
    /// Picks which branch runs in each OnTrigger handler and in CheckTaskGatherTriggerOpenCond. A
    /// type with no branch in a handler does nothing there.
    /// </summary>
    public MyTrigger.Type_Trigger type_Trigger;	// 触发器类型

    /// <summary>
    /// The meaning depends on the type: an event id for TYPE_Event, an exit number looked up in
    /// MapData.outNumArr_Out for TYPE_OutMap, the value stored in num_RandomEnemy for
    /// TYPE_RandomEnemy, and the gather number compared with a task's finish condition for
    /// TYPE_TaskGather.
    /// </summary>
    public int num;		// 默认编号
    public string name;	// 默认名称
    public int mapNum;	// 对应地图编号

    /// <summary>
    /// Unity stores enum fields by their integer value, so changing these numbers changes what
    /// triggers already set up in scenes resolve to.
    /// </summary>
    public enum Type_Trigger {
        TYPE_Event = 1,
        TYPE_LifeGather = 2,
        TYPE_RandomEnemy = 3,
        TYPE_OutMap = 4,
        TYPE_TaskGather = 5,
    }

    private string note;
    public string Note {
        get {
            return note;
        }
        set {
            note = value;
        }
    }

    /// <summary>
    /// 触发时
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other)
    {
        // Filters out every collider except the main role, and also rejects contact while
        // following, during an event or in battle.
        if (!IsAllowResponseTrigger(other.transform.gameObject)) {
            return;
        }

        if (type_Trigger == Type_Trigger.TYPE_Event){
            Print.printString(TAG + "进入事件区域，事件id=" + num);


            // With this debug flag set, the finished check and the task conditions are skipped,
            // and the event starts locally through StartEvent instead of being sent with
            // SendEventDo.
            if (UI_Debug.isNoCheckEventCond) {
                MyEvent event_obj = MyEventManager.GetInstance().GetTouchedEvent(num);
                if (event_obj != null) {

                    MyEventManager.GetInstance().StartEvent(event_obj, Globals.mainCamera);
                }
                return;
            }


            // Stays true unless the event has already finished or an open condition fails. A null
            // or empty openCond leaves it true.
            bool isUseable = true;

            // 判断是否已经执行过
            if (MyEventManager.CheckEventIsFinished(GameData.mainRole, num)){
                isUseable = false;
                Print.printString(TAG + "事件已执行过");
            }
            else{
                // 对需求条件进行判断
                if (openCond != null){
                    for (int i = 0; i < openCond.Length; i++) {
                        // Column 0 of each row holds the condition type. Only type 1 is checked
                        // here; rows of any other type pass without effect.
                        byte cond = (byte)openCond[i][0];
                        if (cond == 1) {
                            // For type 1, column 1 is a task number that the main role must have
                            // accepted. Such a row needs at least two elements, and the first
                            // failing row ends the loop.
                            if (!TaskManager.GetInstance().CheckTaskAccepted2(GameData.mainRole, openCond[i][1])){
                                isUseable = false;
                                Print.printString(TAG + "条件不满足，未接任务" + openCond[i][1]);
                                break;
                            }
                        }

                    }
                }
           }
            
            // 触发后对剧情动画播放
            if (isUseable){
                MyEvent event_obj = MyEventManager.GetInstance().GetTouchedEvent(num);
                if (event_obj != null){

                    // Random-enemy encounters are switched off before the event request goes out.
                    Game.GetInstance().isAllowAddRanEnemyDis = false;
                    Game.GetInstance().SendEventDo(event_obj);
                }
            }

        }
        else if (type_Trigger == Type_Trigger.TYPE_OutMap){
            // 加载中不允许切换地图
	        if (Game.isLoading) {
        		// A map change is ignored while loading. The player has to leave the trigger and
        		// enter it again to retry, because OnTriggerStay does not handle exits.
        		return;
            }

            // Inside a copy map, an exit trigger only moves the player to the next layer; the exit
            // arrays in MapData are not consulted.
            if (Game.GetInstance().isInCopyMap) {  // 在副本内：只能切到下一层
                Print.printString(TAG + "进入副本下一层");
                // A non-null battle exit timer blocks the change and shows alert 3 for one second.
                if (null == Game.GetInstance().obj_Temp_BattleExitTime) {  // 战斗中暂时不允许切换地图
                    Game.GetInstance().isAllowAddRanEnemyDis = false;
                    CopyMapUI.SendIntoCMNextLayer();
                }
                else {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(3), 1.0f);
                }
            }
            else {  // 不在副本内：正常切换地图的逻辑
                Print.printString(TAG + "进入出口区域，编号=" + num);
                // The arrays are read in parallel. For example, with num = 5 and outNumArr_Out =
                // {3, 5}, outMapIdx is 1; inNumArr_Out[1] gives the entrance number, its index in
                // inNumArr_In selects the destination in mapNumArr_In, and changeMapCondArr_Out[1]
                // is the condition that gets checked.
                int outMapIdx = Tools.getIndexByInt(MapData.outNumArr_Out, num);
                if (outMapIdx >= 0){

                    int inNum = MapData.inNumArr_Out[outMapIdx];  // 准备进入的入口编号
                    // An entrance number of 0 or less, or one not found in inNumArr_In, leaves the
                    // exit inert with no alert.
                    if (inNum > 0) {
                        int inMapIdx = Tools.getIndexByInt(MapData.inNumArr_In, inNum);
                        if (inMapIdx >= 0){

                            // Inside the family scene, every exit sends the leave request with
                            // this exit's number, whatever the destination map is.
                            if (Game.GetInstance().curMapData.Number == GameData.familyMapNum)  // 在家族场景内
                            {
                                Game.GetInstance().SendLeaveFamilyScene(num);
                            }
                            else {
                                int toMapNum = MapData.mapNumArr_In[inMapIdx];
                                if (toMapNum == GameData.petHomeMapNum)
                                {
                                    // 弹出宠物小屋界面
                                    if (UIManager.OpenUI(1101))
                                    {
                                        Game.GetInstance().isAllowAddRanEnemyDis = false;
                                    }

                                }
                                // The family scene is entered through its own request, as it is left.
                                else if (toMapNum == GameData.familyMapNum)
                                {
                                    Game.GetInstance().SendEnterFamilyScene();
                                }
                                else 
                                {
                                    // A null return means the exit condition is met; any other
                                    // string is shown as the reason for refusing.
                                    string alertMsg = MapData.CheckChangeMapCondition(MapData.changeMapCondArr_Out[outMapIdx]);
                                    if (null == alertMsg) {
                                        if (null == Game.GetInstance().obj_Temp_BattleExitTime) {  // 战斗中暂时不允许切换地图
                                            Game.GetInstance().isAllowAddRanEnemyDis = false;
                                            Game.GetInstance().SendChangeMap(num);
                                        }
                                        else {
                                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(3), 1.0f);
                                        }

                                    }
                                    else {
                                        UI_Alert.ShowAlert(alertMsg, 1.0f);
                                    }
                                }
                            }
                        }
                    }
                }                
            }

        }
        else if (type_Trigger == Type_Trigger.TYPE_RandomEnemy){
            Print.printString(TAG + "进入随机遇敌区域，编号=" + num);

            // The zone number is recorded for random encounters. OnTriggerExit resets it to 0 and
            // OnTriggerStay restores it.
            Game.GetInstance().num_RandomEnemy = num;
        }
        else if (type_Trigger == Type_Trigger.TYPE_LifeGather){

            Print.printString(TAG + "进入生活采集区域，编号=" + num);

            // This trigger becomes the current gather target; OnTriggerExit and
            // CheckAllTaskGatherTriggerIsOpen reset it to null.
            Game.GetInstance().myTrigger_Gather = this;

            // 测试
            GatherMark.GetInstance().LoadGatherMark();
        }
        else if (type_Trigger == Type_Trigger.TYPE_TaskGather){
            Print.printString(TAG + "进入任务采集区域，编号=" + num);

            // A task gather zone becomes the target only while an accepted task asks for gathering
            // at this zone's number.
            bool isOpen = CheckTaskGatherTriggerOpenCond();
            if (isOpen) {

                Game.GetInstance().myTrigger_Gather = this;
                GatherMark.GetInstance().LoadGatherMark();
            }

        }


    }

    /// <summary>
    /// 检测任务采集区域条件
    /// </summary>
    /// <returns></returns>
    public bool CheckTaskGatherTriggerOpenCond()
    {
        // Returns false for any other trigger type, so the static check can call this on every
        // child without testing the type first.
        if (type_Trigger != Type_Trigger.TYPE_TaskGather) {
            return false;
        }


        bool isTaskGatherPosOpen = false;
        // Only tasks in the accepted state are scanned. A null result leaves the answer false.
        Task[] gatherTasks = TaskManager.GetInstance().GetTaskArrByState(GameData.mainRole.Tasks, Task.STATE_TASK.STATE_Accepted);
        if (gatherTasks != null){
            for (int i = 0; i < gatherTasks.Length; i++){
                Task task = gatherTasks[i];

                // When element 0 of the result is 0, element 1 is an index into the task's
                // FinishCond, and column 1 of that row is the gather number to compare. For
                // example, {0, 2} means FinishCond[2][1] is compared with num.
                int[] indexArr = task.CheckOneCondFinish(Task.TYPE_FinishCond.Type_TaskGatherGetItem);
                if (indexArr[0] == 0){
                    int index = indexArr[1];
                    int gatherNum = task.FinishCond[index][1];
                    if (gatherNum == num){

                        isTaskGatherPosOpen = true;
                        break;
                    }
                }
            }
        }

        if (isTaskGatherPosOpen){
            return true;
        }
        else{
            return false;
        }         

    }

    /// <summary>
    /// 检测是否开启了任一个任务采集区域
    /// </summary>
    public static void CheckAllTaskGatherTriggerIsOpen()
    {
        Print.printString("MyTrigger 开始检测场景中任务采集区域开放与否");

        // Does nothing when the scene has no task-gather root object.
        if (Game.GetInstance().obj_TaskGatherTrigger != null){
            GameObject obj_TaskGatherEffects = Tools.findObjInChild(GameRoot.root_GameScene, "GatherEffects_Task");
            foreach (Transform child in Game.GetInstance().obj_TaskGatherTrigger.transform)
            {
                // Every child of the root needs a MyTrigger component, because tgTrigger is used
                // without a null check.
                MyTrigger tgTrigger = child.gameObject.GetComponent<MyTrigger>() as MyTrigger;
                // Each zone's effect object is found by its num as a name under
                // GatherEffects_Task. A missing effect just skips the visual toggle.
                GameObject obj_Effect = Tools.findObjInChild(obj_TaskGatherEffects, "" + tgTrigger.num);

                bool isTaskGatherPosOpen = tgTrigger.CheckTaskGatherTriggerOpenCond();
                Print.printString(TAG + tgTrigger.num + "号任务采集区域开放与否=" + isTaskGatherPosOpen);

                if (isTaskGatherPosOpen){
                    if (obj_Effect != null){
                        obj_Effect.SetActive(true);
                    }
                }
                else {
                    if (obj_Effect != null) {
                        obj_Effect.SetActive(false);
                    }


                    // When the zone the player is standing in closes, the gather target and its
                    // mark are cleared at once, without waiting for OnTriggerExit.
                    if (Game.GetInstance().myTrigger_Gather != null && Game.GetInstance().myTrigger_Gather == tgTrigger)
                    {
                        Game.GetInstance().myTrigger_Gather = null;
                        GatherMark.GetInstance().DestroyGatherMark();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 触发器停留时
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerStay(Collider other)
    {
        if (!IsAllowResponseTrigger(other.transform.gameObject)) {
            return;
        }

        if (type_Trigger == Type_Trigger.TYPE_RandomEnemy) {
            // Restores a zone number that was cleared while the player is still inside. For
            // example, with overlapping zones 3 and 7, entering 3 then 7 sets 7, leaving 3 sets 0,
            // and the next stay in 7 sets 7 again. It also covers an enter that
            // IsAllowResponseTrigger rejected.
            if (Game.GetInstance().num_RandomEnemy == 0) {
                Print.printString(TAG + "仍然停留的遇怪区域编号=" + num);

                Game.GetInstance().num_RandomEnemy = num;
            }

        }
    }

    /// <summary>
    /// 结束触发时
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerExit(Collider other)
    {
        if (!IsAllowResponseTrigger(other.transform.gameObject)) {
            return;
        }

        if (type_Trigger == Type_Trigger.TYPE_RandomEnemy){
            Print.printString(TAG + "离开随机遇敌区域，编号=" + num);

            // Exit always writes 0, even when a different zone's number is stored; OnTriggerStay
            // from any zone still occupied puts its number back.
            Game.GetInstance().num_RandomEnemy = 0;

        }
        else if (type_Trigger == Type_Trigger.TYPE_LifeGather){
            Print.printString(TAG + "离开生活采集区域，编号=" + num);

            // Clears the target without checking that it is this trigger. The task-gather branch
            // below does the same.
            Game.GetInstance().myTrigger_Gather = null;

            // 测试
            GatherMark.GetInstance().DestroyGatherMark();

        }
        else if (type_Trigger == Type_Trigger.TYPE_TaskGather){
            Print.printString(TAG + "离开任务采集区域，编号=" + num);

            Game.GetInstance().myTrigger_Gather = null;

            GatherMark.GetInstance().DestroyGatherMark();
        }

    }

    /// <summary>
    /// 判断当前触发器是否是允许被激活的
    /// </summary>
    /// <param name="obj_AtTrigger">发生与当前触发器交互的物件</param>
    /// <returns></returns>
    private bool IsAllowResponseTrigger(GameObject obj_AtTrigger)
    {
        // Compares against the main role's GameObject by reference, so pets, NPCs and other
        // players' colliders never fire a trigger.
        if (obj_AtTrigger != Globals.mainRole) {
            return false;
        }

        // The later checks cover the main role following a target, an event playing and a battle
        // in progress; any one of them suppresses enter, stay and exit alike.
        if (GameData.mainRole.FollowTarget != null) {  // 有跟随目标时不允许
            return false;
        }

        if (MyEventManager.GetInstance().IsEventPlaying) {  // 事件播放过程中不允许
            return false;
        }

        if (Game.GetInstance().isBattle) { // 战斗中不允许
            return false;
        }

        return true;
    }


    /// <summary>
    /// 需求条件
    /// 每一个需求条件如下：
    ///     第一个数字为条件类型：
    ///         任务
    /// </summary>
    public int[][] openCond;



}
