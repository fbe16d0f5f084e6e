/*
 * Moves one racer along a RaceTrack path as a small state machine: Idle, then Running after Go,
 * then DoneRunning once the distance passes the track length (speed decays), then Done when it is
 * slow enough. SetupProps stores four level attributes and must come before Setup, which rolls
 * random base and boost speeds from the level tables and places the racer at the start of the
 * path. Trigger contacts with items change speed, tint and animation rate for two seconds, after
 * which OnItemDone puts them back. UI code reads disp, finished, done and localTime to rank the
 * racers.
 */
using UnityEngine;
using System;

public class Racer : MonoBehaviour
{
    enum State
    {
        kSTIdle,
        kSTRunning,
        kSTDoneRunning,             // cross line, free to slow
        kSTDone,                    // end of race, wait
    }

    private int                     _trackId = 1;
    private RaceTrack               _track;
    /// <summary>
    /// Current speed in world units per second, already scaled by RealSpeed; items change it and it
    /// decays after the finish line.
    /// </summary>
    private float                   _speed;

    /// <summary>
    /// Rolled speed before scaling; items add to it or multiply it, and OnItemDone rebuilds _speed
    /// from it.
    /// </summary>
    private float                   _baseSpeed;

    /// <summary>
    /// Distance travelled along the path; Update compares it with _track.totlen to detect the
    /// finish.
    /// </summary>
    private float                   _distance;
    /// <summary>
    /// Multiplier on _baseSpeed while the item with id 100 is active.
    /// </summary>
    private float                   _frenzy;
    
    /// <summary>
    /// Playback rates for the BattleRun animation in normal and boosted running; they are set from
    /// outside.
    /// </summary>
    private float                   _spdNormal;
    private float                   _spdFrenzy;

    private CharacterController _cc;
    private State               _State = State.kSTIdle;
    /// <summary>
    /// Holds realtimeSinceStartup from Go until the finish, then the elapsed real seconds of the
    /// run.
    /// </summary>
    private float               _localTime = 0f;

    /// <summary>
    /// Seconds spent in the current id-100 boost, capped at 2 in Update; drives the HUD progress
    /// bar.
    /// </summary>
    private float               _timeFrenzy = 0f;

    /// <summary>
    /// Id of the active item, or 0 for none; 100 marks the boost, which other items cannot replace.
    /// </summary>
    private int                 _itemApplied = 0;
    /// <summary>
    /// Set while an item has raised speed above 1.5 times base, so that camera-switch handlers can
    /// turn the speed-line effect back on.
    /// </summary>
    private bool                _speedLine = false;
    private int                 _rank;
    private int                 _supporters;
    private float               _time;       
    private UILabel             _uiSpeed;
    private UISprite            _uiFrenzy;
    private UILabel             _uiPercent;

    private RaceCamera          _raceCamera;

    private Props               _props;

    private string              _icon;

    public struct Props
    {
        public int              speed;
        public int              frenzy;
        public int              state;
        public int              luck;
    }

    public Props                props
    {
        get { return _props; }
    }

    public int  rank
    {
        get { return _rank; }
        set { _rank = value; }
    }

    public int  supporters
    {
        get { return _supporters; }
        set { _supporters = value; }
    }

    public float  time
    {
        get { return _time; }
        set { _time = value; }
    }

    public string  icon
    {
        get { return _icon; }
        set { _icon = value; }
    }
    
    public float localTime
    {
        get { return _localTime; }
    }

    public float spdNormal
    {
        get { return _spdNormal; }
        set { _spdNormal = value; }
    }
    
    public float spdFrenzy
    {
        get { return _spdFrenzy; }
        set { _spdFrenzy = value; }
    }

    // 0.0 -> 1.0
    public float disp
    {
        // Needs _track, so it is only valid after Setup. _distance stops growing at the finish, so
        // disp stays just above 1 for finished racers.
        get { return _distance/_track.totlen; }
    }

    public bool finished
    {
        get { return State.kSTDone == _State || State.kSTDoneRunning == _State; }
    }

