/*
 * Shows sport matches from FlowersGuess.dcTeamVsInfo, or only the current quizzes when the toggle
 * is on, six per page. Each visible match gets a countdown that ticks once per second. Team icons
 * are cached by file name, and the _quizState inherited from QuizState decides whether new icons
 * go to these cells or to the history panel. A static push listener handles command 551 by adding
 * the quiz to FlowersGuess and redrawing this panel when it is open. A stake success in
 * QuizPanelInfo freezes that cell's countdown and adds the match to the current-quiz list.
 */
using UnityEngine;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

public class SportQuizUI : QuizState, TouchListener 
{
	private class SportQuizPushListener: PushListener
	{
		public override bool PushResultDo (ref Sdk.PushListener.PushResult pushResult)
		{
			try
			{			
				// Command 551 is always reported as handled, even with empty data. Other commands
				// and exceptions return false.
				if (pushResult.act == (short)COMMAND.SERVER_COMMAND_GET_COMMAND_551 ) {

					if (Tools.isNull (pushResult.strData)) {
						return true;
					}

					GetNewSportQuiz(pushResult.strData);
					return true;
				}
			} 
			catch (System.Exception e)
			{
				Print.printException (e);	
			}	
			
			return false;
		}

		private void GetNewSportQuiz(string strData)
		{
			JSONObject qzObj = JSON.Load(strData);
			FlowersGuess.AddOneSportQuiz(qzObj);
			// The quiz is stored even while the panel is closed; only the redraw needs an open
			// panel.
			if (SportQuizUI.self == null) {
				return;
			}
			SportQuizUI.self.ShowCurrentQuiz();
		}
	}

	private static SportQuizPushListener sportQuizPushListener = new SportQuizPushListener();


	/// <summary>
	/// Six cells are created once and reused for every page. The page-count formula in
	/// InitSportEvents repeats the 6 as 6f.
	/// </summary>
	private const int EVENTS_EACH_PAGE = 6;
	private static SportQuizUI self;
	private GameObject _btnClose;
	private GameObject[] _topBtns;
	private GameObject _objBuddle;
	private GameObject _objEventsClone;
	private GameObject _objEventsParent;
	private PageControl _pageControl;
	private QuizPanelInfo _quizInfo;
	private List<SportEvent> _listEvents = new List<SportEvent>();
	/// <summary>
	/// Maps a cell index to its remaining countdown seconds. An entry is removed when it reaches
	/// zero.
	/// </summary>
	private Dictionary<int, long> dcCountDown = new Dictionary<int, long>();
	private UILabel _labNoEvents;
	private bool checkCurrentQuiz;

	/// <summary>
	/// Keyed by the part of the icon URL after the last '/', so URLs that end in the same file name
	/// share one texture.
	/// </summary>
	public Dictionary<string, Texture> dcTeamIcon = new Dictionary<string, Texture>();
	private Dictionary<int, FlowersGuess.TeamVsInfo> dcCurQuiz = new Dictionary<int, FlowersGuess.TeamVsInfo>();
	private const string TAG = "SportQuizUI: ";
	public static SportQuizUI GetInstance()
	{
		return self;
	}

	/// <summary>
	/// _quizState is set before the panel is built or shown. The main camera is hidden here, and
	/// DestroyUI shows it again.
	/// </summary>
	public static UI OpenUI(int id, UI preUI = null, object objEx = null)
	{
		_quizState = QuizStateEnum.QSE_SPORT;
		if (self == null) {
			GameObject obj = UIManager.MakeUI ("UI/Prefabs/Panel-SportQuizUI", GameRoot.root_AllUI);
			obj.name = "Panel-SportQuizUI";
			Sdk.Tools.setLayerRecursively(obj, 23);			
		} else {
			self.gameObject.SetActive (true);
		}

		Globals.HideMainCamera();
		if (self != null) {
			self.UpdateBuddle();
		}
		UIManager.UISet(id, self, preUI);
		return self;
	}

