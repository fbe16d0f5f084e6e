/*
 * Drives one match entry in a guessing list: two team icons and names, two time labels and a
 * countdown label whose meaning depends on a state number. SetCountDown compares the server time
 * with the support window and picks state 0 (not started), 1 (guessing open), 2 (ended) or 3
 * (already joined). SetCountDownState rewrites the labels, color and clickability for that state.
 * Every assignment to CD runs ChangeState, which draws the hh:mm:ss text and moves state 0 to 1
 * and state 1 to 2 when CD reaches zero. The GameObject name doubles as the entry's numeric id.
 */
using UnityEngine;

public class SportEvent  : MonoBehaviour {

    /// <summary>
    /// Receives the entry id, parsed from this GameObject's name.
    /// </summary>
    public delegate void  ClickEvent(int id);

    [SerializeField]  private UITexture leftIcon;
    [SerializeField]  private UITexture rightIcon;
    [SerializeField]  private UILabel leftName;
    [SerializeField]  private UILabel rightName;
    [SerializeField]  private UILabel matchTime;
    /// <summary>
    /// Times are in milliseconds: they are divided by 1000 for seconds and multiplied by 10,000 for
    /// DateTime ticks.
    /// </summary>
    private long _matchTime;
    [SerializeField]  private UILabel resultTime;
    private long _resultTime;
    private long _startSupportTime;
    private long _endSupportTime;
    [SerializeField]  private UILabel countDown;

    /// <summary>
    /// 0 not started, 1 guessing open, 2 ended, 3 joined; set through State or SetCountDownState.
    /// </summary>
    private int _state;
    private long _cd;

    public ClickEvent _clickEvent;

	public Texture LeftIcon  {
		
		get  
		{
			
			// When no texture widget is assigned, the getter returns null and the setter does
			// nothing.
			if (leftIcon) 
			{
				
				return leftIcon.mainTexture;
				
			}
			
			return null;
		}
		
		set  
		{
			
			if (leftIcon) 
			{
				leftIcon.mainTexture = value;
				// Resizes the widget to the new texture's dimensions.
				leftIcon.MakePixelPerfect();
			}
			
		}
		
	}
	
	
	public Texture RightIcon  {
		
		get  
		{
			
			if (rightIcon) 
			{
				
				return rightIcon.mainTexture;
				
			}
			
			return null;
		}
		
		set  
		{
			
			if (rightIcon) 
			{
				rightIcon.mainTexture = value;
				rightIcon.MakePixelPerfect();
			}
			
		}
	}

    public string LeftName
    {
        set
        {
            if (leftName)
            {

                    leftName.text = value;
            }
        }


    }
    public string RightName
    {
        set
        {
            if (rightName)
            {

                    rightName.text = value;
            }
        }


    }
    void SetMatchTime(string tag, long time)
    {
        if(matchTime)
        {
            // Treats time as milliseconds; 10,000 ticks make one millisecond, so 1500 ms becomes
            // 15,000,000 ticks.
            System.DateTime dt1970 = new System.DateTime(time*10000L);
            string str = tag;
            str += dt1970.ToString("MM月dd日 HH:mm");
            
            matchTime.text = str;
        }
    }
    public long MatchTime
    {
        get
        {
            return _matchTime;
        }
        set
        {
            _matchTime = value;
        }
    }
    void SetResultTime(string tag, long time)
    {
        if(resultTime)
        {
            System.DateTime dt1970 = new System.DateTime(time*10000L);
            string str = tag;
            str += dt1970.ToString("MM月dd日 HH:mm");
            resultTime.text = str;
        }
    }
    public long ResultTime
    {
        get
        {
            return _resultTime;
        }
        set
        {
            _resultTime = value;
        }
    }

    public long StartSupportTime
    {
        get
        {
            return _startSupportTime;
        }
        set
        {
            _startSupportTime = value;
        }
    }
    public long EndSupportTime
    {
        get
        {
            return _endSupportTime;
        }
        set
        {
            _endSupportTime = value;
        }
    }


