/*
 * Runs a timed family quiz panel. A static push listener sets the race start and end times. While
 * the panel is open, Update splits server time into 20-second rounds of preparation, answering and
 * result display, for up to 30 questions. Each round steps three flags in order: get or show a
 * question (act 2502), submit the chosen option (act 2503), then refresh the family ranking (act
 * 2505). callBack fills the labels from the replies and may cache the next question in topicInfo
 * so the next round needs no request. Static fields keep race state when the panel is reopened,
 * and Awake rebuilds the current question from them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Sdk;
using TinyJSON;

public class FamilyKnowledgeRaceUI : FamilyState, NetListener, NetListenerEx, TouchListener
{
	private const string TAG = "FamilyKnowledgeRaceUI：";

	private const byte _ACT_Upgrade	 = 1;
	private const byte _ACT_Acce_Sure   = 2;
	private const byte _ACT_Sale_Cancel = 3;
	private GameObject _obj_btn_Close;

	/// <summary>
	/// Race start and end times in server milliseconds, set by FamilyRaceUIPushListener. Update
	/// divides server time by 1000 to get seconds for its rounds.
	/// </summary>
	public static long	StartTime;//竞赛开始时间
	public static long	EndTime;//竞赛结束时间
	/// <summary>
	/// 0 until the join request (act 2501) succeeds, then 1. Because it is static, Awake does not
	/// send the join again when the panel is reopened during the race.
	/// </summary>
	public static byte	IsJoinRace;
	/// <summary>
	/// Static so the count and the award label (count × _RightCapital) survive closing and
	/// reopening the panel.
	/// </summary>
	public static int RightTopicCount;//本次竞赛答对题数
	/// <summary>
	/// IsSumbitAnswer, IsGetFamilyList and IsGetTopic form one cycle with one flag true at a time.
	/// Update moves them topic → submit → family list → topic, and each branch checks all three so
	/// each request goes out once per round.
	/// </summary>
	private bool IsSumbitAnswer;
	private bool IsGetFamilyList;
	/// <summary>
	/// Once true, Update skips all round logic, so SendFamilyHomeboy is called only once.
	/// </summary>
	private bool IsEnd;//是否已经结束

	/// <summary>
	/// Shared question cache: [0]..[3] option texts in A–D display order, [4] server time the
	/// question was shown, [5] question text, [6] correct answer text with its letter prefix.
	/// </summary>
	public static string[] topicInfo;
	/// <summary>
	/// answerNum[p] is the server-side option index shown at display position p (0 = A). The submit
	/// sends this index, not the position.
	/// </summary>
	public static int[] answerNum;

	/// <summary>
	/// Number of the question currently shown, kept within 0..30.
	/// </summary>
	private int curTopic;//当前题目
	/// <summary>
	/// Family capital added per correct answer, e.g. 3 right answers give an award label of 30.
	/// </summary>
	private int _RightCapital = 10;
	/// <summary>
	/// Display position 0–3 of the option the player picked, or -1 when nothing is picked.
	/// </summary>
	private int AnswerNum=-1;
	private bool IsGetTopic=true;

	/// <summary>
	/// Second within the current 20-second round, 0..19.
	/// </summary>
	private int curTime;
	/// <summary>
	/// Each startTime/isAdd pair records realtimeSinceStartup at the start of one phase so the time
	/// bar can drain smoothly between whole-second label updates.
	/// </summary>
	private float startTime;
	private bool isAdd;
	private float startTime2;
	private bool isAdd2;
	private float startTime3;
	private bool isAdd3;

	private UISprite _obj_Spr_Answer01;
	private UISprite _obj_Spr_Answer02;
	private UISprite _obj_Spr_Answer03;
	private UISprite _obj_Spr_Answer04;

	private UISprite _Spr_TimeBg;
	private UILabel _lab_TopicCount;//题号
	private UILabel _lab_selfFamilyName;//己方家族名称
	private UILabel _lab_selfFamilyRanking;//己方家族排名
	private UILabel _lab_selfFamilyCapital;//己方家族积分
	private UILabel _lab_timer;//倒计时时间
	private UILabel _lab_curPhase;//当前阶段

	private UILabel _lab_question;//题目标题
	private UILabel _lab_AnswerA;
	private UILabel _lab_AnswerB;
	private UILabel _lab_AnswerC;
	private UILabel _lab_AnswerD;

	private UILabel _lab_ErrorAnswer;
	private UILabel _lab_RightAnswer;

	private UILabel _lab_totalAward;//总奖励数
	private UILabel _lab_info;

	private UILabel _lab_selfRanking;//全服家族玩家名次
	private UILabel _lab_selfName;//玩家显示名字
	private UILabel _lab_selfAnswer;//玩家答对题数
	private UILabel _lab_selfCapital;//玩家得到家族资金数

	private GameObject _obj_Answer;
	private GameObject _obj_ErrorAnswer;
	private GameObject _obj_RightAnswer;
	private GameObject _obj_Clone_Item;

	private GameObject _obj_info;
	private GameObject _obj_left;
	private GameObject _obj_homeBoy_Item;
	private GameObject _obj_close;

	private List<GameObject> list=new List<GameObject>();
	private List<GameObject> familyHomeboy=new List<GameObject>();

	/// <summary>
	/// Second of the round at which the family list is requested. It starts at 18 and is re-rolled
	/// to 1–3 seconds after each submit.
	/// </summary>
	private int randomValue=18;//随机刷新时间
	private Transform transform_homeboy;

	/// <summary>
	/// Singleton instance, set in Awake and cleared in DestroyUI.
	/// </summary>
	private static FamilyKnowledgeRaceUI self = null;
	//=================================static
	public static UI OpenUI(int id,UI preUI=null,object objEx=null)
	{
		// Reuses the open panel if there is one. Otherwise the prefab is instantiated, and its
		// Awake assigns self before UIManager.UISet receives it below.
		if(self != null)
		{
			self.ShowUI();
		}else{
			GameObject obj=UIManager.MakeUI("UI/Prefabs/Panel-KnowledgeRaceUI",GameRoot.root_AllUI);
			obj.name="Panel-KnowledgeRaceUI";
		}
		_familyState=STATE_FamilyUI._STATE_knowledgeRace;
		UIManager.UISet(id, self, preUI);
		return self;
	}
	
	public static string IsAllowOpenUI(int id,object objEx)
	{
		// Only the end time is checked, so opening before StartTime is allowed and the panel shows
		// a countdown. string.Empty is returned when opening is permitted.
		if(GameData.GetServerTime() > EndTime)return ("活动未开始或已结束");
		return string.Empty;
	}

	public static FamilyKnowledgeRaceUI GetInstance()
	{
		return self;
	}
	//===================================================
	
	//=================================inner
	void Awake()
	{
		// Looks up every widget by child name. The lookups must finish before the state restore
		// below, which writes into these labels.
		_obj_btn_Close        = Tools.findObjInChild(this.gameObject, "Btn-Close");
		_obj_info=Tools.findObjInChild(this.gameObject,"Lab-info");
		//************************
		GameObject panelCenter=Tools.findObjInChild(this.gameObject,"Panel-center");
		
		_obj_ErrorAnswer=Tools.findObjInChild(panelCenter,"Error-Answer");
		_lab_ErrorAnswer=Tools.findObjInChild(_obj_ErrorAnswer,"Lab-answer").GetComponent<UILabel>();
		
		_obj_RightAnswer=Tools.findObjInChild(panelCenter,"Right-Answer");
		_lab_RightAnswer=Tools.findObjInChild(_obj_RightAnswer,"Lab-answer").GetComponent<UILabel>();
		
		_obj_Answer=Tools.findObjInChild(panelCenter,"Answer");
		
		_obj_Spr_Answer01=Tools.findObjInChild(_obj_Answer,"Spr01").GetComponent<UISprite>();
		_obj_Spr_Answer02=Tools.findObjInChild(_obj_Answer,"Spr02").GetComponent<UISprite>();
		_obj_Spr_Answer03=Tools.findObjInChild(_obj_Answer,"Spr03").GetComponent<UISprite>();
		_obj_Spr_Answer04=Tools.findObjInChild(_obj_Answer,"Spr04").GetComponent<UISprite>();
		
		_lab_AnswerA=Tools.findObjInChild(_obj_Answer,"Lab-answer01").GetComponent<UILabel>();
		_lab_AnswerB=Tools.findObjInChild(_obj_Answer,"Lab-answer02").GetComponent<UILabel>();
		_lab_AnswerC=Tools.findObjInChild(_obj_Answer,"Lab-answer03").GetComponent<UILabel>();
		_lab_AnswerD=Tools.findObjInChild(_obj_Answer,"Lab-answer04").GetComponent<UILabel>();
		
		_lab_question=Tools.findObjInChild(panelCenter,"Lab-question").GetComponent<UILabel>();
		
		//************************
		GameObject clone=Tools.findObjInChild(this.gameObject,"Clone");
		_obj_Clone_Item=Tools.findObjInChild(clone,"Clone-Item");
		//************************
		GameObject panelRight=Tools.findObjInChild(this.gameObject,"Panel-Right");
		_lab_TopicCount=Tools.findObjInChild(panelRight,"Lab-count").GetComponent<UILabel>();
		_lab_timer=Tools.findObjInChild(panelRight,"Lab-time").GetComponent<UILabel>();
		_lab_curPhase=panelRight.transform.Find("Lab-curPhase").GetComponent<UILabel>();
		_Spr_TimeBg=Tools.findObjInChild(panelRight,"Spr-TimeBg2").GetComponent<UISprite>();

		_lab_totalAward=Tools.findObjInChild(panelRight,"Lab-award").GetComponent<UILabel>();
		_lab_totalAward.text=(RightTopicCount*_RightCapital).ToString();

		_lab_info=Tools.findObjInChild(panelRight,"Lab-info").GetComponent<UILabel>();
		//************************
		_obj_left=Tools.findObjInChild(this.gameObject,"Panel-Left");
		GameObject item=Tools.findObjInChild(_obj_left,"Item");
		_lab_selfFamilyName=Tools.findObjInChild(item,"Lab-name").GetComponent<UILabel>();
		_lab_selfFamilyRanking=Tools.findObjInChild(item,"Lab-ranking").GetComponent<UILabel>();
		_lab_selfFamilyCapital=Tools.findObjInChild(item,"Lab-capital").GetComponent<UILabel>();//己方家族积分
		//************************
		transform_homeboy=transform.Find("Panel-FamilyHomeboy");
		_obj_homeBoy_Item=transform_homeboy.Find("ItemInfo").gameObject;
		_obj_close=transform_homeboy.Find("Btn-UseClose").gameObject;
		_lab_selfRanking=transform_homeboy.Find("Lab-ranking").GetComponent<UILabel>();
		_lab_selfName=transform_homeboy.Find("Lab-name").GetComponent<UILabel>();
		_lab_selfAnswer=transform_homeboy.Find("Lab-answer").GetComponent<UILabel>();
		_lab_selfCapital=transform_homeboy.Find("Lab-captial").GetComponent<UILabel>();
		//************************
		curTopic=(int)((GameData.GetServerTime()-StartTime)/1000/20 +((GameData.GetServerTime()/1000%20)==0 ? 0 : 1));
		// Before the start the elapsed value is negative, and the clamp turns it into 0.
		if(curTopic <= 0)curTopic=0;
		if(curTopic>=30)curTopic=30;
		
		_lab_TopicCount.text="NO."+curTopic;
		_lab_TopicCount.gameObject.transform.localPosition=Tools.GetVector3(-10,164,0);
		_lab_info.text="剩余"+(30-curTopic)+"题，答对"+RightTopicCount+"题，本次竞赛共获得";
		
		if(topicInfo!=null)
		{
			// Seconds since the cached question was shown (topicInfo[4]). A cache older than one
			// 20-second round is dropped instead of redisplayed.
			long second=( (GameData.GetServerTime()-Tools.str2Long(topicInfo[4]))/1000 );
			if(second < 20)
			{
				_lab_question.text=topicInfo[5];
				_lab_ErrorAnswer.text=topicInfo[6];
				_lab_RightAnswer.text=topicInfo[6];
				
				_lab_AnswerA.text="A. "+topicInfo[0];
				_lab_AnswerB.text="B. "+topicInfo[1];
				_lab_AnswerC.text="C. "+topicInfo[2];
				_lab_AnswerD.text="D. "+topicInfo[3];
				
				_lab_question.gameObject.SetActive(true);
				_obj_Answer.SetActive(true);
				SetSprBg();

				_obj_info.gameObject.SetActive(false);
				_obj_RightAnswer.SetActive(false);
				_obj_ErrorAnswer.SetActive(false);

				// The question is already past its 5-second preparation, so the fetch stage is
				// marked done and Update goes straight to submitting at second 15.
				if(second>=5)
				{
					startTime2=Time.realtimeSinceStartup-(second)*1000;
					startTime3=Time.realtimeSinceStartup-(second)*1000;
					IsGetTopic=false;
					IsSumbitAnswer=true;
				}
				// Reopened during the result phase: the panel shows the wrong-answer view as if
				// nothing was picked, and AnswerNum is cleared.
				if(second>=15)
				{
					_obj_ErrorAnswer.SetActive(true);
					_obj_RightAnswer.SetActive(false);
					_obj_Answer.SetActive(false);
					AnswerNum=-1;
				}
			}else{
				topicInfo=null;
			}
		}
		//************************
		if(IsJoinRace==0)
		{
			// The join must succeed before anything else. Its reply (act 2501) requests the family
			// list if the race has started.
			SendJoinRace();
		}else{
			if(GameData.GetServerTime() > StartTime)
			{
				SendFamilyList();
			}
		}
		//************************
		self = this;

		// Registers for touch events so OnMyClick receives button presses.
		TouchCenter.registerListener(this);
	}

	void Start () 
	{

	}
	
	void Update ()
	{
		// Before StartTime only the countdown to the start is shown. The label is moved right to
		// fit the longer text.
		long severTime=GameData.GetServerTime();
		if(StartTime > severTime)
		{
			_lab_TopicCount.text= "距离活动开始：" + Tools.getTimeStr4(StartTime-severTime);
			_lab_TopicCount.gameObject.transform.localPosition=Tools.GetVector3(105,164,0);
			_lab_curPhase.gameObject.SetActive(false);
		}
			
		if(StartTime<=severTime && IsEnd==false)
		{
			// Second within the 20-second round. 60 is a multiple of 20, so the %60 does not
			// change the result: server second 127 gives 7.
			curTime=(int)((severTime/1000)%60%20);

			// Preparation phase, seconds 0–4. The label counts 4..0, and the bar drains over 4
			// seconds from the moment second 0 was first seen.
			if(0<=curTime && curTime<=4.99)
			{
				// Each phase clears the flag of the phase before it, so that phase can record a
				// new start time in the next round.
				isAdd3=false;
				_lab_timer.text=(4-curTime).ToString();
				if(curTime==0 && isAdd==false)
				{
					startTime=Time.realtimeSinceStartup;
					isAdd=true;
				}
				// Example: 1.5 real seconds into preparation, the fill is (4 − 1.5)/4 = 0.625.
				_Spr_TimeBg.fillAmount=((4-(Time.realtimeSinceStartup-startTime)))/4;

				_lab_curPhase.text="准备时间";
				_lab_curPhase.gameObject.SetActive(true);

			}else if(5<=curTime && curTime<=14.99)
			{
				isAdd=false;
				_lab_timer.text=(14-curTime).ToString();
				if(curTime==5 && isAdd2==false)
				{
					startTime2=Time.realtimeSinceStartup;
					isAdd2=true;
				}
				_Spr_TimeBg.fillAmount=(9-(Time.realtimeSinceStartup-startTime2))/9;
				
				_lab_curPhase.text="答题时间";
				_lab_curPhase.gameObject.SetActive(true);
				
			}else if(15<=curTime && curTime<=19.99)
			{
				isAdd2=false;
				_lab_timer.text=(19-curTime).ToString();
				if(curTime==15 && isAdd3==false)
				{
					startTime3=Time.realtimeSinceStartup;
					isAdd3=true;
				}
				_Spr_TimeBg.fillAmount=(4-(Time.realtimeSinceStartup-startTime3))/4;
				_lab_curPhase.text="查看结果时间";
				_lab_curPhase.gameObject.SetActive(true);
			}

			// Topic stage. If the previous submit reply already cached the next question in
			// topicInfo[5], it is shown locally. Otherwise a new cache is created and act 2502
			// fills it.
			if(0 <= curTime && curTime < 5)
			{
				if(IsGetTopic==true && IsSumbitAnswer==false && IsGetFamilyList==false)
				{
					if(topicInfo!=null && topicInfo[5]!=null)
					{
						//取题目
						if(curTopic<30)curTopic++;
						_lab_TopicCount.text="NO."+curTopic;
						_lab_TopicCount.gameObject.transform.localPosition=Tools.GetVector3(-10,164,0);
						_lab_info.text="剩余"+(30-curTopic)+"题，答对"+RightTopicCount+"题，本次竞赛共获得";

						_lab_question.text=topicInfo[5];
						_lab_ErrorAnswer.text=topicInfo[6];
						_lab_RightAnswer.text=topicInfo[6];

						_lab_AnswerA.text="A. "+topicInfo[0];
						_lab_AnswerB.text="B. "+topicInfo[1];
						_lab_AnswerC.text="C. "+topicInfo[2];
						_lab_AnswerD.text="D. "+topicInfo[3];
								
						_lab_question.gameObject.SetActive(true);
						_obj_Answer.SetActive(true);
						SetSprBg();

						_obj_info.gameObject.SetActive(false);
						_obj_RightAnswer.SetActive(false);
						_obj_ErrorAnswer.SetActive(false);

					}else{
						// A new array is needed because callBack for 2502 writes into topicInfo,
						// and the submit stage may have set it to null.
						topicInfo=new string[7];
						SendGetTopic();
					}
					// Stamps the display time for both the cached and requested cases. Awake uses
					// it to restore the question on reopen.
					topicInfo[4]=severTime+"";
					IsGetTopic=false;
					IsSumbitAnswer=true;
				}
			}
			else if(15 <= curTime && curTime < randomValue)
			{
				// Submit stage, from second 15 until randomValue. With an answer picked, a new
				// cache is created for the reply's next question. Without one, the round counts as
				// wrong locally and nothing is sent.
				if(IsSumbitAnswer==true && IsGetTopic==false && IsGetFamilyList==false)
				{
					if(AnswerNum>=0)//选择了某一答案
					{
						topicInfo=new string[7];
						SendSumbitAnswer();
					}
					else//没有选择任何答案
					{
						_obj_ErrorAnswer.SetActive(true);
						_obj_RightAnswer.SetActive(false);
						_obj_Answer.SetActive(false);

						_lab_info.text="剩余"+(30-curTopic)+"题，答对"+RightTopicCount+"题，本次竞赛共获得";
						// Setting the cache to null makes the next topic stage request the
						// question from the server.
						topicInfo=null;

						AnswerNum=-1;
					}
					// Random.Range with int bounds excludes the max, so the delay is 1–3 seconds.
					// Example: submitting at 15 sets randomValue to 16, 17 or 18.
					randomValue=curTime+(UnityEngine.Random.Range(1, 4));
					IsGetFamilyList=true;
					IsSumbitAnswer=false;
				}
			}
			else if(randomValue <= curTime && IsGetFamilyList==true && IsGetTopic==false && IsSumbitAnswer==false)
			{
				// Family-list stage: asks for the ranking once per round, then hands over to the
				// topic stage for the next round.
				SendFamilyList();
				IsGetTopic=true;
				IsGetFamilyList=false;
			}

			if(severTime >= EndTime)
			{
				// At EndTime the member results are requested. Setting IsEnd stops this whole
				// block on later frames, so the request goes out only once.
				IsEnd=true;

				SendFamilyHomeboy();
				_lab_timer.text=(20).ToString();
				_Spr_TimeBg.fillAmount=0;
				_lab_curPhase.gameObject.SetActive(false);
			}
		}
	}

	public override void DestroyUI ()
	{	
		base.DestroyUI ();
		self = null;
	}
	
	public bool OnMyPress(GameObject gameObject)
	{
		return false;
	}

	
	public bool OnMyClick(GameObject sender)
	{
		// Clicks are ignored while a request is waiting for its reply. Returning true still
		// consumes the click.
		if(GameData.httpSender.NetNeedWaitResult())
		{
			return true;
		}
		Print.printString("知识竞赛界面上点击的名称="+sender.name);
		// The main close button and the member-results close button both destroy the panel.
		if (sender == _obj_btn_Close.gameObject || sender == _obj_close) {
			DestroyUI ();
			return true;
		} else if (sender == _obj_Spr_Answer01.gameObject) {
			// Picking is refused during the 5-second preparation and shows system message 226.
			// Later, the highlight moves to the clicked option and AnswerNum records its display
			// position.
			if(curTime<5){
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(226), 1.0f);
			}else{
				SetSprBg();
				_obj_Spr_Answer01.spriteName="menubg_pub12";
				AnswerNum=0;
			}
			return true;
		} else if (sender == _obj_Spr_Answer02.gameObject) {
			if(curTime<5){
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(226), 1.0f);
			}else{
				SetSprBg();
				_obj_Spr_Answer02.spriteName="menubg_pub12";
				AnswerNum=1;
			}
			return true;
		} else if (sender == _obj_Spr_Answer03.gameObject) {
			if(curTime<5){
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(226), 1.0f);
			}else{
				SetSprBg();
				_obj_Spr_Answer03.spriteName="menubg_pub12";
				AnswerNum=2;
			}
			return true;
		} else if (sender == _obj_Spr_Answer04.gameObject) {
			if(curTime<5){
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(226), 1.0f);
			}else{
				SetSprBg();
				_obj_Spr_Answer04.spriteName="menubg_pub12";
				AnswerNum=3;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resets all four option backgrounds to the unselected sprite. Callers run it before
	/// highlighting one option, and whenever a new question is shown.
	/// </summary>
	private void SetSprBg()
	{
		_obj_Spr_Answer01.spriteName="menubg_pub01";
		_obj_Spr_Answer02.spriteName="menubg_pub01";
		_obj_Spr_Answer03.spriteName="menubg_pub01";
		_obj_Spr_Answer04.spriteName="menubg_pub01";
	}

	//初始化家族列表
	private void InitFamilyList(JSONObject json)
	{
		// Each JSON row is [rank, familyId, name, capital]. After the first call, the existing row
		// objects are only relabelled. Rows past list.Count are used only to find the player's own
		// family.
		if(list!=null && list.Count>0)
		{
			for(int i=0;i<json.Count;i++)
			{
				if(i<list.Count)
				{
					// The visible rank is the row position i+1. The own-family label uses the rank
					// the server sent.
					Tools.findObjInChild(list[i],"Lab-ranking").GetComponent<UILabel>().text=(i+1).ToString();
					Tools.findObjInChild(list[i],"Lab-name").GetComponent<UILabel>().text=(string)json[i][2];
					Tools.findObjInChild(list[i],"Lab-capital").GetComponent<UILabel>().text=((int)json[i][3])+"";

					if((int)json[i][1] == GameData.mainRole.FamilyId)
					{
						_lab_selfFamilyRanking.text=(string)json[i][0];
						_lab_selfFamilyName.text=(string)json[i][2];
						_lab_selfFamilyCapital.text=((int)json[i][3])+"";
					}
				}else{
					if((int)json[i][1] == GameData.mainRole.FamilyId)
					{
						_lab_selfFamilyRanking.text=(string)json[i][0];
						_lab_selfFamilyName.text=(string)json[i][2];
						_lab_selfFamilyCapital.text=((int)json[i][3])+"";
					}
				}
			}
		}else{
			// On the first reply, at most 8 rows are cloned into the left panel, 35 units apart:
			// row 0 at y=10, row 7 at y=−235.
			for(int i = 0;i<json.Count;i++)//id,rank
			{
				if(i<8)
				{
					GameObject item=Tools.Instantiate(_obj_Clone_Item, _obj_left.transform, Tools.GetVector3(0, 10-(i*35), -1), _obj_Clone_Item.transform.localScale) as GameObject;
					item.name="item";
					item.SetActive(true);
					
					if((int)json[i][1] == GameData.mainRole.FamilyId)
					{
						_lab_selfFamilyRanking.text=(string)json[i][0];
						_lab_selfFamilyName.text=(string)json[i][2];
						_lab_selfFamilyCapital.text=((int)json[i][3])+"";
					}
					
					Tools.findObjInChild(item,"Lab-ranking").GetComponent<UILabel>().text=(i+1).ToString();
					Tools.findObjInChild(item,"Lab-name").GetComponent<UILabel>().text=(string)json[i][2];
					Tools.findObjInChild(item,"Lab-capital").GetComponent<UILabel>().text=((int)json[i][3])+"";
										
					list.Add (item);
				}else{
					// Families below the eighth row get no row object, but the player's family is
					// still found at any position.
					if((int)json[i][1] == GameData.mainRole.FamilyId)
					{
						_lab_selfFamilyRanking.text=(string)json[i][0];
						_lab_selfFamilyName.text=(string)json[i][2];
						_lab_selfFamilyCapital.text=((int)json[i][3])+"";
					}
				}
			}
		}
	}

	//初始化家族成员竞赛结果
	private void InitFamilyHomeboy(JSONObject jsonData)
	{
		// Each row is [rank, roleId, name, correct count, capital]. At most 10 rows are cloned, 23
		// units apart, starting at y=165. The player's own row, matched by role id, fills the
		// summary labels even if it lies below the first 10.
		for(int i=0;i<jsonData.Count;i++)
		{
			if(i<10)
			{
				GameObject item=Tools.Instantiate(_obj_homeBoy_Item, transform_homeboy, Tools.GetVector3(0, 165-(i*23), -1), _obj_homeBoy_Item.transform.localScale) as GameObject;
				item.name="homeboy";
				item.SetActive(true);

				if((int)jsonData[i][1] == GameData.mainRole.Id)
				{
					_lab_selfRanking.text=(string)jsonData[i][0];
					_lab_selfName.text=(string)jsonData[i][2];
					_lab_selfAnswer.text=((int)jsonData[i][3])+"";
					_lab_selfCapital.text=((int)jsonData[i][4])+"";
				}
				
				Tools.findObjInChild(item,"Lab-ranking").GetComponent<UILabel>().text=(string)jsonData[i][0];
				Tools.findObjInChild(item,"Lab-name").GetComponent<UILabel>().text=(string)jsonData[i][2];
				Tools.findObjInChild(item,"Lab-answer").GetComponent<UILabel>().text=((int)jsonData[i][3])+"";
				Tools.findObjInChild(item,"Lab-captial").GetComponent<UILabel>().text=((int)jsonData[i][4])+"";

				familyHomeboy.Add (item);
			}else{
				if((int)jsonData[i][1] == GameData.mainRole.Id)
				{
					_lab_selfRanking.text=(string)jsonData[i][0];
					_lab_selfName.text=(string)jsonData[i][2];
					_lab_selfAnswer.text=((int)jsonData[i][3])+"";
					_lab_selfCapital.text=((int)jsonData[i][4])+"";
				}
			}
		}
	}
	//联网事件=================================
	void SendJoinRace()
	{
		// Every request uses the same frame: act code as a short, current server time as a long,
		// then the session id, with string.Empty when it is null.
		short sendAct = 2501;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(sendAct);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		string str = "发送加入知识竞赛";

		GameData.httpSender.send(sendAct, dos.toByteArray(), this, str, null, true, 4000L);
	}

	void SendGetTopic()
	{
		short sendAct = 2502;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(sendAct);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		string str = "发送获取题目";
		
		GameData.httpSender.send(sendAct, dos.toByteArray(), this, str, null, true, 4000L);
	}
	void SendSumbitAnswer()
	{
		short sendAct = 2503;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(sendAct);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		// Sends the server-side option index for the picked position. Example: if C showed server
		// option 1, answerNum[2] is 1 and byte 1 is sent.
		dos.writeByte((byte)answerNum[AnswerNum]);
		string str = "发送答案 answerNum = " + answerNum[AnswerNum];
		
		GameData.httpSender.send(sendAct, dos.toByteArray(), this, str, null, true, 4000L);
	}

	void SendFamilyList()
	{
		short sendAct = 2505;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(sendAct);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		string str = "发送获取家族列表";
		
		GameData.httpSender.send(sendAct, dos.toByteArray(), this, str, null, true, 4000L);
	}

	void SendFamilyHomeboy()
	{
		short sendAct = 2506;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(sendAct);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		string str = "发送获取家族成员排名";
		
		GameData.httpSender.send(sendAct, dos.toByteArray(), this, str, null, true, 4000L);
	}

	public void callBack(int act, int result, string strData) {}
	//联网回调
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		try {
			// Handles the replies only when result is 0. For result 1, strData is shown as an
			// alert. Any exception while parsing or updating labels is logged and swallowed.
			Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
			if(result == 0)
			{
				if(act == 2501)
				{
					// Stored in the static field so later openings skip the join.
					IsJoinRace=1;
					if(GameData.GetServerTime()>StartTime)
					{
						SendFamilyList();
					}
				}else if(act == 2502)
				{
					if(!Tools.isNull(strData))
					{
						var json=JSON.Load(strData);
						// A fetched question advances the counter here. A cached question advances
						// it in Update instead, so each question counts once.
						if(curTopic<30)curTopic++;
						_lab_TopicCount.text="NO."+curTopic;
						_lab_TopicCount.gameObject.transform.localPosition=Tools.GetVector3(-10,164,0);
						_lab_info.text="剩余"+(30-curTopic)+"题，答对"+RightTopicCount+"题，本次竞赛共获得";
                        
						_lab_question.text = (string)json[1];
						
						topicInfo[5]=(string)json[1];
						topicInfo[6]=(string)json[2];
						
						// Shuffles the four options, which are json[2]..json[5]. The code treats
						// json[2] as the correct answer: whichever position gets it has its letter
						// put on the result labels and in topicInfo[6]. Example: if the first draw
						// picks freeWhich index 2, A shows json[4] and answerNum[0] is 2.
						int[] freeWhich={0,1,2,3};//0a,1b,2c,3d
						answerNum=new int[4];//存放answer选项的A,B,C,D
						for(int i=0;i<answerNum.Length;i++)
						{
							if(freeWhich.Length > 1) 
							{
								int m=UnityEngine.Random.Range(0, freeWhich.Length);
								answerNum[i]=freeWhich[m];
								
								if(i==0)
								{
									_lab_AnswerA.text="A. "+(string)json[freeWhich[m]+2];
									
									if(freeWhich[m]+2 == 2)
									{
										_lab_ErrorAnswer.text="A. "+(string)json[2];
										_lab_RightAnswer.text="A. "+(string)json[2];
										topicInfo[6]="A. "+(string)json[2];
									}
								}else if(i==1)
								{
									_lab_AnswerB.text="B. "+(string)json[freeWhich[m]+2];
									
									if(freeWhich[m]+2 == 2)
									{
										_lab_ErrorAnswer.text="B. "+(string)json[2];
										_lab_RightAnswer.text="B. "+(string)json[2];
										topicInfo[6]="B. "+(string)json[2];
									}
								}else if(i==2)
								{
									_lab_AnswerC.text="C. "+(string)json[freeWhich[m]+2];
									
									if(freeWhich[m]+2 == 2)
									{
										_lab_ErrorAnswer.text="C. "+(string)json[2];
										_lab_RightAnswer.text="C. "+(string)json[2];
										topicInfo[6]="C. "+(string)json[2];
									}
								}
								
								topicInfo[i]=(string)json[freeWhich[m]+2];
								freeWhich=Tools.removeOneFromIntArr(freeWhich, m);
							}else{
								answerNum[i]=freeWhich[0];
								_lab_AnswerD.text="D. "+(string)json[freeWhich[0]+2];
								
								if(freeWhich[0]+2 == 2)
								{
									_lab_ErrorAnswer.text="D. "+(string)json[2];
									_lab_RightAnswer.text="D. "+(string)json[2];
									topicInfo[6]="D. "+(string)json[2];
								}

								topicInfo[i]=(string)json[freeWhich[0]+2];
							}
						}

						_lab_question.gameObject.SetActive(true);
						_obj_Answer.SetActive(true);
						SetSprBg();
						
						_obj_info.gameObject.SetActive(false);
						_obj_RightAnswer.SetActive(false);
						_obj_ErrorAnswer.SetActive(false);
					}
				}else if(act ==2503)//答题
				{
					Debug.LogError("答案提交成功");
					if(!Tools.isNull(strData))
					{
						var json=JSON.Load(strData);
						// json[0] of 0 means wrong. Any other value means right: the count and the
						// family capital go up by _RightCapital, and the award label is
						// recomputed.
						if((int)json[0]==0)//回答错误
						{
							_obj_ErrorAnswer.SetActive(true);
							_obj_RightAnswer.SetActive(false);
						}else{//回答正确
							_obj_RightAnswer.SetActive(true);
							_obj_ErrorAnswer.SetActive(false);

							RightTopicCount++;
							GameData.mainRole.Family.AddCapital(_RightCapital,(short)act,1,"知识竞赛");
							_lab_totalAward.text=(RightTopicCount*_RightCapital)+"";
						}
						
						// json[1], when present, is the next question. It is shuffled into
						// topicInfo the same way as for 2502 but not shown yet. Update shows it in
						// the next topic stage without a 2502 request.
						if(json[1]!=null)
						{
							JSONObject jsonData=json[1];
							topicInfo[5]=(string)jsonData[1];
							topicInfo[6]=(string)jsonData[2];
							
							int[] freeWhich={0,1,2,3};//0a,1b,2c,3d
							answerNum=new int[4];
							for(int i=0;i<answerNum.Length;i++)
							{
								if(freeWhich.Length > 1) 
								{
									int m=UnityEngine.Random.Range(0, freeWhich.Length);
									answerNum[i]=freeWhich[m];
									topicInfo[i]=(string)jsonData[freeWhich[m]+2];

									// The correct position is found by comparing texts. After the
									// first match adds its letter, topicInfo[6] no longer equals
									// any plain option text, so a later option with the same text
									// does not match.
									if(topicInfo[6].Equals(topicInfo[i]))
									{
										if(i == 0){
											topicInfo[6]="A. "+topicInfo[6];
										}else if(i == 1){
											topicInfo[6]="B. "+topicInfo[6];
										}else if(i == 2){
											topicInfo[6]="C. "+topicInfo[6];
										}
									}

									freeWhich=Tools.removeOneFromIntArr(freeWhich, m);
								}else{
									answerNum[i]=freeWhich[0];
									topicInfo[i]=(string)jsonData[freeWhich[0]+2];

									if(topicInfo[6].Equals(topicInfo[i]))
									{
										topicInfo[6]="D. "+topicInfo[6];
									}
								}
							}
						}
					}
					
					// Runs even if strData was empty: the remaining-count text is updated, the
					// options are hidden, and the pick is cleared for the next round.
					_lab_info.text="剩余"+(30-curTopic)+"题，答对"+RightTopicCount+"题，本次竞赛共获得";
					_obj_Answer.SetActive(false);

					AnswerNum=-1;
				}else if(act == 2505)
				{
					if(!Tools.isNull(strData))
					{
						var json=JSON.Load(strData);
						if(json != null && json.Count>0)
						{
							InitFamilyList(json);
						}
					}
				}else if(act == 2506)
				{
					if(!Tools.isNull(strData))
					{
						var json=JSON.Load(strData);
						if(json != null && json.Count>0)
						{
							// The member-results panel opens only when the reply has at least one
							// row.
							transform_homeboy.gameObject.SetActive(true);
							InitFamilyHomeboy(json);
						}
					}
				}
			}
			else if(result == 1){//提示错误信息
				UI_Alert.ShowAlert(strData, 1.0f);
				return;
			}
		} catch (System.Exception e) {
			Print.printException(e);
		}
	}	
	//class=============================================
	private class MyGameListener : GameListener
	{
		/// <summary>
		/// Logs each callback it receives with the class TAG.
		/// </summary>
		public MyGameListener(int act, string strData, object objEx):base(act, strData, objEx){}//这是个构造函数
		public override void callBack(int act, string strData, object objEx)
		{
			Print.printString(TAG + "子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx"+objEx);
			if(act == 1)
			{
			}
		    else if(act == 2)
			{
			}
			else if(act == 3)
			{
			}
		}
	}
	
	public class FamilyRaceUIPushListener : PushListener
	{
		public FamilyRaceUIPushListener(){}
		public override bool PushResultDo(ref PushListener.PushResult pushResult)
		{
			try {
				// Push 701 carries the race start time. It is converted with
				// Tools.JavaTimeToUnityTime before being stored. Returns true only when this push
				// was handled.
				if(pushResult.act == 701)
				{
					FamilyKnowledgeRaceUI.StartTime=Tools.JavaTimeToUnityTime(Tools.str2Long(pushResult.strData));
					// EndTime is StartTime plus 600000 − 2000 = 598000 ms. That is 30 rounds of 20
					// s minus 2 s, so the race ends at second 18 of the last round's result phase.
					FamilyKnowledgeRaceUI.EndTime=FamilyKnowledgeRaceUI.StartTime+10*60*1000-2*1000;
					return true;
				}
			} catch (System.Exception e) {
				Print.printException(e);
			}
			return false;
		}
	}
}
