/*
 * Drives scripted story events and loads the tables they need. Static ReadFileData_* methods fill
 * parallel arrays once from tab-separated data files, with each array index standing for one file
 * row. LoadEvent and LoadRandomEnemyArea then turn the current map's rows into trigger box
 * colliders, and LoadEvent also reads that map's event scripts. The singleton instance keeps the
 * trigger root, the loaded events and the event now playing. StartEvent runs an event's script and
 * hides the UI and other players, and StopEvent reverses this and then reports the event or
 * changes map. ReadFileData_Event and ReadFileData_RanEnemyArea must run before the matching Load
 * call, since those loads do not read the files themselves.
 */
using UnityEngine;

using Games;
using Sdk;
using TEXT;

public class MyEventManager
{
		private const string TAG = "MyEventManager ";
		private static MyEventManager self;

		/// <summary>
		/// Ids of NPC dialog events that ReadNpcDialogFile leaves out of a map's dialog list. Set
		/// it before LoadEvent for it to take effect.
		/// </summary>
		private int[] finishedNpcDialogEvent;

		/// <summary>
		/// Set by StartEvent and cleared by StopEvent; while it is true, further StartEvent calls
		/// return at once.
		/// </summary>
		private bool isEventPlaying = false;
		/// <summary>
		/// Events of the current map read by ReadFile; null when no event was read.
		/// </summary>
		private MyEvent[] events;
		private MyEvent eventObj;
		private byte battleResult;		//0 - no, 1 - win, 2 - lost, 3 - tie.
		/// <summary>
		/// Parent of the current map's event triggers; LoadEvent rebuilds it and GetTouchedEvent
		/// searches it.
		/// </summary>
		private GameObject root_MyEventTrigger;

		private MyEvent[] myEvents_npcDialog;

        public MyEventManager()
        {
        }

		public int[] FinishedNpcDialogEvents{
				set { finishedNpcDialogEvent = value; }
				get { return finishedNpcDialogEvent; }
		}
		
		public bool IsEventPlaying
		{
				get { return isEventPlaying; }
		}

		/// <summary>
		/// Created on the first call and kept for the rest of the run.
		/// </summary>
		public static MyEventManager GetInstance(){
				if(self == null){
						self = new MyEventManager();
				}
				return self;
		}
		
		/// <summary>
		/// Expects an eventAmount property and blocks event1: ... event1End, event2: ... event2End
		/// and so on. Block numbers run from 1 to eventAmount, so with eventAmount 3 a missing
		/// event2 block is skipped and an event4 block is never read. Leaves events null, not
		/// empty, when no block is found.
		/// </summary>
		private void ReadFile(string file) {
				events = null;
				string data = Tools.readTextFile(file);
				if(data == null) {
						return;
				}
			    
			    System.Collections.Generic.List<MyEvent> eventList = new System.Collections.Generic.List<MyEvent>();
				short eventAmount = Sdk.Tools.getShortProperty(data, "eventAmount");
				for(short i = 0; i < eventAmount; ++ i) {
						string subStr = Sdk.Tools.getSubString(data, "event"+(i+1)+":", "event"+(i+1)+"End");
						if(subStr != null) {
								int id = Sdk.Tools.getIntProperty(subStr, "id");
								byte type = Sdk.Tools.getByteProperty(subStr, "type");
								string name = Sdk.Tools.getStrProperty(subStr, "name");
								bool enable = Sdk.Tools.getBooleanProperty(subStr, "enable");
								string script = Sdk.Tools.getSubString(subStr, "script:", "scriptEnd");

								MyEvent item = new MyEvent();
								item.Id = id;
								item.Name = name;
								item.Type = type;
								item.Enable = enable;
								item.Script = script;
								eventList.Add(item);
						}
				}
				if(eventList.Count > 0)
				{
						events = new MyEvent[eventList.Count];
						eventList.CopyTo(events);
				}
				Sdk.Print.printString(TAG+"当前事件数="+(events!=null?events.Length:0));
                eventList = null;
		}