	public override void DestroyUI()
	{
		// Closing also destroys an open history panel and restores the main camera.
		_quizState = QuizStateEnum.QSE_NONE;
		if (QuizHistoryUI.GetInstance() != null) {
			QuizHistoryUI.GetInstance().DestroyUI();
		}
		Globals.ShowMainCamera();
		base.DestroyUI();
		self = null;
	}
	
	public void UpdateBuddle()
	{
		// The badge shows the number of unreceived coupons and is hidden when that number is 0.
		int iCount = FlowersGuess.GetNoneReceiveCoupon ();
		_objBuddle.SetActive (iCount>0);
		if (iCount > 0) {
			_objBuddle.GetComponentInChildren<UILabel>().text = iCount.ToString();
		}
	}

	private void Awake()
	{
		_btnClose = Tools.findObjInChild(gameObject, "Btn-close");
		_objEventsParent = Tools.findObjInChild(gameObject, "Events");
		GameObject clone = Tools.findObjInChild(gameObject, "Clone");
		_objEventsClone = Tools.findObjInChild(clone, "EventElement");
		GameObject top = Tools.findObjInChild(gameObject, "Top");
		// _topBtns[0] is the sport-event button and _topBtns[1] is the history button; OnMyClick
		// tests index 1.
		_topBtns = Tools.addToObjArr(_topBtns, Tools.findObjInChild(top, "Btn-SportEvent"));
		_topBtns = Tools.addToObjArr(_topBtns, Tools.findObjInChild(top, "Btn-History"));
		_objBuddle = Tools.findObjInChild(top, "Buddle");
		_labNoEvents = Tools.findObjInChild(gameObject, "Lab-noevents").GetComponent<UILabel>();
		_pageControl = Tools.findObjInChild(gameObject, "PageControl").GetComponent<PageControl>();
		_quizInfo = Tools.findObjInChild(gameObject, "Panel-Quiz").GetComponent<QuizPanelInfo> ();
		if (_quizInfo) {
			_quizInfo.stakeSucceed = OnStakeSucceed;
		}
		self = this;
	}

	// Use this for initialization
	private void Start () 
	{
		InitSportEvents ();
		InitCurrentQuiz ();
	}

	/// <summary>
	/// Stores or replaces the texture under its file-name key. In the sport view it fills only
	/// visible cells that still lack an icon, comparing the full URL with the match's left and
	/// right URLs. In the history view it forwards the icon instead.
	/// </summary>
	public void SetTeamIcon(string url, Texture tex)
	{
		string strKey = url.Substring (url.LastIndexOf('/') + 1);
		if (dcTeamIcon.ContainsKey (strKey)) {
			dcTeamIcon[strKey] = tex;
		} else {
			dcTeamIcon.Add(strKey, tex);
		}
		if (_quizState == QuizStateEnum.QSE_SPORT) {
			for(int i = 0; i < _listEvents.Count; i ++)
			{
				if (!_listEvents[i].gameObject.activeSelf) continue;
				if (_listEvents[i].LeftIcon != null && _listEvents[i].RightIcon != null) continue;
				int iKey = Tools.str2int(_listEvents[i].name);
				if (!FlowersGuess.dcTeamVsInfo.ContainsKey(iKey)) continue;
				if (FlowersGuess.dcTeamVsInfo[iKey].iconUrl[0] == url) {
					_listEvents[i].LeftIcon = tex;
				}
				if (FlowersGuess.dcTeamVsInfo[iKey].iconUrl[1] == url) {
					_listEvents[i].RightIcon = tex;
				}
			}
		}
		if (_quizState == QuizStateEnum.QSE_HISTORY) {
			QuizHistoryUI.GetInstance().SetTeamIcon(url, tex);
		}
	}

	public Texture GetIcon(string url)
	{
		string strKey = url.Substring (url.LastIndexOf('/') + 1);
		if (dcTeamIcon.ContainsKey(strKey)) {
			return dcTeamIcon[strKey];
		}

		// A null result is not cached, so a later call for the same URL tries LoadIcon again.
		Texture tex = FlowersGuess.LoadIcon (url);
		if (tex != null) {
			dcTeamIcon.Add(strKey, tex);
		}
		return tex;
	}

