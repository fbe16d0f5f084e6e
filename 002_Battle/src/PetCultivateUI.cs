/*
 * Runs the pet cultivation panel. It lists six cultivation attributes as current/max values, shows
 * the cost of the next attempt and the player's currency balances, and sends a cultivation request
 * on click. SetCurrentPet only flags a change; Start or Update then redraws the rows on the next
 * frame. A click must pass a cap check and a diamond check before NetRequestCultivate sends action
 * 1014 and sets isSending, which blocks clicks until the callback clears it. On success the
 * callback applies the returned gains, charges the cost, raises the daily count and sets
 * isParentWillChange. A static reference to the first instance lets the nested listener reach it.
 */
using UnityEngine;
using Sdk;


public class PetCultivateUI : MonoBehaviour, NetListener, NetListenerEx {

    private const string TAG = "PetCultivateUI ";


    /// <summary>
    /// Set by the first instance to wake and cleared by Close; MyGameListener works only through
    /// this reference.
    /// </summary>
    private static PetCultivateUI _selfUI;

    private GameObject contentObj;
    private UILabel cultivateSpentLab;

    private Pet currentPet;
    /// <summary>
    /// Set by SetCurrentPet and consumed by Start or Update, so the rows redraw once per pet
    /// change.
    /// </summary>
    private bool isPetChanged;

    private bool isNoAlertCultivate;
    /// <summary>
    /// Becomes true after a successful cultivation. PostParentChange exposes it, and ParentHaveGot
    /// flips it.
    /// </summary>
    private bool isParentWillChange;

    private bool isCanCultivate = false;
    private bool isSending;
    /// <summary>
    /// 设置当前宠物信息
    /// </summary>
    /// <param name="pet"></param>
    public void SetCurrentPet(Pet pet)
    {
        currentPet = pet;
        isCanCultivate = IsCanCultivate();
        isPetChanged = true;
    }

    public bool PostParentChange()
    {
        return isParentWillChange;
    }
    /// <summary>
    /// Flips the flag rather than clearing it. Called once after PostParentChange returned true, it
    /// resets the flag to false; called when the flag is false, it sets it to true.
    /// </summary>
    public void ParentHaveGot()
    {
        isParentWillChange = !isParentWillChange;
    }

    //被取消
    public void Close()
    {
        _selfUI = null;
    }

	void Awake()
	{
        if (_selfUI == null)
        {
            _selfUI = this;
        }
		// Only direct children are searched, matched by exact name.
		foreach(Transform transform in gameObject.transform)
		{
			if(transform.name.Equals("Child-Content"))
			{
				contentObj = transform.gameObject;
			}
			else if(transform.name.Equals("Label-Spend"))
			{
				cultivateSpentLab = transform.GetComponent<UILabel>();
			}
			else if(transform.name.Equals("Child-asset"))
			{
				assetsObj = transform.gameObject;
			}
		}
	}

    void ChangeSpend()
    {
        if (currentPet != null)
        {
            // The cost depends on how many cultivations the player has already done today.
            int spendValue = Pet.GetCultivateSpend(GameData.mainRole.DailyPetCultivateTimes);
            if (spendValue == 0)
            {
                // A cost of zero is shown with a coloured "free" tag in NGUI colour markup.
                cultivateSpentLab.text = spendValue + "[e30c0c](免费)[-]";
                
            }
            else{
                cultivateSpentLab.text = spendValue.ToString();
            }
        }
    }

    GameObject assetsObj;
    void UpdateAssets()
    {
        if (assetsObj != null)
        {
            GameObject mAsset = null;
            GameObject mLabelObj;
            // Children are fetched as "Child-0", "Child-1" and so on. Slot 0 shows diamonds, slot
            // 1 bound diamonds and slot 2 money; any further slot is looked up but left unchanged.
            for (int i = 0; i < assetsObj.transform.childCount; i++)
            {
                mAsset = Tools.findObjInChild(assetsObj, "Child-" + i);
                mLabelObj = Tools.findObjInChild(mAsset, "Label");
                if (i == 0)
                {
                    Tools.setLabelText(mLabelObj, GameData.mainRole.Diamond + string.Empty);
                }
                else if (i == 1)
                {
                    Tools.setLabelText(mLabelObj, GameData.mainRole.DiamondOfBind + string.Empty);
				}else if (i == 2)
				{
					Tools.setLabelText(mLabelObj, GameData.mainRole.Money+string.Empty);
                }
            }
        }
    }

    void InitViewInfo()
    {
        if (currentPet != null)
        {
            // Rows 0 to 5 inclusive, one per cultivation type, each with an empty gain text.
            for (int i = 0; i <= 5; i++)
            {
                UpdateCultivateContent(i, string.Empty);
            }
        }
        ChangeSpend();
    }

