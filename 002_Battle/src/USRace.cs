/*
 * Runs the race HUD. After a countdown it tells raceRoot to start the race, then shows one row
 * (icon, name, rank) and one minimap sprite per racer. Setup picks one of two layouts: with a bet,
 * the racer bet on uses the fixed "Me" panel and the others use cloned rows; without one, every
 * racer uses a cloned row. Each LateUpdate scores and sorts the racers, moves the minimap sprites
 * and rows, and schedules the race end once every racer is done. Other racers' rows are shown by
 * OnRaceStart and hidden by OnRacerReachEnd, and clicking a row moves the camera to that racer.
 */
using UnityEngine;
using System.Collections.Generic;  

public class USRace : MonoBehaviour {

    /// <summary>
    /// Vertical spacing between rows in UI units; it is negative, so each later row sits lower.
    /// </summary>
    const float kYOffset = -72;

    struct LRacer
    {
        public Racer   racer;
        public UILabel rank;

        public Transform uiRacer;
        
        public UISprite mapSprite;
    }

    /// <summary>
    /// Done count last acted on, so OnRaceEnd is scheduled only once.
    /// </summary>
    private int                 _AllDone = 0;
    private int                 _Counting = 0;
    /// <summary>
    /// Y position of the first row slot.
    /// </summary>
    private float               _RacerY = 0;
    LRacer[]                    _Racers;
    /// <summary>
    /// Rank order as a string of 1-based racer numbers, compared with the order of each frame.
    /// </summary>
    string                      _RankStr = "";
    /// <summary>
    /// Pairs of racer index and score; LateUpdate sorts them by descending score.
    /// </summary>
    KeyValuePair<int, float>[]  _Ranks;

    void Start()
    {
        USEventListener.Get( transform.Find("Skip").gameObject).onClick += OnRaceSkip;

        _Counting = 3;
        // Starts the countdown two seconds after the HUD appears.
        Invoke("Counting", 2);
    }

    void Counting()
    {
        // Shows Counting/mt3, then mt2, then mt1, one second apart, then hides the countdown and
        // calls OnGo, about five seconds after Start.
        if (_Counting > 0)
        {
            Transform t = transform.Find("Counting/mt" + _Counting);
            if (null != t)
            {
                t.GetComponent<Race321>().gameObject.SetActive(true);
            }

            _Counting--;
            Invoke("Counting",1);
        }
        else
        {
            transform.Find("Counting").gameObject.SetActive(false);
            Race.raceRoot.OnGo();
        }
    }

    void    OnRacerClick(USEventListener sender)
    {
        RaceCamera  cam = Globals.mainCamera.GetComponent<RaceCamera>();
        // Clicks only work while racing. The old target is told first, so it can turn off its
        // speed lines, and then the new one can turn its own back on.
        if (cam.isRacing())
        {
            Racer   rr = sender.parameter as Racer;
            if (cam.target != rr)
            {
                cam.target.OnCameraWatchOther();
                cam.SetLookAt(rr, true);
                rr.OnCameraWatchMe();
            }
        }
    }

    void    SetupNobet(List<Racer> Racers)
    {
        int iRacerZ    = Racers.Count;
        // With no bet, the "Me" panel is not used; every racer gets a row cloned from the "Racer"
        // template.
        transform.Find("Me").gameObject.SetActive(false);

        Transform t = transform.Find("Racer");
              
        _RacerY = t.localPosition.y;
        // With kYOffset -72 this raises the first slot by 92 units.
        _RacerY -= kYOffset - 20;

        Transform tz = transform.Find("Racemap");

        UIAtlas at = tz.Find("Minimap").GetComponent<UISprite>().atlas;
        
        for (int i = 0; i < iRacerZ; ++i)
        {
            GameObject go = t.gameObject;
            // Row 0 reuses the template object and the other rows are clones of it.
            if (i != 0)         // 自己用base
            {
                go = NGUITools.AddChild(gameObject, go);
            }
            Vector3 v3 = go.transform.localPosition;
            // Row i sits at _RacerY - 72 * i.
            v3.y = _RacerY + kYOffset * i;
            go.transform.localPosition = v3;

            _Ranks[i] = new KeyValuePair<int, float>(i, 0);
            // The starting order "123..." matches the starting _Ranks, which keep list order.
            _RankStr += i + 1;

            _Racers[i].racer = Racers[i];
            _Racers[i].uiRacer = go.transform;
            _Racers[i].uiRacer.Find("Icon").GetComponent<UITexture>().mainTexture = Sdk.Tools.Load(Racers[i].icon, null) as Texture;
            _Racers[i].uiRacer.Find("Name").GetComponent<UILabel>().text = Racers[i].name;
            _Racers[i].rank = _Racers[i].uiRacer.Find("Rank").GetComponent<UILabel>();
            _Racers[i].rank.text = (i+1).ToString();

            
            // The click target is the row's "bg" child, and its parameter tells OnRacerClick which
            // racer to follow.
            USEventListener cli = USEventListener.Get( _Racers[i].uiRacer.transform.Find("bg").gameObject );
            cli.onClick += OnRacerClick;
            cli.parameter = _Racers[i].racer;

            // add minimap
            UISprite sp = NGUITools.AddChild<UISprite>( tz.gameObject );
            // One minimap sprite per racer, with sprite names numbered from 77 by list index.
            _Racers[i].mapSprite = sp;
            sp.atlas = at;
            sp.spriteName = "menubg_sts" + (77 + i).ToString();
            sp.depth = 1 + i;
            sp.MakePixelPerfect();
        }
    }

