/// <summary>
/// A value of the main role that grows by addValue every cycle (ms) up to its maximum: stamina,
/// homeland produce and action points, copy map vigor. _myTime counts down to the next add; on
/// time out MainUI.MyGameListener gets the act (654 asks the server to add) and the server's
/// reply comes back through DisposeRequestResult. At the maximum the countdown stops
/// (_isStopTime) until the value drops again (listenCurValueReduce).
/// </summary>
public class AddValueByTime
{
    private Action act;
    private int maxValue;
    private int cycle;
    private string name;

    public MyTimeManager.MyTime _myTime;
    public bool _isStopTime = true;

    /// <param name="lastAddTime">server time (ms) of the last add</param>
    public AddValueByTime(Action act, int curValue, int maxValue, int addValue, int cycle, long lastAddTime, string name)
    {
        this.act = act;
        this.maxValue = maxValue;
        this.cycle = cycle;
        this.name = name;
        StartTime(curValue, lastAddTime);
    }

    /// <summary>
    /// Counts down to the next add, one cycle after lastAddTime; stops at the maximum.
    /// </summary>
    private void StartTime(int curValue, long lastAddTime)
    {
        if (curValue >= maxValue)
        {
            _isStopTime = true;
            if (_myTime != null)
            {
                MyTimeManager.GetInstance().RemoveTime(_myTime);
                _myTime = null;
            }
            return;
        }
        long passed = GameData.GetServerTime() - lastAddTime;
        long left = passed < 0 ? cycle : cycle - passed % cycle;
        if (_myTime == null)
            _myTime = new MyTimeManager.MyTime(left / 1000, new MainUI.MyGameListener((int)act, name, this));
        else
            _myTime.SetMyTime(left / 1000);
        MyTimeManager.GetInstance().AddTime(_myTime);
        _isStopTime = false;
    }

    /// <summary>
    /// Called when the value dropped below the maximum while the countdown was stopped: false
    /// starts it again from now.
    /// </summary>
    public void listenCurValueReduce(bool isStopTime)
    {
        if (isStopTime)
            return;
        StartTime(0, GameData.GetServerTime());
    }

    /// <summary>
    /// The server's answer to an add request: strData is the value after the add. The role's
    /// value is set to it and the next cycle starts.
    /// </summary>
    public void DisposeRequestResult(string strData, int act)
    {
        int value = Sdk.Tools.str2int(strData);
        Role role = GameData.mainRole;
        switch (this.act)
        {
            case Action.ACTION_USE_PHYSICAL_POWER:
                role.AddCurTl(value - role.CurTl, act, 1, name);
                break;
            case Action.ACTION_PETHOME_PRODUCT:
                role.PetHomeProducePoint = value;
                break;
            case Action.ACTION_PETHOME_ACTIVE:
                role.AddPetHomeActionValue(value - role.PetHomeActionValue, act, 1, name);
                break;
            case Action.ACTION_ADD_COPY_MAP_VIGOR:
                role.AddCurVigor(value - role.CurVigor, act, 1, name);
                break;
        }
        StartTime(value, GameData.GetServerTime());
    }
}