    /// <summary>
    /// 判断当前宠物的属性是否可以继续培养
    /// </summary>
    /// <returns></returns>
    private bool IsCanCultivate()
    {
        bool canCultivate = false;
        if (currentPet != null)
        {
            // True as soon as any of the six types is below its maximum. False for a null pet or
            // when all six are full.
            for(int i =0;i < 6;++i)
            {
                if (currentPet.GetCultivateMaxByType((TYPE_CultivateAttr)i) > currentPet.GetCultivateValue((TYPE_CultivateAttr)i))
                {
                    canCultivate = true;
                    break;
                }
            }
        }
        return canCultivate;
    }

    void UpdateCultivateContent(int type,string value)
    {
		Sdk.Print.printString("type = "+type + "  value = "+value);
        if (currentPet != null)
        {
            // Rows are named by type index. The value column reads "current/max", for example
            // "12/50".
            GameObject parentObj = Tools.findObjInChild(contentObj, "Child-Cultivate-Content-"+type);
            GameObject labelObj = Tools.findObjInChild(parentObj, "Label-Attr-Name");
            Tools.setLabelText(labelObj, Pet.GetCultivateName(type),false);
            labelObj = Tools.findObjInChild(parentObj, "Label-Attr-Add");
            Tools.setLabelText(labelObj, value,false);
            labelObj = Tools.findObjInChild(parentObj, "Label-Attr-Value");
            Tools.setLabelText(labelObj, currentPet.GetCultivateValue((TYPE_CultivateAttr)type) + "/" + currentPet.GetCultivateMaxByType((TYPE_CultivateAttr)type),false);
        }
    }

	// Use this for initialization
	void Start () {
		
        if (isPetChanged)
        {
            InitViewInfo();
            // Toggling a flag that is true resets it to false.
            isPetChanged = !isPetChanged;
        }

        UpdateAssets();
	}

    bool isShowRole = false;
	// Update is called once per frame
	void Update () {

        if (isPetChanged)
        {
            InitViewInfo();
            isPetChanged = !isPetChanged;
        }
    
	}

	public void OnMyPress(GameObject obj)
	{

	}
    public void OnMyClick(GameObject obj)
    {
		// The click is ignored while a request from this panel is still in flight, and then while
		// any network request is pending.
		if(isSending)
		{
			return ;
		}
		if(GameData.httpSender.NetNeedWaitResult())
			return;
        Sdk.Print.printString("Cultivate -> OnCtrlClick -> obj.name = " + obj.name);

        if (obj.name.Equals("Button-Cultivate") && currentPet != null)
        {
            // The cap check uses the cached isCanCultivate, which SetCurrentPet and each
            // successful reply refresh.
            if (!isCanCultivate)
            {
                //如果当前宠物培训已经达到最大上限则提示
				UI_Alert.ShowAlert("属性已培养至上限，无法继续培养",1f);
                return;
            }
            if (isAllowCultivate())
            {
                NetRequestCultivate(currentPet.Id);
            }
            else
            {
                UI_Alert.ShowAlert("[e30c0c]钻石[ffffff]不足",1f);
            }
        }

    }