    /// <summary>
    /// The racer bet on takes the "Me" panel and the others share count - 1 rows: the template plus
    /// count - 2 clones. Example: 6 racers give 4 clones plus the template, making 5 rows.
    /// </summary>
    void    SetupHasBet(List<Racer> Racers)
    {
        int iRacerZ    = Racers.Count;

        Transform t = transform.Find("Racer");
        _RacerY = t.localPosition.y;

        List<Transform> ia = new List<Transform>();
        ia.Add(t);
        iRacerZ = Racers.Count - 1 - 1;     // 除去自己，其中1个用base，另一个在update删掉
        
        for (int i = 0; i < iRacerZ; ++i)
        {
            GameObject go = NGUITools.AddChild(gameObject, t.gameObject);
            Vector3 v3 = go.transform.localPosition;
            v3.y = _RacerY + kYOffset * (i + 1);
            go.transform.localPosition = v3;
            ia.Add(go.transform);
        }
        iRacerZ    = Racers.Count;

        Transform tz = transform.Find("Racemap");

        UIAtlas at = tz.Find("Minimap").GetComponent<UISprite>().atlas;

        // Racer.Go turns these widgets on again for the racer bet on.
        transform.Find("Me/Speed").gameObject.SetActive(false);
        transform.Find("Me/Progress").gameObject.SetActive(false);
        transform.Find("Me/Percentage").gameObject.SetActive(false);
        transform.Find("Me/Rank").gameObject.SetActive(false);

        int      rc = 0;
        _RankStr = "";
        for (int i = 0; i < iRacerZ; ++i)
        {
            _Ranks[i] = new KeyValuePair<int, float>(i, 0);
            _RankStr += i + 1;

            _Racers[i].racer = Racers[i];
            // Rows are handed out in list order, and rc skips over the racer bet on.
            if (Racers[i] == Race.raceRoot.betRacer)
            {
                _Racers[i].uiRacer = transform.Find("Me");
            }
            else
            {
                _Racers[i].uiRacer = ia[rc];

                rc++;
            }
            _Racers[i].uiRacer.Find("Icon").GetComponent<UITexture>().mainTexture = Sdk.Tools.Load(Racers[i].icon, null) as Texture;
            _Racers[i].uiRacer.Find("Name").GetComponent<UILabel>().text = Racers[i].name;
            _Racers[i].rank = _Racers[i].uiRacer.Find("Rank").GetComponent<UILabel>();
            _Racers[i].rank.text = (i+1).ToString();


            USEventListener cli = USEventListener.Get( _Racers[i].uiRacer.transform.Find("bg").gameObject );
            cli.onClick += OnRacerClick;
            cli.parameter = _Racers[i].racer;

            // add minimap
            UISprite sp = NGUITools.AddChild<UISprite>( tz.gameObject );
            _Racers[i].mapSprite = sp;
            sp.atlas = at;
            sp.spriteName = "menubg_sts" + (77 + i).ToString();
            sp.depth = 1 + i;
            sp.MakePixelPerfect();
        }
    }