    public bool done
    {
        get { return State.kSTDone == _State; }
    }

    public float speed
    {
        get { return _speed; }
    }

    /// <summary>
    /// Scales a table speed by 30 and by this track's length over the configured length, so a racer
    /// takes the same time on any track size. Example: spd 2, totlen 200, trackLength 100 gives 2 *
    /// 30 * 2 = 120.
    /// </summary>
    private float RealSpeed(float spd)
    {
        spd *= 30;
        spd *= _track.totlen / Race.cfg.trackLength;
        return spd;
    }

    private void Awake()
    {
        // Caches the controller used by UpdateMovement and resets the run state before any Setup
        // or Go.
        _cc = GetComponent<CharacterController>();

        _State = State.kSTIdle;
        _distance = 0f;
        _itemApplied = 0;
        _speedLine = false;
        
        animation.Play("BattleWait");
    }

    // Init from storage
    public void SetupProps(int att1, int att2, int att3, int att4)
    {
        // The attributes are 1-based level indices: Setup reads cfgLevels[att-1] and
        // cfgLevels[att], so each must be at least 1 and below the table length.
        _props.speed = att1;
        _props.frenzy = att2;
        _props.state = att3;
        _props.luck = att4;
    }

    /// <summary>
    /// Returns the rolled luck value; the other rolls are kept in _baseSpeed, _speed and _frenzy.
    /// </summary>
    public int Setup(RaceTrack track, int trackId)
    {
        _trackId = trackId;
        _track = track;

        RaceRoot rr = Race.raceRoot;

        int att1 = _props.speed;
        int att2 = _props.frenzy;
        int att3 = _props.state;
        int att4 = _props.luck;

        // Each attribute rolls a value between its previous level's table entry and its own; the
        // speed roll is read in hundredths.
        float race_speed = rr.getRandomInt(
            Race.cfgLevels[att1-1].speed,
            Race.cfgLevels[att1].speed
        )/100.0f;

        float frenzy_frac = rr.getRandomInt(
            Race.cfgLevels[att2-1].frenzy,
            Race.cfgLevels[att2].frenzy
        );
        
        float state_frac = rr.getRandomInt(
            Race.cfgLevels[att3-1].state,
            Race.cfgLevels[att3].state
        );
        
        int luck = rr.getRandomInt(
            Race.cfgLevels[att4-1].luck,
            Race.cfgLevels[att4].luck
        );

        // 根据状态值波动的速度值
        float adjust = race_speed * (state_frac - 50)/100;
        // A state roll of 50 is neutral, and above or below it scales speed and boost up or down.
        // Example: race_speed 3 and state 70 give adjust 3 * 20 / 100 = 0.6, so the base speed is
        // 3.6. The boost value gets the same percentage shift and then becomes a multiplier
        // through frenzySpeedFac / 100.
        float frenzy_adjust = frenzy_frac * (state_frac - 50)/100;

        // 总加油值
        _frenzy = Race.cfg.frenzySpeedFac*(frenzy_frac + frenzy_adjust) / 100;

        _baseSpeed = race_speed + adjust;                       // 基础速度
        _speed = RealSpeed(_baseSpeed);

        Vector3 pos, dir;
        // Puts the racer at distance 0 on the path, facing along it.
        _track.GetPosOnPath(0f, out pos, out dir);
        transform.rotation = Quaternion.LookRotation( dir, Vector3.up );

        RaycastHit hitInfo;
        // Casts down from 1000 units above against layer 8 only and snaps to the hit point plus
        // 0.05; on a miss the path height is kept.
        if ( Physics.Raycast( pos + Vector3.up * 1000, -Vector3.up, out hitInfo, 2000, 1 << 8))
        {
            pos.y = hitInfo.point.y + 0.05f;
        }

        transform.position = pos;

        return luck;
    }

