/*
 * Drives the pre-race screen where the player browses racers and bets on one. Setup stores the bet
 * deadline and race start, both in the units Race.GetServerTime24 returns. It starts a
 * quarter-second UpdateCheck loop that updates the countdowns, closes betting when the deadline
 * passes and requests results once the race starts. A 30-second UpdateSupporters loop refreshes
 * supporter counts while betting is open. OnPickNext and OnPickLast hand browsing to the
 * RaceSelectCamera, OnRacerSelected fills the info panel, and NetOnBetOK applies a confirmed bet
 * locally.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class USRaceSelect : MonoBehaviour
{
	private void OnExit(USEventListener sender)
	{
		// Stops the UpdateCheck and UpdateSupporters loops before leaving.
		this.CancelInvoke();
		Race.raceRoot.OnExit();
	}

	private void Awake()
	{
		GameObject o = transform.Find("Button-Award").gameObject;
		USEventListener.Get(o).onClick += OnAwardClicked;

		_UIRacerInfo = new RacerInfo();
		_UIRacerInfo.bet = transform.Find("Racer-info/Bet").gameObject;
		USEventListener.Get(_UIRacerInfo.bet).onClick += OnBet;

		o = transform.Find("Close").gameObject;
		USEventListener.Get(o).onClick += OnExit;

		_UIRacerInfo.info = transform.Find("Racer-info/BetInfo").GetComponent<UILabel>();
		_UIRacerInfo.supporters = transform.Find("Racer-info/num-fans").GetComponent<UILabel>();
		_UIRacerInfo.name = transform.Find("Racer-info/PetName").GetComponent<UILabel>();
		_UIRacerInfo.speed = transform.Find("Racer-info/num-speed").GetComponent<UILabel>();
		_UIRacerInfo.boost = transform.Find("Racer-info/num-boost").GetComponent<UILabel>();
		_UIRacerInfo.status = transform.Find("Racer-info/num-status").GetComponent<UILabel>();

		_UICoin = transform.Find("Money/Label").GetComponent<UILabel>();
		_UIDiamond = transform.Find("Diamond/Label").GetComponent<UILabel>();
		_UIDiamondBound = transform.Find("Diamond-bound/Label").GetComponent<UILabel>();

		// The wallet labels are filled once here and again only after a confirmed bet.
		_UICoin.text = GameData.mainRole.Money.ToString();
		_UIDiamond.text = GameData.mainRole.Diamond.ToString();
		_UIDiamondBound.text = GameData.mainRole.DiamondOfBind.ToString();
		_UITimeRaceStart = transform.Find("Info/TimeStart").GetComponent<UILabel>();
		_UITimeBetEnd = transform.Find("Info/TimeLeft").GetComponent<UILabel>();

		UILabel lv = transform.Find("lvTitle").GetComponent<UILabel>();
		// Race type 0 is the beginner arena; any other value is shown as the advanced one.
		if( RaceRoot.raceType == 0 )
		{
			lv.text = "初级场";
		}
		else
		{
			lv.text = "高级场";
		}
	}

	/// <summary>
	/// Updates the top info line. After a bet it names the backed racer and hides the bet deadline;
	/// before a bet it shows the diamond cost from Race.betPrerequisites.
	/// </summary>
	private void RefreshBetInfo()
	{
		UILabel racer_numb = transform.Find("Info/bet/Diamond").GetComponent<UILabel>();
		UILabel racer_bet = transform.Find("Info/Supported").GetComponent<UILabel>();

		if( RaceRoot.netRaceData.hasBet() )
		{
			racer_bet.gameObject.SetActive(true);
			racer_numb.transform.parent.gameObject.SetActive(false);
			// betTrack is zero-based, so track 2 is shown as racer 3.
			racer_bet.text = string.Format("已支持{0}号选手", RaceRoot.netRaceData.betTrack+1);
			transform.Find("Info/TimeLeftInfo").gameObject.SetActive(false);	// 时间
			this._UITimeBetEnd.gameObject.SetActive(false);	// 时间
		}
		else
		{
			racer_bet.gameObject.SetActive(false);
			racer_numb.transform.parent.gameObject.SetActive(true);
			Race.iPair p = Race.betPrerequisites(RaceRoot.raceType);
			racer_numb.text = p.v1.ToString();
		}
	}

	/// <summary>
	/// Decides whether the bet button or a status text shows for the selected racer. A passed
	/// deadline hides both first. Then an existing bet marks only the backed racer. Without a bet,
	/// too few diamonds and then too low a level show a red reason, checked in that order.
	/// </summary>
	private void RefreshBetInfoPanel()
	{
		double now = Race.GetServerTime24();
		if( now >= this._betEnd )
		{
			this._UIRacerInfo.bet.SetActive(false);
			this._UIRacerInfo.info.gameObject.SetActive(false);
		}

		if( RaceRoot.netRaceData.hasBet() )
		{
			if( this._UIRacerInfo.bet.gameObject.activeSelf )
			{
				this._UIRacerInfo.bet.SetActive(false);
			}

			if( this._Sel == RaceRoot.netRaceData.betTrack )
			{
				this._UIRacerInfo.info.gameObject.SetActive(true);
				this._UIRacerInfo.info.color = Color.green;
				this._UIRacerInfo.info.text = "已支持";
			}
			else
			{
				this._UIRacerInfo.info.gameObject.SetActive(false);
			}
		}
		else
		{
			Race.iPair condition = Race.betPrerequisites(RaceRoot.raceType);
			if( GameData.mainRole.GetTotalDiamond() < condition.v1 )
			{
				this._UIRacerInfo.bet.SetActive(false);
				this._UIRacerInfo.info.gameObject.SetActive(true);
				this._UIRacerInfo.info.color = Color.red;
				this._UIRacerInfo.info.text = "钻石不够";
			}
			else if( GameData.mainRole.Lv < condition.v2 )
			{
				this._UIRacerInfo.bet.SetActive(false);
				this._UIRacerInfo.info.gameObject.SetActive(true);
				this._UIRacerInfo.info.color = Color.red;
				this._UIRacerInfo.info.text = "级别不够";
			}
			else if( now < this._betEnd )
			{
				this._UIRacerInfo.bet.SetActive(true);
				this._UIRacerInfo.info.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Starts the UpdateCheck loop, which keeps rescheduling itself, and resets the flag for the
	/// one-time race start requests.
	/// </summary>
	public void Setup(RaceSelectCamera rsc, double betEnd, double raceStart)
	{
		this._Rsc = rsc;
		this._betEnd = betEnd;
		this._raceStart = raceStart;
		this._startReqIssued = false;
		this.UpdateCheck();

		this.RefreshBetInfo();
		double now = Race.GetServerTime24();
		// If betting is already closed, no supporter polling starts; otherwise UpdateSupporters
		// runs now and then every 30 seconds.
		if( now >= this._betEnd )
		{
			this._betEnded = true;
			this._reqSupporters = false;
		}
		else
		{
			this._betEnded = false;
			this._reqSupporters = true;
			this.UpdateSupporters();
		}
	}

	/// <summary>
	/// sel indexes Race.raceRoot.racers directly and is kept for betting and supporter refreshes.
	/// </summary>
	public void OnRacerSelected(int sel)
	{
		this._Sel = sel;

		this.transform.Find("Next").gameObject.SetActive(true);
		this.transform.Find("Last").gameObject.SetActive(true);
		this.transform.Find("Racer-info").gameObject.SetActive(true);
		this.transform.Find("Button-Award").gameObject.SetActive(true);
		List<Racer> racers = Race.raceRoot.racers;
		this._UIRacerInfo.name.text = racers[this._Sel].name;
		this._UIRacerInfo.supporters.text = racers[this._Sel].supporters.ToString();
		Racer.Props props = racers[this._Sel].props;
		// Grades 0 to 5 map to "-", D, C, B, A, S, so a speed of 4 shows "A"; a value outside 0 to
		// 5 throws.
		this._UIRacerInfo.speed.text = "-DCBAS"[props.speed].ToString();
		this._UIRacerInfo.boost.text = "-DCBAS"[props.frenzy].ToString();
		this._UIRacerInfo.status.text = "-DCBAS"[props.state].ToString();
		this.RefreshBetInfoPanel();
	}

	/// <summary>
	/// Hides the browsing controls while RaceSelectCamera moves to another racer.
	/// </summary>
	public void OnPickNext()
	{
		this.transform.Find("Next").gameObject.SetActive(false);
		this.transform.Find("Last").gameObject.SetActive(false);
		this.transform.Find("Racer-info").gameObject.SetActive(false);
		this.transform.Find("Button-Award").gameObject.SetActive(false);

		this._Rsc.PickNext();
	}

	public void OnPickLast()
	{
		this.transform.Find("Next").gameObject.SetActive(false);
		this.transform.Find("Last").gameObject.SetActive(false);
		this.transform.Find("Racer-info").gameObject.SetActive(false);
		this.transform.Find("Button-Award").gameObject.SetActive(false);

		this._Rsc.PickLast();
	}

	/// <summary>
	/// Opens the prize table popup for the current race type and hides the browsing controls until
	/// it closes.
	/// </summary>
	public void OnAwardClicked(USEventListener sender)
	{
		this.transform.Find("Next").gameObject.SetActive(false);
		this.transform.Find("Last").gameObject.SetActive(false);
		this.transform.Find("Racer-info").gameObject.SetActive(false);

		GameObject o = Sdk.Tools.Load("UI/Race/UIAwardInfo") as GameObject;
		o = NGUITools.AddChild(this.transform.parent.gameObject, o);
		Transform panel = o.transform;
		int raceType = RaceRoot.raceType;
		panel.Find("Title").GetComponent<UILabel>().text = raceType <= 0 ? "初级场奖励" : "高级场奖励";
		// Race.cfgPrizes holds six prizes per race type, so type 1 reads indexes 6 to 11 for ranks
		// 1 to 6.
		panel.Find("numb-1").GetComponent<UILabel>().text = Race.cfgPrizes[raceType*6+0].ToString();
		panel.Find("Grid/Sprite/numb-2").GetComponent<UILabel>().text = Race.cfgPrizes[raceType*6+1].ToString();
		panel.Find("Grid/Sprite/numb-3").GetComponent<UILabel>().text = Race.cfgPrizes[raceType*6+2].ToString();
		panel.Find("Grid/Sprite/numb-4").GetComponent<UILabel>().text = Race.cfgPrizes[raceType*6+3].ToString();
		panel.Find("Grid/Sprite/numb-5").GetComponent<UILabel>().text = Race.cfgPrizes[raceType*6+4].ToString();
		panel.Find("Grid/Sprite/numb-6").GetComponent<UILabel>().text = Race.cfgPrizes[raceType*6 + 5].ToString();

		USEventListener.Get(o.transform.Find("Btn-OK").gameObject).onClick += OnCloseAward;
	}

	private void OnCloseAward(USEventListener sender)
	{
		// Destroys the nearest UIPanel above the OK button, then shows the three controls that
		// OnAwardClicked hid.
		UnityEngine.Object.Destroy(NGUITools.FindInParents<UIPanel>(sender.gameObject).gameObject);
		this.transform.Find("Next").gameObject.SetActive(true);
		this.transform.Find("Last").gameObject.SetActive(true);
		this.transform.Find("Racer-info").gameObject.SetActive(true);
	}

	private void OnBet(USEventListener sender)
	{
		// Only sends the request; the UI changes when NetOnBetOK is called.
		Race.RequestMakeBet(RaceRoot.netRaceData, _Sel);
	}

	/// <summary>
	/// Handles a confirmed bet. The panel and the info line now see hasBet, so the bet button gives
	/// way to the "已支持" mark.
	/// </summary>
	public void NetOnBetOK(int betId)
	{
		int raceType = RaceRoot.raceType;
		this.RefreshBetInfoPanel();
		this.RefreshBetInfo();
		this._UIRacerInfo.supporters.text = Race.raceRoot.racers[this._Sel].supporters.ToString();

		Race.iPair condition = Race.betPrerequisites(RaceRoot.raceType);
		// Deducts locally the same diamond amount that betPrerequisites gave as the requirement,
		// then redraws all three wallet labels.
		GameData.mainRole.AddDiamond(-condition.v1, 1705, 1, "Race.bet");
		this._UICoin.text = GameData.mainRole.Money.ToString();
		this._UIDiamond.text = GameData.mainRole.Diamond.ToString();
		this._UIDiamondBound.text = GameData.mainRole.DiamondOfBind.ToString();
	}

	/// <summary>
	/// Splits seconds into whole seconds and milliseconds and prints hours, minutes and seconds, so
	/// 3725.5 gives "01:02:05".
	/// </summary>
	private string FormatTime(double diff)
	{
		double dms = (diff - (int)diff) * 1000.0;

		TimeSpan span = new TimeSpan(0, 0, 0, (int)diff, (int)dms);

		string s = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
		return s;
	}

	private void UpdateCheck()
	{
		double now = Race.GetServerTime24();
		if( now >= _raceStart )
		{
			this._UITimeRaceStart.text = "00:00:00";
			// This flag makes the result, ranking and supporter requests go out only once per
			// Setup, even though this method runs four times a second.
			if( !_startReqIssued )
			{
				_startReqIssued = true;
				int race_id = RaceRoot.netRaceData.id;
				Race.RequestRaceResult(race_id);
				Race.RequestRaceRanking(race_id);
				Race.RequestRaceSupporters(race_id);
			}
		}
		else
		{
			this._UITimeRaceStart.text = this.FormatTime(_raceStart - now);
		}

		// The bet countdown is updated only while no bet exists; RefreshBetInfo hides it once a
		// bet is placed.
		if( !RaceRoot.netRaceData.hasBet() )
		{
			if( now >= _betEnd )
			{
				this._UITimeBetEnd.color = Color.red;
				this._UITimeBetEnd.text = "已截止";
				// Stops the 30-second supporter polling after its next run.
				this._reqSupporters = false;
			}
			else
			{
				this._UITimeBetEnd.text = this.FormatTime(_betEnd - now);
			}
		}

		// Refreshes the panel once, at the moment the deadline passes, so the bet button
		// disappears without a new selection.
		if( !_betEnded )
		{
			if( now >= _betEnd )
			{
				this._betEnded = true;
				this.RefreshBetInfoPanel();
			}
		}

		// Reschedules itself every 0.25 seconds until CancelInvoke in OnExit stops it.
		this.Invoke("UpdateCheck", 0.25f);
	}

	private void UpdateSupporters()
	{
		Race.RequestRaceSupporters(RaceRoot.netRaceData.id);
		// Shows the count already held on the selected racer. Before any selection _Sel is 0, so
		// the first racer's value is used.
		this._UIRacerInfo.supporters.text = Race.raceRoot.racers[this._Sel].supporters.ToString();
		if( _reqSupporters ) this.Invoke("UpdateSupporters", 30f);
	}

	private RaceSelectCamera _Rsc;
	private RacerInfo _UIRacerInfo;
	private int _Sel;

	private UILabel _UICoin;
	private UILabel _UIDiamond;
	private UILabel _UIDiamondBound;
	private UILabel _UITimeRaceStart;
	private UILabel _UITimeBetEnd;

	/// <summary>
	/// Guards the one-time race start requests.
	/// </summary>
	private bool _startReqIssued;
	/// <summary>
	/// While true, UpdateSupporters schedules itself again.
	/// </summary>
	private bool _reqSupporters;
	private double _betEnd;
	private double _raceStart;
	/// <summary>
	/// Set once the deadline has been seen to pass, so the panel refresh in UpdateCheck happens
	/// only once.
	/// </summary>
	private bool _betEnded;

	/// <summary>
	/// A struct kept in a field, so Awake's member assignments change the stored value in place.
	/// </summary>
	struct RacerInfo
	{
		public GameObject bet;
		public UILabel info;
		public UILabel supporters;
		public UILabel name;
		public UILabel speed;
		public UILabel boost;
		public UILabel status;
	}
}