		/// <summary>
		/// Uses the same format as ReadFile, but drops any event whose id is in
		/// FinishedNpcDialogEvents, so GetNpcDialogEvent never returns a finished dialog.
		/// </summary>
		private void ReadNpcDialogFile(string file) {
				myEvents_npcDialog = null;
				string data = Tools.readTextFile(file);
				if(data == null) {
						return;
				}
				
				System.Collections.Generic.List<MyEvent> eventList = new System.Collections.Generic.List<MyEvent>();
				short eventAmount = Sdk.Tools.getShortProperty(data, "eventAmount");
				for(short i = 0; i < eventAmount; ++ i) {
						string subStr = Sdk.Tools.getSubString(data, "event"+(i+1)+":", "event"+(i+1)+"End");
						if(subStr != null) {
								int id = Sdk.Tools.getIntProperty(subStr, "id");
								if(Sdk.Tools.intArrContain(FinishedNpcDialogEvents, id))
								{
										continue;
								}
							
								byte type = Sdk.Tools.getByteProperty(subStr, "type");
								string name = Sdk.Tools.getStrProperty(subStr, "name");
								bool enable = Sdk.Tools.getBooleanProperty(subStr, "enable");
								string script = Sdk.Tools.getSubString(subStr, "script:", "scriptEnd");
								
								MyEvent item = new MyEvent();
								item.Id = id;
								item.Name = name;
								item.Type = type;
								item.Enable = enable;
								item.Script = script;
								eventList.Add(item);
						}
				}
				if(eventList.Count > 0){
						myEvents_npcDialog = new MyEvent[eventList.Count];
						eventList.CopyTo(myEvents_npcDialog);
				}
				Sdk.Print.printString(TAG+"当前npc对话事件数="+(myEvents_npcDialog!=null?myEvents_npcDialog.Length:0));
                eventList = null;
		}

		/// <summary>
		/// Does nothing while another event plays. The text from ReplaceStrAboutMainRole is written
		/// back into eventObj.Script, so the stored event keeps the replaced text after it ends.
		/// </summary>
		public void StartEvent(MyEvent eventObj, Camera cutInCamera) {
			if(isEventPlaying) {
				return;
			}
			Game.GetInstance().MainRoleStopMove(true, true);
			isEventPlaying = true;
			this.eventObj = eventObj;
			battleResult = 0;		//0 - no, 1 - win, 2 - lost, 3 - tie.
			Sdk.Print.printString(TAG+"执行事件:"+eventObj.Name+",编号="+eventObj.Id);
			eventObj.Script = Game.GetInstance().ReplaceStrAboutMainRole(eventObj.Script);
			Globals.CME.Run(eventObj.Script, cutInCamera);
			
			MainUI.HideMainUI();
            if (eventObj.Type == 1) { //type==1时是剧情情节，需要隐藏角色的跟随宝宝。
            	GameData.mainRole.HideTeamMember(false);
            }
			Game.GetInstance().SetAllOtherPlayerActive(false);
			Npc.SetAllNpcHeadIconActive(false);
			Npc.SetDailyBossNpcActive(false);
		}
		
		/// <summary>
		/// Must follow StartEvent, since eventObj is read without a null check. outNum is the map
		/// to leave to: a positive number other than the current map changes map, and any other
		/// value stays and restores the hidden players, NPC icons and UI.
		/// </summary>
		public void StopEvent(int outNum) {
			Sdk.Print.printString(TAG+"事件:"+eventObj.Name+"结束,编号="+eventObj.Id);
			
			// The finish is reported only when GetTouchedEvent still finds this id, that is, a
			// trigger with that number exists on the map and the loaded events hold it enabled.
			if(GetTouchedEvent(eventObj.Id)!=null) {
				Game.GetInstance().SendEventFinish(eventObj);
			}
			if(eventObj.Type == 1){
			GameData.mainRole.ShowTeamMember();
			}
			// Cleared before the calls below, so an event started from them is not refused by the
			// isEventPlaying check.
			eventObj = null;
			isEventPlaying = false;

			Sdk.Print.printString(TAG+"事件结束时出口编号="+outNum+"，当前地图编号="+Game.GetInstance().curMapData.Number);

			// Example: on map 5, outNum 7 switches to map 7 and shows the load bar, while outNum 0
			// or 5 stays. Other players and NPC icons are reactivated only on the staying branch.
			if(outNum> 0 && outNum != Game.GetInstance().curMapData.Number) {
				MainUI.ShowMainUI();
				Game.GetInstance().SendChangeMap(outNum);
				UI_Load.ShowLoadBar(null, false);
			}else
			{
				Game.GetInstance().SetAllOtherPlayerActive(true);
				Npc.SetAllNpcHeadIconActive(true);
				Npc.SetDailyBossNpcActive(true);
				// An open NPC dialog continues in place of the main UI being shown.
				if (NpcDialogUI.GetInstance() != null){
	                  NpcDialogUI.GetInstance().EventEndNextDialog();
				}else
				MainUI.ShowMainUI();
			}
				// Runs on both branches.
				Game.GetInstance().FirstEnterMapDoThing();
		}
		
