/*
 * Runs a six-racer betting race through select, race and result phases. The static Setup must come
 * first, since SetupSelect, NetOnRaceResult, CreateModel and betRacer read _netRaceData.
 * SetupSelect builds the racers and the select camera and UI. NetOnRaceResult then swaps in the
 * race camera and UI and places items from server-supplied random values. OnGo starts the racers,
 * and OnRacerReachEnd and OnRaceEnded move the camera and UI to results. OnExit stops everything
 * and, when Race.fromGame is set, unloads the scene two frames later.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class RaceRoot : MonoBehaviour
{
	enum State
	{
		kSTSelecting,
		kSTRacing,
		kSTResult,
	};

	State			_State;
	USRaceSelect 	_USSelect;
	USRace			_USRace;
	USRaceAward 	_USAward;		
	static int		_raceType;
	static Race.NetRaceData	_netRaceData;
	List<Racer>		_Racers;

	public static int raceType
	{
		get { return _raceType; }
	}

	public List<Racer> racers
	{
		get { return _Racers; }
	}

	public USRace usRace
	{
		get { return _USRace; }
	}

	public USRaceAward usAward
	{
		get { return _USAward; }
		set { _USAward = value; }
	}
    
	public static Race.NetRaceData netRaceData
	{
		get { return _netRaceData; }
	}

	public Racer betRacer
	{
		get
		{
			// Racers are added in track order, so the bet track index is also the index of its
			// racer.
			return _netRaceData.hasBet() ? _Racers[_netRaceData.betTrack] : null;
		}
	}

	// Use this for initialization
	void Awake ()
	{
		Race.raceRoot = this;
		Globals.mgrShadow = GetComponent<MGRShadow>();		
		Globals.OCM = GetComponent<OCCManager>();

		Race.LoadTracks(6);
		
		LMTools.LoadLightmaps(@"P1/Maps/Scenes/scene029/scene029");
		
		Sdk.Tools.makeInstance(@"P1/Maps/Scenes/scene029/scene029", transform, Vector3.zero, false, false).name = "RaceScene";	
		Sdk.Tools.makeInstance(@"P1/Maps/Scenes/scene029/Collisions", transform, Vector3.zero, false, false);
		
		_State = State.kSTSelecting;
	}

	Queue<int>	_qrand;	// to make server/client result identical

	/// <summary>
	/// Returns the next value of _qrand and does not use a or b; the queue exists only while
	/// NetOnRaceResult runs SetupRaceGame, so this must only be called during that step.
	/// </summary>
	public int getRandomInt(int a, int b)
	{
		return _qrand.Dequeue();
	}

	public static void Setup(int raceType, Race.NetRaceData raceData)
	{
		_raceType = raceType;
		_netRaceData = raceData;
	}

	public void SetupSelect(double betEnd, double raceStart)
	{	
		SetupRacers();
		
		// Rank and supporter counts are copied by index, so both arrays need at least as many
		// entries as there are racers.
		for (int i = _Racers.Count, j = 0; j < i; j++)
		{
			_Racers[j].rank = _netRaceData.ranking[j];
			_Racers[j].supporters = _netRaceData.supporters[j];
		}

		var parent = transform.Find(@"UI Root (2D)/Camera/Anchor");
		// Without the UI anchor no select UI or camera is created, and _USSelect stays null, which
		// NetOnRaceResult checks.
		if (null != parent)
		{
			GameObject prefab = Sdk.Tools.Load(@"UI/Race/UISelect") as GameObject;
			GameObject go = NGUITools.AddChild(parent.gameObject, prefab);
			_USSelect = go.GetComponent<USRaceSelect>();
						
			var cam = Globals.mainCamera.gameObject.AddComponent<RaceSelectCamera>();
			_USSelect.Setup(cam, betEnd, raceStart);

			int sel = 0;
			if (_netRaceData.hasBet())
				sel = _netRaceData.betTrack;

			cam.Setup(_Racers, _USSelect, sel);
			_USSelect.OnRacerSelected(sel);			
		}
	}

	Racer CreateModel(GameObject rootRacers, int trackId)
	{
		// racerProps is split on brackets, quotes and commas into a flat list with five entries
		// per racer. The fifth entry is the model size, e.g. trackId 2 reads cfgs[14], and the
		// first four feed SetupProps.
		string[] cfgs	= _netRaceData.racerProps.Split(new char[] {'[', ']', '"', ','}, StringSplitOptions.RemoveEmptyEntries);
		int size = int.Parse(cfgs[5 * trackId + 4]);

		Race.ModelConfig mc = Race.getModelCfg(size);
		GameObject obj = Sdk.Tools.Load(mc.model) as GameObject;	
		obj = Instantiate(obj) as GameObject;	
		obj.name = mc.name;
		
		Sdk.Tools.Attach(	obj.transform, 
							rootRacers.transform,
							0, 
							0, 
							0, 
							0, 
							0, 
							0, 
							1, 
							1,
							1		);
		obj.transform.localScale = (Vector3.one * mc.scale);
		
		var shadow = obj.AddComponent<RoleShadow>();
		shadow._Size = mc.shadow;
		shadow._Offset = 0.05f;
		Globals.mgrShadow.EnableShadowCast(obj, true);		
		Sdk.Tools.setLayerRecursively(obj, 10);
		
		var role = obj.AddComponent<Racer>();
		role.spdNormal = mc.aniSpeedNormal;
		role.spdFrenzy = mc.aniSpeedFrenzy;
		role.icon = mc.head;
		
		return role;		
	}

	void SetupRacers()
	{
		_Racers = new List<Racer>();

		GameObject rootRacers = new GameObject("Racers");
		Sdk.Tools.Attach(	rootRacers.transform, 
							Race.raceRoot.transform,
							0, 
							0, 
							0, 
							0, 
							0, 
							0, 
							1, 
							1,
							1		);

		string[] cfgs = _netRaceData.racerProps.Split(new char[] {'[', ']', '"', ','}, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < 6; i++)
		{
			Racer racer = CreateModel(rootRacers, i);
			_Racers.Add(racer);

			racer.SetupProps(	int.Parse(cfgs[5 * i + 0]),  
								int.Parse(cfgs[5 * i + 1]), 
								int.Parse(cfgs[5 * i + 2]), 
								int.Parse(cfgs[5 * i + 3]));

			RaceTrack path = Race.tracks[i];

			Vector3 pos, dir;
			path.GetPosOnPath(0, out pos, out dir);
			
			racer.transform.rotation = Quaternion.LookRotation(-dir, Vector3.up);

			RaycastHit rh;
			// A ray cast down from 1000 units above, up to 2000 long and only against layer 8,
			// places the racer 0.05 above the hit; on a miss the path height stays.
			if (Physics.Raycast(pos + Vector3.up * 1000, -Vector3.up, out rh, 2000, 1 << 8))
				pos.y = rh.point.y + 0.05f;

			racer.transform.position = pos;			
		}
	}

	/// <summary>
	/// Needs NetOnRaceResult to have run, since that adds the RaceCamera and creates _USRace.
	/// </summary>
	public void OnGo()
	{
		var cam = Globals.mainCamera.GetComponent<RaceCamera>();
		foreach (var racer in _Racers)
			racer.Go(cam);

		cam.OnStartRace();		
		_USRace.OnRaceStart();
	}
	
	public void OnRaceEnded(Transform ui)
	{				
		CancelInvoke();

		foreach (var racer in _Racers)
			racer.Stop();

		// Items is the root created by SetupRaceGame, so destroying it removes every placed
		// pickup.
		var t = transform.Find("Items");		
        Destroy(t.gameObject);

		Transform parent = ui.parent;
		Destroy(ui.gameObject);
		Destroy(Globals.mainCamera.transform.GetChild(0).gameObject);

		GameObject prefab = Sdk.Tools.Load(@"UI/Race/UIResult") as GameObject;
		GameObject go = NGUITools.AddChild(parent.gameObject, prefab);
		
		DestroyImmediate(Globals.mainCamera.GetComponent<RaceCamera>());
		_State = State.kSTResult;

		Globals.mainCamera.gameObject.AddComponent<RaceAwardCamera>().Setup(_Racers);
	}

	/// <summary>
	/// Places two frenzy pickups on each track, then Race.cfg.maxItem random items. The random part
	/// takes three values from _qrand per item.
	/// </summary>
	public void SetupRaceGame()
	{
		int total = 0;

		var root = new GameObject(@"Items");
		Sdk.Tools.Attach(	root.transform, 
							Race.raceRoot.transform,
							0, 
							0, 
							0, 
							0, 
							0, 
							0, 
							1, 
							1,
							1		);

		List<KeyValuePair<int, int>> dises = new List<KeyValuePair<int, int>>();
		
		for (int i = 0; i < 6; i++)
		{
			Racer racer = _Racers[i];
			RaceTrack path = Race.tracks[i];

			int fistItem = total;
			// racer.Setup returns a count for its track, and dises records each racer's range
			// (first, last]. For example, counts 3 and 2 give (0,3] and (3,5] with a total of 5.
			total += racer.Setup(path, i);

			dises.Add(new KeyValuePair<int, int>(fistItem, total));

			int[] frenz = {Race.cfg.frenzyLocs.v1, Race.cfg.frenzyLocs.v2};
			foreach (var loc in frenz)
			{
				// The float casts avoid integer division; the configured location in trackLength
				// units is mapped onto the path's own length, totlen.
				float ratio = (float)loc / (float)Race.cfg.trackLength;

				Vector3 pos, dir;
				path.GetPosOnPath(path.totlen * ratio, out pos, out dir);

				RaycastHit rh;
				if (Physics.Raycast(pos + Vector3.up * 1000, -Vector3.up, out rh, 2000, 1 << 8))
					pos.y = rh.point.y;

				GameObject prefab = Sdk.Tools.Load(@"P1/Maps/Scenes/scene029/Frenzier/Frenzier") as GameObject;
				GameObject go = Instantiate(prefab) as GameObject;
				Sdk.Tools.Attach(	go.transform, 
									root.transform,
									pos.x, 
									pos.y, 
									pos.z,  								
									0, 
									0, 
									0, 
									1,
									1,
									1);

				go.transform.rotation = Quaternion.LookRotation(dir, Vector3.up);								

				RaceItem item = go.AddComponent<RaceItem>();
				item.Setup(100);
			}
		}

		// itemStart and itemEnd are percentages of trackLength. With trackLength 1000, itemStart
		// 20 and itemEnd 80, items begin at 200 and splint is 1000*60/100/10 = 60 in integer
		// arithmetic. Item i therefore sits near 200 + 60i plus a queued offset.
		float start = Race.cfg.trackLength * Race.cfg.itemStart / 100f;

		int weights = 0;		

		foreach (var item in Race.cfgItems)
			weights += item.chances;

		int splint = Race.cfg.trackLength * (Race.cfg.itemEnd - Race.cfg.itemStart) / 100 / 10;

		for (int i = 0; i < Race.cfg.maxItem; i++)
		{				
			float dis = start + splint * i + getRandomInt(-splint, splint);			

			// calucate item type
			int rand = getRandomInt(1, weights);
			// Weighted pick: with chances 50, 30 and 20, weights is 100, and a value of 65 passes
			// 50 but not 80, so the second id is used; id stays -1 if the value exceeds weights.
			int id = -1;
			int start2 = 0;
			for (int j = 0; j < Race.cfgItems.Count; j++)
			{
				start2 += Race.cfgItems[j].chances;
				if (rand <= start2)
				{
					id = Race.cfgItems[j].id;
					break;
				}
			}

			// Tracks are chosen in proportion to their counts: with ranges (0,3] and (3,5], a
			// value of 4 selects track 1.
			int track = -1;
			rand = getRandomInt(1, total);
			for (int j = 0; j < _Racers.Count; j++)
			{
				if (rand > dises[j].Key && rand <= dises[j].Value)
				{
					track = j;
					break;
				}
			}

			GameObject prefab = Sdk.Tools.Load(@"P1/Maps/Scenes/scene029/Items/Item01/PfbItem") as GameObject;
			GameObject go = Instantiate(prefab) as GameObject;

			var path = Race.tracks[track];

			Vector3 pos, dir;
			path.GetPosOnPath(path.totlen * (dis / Race.cfg.trackLength), out pos, out dir);

			RaycastHit rh;
			if (Physics.Raycast(pos + Vector3.up * 1000, -Vector3.up, out rh, 2000, 1 << 8))
				pos.y = rh.point.y + 0.05f;

			Sdk.Tools.Attach(	go.transform, 
								root.transform,
								pos.x, 
								pos.y, 
								pos.z,  								
								0, 
								0, 
								0, 
								1,
								1,
								1);

			RaceItem item = go.AddComponent<RaceItem>();
			item.Setup(id);
		}
	}

	public void OnExit()
	{
		CancelInvoke();

		foreach (var racer in _Racers)
		{
			racer.CancelInvoke();
			Globals.mgrShadow.DelCaster(racer.GetComponent<RoleShadow>());
		}

		if (Race.fromGame)
			StartCoroutine("OnExitCleanup");
	}

	IEnumerator OnExitCleanup()
	{
		// Unloading and destroying wait until two frames have ended.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		Race.Unload();

		Destroy(gameObject);
		
		GameRoot.ShowGameRootObj();
		
		Race.OpenRacePanel();
	}

	public void OnRacerReachEnd(Racer racer)
	{
		var cam = Globals.mainCamera.GetComponent<RaceCamera>();
		// Only the first arrival switches the camera to done, because isRacing is false
		// afterwards; the race UI is told of every arrival.
		if (cam.isRacing())
			cam.OnRacerReachEnd();
		
		_USRace.OnRacerReachEnd();
	}

	public void NetOnMakeBetOK(int betId)
	{
		_USSelect.NetOnBetOK(betId);
	}

	public void NetOnRaceResult(int[] rands, int[] times)
	{
		// Switches from select to race: the select camera and UI are removed, and racers are built
		// if SetupSelect did not run. Each times entry is multiplied by 1/30, so 90 becomes 3.
		DestroyImmediate(Globals.mainCamera.GetComponent<RaceSelectCamera>());

		Transform parent = null;
		if (null != _USSelect)
		{
			parent = _USSelect.transform.parent;
			Destroy(_USSelect.gameObject);
		}

		if (null == _Racers)
		{
			SetupRacers();
		}

		for (int i = _Racers.Count, j = 0; j < i; j++)
		{
			_Racers[j].rank = _netRaceData.ranking[j];
			_Racers[j].supporters = _netRaceData.supporters[j];
			_Racers[j].time = times[j] * (1.0f / 30);
		}
		
		int sel = 0;
		if (_netRaceData.hasBet())
			sel = _netRaceData.betTrack;
					
		var cam = Globals.mainCamera.gameObject.AddComponent<RaceCamera>();		
		// These give a close 2 by 2 offset with slower damping. With bSync false the snap is left
		// to OnStartRace, which starts the camera 6 behind and 3 above.
		cam._Height = 2;
		cam._Distance = 2;
		cam._Damp = 2;
		cam.SetLookAt(_Racers[sel], false);

		parent = transform.Find(@"UI Root (2D)/Camera/Anchor");
		GameObject prefab = Sdk.Tools.Load(@"UI/Race/UIRace") as GameObject;
		GameObject go = NGUITools.AddChild(parent.gameObject, prefab);
		_USRace = go.GetComponent<USRace>();

		// The server's values are queued so getRandomInt replays them in order during
		// SetupRaceGame, and the queue is dropped afterwards.
		_qrand = new Queue<int>();
		foreach (var r in rands)
			_qrand.Enqueue(r);
		
		SetupRaceGame();

		_qrand = null;

		_USRace.Setup(_Racers);

		_State = State.kSTRacing;
	}
}