	private void InitSportEvents(Dictionary<int, FlowersGuess.TeamVsInfo> dcInfo = null)
	{
		if (_listEvents.Count == 0) {
			// Lays the six cells out in two columns and three rows. For example, i = 3 gives x =
			// -195 + 390 = 195 and y = 108 - 120 = -12.
			for(int i = 0; i < EVENTS_EACH_PAGE; i++){
				GameObject newobj = (GameObject)NGUITools.AddChild(_objEventsParent, _objEventsClone);
				float posX = -195 + 390 * (i % 2);
				float posY = 108 -120 * (i / 2);
				newobj.transform.localPosition = new Vector3(posX,  posY, 0);
				SportEvent evt = newobj.GetComponent<SportEvent>();
				evt._clickEvent = OnClickSportEvent;
				_listEvents.Add(evt);
			}
		}
		DisableAllEvents();
		int index = 0;
		dcCountDown.Clear();
		if (dcInfo == null) {
			dcInfo = FlowersGuess.dcTeamVsInfo;
		}
		List<int> listKey = new List<int> (dcInfo.Keys);
		// Page 2 begins at key 6 and shows keys 6 to 11, in the dictionary's enumeration order.
		int beginIndex = (_pageControl.CurrentPage - 1) * EVENTS_EACH_PAGE;
		for (int i = beginIndex; i < beginIndex + EVENTS_EACH_PAGE; i++) {
			if (i >= listKey.Count) {
				break;
			}
			int iKey = listKey[i];
			_listEvents[index].gameObject.SetActive(true);
			_listEvents[index].name = iKey.ToString();
			_listEvents[index].LeftName = dcInfo[iKey].teamName[0];
			_listEvents[index].RightName = dcInfo[iKey].teamName[1];
			_listEvents[index].LeftIcon = GetIcon (dcInfo[iKey].iconUrl[0]);
			_listEvents[index].RightIcon = GetIcon (dcInfo[iKey].iconUrl[1]);
			_listEvents[index].StartSupportTime = dcInfo[iKey].supportStartTime;
			_listEvents[index].EndSupportTime = dcInfo[iKey].supportEndTime;
			_listEvents[index].MatchTime = dcInfo[iKey].contestTime;
			_listEvents[index].ResultTime = dcInfo[iKey].awardTime;
			_listEvents[index].SetCountDown();
			if (dcCountDown.ContainsKey(index)) {
				dcCountDown[index] = _listEvents[index].CD;
			} else {
				dcCountDown.Add(index, _listEvents[index].CD);
			}
			index ++;
		}
		// Keeps a single repeating timer, and it restarts only when it is not already running.
		if (!IsInvoking("StartCountDown")) {
			InvokeRepeating("StartCountDown", 0, 1.0f);
		}
		// For example, 13 matches give ceil(2.17) = 3 pages. 0 matches still count as 1 page, and
		// the empty label then depends on the toggle.
		int totalpage = Mathf.CeilToInt(dcInfo.Count / 6f);
		_pageControl.TotalPage = totalpage == 0 ? 1 : totalpage;
		_labNoEvents.enabled = false;
		if (dcInfo.Count == 0) {
			_labNoEvents.enabled = true;
			_labNoEvents.text = checkCurrentQuiz ? "暂无竞猜" : "暂无赛事";
		}
	}

	private void StartCountDown()
	{
		// Iterates over a copy of the keys because removing from a Dictionary while enumerating it
		// throws.
		List<int> listkey = new List<int> (dcCountDown.Keys);
		foreach(int i in listkey) {
			dcCountDown[i] -= 1;
			_listEvents[i].CD = dcCountDown[i];
			if (_listEvents[i].CD <= 0) {
				dcCountDown.Remove(i);
			}
		}
	}