    /// <summary>
    /// Resets distance and items and starts the run. It also stores the camera, which
    /// OnTriggerEnter, OnItemDone and the camera-watch handlers use, so those need Go to have run
    /// first.
    /// </summary>
    public void Go(RaceCamera cam)
    {
        _State = State.kSTRunning;
        _distance = 0f;
        _itemApplied = 0;
        animation["BattleRun"].speed = _spdNormal;
        animation.CrossFade("BattleRun");

        
        _raceCamera = cam;

        // speed, frenzy
        if (Race.raceRoot.betRacer == this)
        {
            // Only the racer that was bet on binds the HUD widgets; Update skips HUD work while
            // _uiFrenzy or _uiSpeed is null.
            Transform uiRace = Race.raceRoot.usRace.transform;
            _uiSpeed = uiRace.Find("Me/Speed").GetComponent<UILabel>();
            _uiFrenzy = uiRace.Find("Me/Progress").GetComponent<UISprite>();
            _uiPercent = uiRace.Find("Me/Percentage").GetComponent<UILabel>();

            _uiSpeed.gameObject.SetActive(true);
            _uiFrenzy.gameObject.SetActive(true);
            _uiPercent.gameObject.SetActive(true);

            uiRace.Find("Me/Rank").gameObject.SetActive(true);

            _uiFrenzy.fillAmount = 0;
            _uiPercent.text = "0%";
        }

        // Start time; Update turns it into elapsed seconds at the finish.
        _localTime = Time.realtimeSinceStartup;
    }

    public void Stop()
    {
        _State = State.kSTIdle;
        
        // Drops any pending OnItemDone, so a running item effect is not restored by the timer.
        CancelInvoke();
        animation.CrossFade("BattleWait");
    }