		/// <summary>
		/// Makes two checks: a trigger child whose num equals eventId must exist under the trigger
		/// root, and events must hold an enabled entry with that id. The first match is returned.
		/// Returns null for an eventId of 0 or below, or before LoadEvent has built triggers.
		/// </summary>
		public MyEvent GetTouchedEvent(int eventId){
				bool isContain = false;
				if(eventId>0 && root_MyEventTrigger!=null)
				{
						for(int i = 0; i < root_MyEventTrigger.transform.childCount; i++){
								Transform child = root_MyEventTrigger.transform.GetChild(i);
								MyTrigger myTrigger = child.GetComponent<MyTrigger>();
								if(myTrigger!=null && myTrigger.num == eventId){
										isContain = true;
										break;
								}
						}
				}
				if(isContain && events!=null)
				{
						for (int i = 0; i < events.Length; i++) {
								if(events[i].Id == eventId && events[i].Enable){
										return events[i];
								}
						}
				}
				return null; 
		}
		
		/// <summary>
		/// Looks only in the current map's dialog events; disabled entries are not returned.
		/// </summary>
		public MyEvent GetNpcDialogEvent(int eventId){
			if(myEvents_npcDialog != null) {
					for(int i = 0; i < myEvents_npcDialog.Length; i++) {
						if(myEvents_npcDialog[i].Id == eventId && myEvents_npcDialog[i].Enable) {
							return myEvents_npcDialog[i];
						}
					}
			}
			return null; 
		}
		/// <summary>
		/// Destroys the first trigger child with that number. Unity destroys the object at the end
		/// of the frame, so childCount still counts it until then.
		/// </summary>
		private void DestroyTrigger(int eventId){
				if(eventId>0 && root_MyEventTrigger!=null)
				{
						for(int i = 0; i < root_MyEventTrigger.transform.childCount; i++){
								Transform child = root_MyEventTrigger.transform.GetChild(i);
								MyTrigger myTrigger = child.GetComponent<MyTrigger>();
								if(myTrigger!=null && myTrigger.num == eventId){
										GameObject.Destroy(child.gameObject);
										break;
								}
						}
				}
		}
		/// <summary>
		/// Ignores a null role, ids of 0 or below and ids already recorded, so FinishedEventNums
		/// holds each id once. The task update uses GameData.mainRole whatever role was passed.
		/// </summary>
		public static void AddFinishedEvent(Role role, int eventId) {
			if(role == null){
					return;
			}
			if(eventId>0 && !CheckEventIsFinished(role, eventId)) {
					role.FinishedEventNums = Sdk.Tools.addToIntArr(role.FinishedEventNums, eventId);
					Npc.RefreshNpcIsAppear();
                    TaskManager.GetInstance().UpdateAcceptedTask(GameData.mainRole);

			}
		}
		/// <summary>
		/// Unlike AddFinishedEvent, no task update follows the removal.
		/// </summary>
		public static void RemoveFinishedEvent(Role role, int eventId) {
			if(role == null){
					return;
			}
			if(eventId>0 && CheckEventIsFinished(role, eventId)) {
					role.FinishedEventNums = Sdk.Tools.removeNumberFromIntArr(role.FinishedEventNums, eventId);
					Npc.RefreshNpcIsAppear();
			}
		}
		public static bool CheckEventIsFinished(Role role, int eventId){
			if(role == null){
					return false;
			}
		   if(Sdk.Tools.intArrContain(role.FinishedEventNums, eventId)) {
					return true;
			}
			return false;
		}