    public string CountDown
    {
        set
        {
            if (countDown)
            {
                countDown.text = value;
            }
        }
    }

    public int State
    { 
        get
        {
            return _state;
        }
        set
        {
            _state = value;
        }
    }

    Color CountDownColor
    {
        set
        {
            if (countDown)
            {
                 countDown.color = value;
                 countDown.effectColor = value;
            }
        }
    }

    public void SetCountDown()
    {
        int state = 0;
        long clientTime = GameData.GetServerTime();
        if (clientTime < StartSupportTime)
        {
            state = 0;
            // CD is assigned before SetCountDownState below, so the ChangeState it triggers still
            // sees the previous State.
            CD = (StartSupportTime - clientTime) / 1000L;
        }
        else if (clientTime >= StartSupportTime && clientTime < EndSupportTime)
        {
            // Uses the object's name as id, the same id OnClick sends.
            int idx = Sdk.Tools.str2int(name);
            if (FlowersGuess.IsSupport(idx))
            {
                state = 3;
                CD = 0L;
            }
            else
            {
                state = 1;
                CD = (EndSupportTime - clientTime) / 1000L;
            }
        }
        else
        {
            state = 2;
            CD = 0L;
        }
        SetCountDownState(state);
    }

    public long CD
    {
        get
        {
            return _cd;
        }
        set
        {
            _cd = value;
            // Every write, even of an unchanged value, re-evaluates the state, so setting CD is
            // also how the display refreshes.
            ChangeState();
        }
    }

    void ChangeState()
    {
        switch (State)
        { 
            case 0:
                // Opening time reached: switch to state 1 and count the full support window, e.g.
                // a 7,200,000 ms window gives CD 7200.
                if (CD <= 0)
                {
                    SetCountDownState(1);
                    CD = (EndSupportTime - StartSupportTime)/1000L;
                }
                break;
            case 1:
                string text = "竞猜中 ";
                // Formats seconds as hh:mm:ss; CD 3725 gives 01:02:05.
                text += (CD / 3600).ToString().PadLeft(2,'0') +":";
                text += ((CD % 3600) / 60).ToString().PadLeft(2,'0') +":";
                text += (CD % 60).ToString().PadLeft(2,'0')+ "";
                CountDown = text;
                if (CD <= 0)
                {
                    // State changes before CD is zeroed, so the nested ChangeState lands in case 2
                    // and stops recursing.
                    SetCountDownState(2);
                    CD = 0L;
                }
                break;
            case 2:
                break;
            case 3:
                break;
            default:
                break;

        }
    }
    public void SetCountDownState(int iState)
    {
        // Defaults for every state are clickable and yellow; the cases below override them.
        collider.enabled = true;
        CountDownColor = FamilyState.yellow;
        State = iState;
        switch (iState)
        { 
            case 0:
                // Before the window opens the entry cannot be clicked.
                collider.enabled = false;
                countDown.text = "未开始";
                SetMatchTime("支持时间:", StartSupportTime);
                SetResultTime("支持结束时间:", EndSupportTime);
                break;
            case 1:
                // State 1 leaves the countdown text to ChangeState, which writes it on each CD
                // assignment.
                CountDownColor = FamilyState.red;
                SetMatchTime("支持结束时间:", EndSupportTime);
                SetResultTime("比赛时间:", MatchTime);
                break;
            case 2:
                countDown.text = "已结束";
                SetMatchTime("比赛时间:", MatchTime);
                SetResultTime("结果公布时间:", ResultTime);
                break;
            case 3:
                countDown.text = "已参加";
                SetMatchTime("比赛时间:", MatchTime);
                SetResultTime("结果公布时间:", ResultTime);
                break;
            default:
                break;

        }
    }

    void OnClick()
    {

        // Ignores clicks while a network request is still awaiting its result.
        if (GameData.httpSender.NetNeedWaitResult())
        return;
        if (_clickEvent != null)
        {
            // int.Parse throws if the name is not a number.
            _clickEvent(int.Parse(name));
        }
    }

}
