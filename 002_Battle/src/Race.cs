/*
 * Static front end for horse-race betting: it parses the race settings file once, keeps the
 * player's betted and awarded races, sends race requests and applies each reply through a private
 * listener that updates NetRaceData records and the RaceRoot scene. OnLogin must run before Open,
 * because it calls LoadCFG and creates both race lists that Open and the reply handler read. Load
 * swaps the game's camera, fog and lightmaps for the race scene, and Unload puts them back.
 * Schedule times are seconds since midnight of server time, compared against GetServerTime24.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Sdk;
using TinyJSON;
using UnityEngine;

public class Race
{
	/* config types */
	public struct Config
	{
		public int trackLength;
		public int frenzyFrames;
		public int frenzySpeedFac;
		public int itemStart;
		public int itemEnd;
		public int maxItem;
		/// <summary>
		/// Derived in LoadCFG from trackLength, itemStart and itemEnd rather than read from the
		/// file.
		/// </summary>
		public float itemRunLength;
		public iPair junior;
		public iPair senior;
		public iPair frenzyLocs;
		public string bgMusic;
		public string endMusic;
		public string sfxBuffer;
		public string sfxDebuffer;
		public string sfxFrenzy;
		public string sfxCount;
		public string sfxStart;
	};
	public struct LevelConfig
	{
		public int difficulty;
		public int tag;
		public int speed;
		public int frenzy;
		public int state;
		public int luck;
	};
	public struct ItemConfig
	{
		public int id;
		public int speedFac;
		public int model;
		public int chances;
		public int dur;
		public string name;
	};
	public struct ModelConfig
	{
		public int id;
		public float scale;
		public float shadow;
		public float aniSpeedNormal;
		public float aniSpeedFrenzy;
		public string name;
		public string model;
		public string head;
	};
	public struct ScheduleConfig
	{
		public int eventId;
		public int raceType;
		public double eventStart;
		public double raceStart;
		public double betStart;
		public double betEnd;
	};

	public const int kItemFrenzier = 100;
	/// <summary>
	/// Length given to ranking and supporters arrays when the server sends none, so per-racer
	/// indexing and hasResult still work.
	/// </summary>
	public const int kNumRacers = 6;

	public static RaceRoot raceRoot;
	public static bool fromGame = false;

	/// <summary>
	/// Values are the request codes written as the first short of each packet; kNReqFirst aliases
	/// kNReqRaceData, and kNReqLast (1707) is one past the last code, used as the exclusive bound
	/// in callBack.
	/// </summary>
	public enum NetRequest
	{
		kNReqFirst = 1701,
		kNReqRaceData = 1701,
		kNReqBetSupporters = 1702,
		kNReqRaceRanking = 1703,
		kNReqRaceResult = 1704,
		kNReqRaceMakeBet = 1705,
		kNReqGetPrize = 1706,
		kNReqLast,
	};

	public struct iPair
	{
		public iPair(int a, int b) { v1 = a; v2 = b; }
		public int v1;
		public int v2;
	};

	static private RacePushListener _pushHandler;
	static private RaceNetListener _netHandler;
	static public void OpenRacePanel()
	{
		USRacePanel.OpenUI(1401, _uiPrev, null);
	}

	private class RaceNetListener : NetListenerEx
	{
		/// <summary>
		/// Left empty; the five-argument overload below handles every reply.
		/// </summary>
		public void callBack(int act, int result, string strData)
		{
		}
		/// <summary>
		/// Dispatches on the request code; objEx carries back the value handed to send, which is
		/// the race type for race data and the zero-based track for a bet.
		/// </summary>
		public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
		{
			// Replies whose code is outside 1701..1706 belong to other listeners and are dropped.
			if (act < (int)NetRequest.kNReqFirst ||
				act >= (int)NetRequest.kNReqLast)
				return;
			if (act == (int)NetRequest.kNReqRaceData) // kNReqRaceData
			{
				if (result == 0)
				{
					JSONObject retJD = JSON.Load(strData);
					if (retJD!=null)
					{
						int type = (int)objEx;
						NetRaceData rd = null;
						// Stays true when the matching race was already in _raceBetted, so its bet
						// fields are kept and it can move to the awarded list.
						bool existed = true;
						// Only the first entry whose event maps to the requested race type is
						// used; the loop breaks on it.
						for (int i = 0; i < retJD.Count; ++i)
						{
							JSONObject jd = retJD[i];
							int eventId = (int)jd[1];
							if (type == getRaceTypeByEventId(eventId)) 
							{
								int raceId = (int)jd[0];
								// Reusing the betted record keeps betId and betTrack that the
								// race-data reply does not carry.
								rd = findById(_raceBetted, raceId);
								if (rd == null)
								{
									rd = new NetRaceData();
									existed = false;
								}
								rd.id = raceId;
								rd.eventId = eventId;
								rd.racerProps = (string)jd[2];
								rd.ranking = jd[3].ToIntArr();
								rd.supporters = jd[4].ToIntArr();
								// Empty or missing arrays become kNumRacers zeros, which hasResult
								// reads as no result yet.
								if (rd.ranking == null || rd.ranking.Length <= 0) rd.ranking = new int[kNumRacers];
								if (rd.supporters == null || rd.supporters.Length <= 0) rd.supporters = new int[kNumRacers];
								break;
							}
						}
						// If no entry matched the requested type, rd stays null and the reply is
						// ignored.
						if (rd == null)
							return;
						// A betted race that now has a result moves to the awarded list once, and
						// is then removed from the betted list.
						if (existed && rd.hasResult())
						{
							if (findById(_raceAwarded, rd.id)==null)
								_raceAwarded.Add(rd);
							removeById(_raceBetted, rd.id);
						}
						RaceRoot.Setup(type, rd);
						// A finished race goes straight to the result request, whose reply loads
						// the scene; otherwise the scene is loaded here for betting.
						if (rd.hasResult()) // get reward
							RequestRaceResult(rd.id);
						else
						{
							Load();
							// schedule
							double now = GetServerTime24();
							List<ScheduleConfig> sc = getSchedule(type);
							// Finds the schedule window the current time falls in, e.g. eventStart
							// 36000, raceStart 39600 and now 37000 open the selection with that
							// entry's betEnd and raceStart; with no matching window SetupSelect is
							// not called.
							foreach (ScheduleConfig c in sc)
							{
								if (now >= c.eventStart && now < c.raceStart)
								{
									raceRoot.SetupSelect(c.betEnd, c.raceStart);
									break;
								}
							}
						}
					}
				}
			}
			else if (act == (int)NetRequest.kNReqRaceResult) // kNReqRaceResult
			{
				if (result == 0)
				{
					JSONObject objJD = JSON.Load(strData);
					// The reply holds the ranking at index 0 and the prizes at index 2; index 1 is
					// not read here.
					int[] ranking = objJD[0].ToIntArr();
					int[] prizes = objJD[2].ToIntArr();
					// A result requested through HandleAward arrives before any Load, so the scene
					// is built here first.
					if (null == raceRoot)
						Load();
					raceRoot.NetOnRaceResult(ranking, prizes);
				}
			}
			else if (act == (int)NetRequest.kNReqRaceMakeBet) // make bet
			{
				if (result == 0)
				{
					// The reply body is the new bet id as decimal text; non-numeric text makes
					// int.Parse throw.
					int betId = int.Parse(strData);
					// RaceRoot.netRaceData is the race currently on screen; it joins the betted
					// list if it was not there yet.
					NetRaceData rd = findById(_raceBetted, RaceRoot.netRaceData.id);
					if (rd ==null)
					{
						_raceBetted.Add(RaceRoot.netRaceData);
						rd = RaceRoot.netRaceData;
					}
					rd.betId = betId;
					// objEx is the zero-based track from RequestMakeBet, although the server was
					// sent trackId + 1.
					rd.betTrack = (int)objEx;
					if (null != raceRoot)
					{
						// Counts the player's own bet locally instead of requesting supporters
						// again.
						raceRoot.racers[rd.betTrack].supporters++;
						raceRoot.NetOnMakeBetOK(betId);
					}
				}
			}
			else if (act == (int)NetRequest.kNReqGetPrize) // get prize
			{
				if (result == 0)
				{
					// A claimed prize ends the race's life in both lists.
					removeById(_raceAwarded, RaceRoot.netRaceData.id);
					removeById(_raceBetted, RaceRoot.netRaceData.id);
					if (null!=raceRoot && null!=raceRoot.usAward)
						raceRoot.usAward.NetOnGetPrizeOK();
				}
			}
			else if (act == (int)NetRequest.kNReqBetSupporters) // request supporters
			{
				if (result == 0)
				{
					JSONObject objJD = JSON.Load(strData);
					RaceRoot.netRaceData.supporters = objJD.ToIntArr();
					if (null!=raceRoot)
					{
						// Copies one value per racer, so the supporters array must have at least
						// as many entries as raceRoot.racers.
						for (int i = raceRoot.racers.Count, j = 0; j < i; ++j)
							raceRoot.racers[j].supporters = RaceRoot.netRaceData.supporters[j];
					}
				}
			}
			else if (act == (int)NetRequest.kNReqRaceRanking) // request ranking
			{
				if (result == 0)
				{
					JSONObject objJD = JSON.Load(strData);
					RaceRoot.netRaceData.ranking = objJD.ToIntArr();
					if (null!=raceRoot)
					{
						// Same per-racer copy as for supporters; the ranking array must cover
						// every racer.
						for (int i = raceRoot.racers.Count, j = 0; j < i; ++j)
							raceRoot.racers[j].rank = RaceRoot.netRaceData.ranking[j];
					}
				}
			}
		}
	};
	private class RacePushListener : PushListener
	{
		public override bool PushResultDo(ref PushListener.PushResult pushResult)
		{
			// Returning false leaves every push message to other listeners.
			return false;
		}
	};
	/// <summary>
	/// These fields hold the game's rendering state while the race scene is shown; Load fills them
	/// and Unload writes them back.
	/// </summary>
	static private UnityEngine.Camera gameCamera;
	static private MGRShadow gameMgrShadow;
	static private OCCManager gameOCM;
	static private bool gameFog;
	static private Color gameFogColor;
	static private float gameFogDensity;
	static private LightmapData[] gameLightmaps;
	/// <summary>
	/// Must be paired with Unload, which restores exactly the values saved at the top of this
	/// method.
	/// </summary>
	public static void Load()
	{
		// Backup current
		gameLightmaps = LightmapSettings.lightmaps;
		gameCamera = Globals.mainCamera;
		gameMgrShadow = Globals.mgrShadow;
		gameFog = RenderSettings.fog;
		gameFogColor = RenderSettings.fogColor;
		gameFogDensity = RenderSettings.fogDensity;
		gameOCM = Globals.OCM;

		// Clear current
		GameRoot.HideGameRootObj();

		GameObject camObj = new GameObject("Camera");
		Globals.mainCamera = camObj.AddComponent<Camera>();
		// Removes layer 23 from what the new race camera renders and puts it at depth -1.
		Globals.mainCamera.cullingMask &= ~(1 << 23);
		Globals.mainCamera.depth = -1.0f;
		GameObject raceRootObj = Sdk.Tools.makeInstance("UI/Race/RaceRoot");
		raceRootObj.name = "_RaceRoot";
		// Parents the new camera under raceRoot, so raceRoot must already be assigned when this
		// line runs.
		camObj.transform.parent = raceRoot.transform;
	}
	/// <summary>
	/// Converts an "h:m:s" text into seconds, e.g. "10:30:00" gives 37800; fewer than three parts
	/// or a non-number throws.
	/// </summary>
	private static double getTotalSeconds(string strTime)
	{
		
		string[] arr = strTime.Split(new Char[]{':'}, StringSplitOptions.RemoveEmptyEntries);
		TimeSpan ts = new TimeSpan(int.Parse(arr[0]), int.Parse(arr[1]), int.Parse(arr[2]));
		return ts.TotalSeconds;	
	}
	/// <summary>
	/// Clears the track data, so LoadTracks must be called again before the next race.
	/// </summary>
	public static void Unload()
	{
		// Reload current
		LightmapSettings.lightmaps = gameLightmaps;
		Globals.mainCamera = gameCamera;
		Globals.mgrShadow = gameMgrShadow;
		Globals.OCM = gameOCM;
		RenderSettings.fog = gameFog;
		RenderSettings.fogColor = gameFogColor;
		RenderSettings.fogDensity = gameFogDensity;

		raceRoot = null;
		gameCamera = null;
		gameMgrShadow = null;
		gameOCM = null;
		_mapTrack = null;
		_tracks = null;
	}
	private static Config _cfg;
	private static List<LevelConfig> _cfgLevels;
	private static List<ItemConfig> _cfgItems;
	private static List<ModelConfig> _cfgModels;
	private static List<ScheduleConfig> _cfgSchedule;
	private static List<int> _cfgPrizes;
	private static UI _uiPrev;
	public static Config cfg {get{return _cfg;}}
	public static List<LevelConfig> cfgLevels {get{return _cfgLevels;}}
	public static List<ItemConfig> cfgItems {get{return _cfgItems;}}
	public static List<int> cfgPrizes {get{return _cfgPrizes;}}
	/// <summary>
	/// Race type 0 uses the junior pair and any other type the senior pair; v1 and v2 come from the
	/// myuanbao/hyuanbao and mneedle/hneedle keys.
	/// </summary>
	public static iPair betPrerequisites(int raceType)
	{
		if (raceType == 0)
			return _cfg.junior;
		return _cfg.senior;
	}
	/// <summary>
	/// Each section is located by a marker, and every search starts at the previous section's end
	/// j, so the sections must appear in the order conf, attr, item, player, schedule, reward; a
	/// missing marker makes IndexOf or Substring throw.
	/// </summary>
	public static void LoadCFG()
	{
		// _cfgLevels is the load-once flag, so the file is parsed at most once per run.
		if (_cfgLevels != null)  // loaded
			return;

		// race settings
		string settingsRacer2 = Sdk.Tools.readTextFile("Data/rac2");
		int i, j;
		i = settingsRacer2.IndexOf("conf:", 0, StringComparison.OrdinalIgnoreCase);
		j = settingsRacer2.IndexOf("confEnd", i, StringComparison.OrdinalIgnoreCase);
		// Skips the five characters of "conf:" and stops before "confEnd".
		string strTmp = settingsRacer2.Substring(i+5, j-i-5);
		string[] lines = strTmp.Split(new char[]{'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
		foreach (string line in lines)
		{
			// Lines starting with '/' are comments; here the check runs before splitting, so only
			// a slash in the first column counts.
			if (line[0] == '/')
				continue;
			// Splits "key = value" lines, e.g. "forcepoint = 30, 70" gives ["forcepoint", "30",
			// "70"]; keys are matched case-sensitively and unknown keys are ignored.
			string[] arr = line.Split(new char[]{'=', ',', ' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			switch (arr[0])
			{
			case "length":
					   _cfg.trackLength = int.Parse(arr[1]);
				break;
			case "oneforceframe":
				_cfg.frenzyFrames = int.Parse(arr[1]);
				break;
			case "forcespeedmul":
				_cfg.frenzySpeedFac = int.Parse(arr[1]);
				break;
			case "forcepoint":
				_cfg.frenzyLocs.v1 = int.Parse(arr[1]);
				_cfg.frenzyLocs.v2 = int.Parse(arr[2]);
				break;
			case "itemstartrangeperc":
				_cfg.itemStart = int.Parse(arr[1]);
				break;
			case "itemendrangeperc":
				_cfg.itemEnd = int.Parse(arr[1]);
				break;
			case "maxitem":
				_cfg.maxItem = int.Parse(arr[1]);
				break;
			case "myuanbao":
				_cfg.junior.v1 = int.Parse(arr[1]);
				break;
			case "hyuanbao":
				_cfg.senior.v1 = int.Parse(arr[1]);
				break;
			case "mneedle":
				_cfg.junior.v2 = int.Parse(arr[1]);
				break;
			case "hneedle":
				_cfg.senior.v2 = int.Parse(arr[1]);
				break;
			case "bg":
				_cfg.bgMusic = arr[1];
				break;
			case "over":
				_cfg.endMusic = arr[1];
				break;
			case "gooditem":
				_cfg.sfxBuffer = arr[1];
				break;
			case "baditem":
				_cfg.sfxDebuffer = arr[1];
				break;
			case "forcemusic":
				_cfg.sfxFrenzy = arr[1];
				break;
			case "ready":
				_cfg.sfxCount = arr[1];
				break;
			case "go":
				_cfg.sfxStart = arr[1];
				break;
			}
		}
		// trackLength times the item range is computed in integers, then scaled, e.g. 1000 * (80 -
		// 20) / 100 / 10 gives 60.
		_cfg.itemRunLength = (_cfg.trackLength * (_cfg.itemEnd - _cfg.itemStart) / 100.0f) / 10.0f;

		// flag-attr
		i = settingsRacer2.IndexOf("attr:", j, StringComparison.OrdinalIgnoreCase);
		j = settingsRacer2.IndexOf("attrEnd", i, StringComparison.OrdinalIgnoreCase);
		strTmp = settingsRacer2.Substring(i+5, j-i-5);
		lines = strTmp.Split(new char[]{'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
		_cfgLevels = new List<LevelConfig>();
		foreach (string line in lines)
		{
			string[] arr = line.Split(new char[]{' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			// This section splits first, so a comment slash is found even after leading
			// whitespace.
			if (arr[0][0] == '/')
				continue;
			LevelConfig flag;
			flag.difficulty = int.Parse(arr[0]);
			// Stores the character code of the first letter of the second column, e.g. "A" gives
			// 65.
			flag.tag = arr[1][0];
			flag.speed = int.Parse(arr[2]);
			flag.frenzy = int.Parse(arr[3]);
			flag.state = int.Parse(arr[4]);
			flag.luck = int.Parse(arr[5]);
			_cfgLevels.Add(flag);
		}

		// item
		i = settingsRacer2.IndexOf("item:", j, StringComparison.OrdinalIgnoreCase);
		j = settingsRacer2.IndexOf("itemEnd", i, StringComparison.OrdinalIgnoreCase);
		strTmp = settingsRacer2.Substring(i+5, j-i-5);
		lines = strTmp.Split(new char[]{'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
		_cfgItems = new List<ItemConfig>();
		foreach (string line in lines)
		{
			string[] arr = line.Split(new char[]{' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			if (arr[0][0] == '/')
				continue;
			ItemConfig item;
			item.id = int.Parse(arr[0]);
			item.name = arr[1];
			item.speedFac = int.Parse(arr[2]);
			item.model = int.Parse(arr[3]);
			item.chances = int.Parse(arr[4]);
			item.dur = int.Parse(arr[5]);
			_cfgItems.Add(item);
		}

		// model
		i = settingsRacer2.IndexOf("player:", j, StringComparison.OrdinalIgnoreCase);
		// The player, schedule and reward sections end at the first "end" found case-insensitively
		// after their marker, so no text inside them may contain those letters.
		j = settingsRacer2.IndexOf("end", i, StringComparison.OrdinalIgnoreCase);
		// Seven is the length of "player:".
		strTmp = settingsRacer2.Substring(i+7, j-i-7);
		lines = strTmp.Split(new char[]{'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
		_cfgModels = new List<ModelConfig>();
		foreach (string line in lines)
		{
			if (line[0] == '/')
				continue;
			string[] arr = line.Split(new char[]{' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			ModelConfig model;
			model.id = int.Parse(arr[0]);
			model.name = arr[1];
			model.model = arr[2];
			// Invariant culture makes "1.5" parse the same on every device locale.
			model.scale = float.Parse(arr[3], CultureInfo.InvariantCulture);
			model.shadow = float.Parse(arr[4], CultureInfo.InvariantCulture);
			model.head = arr[5];
			model.aniSpeedNormal = float.Parse(arr[6], CultureInfo.InvariantCulture);
			model.aniSpeedFrenzy = float.Parse(arr[7], CultureInfo.InvariantCulture);
			_cfgModels.Add(model);
		}

		// schedule
		i = settingsRacer2.IndexOf("schedule:", j, StringComparison.OrdinalIgnoreCase);
		j = settingsRacer2.IndexOf("end", i, StringComparison.OrdinalIgnoreCase);
		// Nine is the length of "schedule:".
		strTmp = settingsRacer2.Substring(i+9, j-i-9);
		lines = strTmp.Split(new char[]{'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
		_cfgSchedule = new List<ScheduleConfig>();
		foreach (string line in lines)
		{
			if (line[0] == '/')
				continue;
			string[] arr = line.Split(new char[]{' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			ScheduleConfig sc;
			sc.eventId = int.Parse(arr[0]);
			sc.raceType = int.Parse(arr[1]);
			sc.eventStart = getTotalSeconds(arr[2]);
			sc.raceStart = getTotalSeconds(arr[3]);
			sc.betStart = getTotalSeconds(arr[4]);
			sc.betEnd = getTotalSeconds(arr[5]);
			_cfgSchedule.Add(sc);
		}
		
		// reward
		i = settingsRacer2.IndexOf("reward:", j, StringComparison.OrdinalIgnoreCase);
		j = settingsRacer2.IndexOf("end", i, StringComparison.OrdinalIgnoreCase);
		strTmp = settingsRacer2.Substring(i+7, j-i-7);
		lines = strTmp.Split(new char[]{'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
		_cfgPrizes = new List<int>();
		foreach (string line in lines)
		{
			if (line[0] == '/')
				continue;
			string[] arr = line.Split(new char[]{' ', '\t', ','}, StringSplitOptions.RemoveEmptyEntries);
			// Only the fourth field of each reward line is kept; commas also split fields.
			_cfgPrizes.Add(int.Parse(arr[3]));
		}
	}
	private static List<RaceTrack> _tracks;
	public static List<RaceTrack> tracks {get{return _tracks;}}
	/// <summary>
	/// Looks for "Ring1" up to "Ring&lt;cntRacers&gt;" and loads the text from each name to the end
	/// of its line, or to the last comma when no newline follows; a missing ring is skipped, so
	/// later tracks shift down in the list.
	/// </summary>
	public static void LoadTracks(int cntRacers)
	{
		_tracks = new List<RaceTrack>();

		string pathesRacer2 = Sdk.Tools.readTextFile("Data/pathes");
		int i, j;
		List<string> listPathes = new List<string>();
		for (int k = 0; k < cntRacers; ++k)
		{
			i = pathesRacer2.IndexOf("Ring" + (k+1));
			if (i >= 0)
			{
				j = pathesRacer2.IndexOf('\n', i);
				if (j < 0)
					j = pathesRacer2.LastIndexOf(',');
				if (j >= 0 && j > i)
				{
					RaceTrack tr = new RaceTrack();
					_tracks.Add(tr);
					tr.Load(pathesRacer2.Substring(i, j-i));
				}
			}
		}
		// The map curve is loaded the same way into _mapTrack.
		i = pathesRacer2.IndexOf("RaceMapCurve");
		if (i >= 0)
		{
			j = pathesRacer2.IndexOf('\n', i);
			if (j < 0)
				j = pathesRacer2.LastIndexOf(',');
			if (j >= 0 && j > i)
			{
				_mapTrack = new RaceTrack();
				_mapTrack.Load(pathesRacer2.Substring(i, j-i));
			}
		}
	}
	private static RaceTrack _mapTrack;
	public static RaceTrack mapTrack {get{return _mapTrack;}}
	/// <summary>
	/// Races the player bet on that have no collected result yet; created in OnLogin.
	/// </summary>
	private static List<NetRaceData> _raceBetted;
	/// <summary>
	/// Races with a result whose prize is still to be collected; filled in OnLogin, by expiry in
	/// Open and by race-data replies.
	/// </summary>
	private static List<NetRaceData> _raceAwarded;
	/// <summary>
	/// One race as reported by the server; ranking and supporters hold one value per racer, and an
	/// id of -1 marks it invalid.
	/// </summary>
	public class NetRaceData
	{
		public int id;
		public int eventId;
		public int betId;
		public int betTrack;
		public int[] ranking;
		public int[] supporters;
		public string racerProps;
		public NetRaceData()
		{
		}
		public bool Valid()
		{
			return id >= 0;
		}
		public void Invlidate()
		{
			id = -1;
		}
		/// <summary>
		/// A race counts as finished when any racer has a positive rank; the all-zero default array
		/// means not finished, and ranking must not be null.
		/// </summary>
		public bool hasResult()
		{
			foreach (int r in ranking)
			{
				if (r > 0)
					return true;
			}
			return false;
		}
		public bool hasBet()
		{
			return betId > 0;
		}
	};
	/// <summary>
	/// Removes only the first record with the id; the break matters because i keeps the original
	/// count after RemoveAt shrinks the list.
	/// </summary>
	public static void removeById(List<NetRaceData> races, int id)
	{
		for (int i = races.Count, j = 0; j < i; ++j)
		{
			if (id == races[j].id)
			{
				races.RemoveAt(j);
				break;
			}
		}
	}
	/// <summary>
	/// Returns the first record with the id, or null when none matches.
	/// </summary>
	public static NetRaceData findById(List<NetRaceData> races, int id)
	{
		for (int i = races.Count, j = 0; j < i; ++j)
		{
			if (id == races[j].id)
				return races[j];
		}
		return null;
	}
	/// <summary>
	/// A race counts as expired once the server time reaches the start of the next event of the
	/// same type; for the day's last event that start is the first entry plus 86400, which
	/// GetServerTime24 never reaches, so it reports false.
	/// </summary>
	public static bool isRaceExpired(int eventId)
	{
		int type = getRaceTypeByEventId(eventId);
		List<ScheduleConfig> scs = getSchedule(type);
		// Stops one short of the end so scs[i + 1] always exists; the appended next-day copy is
		// only ever read as the following entry.
		int cnt = scs.Count - 1;
		double now = GetServerTime24();
		for (int i = 0; i < cnt; ++i)
		{
			if (eventId == scs[i].eventId)
			{
				if (now >= scs[i + 1].eventStart)
					return true;
			}
		}
		return false;
	}
	public static int getRaceTypeByEventId(int eventId)
	{
		for (int i = _cfgSchedule.Count, j = 0; j < i; ++j)
		{
			if (_cfgSchedule[j].eventId == eventId)
				return _cfgSchedule[j].raceType;
		}
		// -1 marks an event id that is not in the schedule.
		return -1;
	}
	/// <summary>
	/// Falls back to the first model when no id matches; an empty model list makes this throw.
	/// </summary>
	public static ModelConfig getModelCfg(int modelId)
	{
		ModelConfig result = _cfgModels[0];
		foreach (ModelConfig mc in _cfgModels)
		{
			if (mc.id == modelId)
				return mc;
		}
		return result;
	}
	/// <summary>
	/// Keeps the entries of one race type in file order and appends a copy of the first shifted by
	/// one day, so callers can always look at the entry after the last; with no entry of that type
	/// result[0] throws.
	/// </summary>
	public static List<ScheduleConfig> getSchedule(int raceType)
	{
		List<ScheduleConfig> result = new List<ScheduleConfig>();
		foreach (ScheduleConfig sc in _cfgSchedule)
		{
			if (raceType == sc.raceType)
				result.Add(sc);
		}
		// ScheduleConfig is a struct, so the shifted copy leaves result[0] unchanged.
		ScheduleConfig sloop = result[0];
		sloop.eventStart += 86400;
		sloop.betStart += 86400;
		sloop.betEnd += 86400;
		sloop.raceStart += 86400;
		result.Add(sloop);
		return result;
	}
	/// <summary>
	/// Seconds since midnight of the server time, e.g. 13:05:30.250 gives 47130.25; the result is
	/// always below 86400.
	/// </summary>
	public static double GetServerTime24()
	{
		DateTime dt = GameData.GetServerDateTime();
		TimeSpan ts = new TimeSpan(0, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
		return ts.TotalSeconds;
	}
	/// <summary>
	/// Shows the first awarded race of the type and requests its result; the true return tells Open
	/// to stop there.
	/// </summary>
	private static bool HandleAward(int raceType)
	{
		foreach (NetRaceData rd in _raceAwarded)
		{
			if (raceType == getRaceTypeByEventId(rd.eventId))
			{
				RaceRoot.Setup(getRaceTypeByEventId(rd.eventId), rd);
				RequestRaceResult(rd.id);
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Prefers an awarded race, then moves expired bets into the awarded list and checks again, and
	/// only then requests fresh race data.
	/// </summary>
	public static void Open(int raceType, UI uiPrev)
	{
		if (_pushHandler == null)
		{
			_pushHandler = new RacePushListener();
			_netHandler = new RaceNetListener();
		}
		_uiPrev = uiPrev;
		if (HandleAward(raceType))
			return;
		// move expired bets into awarded
		List<int> expired = new List<int>();
		int count = _raceBetted.Count;
		for (int i = 0; i < count; ++i)
		{
			if (isRaceExpired(_raceBetted[i].eventId))
			{
				expired.Add(i);
				_raceAwarded.Add(_raceBetted[i]);
			}
		}
		count = expired.Count;
		if (count > 0)
		{
			// Indices were collected in ascending order; removing from the highest first keeps the
			// others valid, e.g. [1, 3] removes 3 then 1.
			expired.Reverse();
			foreach (int i in expired)
				_raceBetted.RemoveAt(i);
		}
		if (HandleAward(raceType))
			return;

		// request selected race type
		RequestRaceData(raceType);
	}

	/// <summary>
	/// Packet layout is code, server time, then session id, with an empty string when there is
	/// none; raceType returns as objEx in callBack.
	/// </summary>
	public static void RequestRaceData(int raceType)
	{
		DataOutputStream subSend = new DataOutputStream();
		subSend.writeShort((short)1701);
		subSend.writeLong(GameData.GetServerTime());
		subSend.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		GameData.httpSender.send((int)1701, subSend.toByteArray(), _netHandler, "Race.kNReqRaceData", raceType, true, 4000);
	}
	/// <summary>
	/// Same header as the race-data request followed by the race id; the enum name labels the
	/// request.
	/// </summary>
	public static void RequestRaceInfo(NetRequest req, int raceId) // bet supporters, ranking, result
	{
		DataOutputStream subSend = new DataOutputStream();
		subSend.writeShort((short)req);
		subSend.writeLong(GameData.GetServerTime());
		subSend.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		subSend.writeInt(raceId);
		GameData.httpSender.send((int)req, subSend.toByteArray(), _netHandler, "Race."+req, null, true, 4000);
	}
	public static void RequestRaceResult(int raceId)
	{
		RequestRaceInfo(NetRequest.kNReqRaceResult, raceId);
	}
	public static void RequestRaceRanking(int raceId)
	{
		RequestRaceInfo(NetRequest.kNReqRaceRanking, raceId);
	}
	public static void RequestRaceSupporters(int raceId)
	{
		RequestRaceInfo(NetRequest.kNReqBetSupporters, raceId);
	}
	public static void RequestMakeBet(NetRaceData rd, int trackId)
	{
		DataOutputStream subSend = new DataOutputStream();
		subSend.writeShort((short)1705);
		subSend.writeLong(GameData.GetServerTime());
		subSend.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		subSend.writeInt(rd.id);
		// The server counts tracks from 1, while the client counts from 0.
		subSend.writeByte((byte)(trackId+1));
		GameData.httpSender.send(1705, subSend.toByteArray(), _netHandler, "Race.RequestMakeBet", trackId, true, 4000);
	}
	/// <summary>
	/// On success the reply handler drops the race currently on screen from both lists, whatever
	/// awardId was sent.
	/// </summary>
	public static void RequestGetPrize(int awardId)
	{
		DataOutputStream subSend = new DataOutputStream();
		subSend.writeShort((short)1706);
		subSend.writeLong(GameData.GetServerTime());
		subSend.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		subSend.writeInt(awardId);
		GameData.httpSender.send((int)1706, subSend.toByteArray(), _netHandler, "Race.RequestGetPrize", null, true, 4000);
	}
	/// <summary>
	/// Runs once per session, guarded by _raceBetted; jd[1] lists bets and jd[0] their race data,
	/// jd[3] lists awarded races and jd[2] theirs.
	/// </summary>
	public static void OnLogin(JSONObject jd)
	{
		if (null!=_raceBetted)
			return;

		if (Print.isPrint)
			UnityEngine.Debug.Log("Race.OnLogin : "+jd.ToJson());

		LoadCFG(); // First time load
		_raceBetted = new List<NetRaceData>();
		_raceAwarded = new List<NetRaceData>();
		JSONObject bets = jd[1];
		if (bets.Count > 0)
		{
			for (int i = 0; i < bets.Count; ++i)
			{
				JSONObject b = bets[i];
				NetRaceData rd = new NetRaceData();
				rd.betId = (int)b[0];
				rd.id = (int)b[1];
				// The server track is one-based, so it is shifted to the client's zero-based
				// index.
				rd.betTrack = (int)b[2] - 1;
				_raceBetted.Add(rd);
			}
			if (_raceBetted.Count > 0)
			{
				JSONObject objEvents = jd[0];
				for (int i = 0; i < objEvents.Count; ++i)
				{
					JSONObject ev = objEvents[i];
					int raceId = (int)ev[0];
					NetRaceData rd = findById(_raceBetted, raceId);
					// Race data for a race with no matching bet record is skipped.
					if (rd==null) continue;
					rd.eventId = (int)ev[1];
					rd.racerProps = (string)ev[2];
					rd.ranking = ev[3].ToIntArr();
					rd.supporters = ev[4].ToIntArr();
					if (rd.ranking == null || rd.ranking.Length <= 0) rd.ranking = new int[kNumRacers];
					if (rd.supporters == null || rd.supporters.Length <= 0) rd.supporters = new int[kNumRacers];
                }
			}
		}
		// awarded races
		{
			JSONObject awd = jd[3];
			if (awd.Count > 0)
			{
				for (int i = 0; i < awd.Count; ++i)
				{
					JSONObject a = awd[i];
					NetRaceData rd = new NetRaceData();
					rd.betId = (int)a[0];
					rd.id = (int)a[1];
					rd.betTrack = (int)a[2] - 1;
					_raceAwarded.Add(rd);
				}
				if (_raceAwarded.Count > 0)
				{
					JSONObject objPrizes = jd[2];
					for (int i = 0; i < objPrizes.Count; ++i)
					{
						JSONObject pr = objPrizes[i];
						int raceId = (int)pr[0];
						NetRaceData rd = findById(_raceAwarded, raceId);
						// Prize data for a race with no matching award record is skipped.
						if (rd==null) continue;
						rd.eventId = (int)pr[1];
						rd.racerProps = (string)pr[2];
						rd.ranking = pr[3].ToIntArr();
						rd.supporters = pr[4].ToIntArr();
						if (rd.ranking == null || rd.ranking.Length <= 0) rd.ranking = new int[kNumRacers];
						if (rd.supporters == null || rd.supporters.Length <= 0) rd.supporters = new int[kNumRacers];
                    }	
				}
			}	
		}
	}
	
}
