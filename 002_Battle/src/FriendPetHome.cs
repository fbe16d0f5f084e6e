/*
 * Shows a friend's pet home and lets the local player wake the friend's sleeping pets or clear
 * debuffs on the friend's farm plots. OpenUI stores the friend's PetHome in static fields and
 * builds the panel. Start then reads that state, draws sleep bubbles and fills in the player's own
 * action value and score. Taps on bubbles reach OnPressInFriendHome, which checks the action cost
 * and sends one of four requests. isSending blocks further taps until the five-argument callBack
 * applies the result and clears it. The back button puts the player's own home state back and
 * clears the static fields.
 */
using UnityEngine;
using Sdk;

public class FriendPetHome : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
    /// <summary>
    /// The four group names are compared with HPAgent.ai in OnPressInFriendHome to choose which
    /// wake request to send for a sleeping pet.
    /// </summary>
    public const string AI_GROUP_FARM_PLANT = "\u52a1\u519c";   // 种植田 AI Group
    public const string AI_GROUP_TRAIN = "\u8bad\u7ec3";        // 训练场 AI Group
    public const string AI_GROUP_WORK = "\u6253\u5de5";         // 工作台 AI Group
    public const string AI_GROUP_FREE = "\u6563\u6b65";         // 散步 AI Group

    //title
    public UILabel friendHomeTitle;
    public UILabel FriendHomeOwnerLv;

    /// <summary>
    /// Show the local player's own action value and home score, not the friend's. UpdateSelfAsset
    /// rewrites both after each successful operation.
    /// </summary>
    public UILabel selfActionValue;
    public UILabel selfHomeScore;

    //the friend's PetHome class
    public static PetHome friendHomeLand = null;

    /// <summary>
    /// Taken from friendHomeLand.HomeOwner in Start. Its Id goes into every request, and its Name
    /// goes into the score log entries.
    /// </summary>
    public Friend friend = null;

    /// <summary>
    /// True from Start until the back button is handled, while this panel shows a friend's home.
    /// </summary>
    public static bool isActive = false;
    /// <summary>
    /// Set in Awake so the static methods can reach the live panel. If a static method that uses it
    /// runs before Awake or after the back button, it finds null.
    /// </summary>
    public static FriendPetHome self = null;

    //the click is sending to the service
    bool isSending = false;

    /// <summary>
    /// friendHomeLand and the building state must be set before MakeUI, because the panel's Start
    /// reads friendHomeLand.HomeOwner.
    /// </summary>
    public static void OpenUI(PetHome petHome)
    {
        friendHomeLand = petHome;
        PetHome.SetBuildingOpenState(petHome);
        PetHome.InitFarmLandContent();
        GameObject uiObj = UIManager.MakeUI("UI/Prefabs/PetHome/Panel-FriendPetHomeUI", GameRoot.root_AllUI);
        if (uiObj)
        {
            uiObj.name = "Panel-FriendPetHomeUI";
            // Puts the whole panel hierarchy on layer 23.
            Tools.setLayerRecursively(uiObj, 23);
        }
        if (Print.isPrint)
        {
            Print.printString(" --- > 隐藏菜单栏");
        }
        // The main menu stays hidden until the back button calls ShowMainUI.
        MainUI.HideMainUI();
    }

    void OnEnable()
    {
        // Registers this panel so OnMyClick and OnMyPress receive touches while it is enabled.
        TouchCenter.registerListener(this);
    }

    void Awake()
    {
        self = this;
    }

    void Start()
    {
        // The cast needs HomeOwner to be a Friend. A PetHome owned by anything else would throw
        // here.
        friend = (Friend)friendHomeLand.HomeOwner;
        friendHomeTitle.text = friend.Name + "\u7684\u5bb6\u56ed";
        FriendHomeOwnerLv.text = "Lv." + friend.Lv;


        isActive = true;
        // Agents and debuff bubbles must be set up before InitSleepBuddle, because that method
        // looks for pets attached to the agents.
        PetHome.InitPetHomeAgent();

        if (Print.isPrint)
        {
            Print.printError(" -- > 初始化好友家园农场负面状态");
        }
        PetHome.InitHomeDebuffBuddle();
        InitSleepBuddle();

        UpdateSelfAsset();
    }

    void UpdateSelfAsset()
    {
        // Reads the values straight from GameData.mainRole, so it shows whatever the role holds
        // after AddPetHomeActionValue or AddPetHomeScore.
        selfActionValue.text = GameData.mainRole.PetHomeActionValue.ToString();
        selfHomeScore.text = GameData.mainRole.PetHomeScore.ToString();
    }

    public bool OnMyClick(GameObject obj)
    {
        if (Print.isPrint)
        {
            Print.printString(" --- >FriendPetHome -- > obj.name = " + obj.name);
        }

        // While a request is still pending, every click is refused, so the back button cannot
        // destroy the panel before its reply arrives.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        // Undoes OpenUI in reverse. It points the building state at the player's own PetHome,
        // rebuilds farm, agents and debuffs from it, then clears the static references before
        // destroying the panel.
        if ("Button-BackToSelf".Equals(obj.name))
        {
            isActive = false;
            PetHome.SetBuildingOpenState(GameData.mainRole.PetHome);
            PetHome.InitFarmLandContent();
            PetHome.InitPetHomeAgent();
            PetHome.InitHomeDebuffBuddle();
            friendHomeLand = null;
            friend = null;
            // The listener is removed before the object is destroyed, so no further touches reach
            // a dead component.
            TouchCenter.unRegisterListener(self);
            UIManager.DestroyUI(gameObject);


            MainUI.ShowMainUI();
            UIManager.OpenUI(1109, null, null, true);

            // self is cleared last because the lines before it still use it.
            self = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks for the agent whose UILink points at a pet with the same Id, chosen by the pet's
    /// current state. Plant states search the farm agent list. Train and work states check their
    /// single agent. A match wakes the agent and removes its bubble. Any other state does nothing.
    /// </summary>
    public static void PetAwakeUp(Pet pet)
    {
        if (pet == null)
        {
            return;
        }

        if (pet.CurState == Pet.Pet_STATE.State_Plant)
        {
            // The loop checks for a null list on every pass, so a missing farm list ends the loop
            // at once. break stops the search after the first matching Id.
            for (int i = 0; friendHomeLand.farmAgents != null && i < friendHomeLand.farmAgents.Count; i++)
            {
                if (friendHomeLand.farmAgents[i])
                {
                    UILink link = friendHomeLand.farmAgents[i].GetComponent<UILink>();
                    if (link)
                    {
                        Pet equalPet = (Pet)link.LinkObject;
                        if (equalPet != null && pet.Id == equalPet.Id)
                        {
                            friendHomeLand.farmAgents[i].Wakeup();
                            self.ClearSleepBuddle(friendHomeLand.farmAgents[i], pet.Id);
                            break;
                        }
                    }
                }
            }
        }
        else if (pet.CurState == Pet.Pet_STATE.State_Train)
        {
            if (friendHomeLand.trainAgent)
            {
                UILink link = friendHomeLand.trainAgent.GetComponent<UILink>();
                if (link)
                {
                    Pet equalPet = (Pet)link.LinkObject;
                    if (equalPet != null && pet.Id == equalPet.Id)
                    {
                        friendHomeLand.trainAgent.Wakeup();
                        self.ClearSleepBuddle(friendHomeLand.trainAgent, pet.Id);
                    }
                }
            }
        }
        else if (pet.CurState == Pet.Pet_STATE.State_Work)
        {
            if (friendHomeLand.workAgent)
            {
                UILink link = friendHomeLand.workAgent.GetComponent<UILink>();
                if (link)
                {
                    Pet equalPet = (Pet)link.LinkObject;
                    if (equalPet != null && pet.Id == equalPet.Id)
                    {
                        friendHomeLand.workAgent.Wakeup();
                        self.ClearSleepBuddle(friendHomeLand.workAgent, pet.Id);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirrors PetAwakeUp with the same search, but puts the matched agent to sleep and adds a
    /// bubble named after the pet Id.
    /// </summary>
    public static void PetSleep(Pet pet)
    {
        if (pet == null)
        {
            return;
        }

        if (pet.CurState == Pet.Pet_STATE.State_Plant)
        {
            for (int i = 0; friendHomeLand.farmAgents != null && i < friendHomeLand.farmAgents.Count; i++)
            {
                if (friendHomeLand.farmAgents[i])
                {
                    UILink link = friendHomeLand.farmAgents[i].GetComponent<UILink>();
                    if (link)
                    {
                        Pet equalPet = (Pet)link.LinkObject;
                        if (equalPet != null && pet.Id == equalPet.Id)
                        {
                            friendHomeLand.farmAgents[i].Sleep();
                            self.AddSleepBuddle(friendHomeLand.farmAgents[i], pet.Id);
                            break;
                        }
                    }
                }
            }
        }
        else if (pet.CurState == Pet.Pet_STATE.State_Train)
        {
            if (friendHomeLand.trainAgent)
            {
                UILink link = friendHomeLand.trainAgent.GetComponent<UILink>();
                if (link)
                {
                    Pet equalPet = (Pet)link.LinkObject;
                    if (equalPet != null && pet.Id == equalPet.Id)
                    {
                        friendHomeLand.trainAgent.Sleep();
                        self.AddSleepBuddle(friendHomeLand.trainAgent, pet.Id);
                    }
                }
            }
        }
        else if (pet.CurState == Pet.Pet_STATE.State_Work)
        {
            if (friendHomeLand.workAgent)
            {
                UILink link = friendHomeLand.workAgent.GetComponent<UILink>();
                if (link)
                {
                    Pet equalPet = (Pet)link.LinkObject;
                    if (equalPet != null && pet.Id == equalPet.Id)
                    {
                        friendHomeLand.workAgent.Sleep();
                        self.AddSleepBuddle(friendHomeLand.workAgent, pet.Id);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a bubble above each agent in curEnterPetHome (farm agents, then training, then work)
    /// whose linked pet has IsLazing set. Agents with no UILink or no linked object are skipped.
    /// </summary>
    void InitSleepBuddle()
    {
        HPAgent equalAgent = null;
        if (PetHome.curEnterPetHome.farmAgents != null)
        {
            for (int i = 0; i < PetHome.curEnterPetHome.farmAgents.Count; i++)
            {
                equalAgent = PetHome.curEnterPetHome.farmAgents[i];
                if (equalAgent)
                {
                    UILink link = equalAgent.GetComponent<UILink>();
                    if (link && link.LinkObject != null)
                    {
                        Pet equalPet = (Pet)link.LinkObject;
                        if (equalPet.IsLazing)
                        {
                            AddSleepBuddle(equalAgent, equalPet.Id);
                        }
                    }
                }
            }
        }

        // The null comparison skips a missing field. The implicit bool check after it also skips
        // an agent object that Unity has already destroyed.
        if (null != PetHome.curEnterPetHome.trainAgent)
        {
            equalAgent = PetHome.curEnterPetHome.trainAgent;
            if (equalAgent)
            {
                UILink link = equalAgent.GetComponent<UILink>();
                if (link && link.LinkObject != null)
                {
                    Pet equalPet = (Pet)link.LinkObject;
                    if (equalPet.IsLazing)
                    {
                        AddSleepBuddle(equalAgent, equalPet.Id);
                    }
                }
            }
        }

        if (null != PetHome.curEnterPetHome.workAgent)
        {
            equalAgent = PetHome.curEnterPetHome.workAgent;
            if (equalAgent)
            {
                UILink link = equalAgent.GetComponent<UILink>();
                if (link && link.LinkObject != null)
                {
                    Pet equalPet = (Pet)link.LinkObject;
                    if (equalPet.IsLazing)
                    {
                        AddSleepBuddle(equalAgent, equalPet.Id);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes every child whose name starts with the sleep prefix, whatever pet Id that name
    /// carries.
    /// </summary>
    void ClearSleepBuddle(HPAgent parent, int petId)
    {
        if (parent)
        {
            Transform clean = null;
            for (int i = 0; i < parent.gameObject.transform.childCount; i++)
            {
                clean = parent.gameObject.transform.GetChild(i);
                if (clean.name.StartsWith("Debuff-Sleep-"))
                {
                    DestroyImmediate(clean.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Creates the clickable sleep bubble as a child of the agent. Its name prefix is how
    /// OnPressInFriendHome recognises it, and how ClearSleepBuddle finds it.
    /// </summary>
    void AddSleepBuddle(HPAgent parent, int petId)
    {
        if (parent)
        {
            // Uses the prefab path that PetHome returns for the disinfect operation type. An empty
            // path means no bubble is added.
            string buddlePath = PetHome.GetOperateBuddlePath(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Disinfect);

            if (string.IsNullOrEmpty(buddlePath))
            {
                return;
            }
            Vector3 pos = Vector3.zero;
            CharacterController charControl = parent.transform.GetComponent<CharacterController>();
            if (charControl)
            {
                // Lifts the bubble above the character. For example, a controller radius of 0.5
                // gives a local height of 1.1. Without a CharacterController the bubble sits at
                // the agent's origin.
                pos.y = charControl.radius + 0.6f;
            }
            GameObject buddle = Tools.makeInstance(buddlePath);

            // Pet 37 gives the name "Debuff-Sleep-37".
            buddle.name = "Debuff-Sleep-" + petId;
            buddle.transform.parent = parent.gameObject.transform;
            buddle.transform.localPosition = pos;
            buddle.layer = 10;

            // The same vector is reused as the scale, which makes the bubble twice the prefab's
            // size on each axis.
            pos.x = 2.0f;
            pos.y = 2.0f;
            pos.z = 2.0f;
            buddle.transform.localScale = pos;
            // The prefab must carry a QuestMark component, or this line throws.
            buddle.GetComponent<QuestMark>().Restart();
        }
    }


    /// <summary>
    /// Returns false, so this panel does not claim presses through the listener.
    /// </summary>
    public bool OnMyPress(GameObject obj)
    {
        return false;
    }

    /// <summary>
    /// Sorts a tapped object by its name. Sleep bubbles lead to a wake request for the linked pet,
    /// chosen by the agent's AI group. Land debuff bubbles lead to a weed or disinfect request for
    /// that plot. Each path first checks the player's action value against the cost.
    /// </summary>
    public static void OnPressInFriendHome(GameObject hitObj)
    {
        if (self)
        {
            // --- >逻辑未处理完，点击过渡
            if (self.isSending)
            {
                // Drops taps while a request from this panel is waiting for its callBack.
                return;
            }
            if (hitObj)
            {
                // This check must come before the plain "Debuff" check below, because sleep bubble
                // names also start with "Debuff".
                if (hitObj.name.StartsWith("Debuff-Sleep"))
                {
                    Transform parent = hitObj.transform.parent;
                    if (parent)
                    {
                        HPAgent agent = parent.GetComponent<HPAgent>();
                        if (agent)
                        {
                            UILink link = agent.GetComponent<UILink>();
                            if (!link)
                            {
                                return;
                            }
                            Pet pet = (Pet)link.LinkObject;
                            if (pet == null)
                            {
                                return;
                            }
                            if (Print.isPrint)
                            {
                                Print.printError(" -- > " + agent.isSleeping());
                            }

                            // A bubble on a pet that is no longer lazing is ignored without
                            // sending anything.
                            if (pet.IsLazing)
                            {
                                // The wake cost comes from PetHome. If the player has less action
                                // value than that, an alert is shown and nothing is sent.
                                if (PetHome.GetBuddleOperateNeedAction(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Awake) > GameData.mainRole.PetHomeActionValue)
                                {
                                    UI_Alert.ShowAlert("行动值小于[e30c0c] 10[ffffff]，不能唤醒好友宠物", 1.0f);
                                    return;
                                }
                                // An agent whose ai matches none of the three groups sends
                                // nothing.
                                string ai = agent.ai;
                                if (AI_GROUP_FARM_PLANT.Equals(ai))       // 种植田
                                {
                                    self.SendAwakePetToPlant(self.friend, agent);
                                }
                                else if (AI_GROUP_TRAIN.Equals(ai))  // 训练场
                                {
                                    self.SendAwakePetToTrain(self.friend, agent);
                                }
                                else if (AI_GROUP_WORK.Equals(ai))   // 打工
                                {
                                    self.SendAwakePetToWork(self.friend, agent);
                                }
                            }
                        }
                    }
                }
                else if (hitObj.name.StartsWith("Debuff"))
                {
                    // Removes the prefix to get the plot number. For example, "Debuff3" becomes
                    // "3", and then 3.
                    int landNum = Tools.str2int(hitObj.name.Replace("Debuff", string.Empty));
                    // If no plot has that number, Find returns null and the tap is ignored.
                    PetFarm.FarmLand land = PetHome.curEnterPetHome.PetFarm.farmLands.Find(x => x.LandNum == landNum);
                    if (land != null)
                    {
                        // Stays 0 for any debuff other than weeding or disinfecting, so such a
                        // plot passes the cost check.
                        int needAction = 0;
                        if (land.curDebuff == PetFarm.FarmLand.LandDebuff.Weeding_Debuff)
                        {
                            needAction = PetHome.GetBuddleOperateNeedAction(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Weed);
                        }
                        else if (land.curDebuff == PetFarm.FarmLand.LandDebuff.Disinfect_Debuff)
                        {
                            needAction = PetHome.GetBuddleOperateNeedAction(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Disinfect);
                        }
                        if (GameData.mainRole.PetHomeActionValue < needAction)
                        {
                            UI_Alert.ShowAlert("行动力不足", 1.0f);
                        }
                        else
                        {
                            self.SendHelfInFriendFarm(land);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each wake request writes the same fields in order: act code as short, server time as long,
    /// session id as UTF (empty if null), friend Id, then pet Id. The agent is passed on as the
    /// extra object, so callBack can find the pet again.
    /// </summary>
    void SendAwakePetToPlant(Friend friend, HPAgent agent)
    {
        isSending = true;
        DataOutputStream dos = new DataOutputStream();
        // Code 1223 matches the plant branch in callBack.
        short act = 1223;
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(friend.Id);
        UILink link = agent.gameObject.GetComponent<UILink>();
        int petId = ((Pet)link.LinkObject).Id;
        dos.writeInt(petId);


        string sendDebug = string.Format("发送唤醒宠物种植 --- > 宠物ID ={0} --- > friend.Id  ={1}", petId, friend.Id);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebug, agent, true, 4000L);
    }


    /// <summary>
    /// Same layout as SendAwakePetToPlant, with act 1212, which callBack handles as a
    /// training-ground wake.
    /// </summary>
    void SendAwakePetToTrain(Friend friend, HPAgent agent)
    {
        isSending = true;
        DataOutputStream dos = new DataOutputStream();
        short act = 1212;
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(friend.Id);
        UILink link = agent.gameObject.GetComponent<UILink>();
        int petId = ((Pet)link.LinkObject).Id;
        dos.writeInt(petId);


        string sendDebug = string.Format("发送唤醒宠物训练 --- > 宠物ID ={0} --- > friend.Id  ={1}", petId, friend.Id);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebug, agent, true, 4000L);
    }


    /// <summary>
    /// Same layout again, with act 1216, which callBack handles as a workbench wake.
    /// </summary>
    void SendAwakePetToWork(Friend friend, HPAgent agent)
    {
        isSending = true;
        DataOutputStream dos = new DataOutputStream();
        short act = 1216;
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(friend.Id);
        UILink link = agent.gameObject.GetComponent<UILink>();
        int petId = ((Pet)link.LinkObject).Id;
        dos.writeInt(petId);

        string sendDebug = string.Format("发送唤醒宠物打工 --- > 宠物ID ={0} --- > friend.Id  ={1}", petId, friend.Id);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebug, agent, true, 4000L);
    }

    /// <summary>
    /// Sends act 1229 with friend Id, plot number and a one-byte debuff type. The plot goes along
    /// as the extra object, so callBack can clear its debuff.
    /// </summary>
    void SendHelfInFriendFarm(PetFarm.FarmLand land)
    {
        isSending = true;
        DataOutputStream dos = new DataOutputStream();
        short act = 1229;
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        dos.writeInt(friend.Id);
        dos.writeInt(land.LandNum);
        // Type is 1 for weeding and 2 for disinfecting. Any other debuff keeps the default of 1.
        byte type = 1;
        if (land.curDebuff == PetFarm.FarmLand.LandDebuff.Weeding_Debuff)
        {
            type = 1;
        }
        else if (land.curDebuff == PetFarm.FarmLand.LandDebuff.Disinfect_Debuff)
        {
            type = 2;
        }
        dos.writeByte(type);

        string sendDebug = string.Format("发送好友农场协助 --- > 好友ID ={0} --- > land .LandNum  ={1} --- > type = {2}", friend.Id, land.LandNum, type);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebug, land, true, 4000L);
    }

    /// <summary>
    /// Left empty. All result handling in this class is in the five-argument overload below.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {

    }

    /// <summary>
    /// Handles the reply to every request this panel sends. It uses act to pick the branch and
    /// objEx to get back the agent or plot passed at send time. A non-zero result only shows
    /// strData as an alert.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        if (Print.isPrint)
        {
            Print.printString(" --- > 好友家园中 --- > act = " + act + " result = " + result + " strdata = " + strData + " sendDebugInfo = " + sendDebugInfo + " objEx = " + objEx);
        }
        try
        {
            // 成功的情况
            if (result == 0)
            {
                // All three wake branches run the same steps: wake the agent, clear IsLazing, drop
                // its bubble, remove the laze timer, take the wake cost from action value, add the
                // wake score with a log entry, then refresh the labels.
                if (act == 1216)    //  唤醒在 工作台 睡觉的宠物
                {
                    HPAgent agent = (HPAgent)objEx;
                    UILink link = agent.gameObject.GetComponent<UILink>();
                    Pet equalPet = (Pet)link.LinkObject;
                    string str = string.Empty;


                    agent.Wakeup();
                    equalPet.IsLazing = false;
                    ClearSleepBuddle(agent, equalPet.Id);

                    // Removes the laze timer kept in the pet's MyTime_LazeStart from
                    // MyTimeManager.
                    MyTimeManager.GetInstance().RemoveTime(equalPet.MyTime_LazeStart);
                    // 给予玩家积分
                    int addHomeScore = PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_Friend_wakePet);
                    // 消耗玩家行动力
                    int needActionValue = PetHome.GetBuddleOperateNeedAction(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Awake);
                    // The cost is passed as a negative number so that AddPetHomeActionValue takes
                    // it away.
                    GameData.mainRole.AddPetHomeActionValue(-needActionValue, act, 1, "好友商会打醒");

                    GameData.mainRole.AddPetHomeScore(addHomeScore, PetHome.HomeLogAct.LogAct_WakeUpFriendzPet, new object[] { GameData.GetServerTime(), friend.Name, equalPet.Name, addHomeScore });

                    str = string.Format("叫醒宠物成功，家园积分 [00ff00]+{0}[-]，行动值 [e30c0c]-{1}", addHomeScore, needActionValue);
                    UI_Alert.ShowAlert(str, 1.0f);
                    UpdateSelfAsset();
                }
                else if (act == 1212)  //  唤醒在 训练场 睡觉的宠物
                {
                    HPAgent agent = (HPAgent)objEx;
                    UILink link = agent.gameObject.GetComponent<UILink>();
                    Pet equalPet = (Pet)link.LinkObject;
                    string str = string.Empty;
                    agent.Wakeup();
                    equalPet.IsLazing = false;
                    ClearSleepBuddle(agent, equalPet.Id);

                    MyTimeManager.GetInstance().RemoveTime(equalPet.MyTime_LazeStart);
                    // 消耗玩家行动力
                    int needActionValue = PetHome.GetBuddleOperateNeedAction(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Awake);
                    GameData.mainRole.AddPetHomeActionValue(-needActionValue, act, 1, "好友训练场打醒");
                    // 给予玩家积分
                    int addHomeScore = PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_Friend_wakePet);

                    GameData.mainRole.AddPetHomeScore(addHomeScore, PetHome.HomeLogAct.LogAct_WakeUpFriendzPet, new object[] { GameData.GetServerTime(), friend.Name, equalPet.Name, addHomeScore });

                    str = string.Format("叫醒宠物成功，家园积分 [00ff00]+{0}[-]，行动值 [e30c0c]-{1}", addHomeScore, needActionValue);
                    UI_Alert.ShowAlert(str, 1.0f);
                    UpdateSelfAsset();
                }
                else if (act == 1223)   //  唤醒在 种植田 睡觉的宠物
                {
                    HPAgent agent = (HPAgent)objEx;
                    UILink link = agent.gameObject.GetComponent<UILink>();
                    Pet equalPet = (Pet)link.LinkObject;
                    string str = string.Empty;
                    agent.Wakeup();
                    equalPet.IsLazing = false;
                    ClearSleepBuddle(agent, equalPet.Id);

                    MyTimeManager.GetInstance().RemoveTime(equalPet.MyTime_LazeStart);
                    // 给予玩家积分
                    int addHomeScore = PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_Friend_wakePet);
                    // 消耗玩家行动力
                    int needActionValue = PetHome.GetBuddleOperateNeedAction(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Awake);
                    GameData.mainRole.AddPetHomeActionValue(-needActionValue, act, 1, "好友农场打醒");

                    GameData.mainRole.AddPetHomeScore(addHomeScore, PetHome.HomeLogAct.LogAct_WakeUpFriendzPet, new object[] { GameData.GetServerTime(), friend.Name, equalPet.Name, addHomeScore });

                    str = string.Format("叫醒宠物成功，家园积分 [00ff00]+{0}[-]，行动值 [e30c0c]-{1}", addHomeScore, needActionValue);
                    UI_Alert.ShowAlert(str, 1.0f);
                    UpdateSelfAsset();
                }
                else if (act == 1229)
                {
                    // objEx is the FarmLand passed by SendHelfInFriendFarm. Its debuff is still
                    // the one tapped at this point, so it decides which cost to take and which log
                    // entry to write.
                    PetFarm.FarmLand land = (PetFarm.FarmLand)objEx;
                    int needActionValue = 0;
                    // Defaults to the disinfect log, and needActionValue starts at 0. For any
                    // other debuff, no action value is taken but the score is still added.
                    PetHome.HomeLogAct logAct = PetHome.HomeLogAct.LogAct_DisinfectForFriendFarm;
                    int addHomeScore = PetHome.GetPetHomeScoreByOperate(PetHome.PH_Score_type.PH_Score_Friend_Help);
                    if (Print.isPrint)
                    {
                        Print.printError(" -- > land.curDebuff = " + land.curDebuff);
                    }
                    if (land.curDebuff == PetFarm.FarmLand.LandDebuff.Weeding_Debuff)
                    {
                        logAct = PetHome.HomeLogAct.LogAct_WeedForFriendFarm;
                        needActionValue = PetHome.GetBuddleOperateNeedAction(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Weed);
                        GameData.mainRole.AddPetHomeActionValue(-needActionValue, act, 1, "好友家园除草");
                        UI_Alert.ShowAlert(string.Format("除草成功，家园积分 [00ff00]+{0}[-]，行动值 [e30c0c]-{1}[-]", addHomeScore, needActionValue), 1.0f);

                    }
                    else if (land.curDebuff == PetFarm.FarmLand.LandDebuff.Disinfect_Debuff)
                    {
                        logAct = PetHome.HomeLogAct.LogAct_DisinfectForFriendFarm;
                        needActionValue = PetHome.GetBuddleOperateNeedAction(PetHome.HomeBuddleOperateType.HomeBuddleOperate_Disinfect);
                        GameData.mainRole.AddPetHomeActionValue(-needActionValue, act, 1, "好友家园除虫");
                        UI_Alert.ShowAlert(string.Format("除草成功，家园积分 [00ff00]+{0}[-]，行动值 [e30c0c]-{1}[-]", addHomeScore, needActionValue), 1.0f);
                    }
                    // This log entry has no pet name, unlike the wake entries: time, friend name
                    // and score only.
                    GameData.mainRole.AddPetHomeScore(addHomeScore, logAct, new object[] { GameData.GetServerTime(), friend.Name, addHomeScore });

                    // The debuff is cleared only after it has been read above. InitDebuffBuddle
                    // then redraws the plot's bubble.
                    land.SetLandCurDebuff(PetFarm.FarmLand.LandDebuff.No_Debuff);
                    land.InitDebuffBuddle();
                    UpdateSelfAsset();
                }
                // Runs after every successful result, including an act code that no branch above
                // matched.
                Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, 13, 1);
            }
            // 失败的情况
            else
            {
                // On failure, strData is shown to the player as the alert text.
                UI_Alert.ShowAlert(strData, 1.0f);
            }
        }
        catch (System.Exception e)
        {
            if (Print.isPrint)
            {
                Print.printException(e);
            }
        }
        finally
        {
            // Clearing the flag in finally unblocks taps even when a branch above throws and the
            // exception is only printed.
            isSending = false;
        }
    }
}