    public void  Setup(List<Racer> Racers)
    {
        int iRacerZ    = Racers.Count;
        // Both arrays are sized to the racer count here, before a setup variant fills them.
        _Racers = new LRacer[iRacerZ];
        _Ranks = new KeyValuePair<int, float>[iRacerZ];

        Racer bet = Race.raceRoot.betRacer;
        if (null != bet)
        {
            SetupHasBet(Racers);         
        }
        else
        {
            SetupNobet(Racers);
        }

        // Every row except the one for the racer bet on stays hidden until OnRaceStart.
        for (int i = 0; i < iRacerZ; ++ i)
        {
            if (_Racers[i].racer != bet)
            {
                _Racers[i].uiRacer.gameObject.SetActive(false);
            }
        }
    }

    void    LateUpdate()
    {
        int DoneCount = 0;

        // 更新名次
        int   Len = _Racers.Length;
        for (int i = 0; i < Len; ++i)
        {
            Racer racer = _Racers[i].racer;
            float realDir = racer.disp;
            if (racer.finished)
            {
                // A finished racer scores 100 minus its elapsed seconds on top of disp, which is
                // about 1 at most while running. A finisher therefore outranks any runner while
                // its time stays under about 99 s, and faster finishers rank higher. Example:
                // finishing in 30 s gives about 71, in 35 s about 66.
                realDir += 100f - racer.localTime;
            }
            _Ranks[i] = new KeyValuePair<int, float>(i, realDir);

            if (_Racers[i].racer.done)
            {
                DoneCount++;
            }
        }
        // OnRaceEnd is scheduled 0.25 s after the first frame in which every racer is done.
        if (_AllDone != DoneCount && DoneCount == _Racers.Length)
        {
            _AllDone = DoneCount;
            
            Invoke("OnRaceEnd", 0.25f);
        }

        // Descending score, so _Ranks[0] is the leader.
        System.Array.Sort(_Ranks, delegate(KeyValuePair<int, float> a, KeyValuePair<int, float> b) { return b.Value.CompareTo(a.Value); });
        string Str = "";
        for (int i = 0; i < Len; ++i)
        {
            Str += (1 + _Ranks[i].Key).ToString();
        }
        
        UpdateMinimap();
        // UpdateRanks runs whenever the order string of this frame differs from _RankStr.
        if (_RankStr != Str)
        {
            UpdateRanks();
        }
    }
    
    public  void    OnRaceStart()
    {  
        int Len = _Racers.Length;
        for (int i = 0; i < Len; ++ i)
        {
            if (_Racers[i].racer != Race.raceRoot.betRacer)
            {
                _Racers[i].uiRacer.gameObject.SetActive(true);
            }
        }
    }

    public  void    OnRacerReachEnd()
    {
        int Len = _Racers.Length;
        for (int i = 0; i < Len; ++ i)
        {
            if (_Racers[i].racer != Race.raceRoot.betRacer)
            {
                _Racers[i].uiRacer.gameObject.SetActive(false);
            }
        }
    }

    void    OnRaceEnd()
    {
        // Hands this HUD transform to raceRoot.
        Race.raceRoot.OnRaceEnded(transform);
    }

    void    OnRaceSkip(USEventListener sender)
    {
        // Cancels a pending countdown step or OnRaceEnd, then ends the race at once.
        CancelInvoke();
        Race.raceRoot.OnRaceEnded(transform);
    }

    void    UpdateRanks()
    {
        float y = _RacerY;

        Racer bet = Race.raceRoot.betRacer;

        int Len = _Ranks.Length;
        for (int i = 0; i < Len; ++ i)
        {
            int ri = _Ranks[i].Key;
            // Labels carry 1-based rank positions.
            _Racers[ri].rank.text = (i+1).ToString();
            
            Transform  transi   = _Racers[ri].uiRacer;
            // Rows that are not the "Me" panel stack from _RacerY downward in rank order. The
            // fixed "Me" panel does not take a slot.
            if (_Racers[ri].racer != bet)
            {
                Vector3 v3 = transi.transform.localPosition;
                v3.y = y;
                transi.transform.localPosition = v3;

                y += kYOffset;
            }
        }
    }

    void           UpdateMinimap()
    {
        int Len = _Racers.Length;

        Vector3 position, forward;

        for (int i = 0; i < Len; ++ i)
        {
            int ri = _Ranks[i].Key;
            // Puts each sprite at the racer's fraction of the map track.
            Race.mapTrack.GetPosOnPathByRatio(_Racers[ri].racer.disp, out position, out forward);
            _Racers[ri].mapSprite.transform.localPosition = position;
            // The leader gets depth 9 and each following racer one less, so leaders are drawn
            // above the others.
            _Racers[ri].mapSprite.depth = 9 - i;            
        }
    }
}