		/************************************************ common handle data 剧情事件（触发器触发） ******************************************************************/
		private static int[] numArr_Event;
		private static int[] mapNumArr_Event;
		private static float[][][] areaArr_Event;
		private static string[] nameArr_Event;
		private static int[][][] openCondArr_Event;
		private static int[][] finishedEventNumArr_Event;
		
		/// <summary>
		/// Loads once, guarded by numArr_Event. Columns: 0 event number, 1 map number, 2 trigger
		/// area or "0", 3 name, 4 open conditions or "0", 5 comma-separated finished event numbers.
		/// Area and conditions are stored at row index i in arrays sized to the row count. Name and
		/// finished numbers are appended only when their column exists, so they stay aligned with
		/// numArr_Event only if every row has those columns.
		/// </summary>
		public static void ReadFileData_Event()
		{
				if(numArr_Event == null)
				{
						string data = Tools.readTextFile("/Data/event.txt");
						string[][] readStrLines = Sdk.Tools.getStrLineArrEx2(data, "data:", "dataEnd", null, "\t");
						if(readStrLines != null) {
								areaArr_Event = new float[readStrLines.Length][][];
								openCondArr_Event = new int[readStrLines.Length][][];
								for(int i = 0; i < readStrLines.Length; i++) {
										numArr_Event = Sdk.Tools.addToIntArr(numArr_Event, Sdk.Tools.str2int(readStrLines[i][0]));
										mapNumArr_Event = Sdk.Tools.addToIntArr(mapNumArr_Event, Sdk.Tools.str2int(readStrLines[i][1]));
										if(!readStrLines[i][2].Equals("0")) {
												// The area cell holds three groups split on "|",
												// with values split on ",". LoadEvent uses the
												// groups as local position, Euler rotation and
												// scale.
												areaArr_Event[i] = Sdk.Tools.splitStrToFloatArr2(readStrLines[i][2], "|", ",", false);
										}
										if(readStrLines[i].Length>3){
												nameArr_Event = Sdk.Tools.addToStrArr(nameArr_Event, readStrLines[i][3]);
												if(readStrLines[i].Length>4 && !readStrLines[i][4].Equals("0")){
														openCondArr_Event[i] = Sdk.Tools.splitStrToIntArr2(readStrLines[i][4], "|", ",", false);
												}
										}
										if(readStrLines[i].Length>5)
										{
												finishedEventNumArr_Event = Sdk.Tools.addToIntArr2(finishedEventNumArr_Event, Sdk.Tools.splitStrToIntArr(readStrLines[i][5], ",", false));
										}
								}
								Sdk.Print.printArray(areaArr_Event, "MyEventManager areaArr_Event");
						}else
						{
								Sdk.Print.printString(TAG+"读取剧情事件（触发器触发的）数据失败，数据为空。");
						}
				}
		}

		/// <summary>
		/// Does not load the table itself; call ReadFileData_Event first.
		/// </summary>
		public static string GetEventName(int num){
				int index = Sdk.Tools.getIndexByInt(numArr_Event, num);
				if(index>=0){
						return nameArr_Event[index];
				}
				return string.Empty;
		}

