/*
 * Shows the result screen after a race. Awake fills the currency labels, the rank rows, a title
 * with the bet racer's place and the race-level label, then reveals the rank panel one second
 * later. The claim button sends a prize request. The network reply reaches NetOnGetPrizeOK through
 * raceRoot.usAward, set in Start; it credits the prize and swaps the button for the info panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class USRaceAward : MonoBehaviour {

    UIPanel     _rankPanel;
    
	void Awake()
    {
        GameObject go = transform.Find("Fixed/Close").gameObject;
        USEventListener.Get( go ).onClick += OnExit;

        go = transform.Find("Ranks/AcceptAward").gameObject;
        go.SetActive(true);
        USEventListener.Get( go ).onClick += OnGetPrize;

        go = transform.Find("Ranks/Info").gameObject;
        go.SetActive(false);

        int money, diamond, diamond_bound;
        // Outside the main game the currency labels show zero.
        if (Race.fromGame)
        {
            money = GameData.mainRole.Money;
            diamond = GameData.mainRole.Diamond;
            diamond_bound = GameData.mainRole.DiamondOfBind;
        }
        else
        {
            money = 0;
            diamond = 0;
            diamond_bound = 0;
        }

        UILabel lbl = transform.Find("Fixed/Money/Label").GetComponent<UILabel>();
        lbl.text = money.ToString();

        lbl = transform.Find("Fixed/Diamond/Label").GetComponent<UILabel>();
        lbl.text = diamond.ToString();

        lbl = transform.Find("Fixed/Diamond-bound/Label").GetComponent<UILabel>();
        lbl.text = diamond_bound.ToString();

        Racer[] rs = Race.raceRoot.racers.ToArray();

        // Ascending rank, so rs[0] is first place; ranks are 1-based.
        System.Array.Sort(rs, delegate(Racer a, Racer b) { return a.rank.CompareTo(b.rank); });

        Transform t = transform.Find("Ranks/Grid");
 
        // Must run before the loop: it decides which grid child object receives each place.
        ReorderItemByRank(t);

        int  rc = rs.Length;
        for (int i = 0; i < rc; ++i)
        {
            Transform t2 = t.GetChild(i);

            Racer r = rs[i];
            t2.Find("numb-fans").GetComponent<UILabel>().text = r.supporters.ToString();
            // The prize table holds 6 entries per race type, indexed by place. Example: race type
            // 1, third place reads entry 6 + 2 = 8.
            t2.Find("numb-prize").GetComponent<UILabel>().text = Race.cfgPrizes[ 6 * RaceRoot.raceType + i ].ToString();
            t2.Find("Icon").GetComponent<UITexture>().mainTexture = Sdk.Tools.Load(r.icon, null) as Texture;
            t2.Find("Rank").GetComponent<UILabel>().text = (i + 1).ToString();
        }

        lbl = transform.Find("Ranks/Title").GetComponent<UILabel>();

        Racer bet = Race.raceRoot.betRacer;
        // Ranks 1 and 2 get the congratulating form of the title.
        if (bet.rank < 3)
        {
            lbl.text = string.Format("恭喜！{0}获得第{1}名", bet.name, bet.rank);
        }
        else
        {
            lbl.text = string.Format("{0}获得第{1}名", bet.name, bet.rank);
        }

        _rankPanel = transform.Find("Ranks").GetComponent<UIPanel>();
        _rankPanel.gameObject.SetActive(false);

        lbl = transform.Find("Fixed/lvTitle").GetComponent<UILabel>();
        if (RaceRoot.raceType == 0)
        {
            lbl.text = "初级场";
        }
        else
        {
            lbl.text = "高级场";
        }

        Invoke("ShowRanks", 1f);
	}

    void Start()
    {
        Race.raceRoot.usAward = this;
    }

    void ShowRanks()
    {
        _rankPanel.gameObject.SetActive(true);

    }

    void    OnExit(USEventListener sender)
    {
        CancelInvoke();
        Race.raceRoot.OnExit();
    }

    void OnGetPrize(USEventListener sender)
    {
        // Ignores clicks while an earlier request is still waiting for a result.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return;
        }

        Race.RequestGetPrize(RaceRoot.netRaceData.betId);
    }

    // Network Reponse On Get Prize OK
    public void NetOnGetPrizeOK()
    {
        // Same table index as the rows, using the bet racer's 1-based rank minus 1.
        int prize = Race.cfgPrizes[6*RaceRoot.raceType + Race.raceRoot.betRacer.rank-1];
        
        GameData.mainRole.AddMoney(prize, 1706, 1, "Race.prize");

        UILabel lbl = transform.Find("Fixed/Money/Label").GetComponent<UILabel>();
        lbl.text = GameData.mainRole.Money.ToString();

        GameObject go = transform.Find("Ranks/AcceptAward").gameObject;
        go.SetActive(false);        
        go = transform.Find("Ranks/Info").gameObject;
        go.SetActive(true);
    }

    /// <summary>
    /// Detaches every child and swaps the first entry with the one at the bet racer's place.
    /// Re-parenting in list order appends the children back as siblings in that order. Example:
    /// rank 3 gives [c2, c1, c0, c3, ...], so the original first child is filled with third place.
    /// Reposition then lays the grid out again.
    /// </summary>
    void    ReorderItemByRank(Transform grid)
    {
        Racer bet = Race.raceRoot.betRacer;
        int rank = bet.rank - 1;


        List<Transform> ct = Sdk.Tools.getChildList(grid);
        foreach (Transform  t in ct)
        {
            t.parent = grid.parent;
        }

        Transform t1 = ct[0];
        ct[0] = ct[rank];
        ct[rank] = t1;

        int c = ct.Count;
        for (int i = 0; i < c; ++ i)
        {
            ct[i].parent = grid;
        }

        grid.GetComponent<UIGrid>().Reposition();
    }
}