	private void DisableAllEvents()
	{
		for(int i = 0; i < _listEvents.Count; i ++)
		{
			_listEvents[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Collects the matches whose support window has not ended and which FlowersGuess.IsSupport
	/// accepts, skipping any already present.
	/// </summary>
	private void InitCurrentQuiz()
	{
		long nowTime = GameData.GetServerTime();
		foreach (KeyValuePair<int, FlowersGuess.TeamVsInfo> pair in FlowersGuess.dcTeamVsInfo) {
			if (pair.Value.supportEndTime < nowTime) {
				continue;
			}		
			if (!FlowersGuess.IsSupport(pair.Key)) {
				continue;
			}
			if (dcCurQuiz.ContainsKey(pair.Key)) {
				continue;
			}
			dcCurQuiz.Add(pair.Key, pair.Value);
		}
	}

	/// <summary>
	/// Does nothing if the staked match is not on the current page. Otherwise it stops the shared
	/// timer for every cell, and the next InitSportEvents starts it again because IsInvoking is
	/// then false.
	/// </summary>
	private void OnStakeSucceed(int id)
	{
		SportEvent se = null;
		for(int i = 0 ; i < _listEvents.Count; i++) {
			if (id == int.Parse(_listEvents[i].name)) {
				se = _listEvents[i];
				break;
			}
		}
		if (se == null) {
			return;
		}
		CancelInvoke("StartCountDown");
		se.SetCountDownState(3);
		if (!dcCurQuiz.ContainsKey(id)) {
			dcCurQuiz.Add(id, FlowersGuess.dcTeamVsInfo[id]);
		}
	}

	public void OnCheckCurrentQuiz()
	{
		// Reads the toggle that raised the event; an unchanged value returns early. A change
		// resets the view to page 1 before redrawing.
		if (checkCurrentQuiz == UIToggle.current.value) {
			return;
		}
		checkCurrentQuiz = UIToggle.current.value;
		_pageControl.CurrentPage = 1;
		ShowCurrentQuiz();
	}

	private void ShowCurrentQuiz()
	{
		if (checkCurrentQuiz) {
			InitSportEvents(dcCurQuiz);
		}else{
			InitSportEvents();
		}
	}

	private void OnClickSportEvent(int id)
	{
		if (FlowersGuess.dcTeamVsInfo.ContainsKey(id)) {
			// Unknown match ids and a missing quiz panel are ignored.
			if (_quizInfo == null) {
				return;
			}
			_quizInfo.SetQuizInfo(FlowersGuess.dcTeamVsInfo[id]);
			_quizInfo.Open();
		}
	}

	/// <summary>
	/// Both page handlers redraw the page that PageControl now reports, keeping the current filter.
	/// </summary>
	private void OnPageUp(int iCurPage)
	{
		ShowCurrentQuiz();
	}
	
	private void OnPageDown(int iCurPage)
	{
		ShowCurrentQuiz ();
	}

	void OnEnable()
	{
		TouchCenter.registerListener(this);
		// The timer restarts on enable only when countdowns are pending, and disabling stops it.
		if (dcCountDown.Count > 0) {
			InvokeRepeating("StartCountDown", 0, 1.0f);
		}
	}

	void OnDisable()
	{
		TouchCenter.unRegisterListener(this);
		if (dcCountDown.Count > 0) {
			CancelInvoke("StartCountDown");
		}
	}

	#region TouchListener implementation
	public bool OnMyPress (GameObject sender)
	{
		
		return false;
	}
	
	public bool OnMyClick (GameObject sender)
	{	
		// Clicks are ignored while a network request is pending.
		if (GameData.httpSender.NetNeedWaitResult ()) {
			return false;
		}
		Debug.Log (TAG + "点击按钮" + sender.name);
		if (sender == _btnClose) {
			DestroyUI();
			return true;
		}
		// Opens the history panel with id 1409 and hides this one. While already in the history
		// view the click is consumed without action.
		if (sender == _topBtns[1]) {
			if (_quizState != QuizStateEnum.QSE_HISTORY) {
				QuizHistoryUI.OpenUI(1409);
				gameObject.SetActive(false);
			}
			return true;
		}
		return false;
	}
	#endregion
}