		/// <summary>
		/// Destroys the previous map's trigger root, then builds one child collider for each event
		/// row of the current map. When the map has no trigger rows, the earlier events stay
		/// loaded, but GetTouchedEvent returns null because no trigger root exists.
		/// </summary>
		public void LoadEvent(){
			if(root_MyEventTrigger != null){
					GameObject.Destroy(root_MyEventTrigger);
					root_MyEventTrigger = null;
			}
			bool isGetShell = false;
			for(int i = 0; numArr_Event!=null && i<numArr_Event.Length; i++)
			{
					if(mapNumArr_Event[i] == Game.GetInstance().curMapData.Number)
					{
							isGetShell = true;
							if(root_MyEventTrigger == null){
									root_MyEventTrigger = new GameObject("Event");
									root_MyEventTrigger.transform.parent = GameRoot.root_GameScene.transform;
							}
							int num = numArr_Event[i];
							int mapNum = mapNumArr_Event[i];
							// The area is indexed with no null check, so every event row of this
							// map needs an area column other than "0".
							float[][] area = areaArr_Event[i];
							
							GameObject go = new GameObject(num+"_"+nameArr_Event[i]);
							BoxCollider bc = go.AddComponent<BoxCollider>();
							bc.isTrigger = true;
							go.transform.parent = root_MyEventTrigger.transform;
							go.transform.localPosition = new Vector3(area[0][0], area[0][1], area[0][2]);
							go.transform.localRotation = Quaternion.Euler(area[1][0], area[1][1], area[1][2]);
							go.transform.localScale = new Vector3(area[2][0], area[2][1], area[2][2]);
							
							MyTrigger myTrigger = go.AddComponent<MyTrigger>();
							myTrigger.num = num;
							myTrigger.mapNum = mapNum;
							myTrigger.type_Trigger = MyTrigger.Type_Trigger.TYPE_Event;
							myTrigger.name = nameArr_Event[i];
							// Stored by row index, so a row with no conditions gives null.
							myTrigger.openCond = openCondArr_Event[i];
						
							
							Sdk.Tools.setLayerRecursively(go, 9);
					}

			}
			
			// Example: on map 12 this reads /Bin/s12e.txt only when map 12 has triggers, while
			// /Bin/s12c.txt is read for every map.
			if(isGetShell){
		    	ReadFile("/Bin/s"+Game.GetInstance().curMapData.Number+"e.txt");
			}
            ReadNpcDialogFile("/Bin/s" + Game.GetInstance().curMapData.Number + "c.txt");
		}

		/************************************************ common handle data enemy_ranDom 野怪区域 ******************************************************************/
		private static int[] numArr_RanEnemyArea;
		private static int[] mapNumArr_RanEnemyArea;
		private static float[][][] areaArr_RanEnemyArea;
		private static string[] battleMapArr_RanEnemyArea;
		private static int[][] enemyNumArr_RanEnemyArea;
		private static int[][] enemyLv1OddsArr_RanEnemyArea;
		private static string[] noteArr_RanEnemyArea;
		
		/// <summary>
		/// Loads once. Columns used: 0 area number, 1 map number, 2 area or "0", 3 battle map, 9
		/// enemy numbers and 11 level-1 odds (both separated by "#"), 15 note. Each row needs at
		/// least 16 columns.
		/// </summary>
		public static void ReadFileData_RanEnemyArea()
		{
				if(numArr_RanEnemyArea == null)
				{
						string data = Tools.readTextFile("/Data/enemy_Random.txt");
						string[][] readStrLines = Sdk.Tools.getStrLineArrEx2(data, "data:", "dataEnd", null, "\t");
						if(readStrLines != null) {
								areaArr_RanEnemyArea = new float[readStrLines.Length][][];
								for(int i = 0; i < readStrLines.Length; i++) {
										numArr_RanEnemyArea = Sdk.Tools.addToIntArr(numArr_RanEnemyArea, Sdk.Tools.str2int(readStrLines[i][0]));
										mapNumArr_RanEnemyArea = Sdk.Tools.addToIntArr(mapNumArr_RanEnemyArea, Sdk.Tools.str2int(readStrLines[i][1]));
										if(!readStrLines[i][2].Equals("0")) {
												areaArr_RanEnemyArea[i] = Sdk.Tools.splitStrToFloatArr2(readStrLines[i][2], "|", ",", false);
										}
										battleMapArr_RanEnemyArea = Sdk.Tools.addToStrArr(battleMapArr_RanEnemyArea, readStrLines[i][3]);
										enemyNumArr_RanEnemyArea = Sdk.Tools.addToIntArr2(enemyNumArr_RanEnemyArea, Sdk.Tools.splitStrToIntArr(readStrLines[i][9], "#", false));
										enemyLv1OddsArr_RanEnemyArea = Sdk.Tools.addToIntArr2(enemyLv1OddsArr_RanEnemyArea, Sdk.Tools.splitStrToIntArr(readStrLines[i][11], "#", false));
										noteArr_RanEnemyArea = Sdk.Tools.addToStrArr(noteArr_RanEnemyArea, readStrLines[i][15]);
								}
						}
				}
		}
		