    private bool isAllowCultivate()
    {
        bool flag = false;
        //计算需要消费的钻石
        if (GameData.mainRole.GetTotalDiamond() >= Pet.GetCultivateSpend(GameData.mainRole.DailyPetCultivateTimes))
        {

            flag = true;
        }
         
        return flag;
    }

	
    void NetRequestCultivate(int Id)
    {
		// Cleared in the callback's finally block, whatever the result.
		isSending = true;
		short act = 1014;
		
		Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
		// Payload order: action code, server time, session id (an empty string when null), pet id.
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		dos.writeInt(Id);
		


		string debugValues = "["+Id+"]";
		string sendDebugInfo = "发送宠物培养:本地参数"+debugValues;
		Print.printString("宠物网络请求："+ sendDebugInfo);
		GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, debugValues, true, 4000);
    }
	
	#region NetListenerImp NetListener接口
	
	public void callBack(int act, int result, string strData)
	{
	
	}
	
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		Print.printString("宠物培养 -- act = "+act + " result = "+result+ " strData = " + strData+ " sendDebugInfo = " + sendDebugInfo + " objEx = " + objEx);
		try{
			// A non-zero result skips all handling; only isSending is reset.
			if(result == 0)//0每次连接成功
			{
				Print.printString("宠物培养 成功-->");
				if(act == 1014)
				{
					if(!isShowRole)
					{
						Globals.uIRole.Show(true);
						Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(currentPet.Number));
						isShowRole = true;
					}
					
					
						Print.printString("宠物培养 成功-->"+act);
					TinyJSON.JSONObject data = TinyJSON.JSON.Load(strData);
						Print.printString(strData);
					
					//扣除钻石，更新玩家的培养次数
					AddDiamond(Pet.GetCultivateSpend(GameData.mainRole.DailyPetCultivateTimes));
					GameData.mainRole.AddPetCultivateTimes(1);
					
					TinyJSON.JSONObject dataItem = null;
					// The reply is read as an array of [type, value] pairs. For each of the six
					// types, the first matching pair adds its value to the pet and shows it as the
					// gain; a type with no pair shows "0". A reply of [[2,5]], for example, adds 5
					// to type 2 and shows 0 on the other five rows.
					for(int type = 0; type < 6; type++)
					{
						int flag = 0;
						
						//遍历服务器返回的json对象
						for(int i=0; data != null && i<data.Count ; i++)
						{
							dataItem = data[i];
							int dataType = (int)dataItem[0];
							int dataValue = (int)dataItem[1];
							if(type == dataType)
							{
								currentPet.AddCultivateValue((TYPE_CultivateAttr)type,dataValue);
								UpdateCultivateContent(type,dataValue + string.Empty);
								flag = 1;
								break;
							}
						}
						
						if(flag == 0)
						{
							UpdateCultivateContent(type, 0 + string.Empty);
						}
					}
					
					ChangeSpend();
					UpdateAssets(); //更新界面资产
					
					// Recomputed after the gains, so the next click sees the new cap state.
					isCanCultivate = IsCanCultivate();
					isParentWillChange = true;
					
					Assistant.AddAssistantTaskProgress(GameData.mainRole,
                                                        Assistant.TypeModule_Assistant.TypeModule_Active,
                                                        (int)Assistant.Type_ActiveTask.CultivatePet, 1);
				}
				else
				{
					// A successful reply for any other action shows its data as an alert.
					UI_Alert.ShowAlert(strData,1f);
				}
				
				
			}
		}
		catch(System.Exception exp){
			
			// Errors are only logged; the finally block still clears isSending.
			Print.printString("培养联网" + exp.StackTrace);
		}finally{
			isSending = false;
		}
	}
	#endregion

    public void AddDiamond(int spendValue)
    { 
        // Bound diamonds pay first. If they exceed the cost, they cover all of it; otherwise every
        // bound diamond is spent and the rest comes from diamonds. With 30 bound and a cost of 50,
        // bound drops by 30 and diamonds by 20. With exactly 50 bound, the else branch spends all
        // 50 bound and deducts 0 diamonds.
        if (GameData.mainRole.DiamondOfBind > spendValue)
        {
            GameData.mainRole.AddDiamondOfBind(-spendValue, 1014, 1, "高级培养");
        }
        else
        {
            if (GameData.mainRole.DiamondOfBind > 0)
            {
                spendValue -= GameData.mainRole.DiamondOfBind;
                GameData.mainRole.AddDiamondOfBind(-GameData.mainRole.DiamondOfBind, 1014, 1, "高级培养");
            }
            GameData.mainRole.AddDiamond(-spendValue, 1014, 1, "高级培养", false);
        }
    }

    /// <summary>
    /// PetCultivateUI的外部监听范例
    /// </summary>
    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx) : base(act, strData, objEx)
        { }

        /// <summary>
        /// Act 0 sends a cultivation request for the current pet, and act 2 toggles
        /// isNoAlertCultivate. Any other act shows the role model if it is not shown yet. Every
        /// branch goes through _selfUI.
        /// </summary>
        public override void callBack(int act, string strData, object objEx)
        {
            Print.printString("PetCultivateUI 子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            if (act == (int)ListenerAct.Act_HigherCultivate)
            {

                Print.printString("_selfUI = "+_selfUI);
                Print.printString("_selfUI.currentPet = " + _selfUI.currentPet);
                _selfUI.NetRequestCultivate(_selfUI.currentPet.Id);
            }
            else if(act == (int)ListenerAct.Act_No_Alert)
            {
                _selfUI.isNoAlertCultivate = !_selfUI.isNoAlertCultivate;
            }
            else
            {
                Print.printString("act == "+ act);
                if(!_selfUI.isShowRole)
                {
                    _selfUI.isShowRole = true;
                    Globals.uIRole.Show(true);
                    Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(_selfUI.currentPet.Number));
                }
                //普通取消
            }

        }
    }

    /// <summary>
    /// The values 0, 1 and 2 match the act codes that MyGameListener compares against.
    /// </summary>
    private enum ListenerAct
    {
        Act_HigherCultivate = 0,
        Act_Cancel,
        Act_No_Alert

    }
	
	
}
