/*
 * Builds the race result screen. Awake sorts the racers by rank, fills one grid row per racer,
 * poses the top three models with win and wait animations, and hides the rest. It shows the rank
 * panel two seconds later through Invoke. Leaving by the close button or going to the prize screen
 * cancels that pending Invoke first.
 */
using UnityEngine;
using System;

public class USRaceResult : MonoBehaviour
{
	private void OnExit(USEventListener sender)
	{
		// Cancels the delayed ShowResult so it cannot run after exit.
		this.CancelInvoke();
		Race.raceRoot.OnExit();
	}

	private void Awake()
	{
		GameObject o = transform.Find("Close/Close").gameObject;
		USEventListener.Get(o).onClick += OnExit;

		o = transform.Find("Ranks/Award").gameObject;
		// The award button is live only if the player placed a bet; otherwise it is hidden.
		if( RaceRoot.netRaceData.hasBet() )
		{
			USEventListener.Get(o).onClick += this.OnGoGetPrize;
		}
		else
		{
			o.gameObject.SetActive(false);
		}

		Racer[] rs = Race.raceRoot.racers.ToArray();
		// The sort is by ascending rank, so rank 1 lands at index 0.
		System.Array.Sort(rs, delegate( Racer a, Racer b) { return a.rank.CompareTo(b.rank);} );
		_numb1 = rs[0];

		Transform parent = transform.Find("Ranks/Grid");
		int numb = rs.Length;
		for( int i = 0; i < numb; ++i )
		{
			// Row i of the grid shows the racer ranked i+1, so the grid needs at least as many
			// children as there are racers.
			Transform cell = parent.GetChild(i);
			Racer r = rs[i];
			cell.Find("Name").GetComponent<UILabel>().text = r.name;
			cell.Find("numb-fans").GetComponent<UILabel>().text = r.supporters.ToString();
			cell.Find("numb-rank").GetComponent<UILabel>().text = r.rank.ToString();
			// The time is shown with two digits on each side of the point, so 7.5 gives "07.50秒".
			cell.Find("numb-time").GetComponent<UILabel>().text = string.Format("{0:00.00}秒", r.time);
			cell.Find("Icon").GetComponent<UITexture>().mainTexture = Sdk.Tools.Load(r.icon) as Texture;
			r.Stop();
			r.ApplyColor(Color.white);
		}


		// Indexes 0 to 5 are used below, so this screen expects at least six racers.
		rs[0].transform.position = new Vector3(15.74664f, 5.003665f, 43.69185f);
		rs[0].transform.rotation = Quaternion.Euler(0.0f, 15.89248f, 0.0f);
		rs[1].transform.position = new Vector3(18.70258f, 3.438666f, 42.3089f); 
		rs[1].transform.rotation = Quaternion.Euler(0.0f, 15.89248f, 0.0f);
		rs[2].transform.position = new Vector3(12.75359f, 2.705583f, 44.92276f);
		rs[2].transform.rotation = Quaternion.Euler(0.0f, 15.89248f, 0.0f);
		rs[3].gameObject.SetActive(false);
		rs[4].gameObject.SetActive(false);
		rs[5].gameObject.SetActive(false);
		rs[0].animation.Play("BattleWin", PlayMode.StopAll);
		rs[1].animation.Play("BattleWait", PlayMode.StopAll);
		rs[2].animation.Play("BattleWait", PlayMode.StopAll);

		_rankPanel = transform.Find("Ranks").GetComponent<UIPanel>() as UIPanel;
		_rankPanel.gameObject.SetActive(false);


		UILabel lv = transform.Find("Close/lvTitle").GetComponent<UILabel>();
		if( RaceRoot.raceType == 0 )
		{
			lv.text = "初级场";
		}
		else
		{
			lv.text = "高级场";
		}

		// The rank panel stays hidden for two seconds while the podium scene plays.
		this.Invoke("ShowResult", 2f);
	}

	private void OnGoGetPrize(USEventListener sender)
	{
		// Switches the camera to its award setup, adds the UIAward prefab under the same parent,
		// then destroys this screen.
		this.CancelInvoke();
		Camera c = Globals.mainCamera;
		c.GetComponent<RaceAwardCamera>().Setup4Award();
		Transform parent = transform.parent;
		GameObject o = Sdk.Tools.Load("UI/Race/UIAward") as GameObject;
		o = NGUITools.AddChild(parent.gameObject, o);
		UnityEngine.GameObject.Destroy(this.gameObject);
	}

	private void ShowResult()
	{
		this._rankPanel.gameObject.SetActive(true);
	}
	
	private Racer _numb1;
	private UIPanel _rankPanel;
}