		/// <summary>
		/// Builds a new Enemy_Random root holding one trigger for each random enemy area on the
		/// current map; a null area keeps the default transform.
		/// </summary>
		public void LoadRandomEnemyArea()
		{
				GameObject root_MyEvent = null;
				for(int i = 0; numArr_RanEnemyArea!=null && i<numArr_RanEnemyArea.Length; i++)
				{
						if(mapNumArr_RanEnemyArea[i] == Game.GetInstance().curMapData.Number)
						{
								if(root_MyEvent == null){
										root_MyEvent = new GameObject("Enemy_Random");
										root_MyEvent.transform.parent = GameRoot.root_GameScene.transform;
								}
								int num = numArr_RanEnemyArea[i];
								int mapNum = mapNumArr_RanEnemyArea[i];
								float[][] area = areaArr_RanEnemyArea[i];
								
								GameObject go = new GameObject(num+"_"+noteArr_RanEnemyArea[i]);
								BoxCollider bc = go.AddComponent<BoxCollider>();
								bc.isTrigger = true;
								go.transform.parent = root_MyEvent.transform;
								if(area != null){
										go.transform.localPosition = new Vector3(area[0][0], area[0][1], area[0][2]);
										go.transform.localRotation = Quaternion.Euler(area[1][0], area[1][1], area[1][2]);
										go.transform.localScale = new Vector3(area[2][0], area[2][1], area[2][2]);
								}
								
								MyTrigger myTrigger = go.AddComponent<MyTrigger>();
								myTrigger.num = num;
								myTrigger.mapNum = mapNum;
								myTrigger.type_Trigger = MyTrigger.Type_Trigger.TYPE_RandomEnemy;
								myTrigger.Note = noteArr_RanEnemyArea[i];
								
								Sdk.Tools.setLayerRecursively(go, 9);
							
								// The area is added to the minimap once if any odds value is not
								// 0. The first non-zero value ends the loop even when there is no
								// minimap.
								if(enemyLv1OddsArr_RanEnemyArea[i] != null)
								{
									for(byte j = 0; j < enemyLv1OddsArr_RanEnemyArea[i].Length; j++){
											int odds = enemyLv1OddsArr_RanEnemyArea[i][j];
											if( odds != 0)
											{
												if(Game.GetInstance().minimap!=null) 
												{
													Game.GetInstance().minimap.AddObject(go, noteArr_RanEnemyArea[i], "Dot", Color.green, USMinimap.BigmapDrawType.kDTBoth);
												}
												break;
											}
									}
								}
						}
							
				}
		}
		
		/// <summary>
		/// Returns the game's current value; mapNum is not read.
		/// </summary>
		public static int GetRandomNumByMapNum(int mapNum){
			return Game.GetInstance().num_RandomEnemy;
		}

		/// <summary>
		/// Returns the stored array itself for the first matching area number, or null when the
		/// table is not loaded or the number is not found.
		/// </summary>
		public static int[] GetEnemyNum_RanEnemyArea(int areaNum){
				if(numArr_RanEnemyArea!=null)
				{
						for (int i = 0; i < numArr_RanEnemyArea.Length; i++) {
							    if(numArr_RanEnemyArea[i]==areaNum) {
								   return enemyNumArr_RanEnemyArea[i];
							    }
						}
				}
				return null;
		}


		
		
		/************************************************ common handle data enemy_ranDom 野怪区域 ******************************************************************/
	private static int[] numArr_RanEnemy;
		private static string[] commonNameArr_RanEnemy;
		private static string[] eliteNameArr_RanEnemy;

		/// <summary>
		/// Loads once. Columns: 0 number, 1 common name, 2 elite name.
		/// </summary>
		public static void ReadFileData_RanEnemy() {
			if(numArr_RanEnemy == null) {
				string data = Tools.readTextFile("/Data/ran_enemy.txt");
				string[][] readStrLines = Sdk.Tools.getStrLineArrEx2(data, "data:", "dataEnd", null, "\t");
				if(readStrLines != null) {
		                 for (int i = 0; i < readStrLines.Length; i++) {
		                     numArr_RanEnemy = Sdk.Tools.addToIntArr(numArr_RanEnemy, Sdk.Tools.str2int(readStrLines[i][0]));
		                     commonNameArr_RanEnemy = Sdk.Tools.addToStrArr(commonNameArr_RanEnemy, readStrLines[i][1]);
		                     eliteNameArr_RanEnemy = Sdk.Tools.addToStrArr(eliteNameArr_RanEnemy, readStrLines[i][2]);
		                 }
				}
			}
		}
		