    public void ApplyColor(Color clr)
    {
        // Renderer.material gives each renderer its own material instance, so the tint affects
        // only this racer.
        Renderer [] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs )
        {
            r.material.color = clr;
        }
    }

    private void OnItemDone()
    {
        // Undoes an item: the ambient-light tint, base speed and normal animation rate, and the
        // speed lines if the camera follows this racer.
        ApplyColor( RenderSettings.ambientLight );
        _itemApplied = 0;
        _speed = RealSpeed(_baseSpeed);
        animation["BattleRun"].speed = _spdNormal;

        _speedLine = false;
        if (_raceCamera.target == this)
        {
            _raceCamera.EnableEmit(false, false);
        }
    }

    public void OnTriggerEnter(Collider col)
    {
        // Expects every trigger this racer touches to carry a RaceItem.
        int item_id = col.GetComponent<RaceItem>().id;
        
        // The boost item stays in the scene for other racers; any other item is removed on
        // contact.
        if (item_id != 100)     // 加强不消失
        {
            Destroy(col.gameObject);
        }

        // While a boost runs, other items are taken away but have no effect.
        if (_itemApplied == 100 && item_id != 100)
            return;

        // Cancels the pending restore so the new item gets a full two seconds.
        CancelInvoke();
        
        _itemApplied = item_id;

        if (item_id == 100)    // 加强
        {
            ApplyColor( Color.green );
            Invoke("OnItemDone", 2);

            _speed = RealSpeed(_baseSpeed * _frenzy);
            
            animation["BattleRun"].speed = _spdFrenzy;
            _timeFrenzy = 0;
        }
        else
        {
            // Item configs are indexed by id minus 1.
            Race.ItemConfig ic = Race.cfgItems[col.GetComponent<RaceItem>().id - 1];
            // speedFac is in tenths added to the base speed. Example: speedFac 15 adds 1.5, and a
            // negative value slows the racer.
            _speed = RealSpeed(_baseSpeed + ic.speedFac/10f);
                
            if (ic.speedFac > 0)
            {
                Invoke("OnItemDone",2);
                ApplyColor( new Color(1f, 0.25f, 1f, 1) );
            }
            else
            {
                Invoke("OnItemDone",2);
                ApplyColor( Color.blue );
            }
            
        }
            
        // RealSpeed is linear, so this is the plain speed ratio. A boost with _frenzy 2 gives 2,
        // which turns speed lines on; speedFac 15 on base 3 gives 4.5 / 3 = 1.5, which does not.
        float ratio = _speed/RealSpeed(_baseSpeed);

        if (_raceCamera.target == this &&
            ratio > 1.5f &&
            _raceCamera.isRacing())
        {
            _speedLine = true;
            _raceCamera.EnableEmit(true, false);
        }
    }

    public void OnCameraWatchMe()
    {
        // When the camera switches to this racer, speed lines come back only if a fast item is
        // still running.
        if (_speedLine && _raceCamera.isRacing())
        {
            _raceCamera.EnableEmit(true, true);
        }
    }
    
    public void OnCameraWatchOther()
    {
        _raceCamera.EnableEmit(false, true);
    }

    private void UpdateMovement(Vector3 distance)
    {
        // The vertical part of the controller's current velocity is kept only when it points down.
        // An extra 100 * deltaTime of downward speed is added and turned into displacement, and
        // CharacterController.Move resolves contact with the ground.
        distance = Sdk.Tools.getPerpendicular( distance, Vector3.up );

        // ApplyGravityAndJumping
        float masterSpeed = Mathf.Min( 0, Vector3.Project( _cc.velocity, Vector3.up ).y );
        Vector3 forces = Vector3.up * masterSpeed - Vector3.up * 100 * Time.deltaTime;

        distance = distance + forces * Time.deltaTime;

        _cc.Move( distance );
    }

    void    Update()
    {
        if (null != _uiFrenzy)
        {
            // The bar drains from full to empty over the 2-second boost. Example: after 0.5 s,
            // fillAmount is 0.75 and the label shows 75%.
            if (_itemApplied == 100)
            {
                _timeFrenzy = Mathf.Min(2, _timeFrenzy + Time.deltaTime);
                _uiFrenzy.fillAmount = 1 - _timeFrenzy / 2;
                _uiPercent.text = Mathf.RoundToInt(_uiFrenzy.fillAmount * 100) + "%";
            }
            else
            {
                _uiPercent.text = "0%";
            }
        }


        if (_State == State.kSTRunning)
        {
            float step = _speed * Time.deltaTime;
            _distance += step;

             
            // check done
            if (_distance > _track.totlen)
            {
                // Leaving Running here means OnRacerReachEnd is called once, and _localTime
                // becomes the elapsed seconds used for ranking.
                _localTime = Time.realtimeSinceStartup - _localTime;
                _State = State.kSTDoneRunning;
                Race.raceRoot.OnRacerReachEnd(this);
                animation["BattleRun"].speed = 1;
            }
            else
            {  
                Vector3 pos, dir;
                _track.GetPosOnPath(_distance, out pos, out dir);
                // Lowers the path point by the track's groundOffset minus 0.02 before moving
                // there.
                pos.y -= _track.groundOffset - 0.02f;

                // Moves by the difference instead of setting the position, so collisions and
                // gravity still apply.
                UpdateMovement(pos - transform.position);

                transform.rotation = Quaternion.LookRotation(dir, Vector3.up );
            }

            // State is checked again because the racer may have finished earlier in this frame.
            if (null != _uiSpeed && _State == State.kSTRunning)
            {
                _uiSpeed.text = string.Format("{0}km/h", Mathf.RoundToInt(_speed));
            }
        }
        
        if (_State == State.kSTDoneRunning)
        {
            // Each frame speed loses 1.5 * deltaTime of itself. Example: at 60 fps, speed 120
            // drops by 2.5% to 117, and below 2 the racer stops.
            _speed = Mathf.Lerp(_speed, 0.0f, Time.deltaTime * 1.5f);
            if (_speed < 2f)
            {
                _State = State.kSTDone;
                _cc.Move( Vector3.zero );
                animation.CrossFade("BattleWait");
            }
            else
            {
                float step = _speed * Time.deltaTime;

                Vector3 pos, dir;
                _track.GetPosOnPath(_distance, out pos, out dir);

                // _distance no longer advances, so the racer keeps moving straight along the
                // direction at the finish point.
                UpdateMovement( dir * (_speed * Time.deltaTime) );

                transform.rotation = Quaternion.LookRotation( dir, Vector3.up );
            }
        }
    }
}