		/// <summary>
		/// A type of 0 or 1 gives the common name and 2 gives the elite name. Any other type, or an
		/// unknown number, gives an empty string.
		/// </summary>
		public static string GetRanEnemyName(int num, int type){
				ReadFileData_RanEnemy();
				int index = Sdk.ext<int>.IndexByValue(numArr_RanEnemy, num);
				if(index>=0){
					if(type == 1 || type == 0){
							return commonNameArr_RanEnemy[index];
					}else if(type == 2){
							return eliteNameArr_RanEnemy[index];
					}
				}
				return string.Empty;
		}
		
		
		/************************************************ eventEnemy file ******************************************************************/
		private static int[] numArr_EventBattle;
		private static string[] noteArr_EventBattle;
		private static int[] musicArr_EventBattle;
		private static int[][][] condArr_EventBattle;
		private static int[][][] eventEnemyArr_EventBattle;
		
		private static int[] numArr_EventEnemy;
		private static string[] nameArr_EventEnemy;
		private static string[] modelArr_EventEnemy;
		private static int[] lvArr_EventEnemy;
		private static byte[] raceArr_EventEnemy;
		private static string[] headArr_EventEnemy;
		private static string[] elementArr_EventEnemy;
		
		/// <summary>
		/// One file holds two sections. event_battle rows: 0 battle number, 1 note, 3 music, 4
		/// conditions, 6 enemy groups as a,b|c,d. Conditions and groups are stored by row index and
		/// stay null for "0". data rows: 0 enemy number, 1 name, 2 model, 4 level, 21 element, 25
		/// race, 26 head. The guard is numArr_EventBattle, so an empty battle section makes every
		/// call read the file again.
		/// </summary>
		private static void ReadFileData_EventEnemy(){
				if(numArr_EventBattle == null)
				{
						string data = Tools.readTextFile("/Data/enemy_Event.txt");

						string[][] strLines_Battle = Sdk.Tools.getStrLineArrEx2(data, "event_battle:", "event_battleEnd", null, "\t");
						if(strLines_Battle != null) {
								condArr_EventBattle = new int[strLines_Battle.Length][][];
								eventEnemyArr_EventBattle = new int[strLines_Battle.Length][][];
								for(int i = 0; i < strLines_Battle.Length; i++) {
										numArr_EventBattle = Sdk.Tools.addToIntArr(numArr_EventBattle, Sdk.Tools.str2int(strLines_Battle[i][0]));
										noteArr_EventBattle = Sdk.Tools.addToStrArr(noteArr_EventBattle, strLines_Battle[i][1]);
										musicArr_EventBattle = Sdk.Tools.addToIntArr(musicArr_EventBattle, Sdk.Tools.str2int(strLines_Battle[i][3]));
										if(!strLines_Battle[i][4].Equals("0")) {
												condArr_EventBattle[i] = Sdk.Tools.splitStrToIntArr2(strLines_Battle[i][4], "|", ",", false);
										}
										if(!strLines_Battle[i][6].Equals("0")) {
												eventEnemyArr_EventBattle[i] = Sdk.Tools.splitStrToIntArr2(strLines_Battle[i][6], "|", ",", false);
										}
								}
						}
						
						string[][] strLines_Enemy = Sdk.Tools.getStrLineArrEx2(data, "data:", "dataEnd", null, "\t");
						if(strLines_Enemy != null) {
								for(int i = 0; i < strLines_Enemy.Length; i++) {
										numArr_EventEnemy = Sdk.Tools.addToIntArr(numArr_EventEnemy, Sdk.Tools.str2int(strLines_Enemy[i][0]));
										nameArr_EventEnemy = Sdk.Tools.addToStrArr(nameArr_EventEnemy, strLines_Enemy[i][1]);
										modelArr_EventEnemy = Sdk.Tools.addToStrArr(modelArr_EventEnemy, strLines_Enemy[i][2]);
										lvArr_EventEnemy = Sdk.Tools.addToIntArr(lvArr_EventEnemy, Sdk.Tools.str2int(strLines_Enemy[i][4]));
										elementArr_EventEnemy = Sdk.Tools.addToStrArr(elementArr_EventEnemy, strLines_Enemy[i][21]);
										raceArr_EventEnemy = Sdk.Tools.addToByteArr(raceArr_EventEnemy, Sdk.Tools.str2byte(strLines_Enemy[i][25]));
										headArr_EventEnemy = Sdk.Tools.addToStrArr(headArr_EventEnemy, strLines_Enemy[i][26]);
								}
						}
				}
		}
		
		public static string GetEventBattleNote(int eventBattleNum){
				ReadFileData_EventEnemy();
				int index = Sdk.Tools.getIndexByInt(numArr_EventBattle, eventBattleNum);
				if(index>=0){
						return noteArr_EventBattle[index];
				}
				return string.Empty;
		}
				
		public static int GetEventBattleMusic(int eventBattleNum){
				ReadFileData_EventEnemy();
				int index = Sdk.Tools.getIndexByInt(numArr_EventBattle, eventBattleNum);
				if(index>=0){
						return musicArr_EventBattle[index];
				}
				return 0;
		}
		
		/// <summary>
		/// Flattens the battle's enemy groups and keeps each enemy number once, in first-seen
		/// order, as {number, level, name, head, model}. Example: groups [[101,102],[101,103]] give
		/// rows for 101, 102 and 103. Each enemy number must exist in the data section.
		/// </summary>
		public static string[][] GetEventBattleEnemy(int eventBattleNum){
				ReadFileData_EventEnemy();
				int index = Sdk.Tools.getIndexByInt(numArr_EventBattle, eventBattleNum);
				if(index>=0){
						string[][] data = null;
						string[] tmpArr = null;
						for (int i = 0; i < eventEnemyArr_EventBattle[index].Length; i++) {
								for (int j = 0; j < eventEnemyArr_EventBattle[index][i].Length; j++) {
										int enemyNum = eventEnemyArr_EventBattle[index][i][j];
										bool isContain = false;
										for(int k = 0; data!=null && k < data.Length; k++){
											if(data[k][0].Equals(enemyNum+string.Empty)){
													isContain = true;
													break;
											}
										}
										if(isContain){
												continue;
										}
										
										int enemyIndex = Sdk.Tools.getIndexByInt(numArr_EventEnemy, enemyNum);

										tmpArr = new string[]{enemyNum+string.Empty, lvArr_EventEnemy[enemyIndex]+string.Empty, nameArr_EventEnemy[enemyIndex], headArr_EventEnemy[enemyIndex], modelArr_EventEnemy[enemyIndex]};
										data = Sdk.Tools.addToStrArr2(data, tmpArr, 1);
								    }
						        }
						return data;
				}
				return null;
		}
		
		public static string[] GetFamilyBossInfo(int eventBattleNum){
				ReadFileData_EventEnemy();
				int index = Sdk.Tools.getIndexByInt(numArr_EventBattle, eventBattleNum);
				if(index>=0){
						// Uses the first enemy of the first group. Returns {name, model, level,
						// Pet.GetEthnicNameByTypeNum name of the race byte}, an order unlike
						// GetDailyBossInfo.
						int enemyNum = eventEnemyArr_EventBattle[index][0][0];
						index = Sdk.Tools.getIndexByInt(numArr_EventEnemy, enemyNum);
						if(index>=0){
								return new string[]{nameArr_EventEnemy[index], modelArr_EventEnemy[index], string.Empty+lvArr_EventEnemy[index], Pet.GetEthnicNameByTypeNum(raceArr_EventEnemy[index])};
				        }
				}
				return null;
		}
		
		/// <summary>
		/// Looks up an enemy number directly, not a battle number. Returns {name, model, race name,
		/// head, element, level}.
		/// </summary>
		public static string[] GetDailyBossInfo(int bossNum){
				ReadFileData_EventEnemy();
				int index = Sdk.Tools.getIndexByInt(numArr_EventEnemy, bossNum);
				if(index>=0){
					return new string[]{nameArr_EventEnemy[index], modelArr_EventEnemy[index], Pet.GetEthnicNameByTypeNum(raceArr_EventEnemy[index]), headArr_EventEnemy[index], elementArr_EventEnemy[index].ToString(), lvArr_EventEnemy[index].ToString()};
				}
				return null;
		}
}
