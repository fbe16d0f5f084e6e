/*
 * Runs the family blessing panel. It shows a bar with one segment per pet-building level and three
 * paid blessings, and lets a member summon a beast once the family blessing value reaches a level
 * threshold and the cooldown has passed. Clicks are checked locally and then sent as requests 1771
 * (call) and 1805 (bless); the five-argument callBack applies each success to the player and to
 * the shared FamilyState.s_family. Server pushes 424 and 422 go through FamilyBlessPushListener,
 * which updates the open panel through the static self, or only the shared family data when no
 * panel is open. Start moves the main camera and DestroyUI puts it back.
 */
using UnityEngine;
using Sdk;
using System.Collections.Generic;
using System;

public class FamilyBlessUI : FamilyState, NetListener,NetListenerEx , TouchListener {
	const string TAG = "FamilyBlessUI: ";
	/// <summary>
	/// Assigned at the end of Awake and cleared in DestroyUI; OpenUI and the push listener use it
	/// to reach the live panel.
	/// </summary>
	static FamilyBlessUI self = null;
	
	private ScaleAni scaleAni;
	#region ui object
	private GameObject _btnClose = null;
	
	private GameObject _objClone;
	private GameObject _objParent;
	private UILabel _lbBlessing;
	private int _blessingValue = 0;
	/// <summary>
	/// Callers of the setter must have set _blessLv first, because the clamp ceiling and the bar
	/// scale both come from it.
	/// </summary>
	public int BlessingValue
	{
		get
		{
			return _blessingValue;
		}
		set
		{
			_blessingValue = value;
			int maxValue = Family.GetBlessingValueByLv( _blessLv );
			_blessingValue = Mathf.Clamp( _blessingValue,0,maxValue );
			if( _lbBlessing )
			{
				_lbBlessing.text = _blessingValue + "";
			}
			if( _spBlessingBar )
			{
				_spBlessingBar.enabled = _blessingValue <= 0 ? false : true;
				float percent = (float)_blessingValue / (float)maxValue;
				// The bar fills the background minus 6 px. For example, with a background of 300
				// and a value at half the maximum, the width is (int)(0.5 * 294) = 147.
				_spBlessingBar.width = (int)(percent * (_spBlessingBarBg.width - 6));
			}
		}
	}
	
	private UISprite _spBlessingBar;
	private UISprite _spBlessingBarBg;
	
	private GameObject _btnCall;

	private UILabel _lbCoolTime;
	private long _coolTime = 0;
	public long CoolTime
	{
		get
		{
			return _coolTime;
		}
		set
		{
			_coolTime = value;
			// A negative value is stored but leaves the label unchanged.
			if( _coolTime < 0 )
			{
				return;
			}
			if( _lbCoolTime )
			{
				// The seconds are added to DateTime's zero value, so 3725 displays as 01:02:05.
				DateTime dt = new DateTime();
				dt = dt.AddSeconds( _coolTime );
				_lbCoolTime.text = string.Format( "冷却时间 {0:D2}:{1:D2}:{2:D2}",dt.Hour,dt.Minute,dt.Second );
			}
		}
	}
	/// <summary>
	/// Swaps the call button for the countdown label. The IsInvoking guard stops repeated show
	/// calls from stacking extra one-second ticks.
	/// </summary>
	private void ShowTimer( bool show )
	{
		if( _btnCall )
		{
			_btnCall.SetActive( !show );
		}
		if( _lbCoolTime)
		{
			_lbCoolTime.enabled = show;
		}
		if( show && !IsInvoking( "CoolDown" ) )
		{
			InvokeRepeating( "CoolDown",1.0f,1.0f );
		}
		else if( !show )
		{
			CancelInvoke( "CoolDown" );
		}
	}
	/// <summary>
	/// Runs once a second while the timer is shown. At zero it clamps the value and gives the call
	/// button back.
	/// </summary>
	private void CoolDown()
	{
		CoolTime--;
		if( CoolTime <= 0 )
		{
			CoolTime = 0;
			ShowTimer( false );
		}
	}
	/// <summary>
	/// Static so the beast's lifetime timer keeps running after the panel closes. CallBeast removes
	/// the old timer before adding a new one.
	/// </summary>
	private static MyTimeManager.MyTime beastExistTimer ;//召唤兽存在时间
	public class MyGameListener : GameListener{
		public MyGameListener( int act, string strData, object objEx ) : base(act , strData , objEx ){

		}
		/// <summary>
		/// Act 1 fires when the beast's existence time runs out. It hides the boss and clears the
		/// family's call level and call time.
		/// </summary>
		public override void callBack( int act, string strData, object objEx )
		{
			if( act == 1 )
			{
				Family.RefreshFamilyBlessBoss( false );
				if( FamilyState.s_family != null )
				{
					FamilyState.s_family.CallNum = 0;
					FamilyState.s_family.CallTime = 0;
				}
			}
		}
	}
	private UITexture _texHeadIcon;
	private UILabel _lbBeastName;
	private UILabel _lbRewardMerit;
	private UILabel _lbRewardMoney;
	private int _blessLv;
	private Vector3 cameraPos;
	private Quaternion cameraRot;
	#endregion
	
	/// <summary>
	/// Order matters here. InitBlessBar sets _blessLv and BlessingValue before GetBeastLv and the
	/// threshold check read them. The labels must be found before SetBeastInfo and SetBottomInfo
	/// fill them.
	/// </summary>
	protected void Awake(  )
	{
		GameObject topInfo = Tools.findObjInChild( gameObject,"TopInfo");
		_btnClose = Tools.findObjInChild( topInfo,"Btn-close");
		
		_objParent = Tools.findObjInChild( topInfo,"lvs");
		_objClone = Tools.findObjInChild( topInfo,"Clone").transform.GetChild(0).gameObject;
		_lbBlessing = Tools.findObjInChild( topInfo,"Lab-blessing").GetComponent<UILabel>();
		_spBlessingBar = Tools.findObjInChild( topInfo,"Spr-upbar").GetComponent<UISprite>();
		_spBlessingBarBg = Tools.findObjInChild( topInfo,"Spr-downbar").GetComponent<UISprite>();
		InitBlessBar();
		
		GameObject rightInfo = Tools.findObjInChild( gameObject,"RightInfo");
		_btnCall = Tools.findObjInChild( rightInfo,"Btn-call");
		scaleAni = _btnCall.GetComponent<ScaleAni>();
		int blessingvalue = Family.GetBlessingValueByLv( GetBeastLv() );

		// Starts the call button's scale animation once the blessing value reaches the threshold
		// for the current beast level.
		if( BlessingValue >= blessingvalue )
		{
			scaleAni.SetShow(true);
		}
		_lbCoolTime = Tools.findObjInChild( rightInfo,"Lab-cooltime").GetComponent<UILabel>();
		GameObject beastInfo = Tools.findObjInChild( rightInfo,"SummonBeast");
		_lbBeastName = Tools.findObjInChild( beastInfo,"Lab-name").GetComponent<UILabel>();
		_texHeadIcon = Tools.findObjInChild( beastInfo,"Tex-icon").GetComponent<UITexture>();
		
		GameObject rewardInfo = Tools.findObjInChild( rightInfo,"Reward");
		_lbRewardMoney = Tools.findObjInChild( rewardInfo,"Lab-exp").GetComponent<UILabel>();
		_lbRewardMerit = Tools.findObjInChild( rewardInfo,"Lab-merit").GetComponent<UILabel>();
		SetBeastInfo();

		GameObject bottomInfo = Tools.findObjInChild( gameObject,"BottomInfo");
		// The bottom row has children named "0", "1" and "2". List index i holds the widgets for
		// blessing id i + 1.
		for( int i = 0; i < 3 ; i++ )
		{
			GameObject award = Tools.findObjInChild( bottomInfo,i+"");
			UILabel cost = Tools.findObjInChild( award,"Lab-cost").GetComponent<UILabel>();
			_listCost.Add( cost );
			cost = Tools.findObjInChild( award,"Lab-merit").GetComponent<UILabel>();
			_listMerit.Add( cost );
			cost = Tools.findObjInChild( award,"Lab-exp").GetComponent<UILabel>();
			_listExp.Add( cost );
			cost = Tools.findObjInChild( award,"Lab-capital").GetComponent<UILabel>();
			_listCapital.Add( cost );
			UISprite sp = Tools.findObjInChild( award,"Spr-gold").GetComponent<UISprite>();
			_listUnitIcon.Add( sp );
			GameObject btnBless = Tools.findObjInChild( award , "Btn-bless" );
			_listBtnBless.Add( btnBless );
			UILabel blessLabel = Tools.findObjInChild( award , "Lab-bless" ).GetComponent<UILabel>();
			_listBlessLabel.Add( blessLabel );
		}
		SetBottomInfo();
		self = this;
	}
	private List<UILabel> _listCost = new List<UILabel>();
	private List<UILabel> _listMerit = new List<UILabel>();
	private List<UILabel> _listExp = new List<UILabel>();
	private List<UILabel> _listCapital = new List<UILabel>();
	private List<UISprite> _listUnitIcon = new List<UISprite>();
	private List<GameObject> _listBtnBless = new List<GameObject>();
	private List<UILabel> _listBlessLabel = new List<UILabel>();
	void Start(  )
	{
		// Saves the camera pose so DestroyUI can restore it.
		cameraPos = Globals.mainCamera.transform.position;
		cameraRot = Globals.mainCamera.transform.rotation;
		
		Debug.LogWarning( Family.blessCameraPos[0] + " - " +Family.blessCameraPos[1] + " - " +Family.blessCameraPos[2] +" - "+ Family.blessCameraPos[3] + " - " +Family.blessCameraPos[4] + " - " +Family.blessCameraPos[5] );
		// blessCameraPos holds six values: position x, y, z, then Euler angles x, y, z.
		Globals.mainCamera.transform.position = Tools.GetVector3( Family.blessCameraPos[0] ,Family.blessCameraPos[1] ,Family.blessCameraPos[2] );
		Globals.mainCamera.transform.rotation = Quaternion.Euler( Tools.GetVector3( Family.blessCameraPos[3],Family.blessCameraPos[4],Family.blessCameraPos[5] ) );
		// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds, the same scale as
		// CallTime. callCoolTime is in hours, and 3600 * 1000 turns it into milliseconds. For
		// example, with a 2-hour cooldown and a call 30 minutes ago, 5400000 ms remain, so
		// CoolTime is 5400 seconds.
		long ticks = System.DateTime.Now.Ticks/10000;
		long coolDownTime = FamilyState.s_family.CallTime + Family.callCoolTime * 3600 * 1000;
		bool isCoolDown = false;
		if( ticks < coolDownTime )
		{
			isCoolDown = true;
			CoolTime = ( coolDownTime - ticks )/1000;
		}
		ShowTimer( isCoolDown );
	}

	/// <summary>
	/// 初始化
	/// </summary>
	private void InitBlessBar()
	{
		// Builds one 60 px segment per building level, starting at x = -210. At level 3 the
		// segments sit at -210, -150 and -90 and the background is 180 wide. Names are zero-padded
		// ("00", "01") so they sort in order.
		_blessLv = FamilyState.s_family.GetBuildingLevel( Family.FamilyBuildingType.FBT_PET );
		_spBlessingBarBg.width = _blessLv * 60;
		for( int i = 0; i < _blessLv ; i++ )
		{
			GameObject go = NGUITools.AddChild( _objParent,_objClone );
			go.name = i.ToString().PadLeft(2,'0');
			go.transform.localPosition = Tools.GetVector3( -210 + (i * 60),0,0 );
			UILabel lbLv = Tools.findObjInChild(go , "Lab-lv" ).GetComponent<UILabel>();
			lbLv.text = ( i + 1 ) +"";
			UILabel lbValue = Tools.findObjInChild( go , "Lab-val" ).GetComponent<UILabel>();
			lbValue.text = Family.GetBlessingValueByLv( i+1 ) + "";
			// The ninth segment (i == 8) gets a different background and yellow value text, and
			// its level number is hidden.
			if( i == 8 )//MAX VIP BG show difference
			{
				UISprite sp = go.GetComponent<UISprite>();
				if( sp )
				{
					sp.spriteName = "menubg_sts47";
					sp.MakePixelPerfect();
				}
				lbLv.enabled = false;
				lbValue.transform.localScale = Vector3.one;
				lbValue.color = FamilyState.yellow;
			}
		}
		// Set last, because the setter needs _blessLv and the background width set above.
		BlessingValue = FamilyState.s_family.FacWish;
	}
	/// <summary>
	/// Scans down from the top level and returns the first level whose threshold the value meets.
	/// If none is met it still returns 1. With thresholds 100/200/300 and a value of 250, the
	/// result is 2.
	/// </summary>
	private int GetBeastLv()
	{
		int v = 1;
		for( int i = _blessLv ; i >= 1 ; i-- )
		{
			if( BlessingValue >= Family.GetBlessingValueByLv( i ) )
			{
				v = i;
				break;
			}
		}
		return v;
	}
	/// <summary>
	/// 设置怪兽信息
	/// </summary>
	private void SetBeastInfo()
	{
		// strInfo[0] is used as the name and strInfo[3] as a Resources path for the head icon.
		// Level 9 is shown as "MAX".
		Family.BeastAward award = Family.GetBeastAwardByLv( GetBeastLv() );
		string[] strInfo = MyEventManager.GetDailyBossInfo( award.id );
		if( _lbBeastName )
		{
			_lbBeastName.text = strInfo[0] + " Lv."+( award.lv == 9 ? "MAX" : award.lv + "");
		}
		if( _texHeadIcon )
		{
			Texture t = Resources.Load( strInfo[3] ) as Texture;
			_texHeadIcon.mainTexture = t;
		}
		// money[0] goes to the merit label and money[1] to the label found as "Lab-exp".
		_lbRewardMerit.text = award.money[0] + "";
		_lbRewardMoney.text = award.money[1] + "";
	}
	/// <summary>
	/// 设置祝福信息
	/// </summary>
	private void SetBottomInfo()
	{
		for( int i = 0; i < 3 ; i++ )
		{
			Family.BlessAward ba = Family.GetBlessAwareById( i + 1 );
			_listCost[i].text = ba.value + "";
			// Type 1 and type 2 each get their own currency icon; any other type falls back to a
			// third icon.
			_listUnitIcon[i].spriteName = ba.type == 1 ? "icon3209":ba.type == 2 ? "icon3208":"icon3210";
			_listMerit[i].text = "+"+ba.award[0];
			// The blessing gain is scaled by the bless skill rate and truncated. For example, 100
			// with a rate of 0.2 shows "+120".
			_listExp[i].text = "祝福值+" + (int)( ba.award[1] * ( 1 + FamilyState.s_family.GetSkillEffectRate(Family.FamilySkillType.FST_BLESS ) ) );
			_listCapital[i].text = "+"+ba.award[2];
		}
		SetBlessBtnState();
	}
	void OnEnable(  )
	{
		TouchCenter.registerListener( this );
	}
	void OnDisable(  )
	{
		TouchCenter.unRegisterListener( this );
	}
	public bool OnMyPress( GameObject sender )
	{
		return false;
	}
	
	public bool OnMyClick( GameObject sender )
	{
		// Clicks are ignored while a request is still waiting for its result. Returning true marks
		// the click as handled.
		if( GameData.httpSender.NetNeedWaitResult() )
			return false;
		if( sender == _btnClose )
		{
			DestroyUI();
			return true;
		}
		if( sender == _btnCall )
		{
			// Only members whose PositionFamily is 2 may summon.
			if( GameData.mainRole.PositionFamily != 2 )
			{
				UI_Alert.ShowAlert( SysMsg.GetAlertContentByNum( 208 ) );
				return true;
			}
			ClickCallBeast();
			return true;
		}
		if( sender.name.Equals( "Btn-bless" ) )
		{
			// The button's parent is named "0" to "2", so parsing it and adding 1 gives blessing
			// id 1 to 3.
			SelectedID = int.Parse( sender.transform.parent.name ) + 1;
			ClickBless();
			return true;
		}
		return false;
	}
	/// <summary>
	/// These are client-side checks only. State changes wait for the 1771 response, which leads to
	/// CallBeast.
	/// </summary>
	private void ClickCallBeast()
	{
		int value = Family.GetBlessingValueByLv(GetBeastLv());
		if( BlessingValue < value)
		{
			UI_Alert.ShowAlert( SysMsg.GetAlertContentByNum( 209 ) );
			return;
		}
		long ticks = System.DateTime.Now.Ticks/10000;
		long coolDownTime = FamilyState.s_family.CallTime + Family.callCoolTime * 3600 * 1000;
		if( ticks < coolDownTime )
		{
			UI_Alert.ShowAlert( SysMsg.GetAlertContentByNum( 210 ) );
			return;
		}
		SendFamilyCall( GetBeastLv() );
	}
	/// <summary>
	/// Reached from the 1771 response and from push 422. It restarts the cooldown and the existence
	/// timer (beastExistTime is in hours, given here in seconds), shows the boss and deducts the
	/// level threshold.
	/// </summary>
	private void CallBeast( long callTime )
	{
		FamilyState.s_family.CallTime = callTime;
		FamilyState.s_family.CallNum = GetBeastLv();
		CoolTime = Family.callCoolTime * 3600;
		ShowTimer( true );
		MyTimeManager.GetInstance().RemoveTime( beastExistTimer );
		beastExistTimer = new MyTimeManager.MyTime( Family.beastExistTime * 3600,new MyGameListener( 1 , "家族祈福-召唤兽存在时间" , null ),0);
		MyTimeManager.GetInstance().AddTime( beastExistTimer );
		Family.RefreshFamilyBlessBoss( true );
		int blessingvalue = Family.GetBlessingValueByLv( GetBeastLv() );
		if( BlessingValue >= blessingvalue )
		{
			scaleAni.SetShow(true);
		}else
		{
			scaleAni.SetShow(false);
		}
		UI_Alert.ShowAlert( string.Format( SysMsg.GetAlertContentByNum( 211 ) , GetBeastLv() ) );
		// Both deductions use the level computed from the value before it drops, so they subtract
		// the same amount.
		FamilyState.s_family.FacWish -= Family.GetBlessingValueByLv( GetBeastLv() );
		BlessingValue -= Family.GetBlessingValueByLv( GetBeastLv() );
		Print.printString("召唤怪兽！！！！");
	}
	private void ClickBless()
	{
		Family.BlessAward ba = Family.GetBlessAwareById( SelectedID );
		// Type 1 is paid in money. Any other type is checked against diamonds and bound diamonds
		// together.
		if( ba.type == 1 )
		{
			if( GameData.mainRole.Money < ba.value )
			{
				UI_Alert.ShowAlert( SysMsg.GetAlertContentByNum( 212 ) );
				return;
			}
		}else if( GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind < ba.value )
		{
			UI_Alert.ShowAlert( SysMsg.GetAlertContentByNum( 213 ) );
			return;
		}
		SendFamilyWish( SelectedID );
	}
	
	/// <summary>
	/// 设置按钮状态
	/// </summary>
	private void SetBlessBtnState()
	{
		// With BlessMark at 0 or below, all three buttons show. Otherwise every button hides and
		// only the label at index BlessMark - 1 shows which blessing was taken.
		for( int i = 0; i < 3 ; i++ )
		{
			_listBlessLabel[i].enabled = false;
			_listBtnBless[i].SetActive( GameData.mainRole.BlessMark <= 0 );
			if( GameData.mainRole.BlessMark == i+1 )
			{
				_listBlessLabel[i].enabled = true;
			}
		}
	}
	private void SendFamilyCall( int id )
	{
		// Packet layout: short act, long server time, UTF session id (empty if null), int beast
		// level. The reply comes back to this object's callBack.
		short act = 1771;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(act);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF( GameData.sessionId != null ? GameData.sessionId : "" );
		outStream.writeInt( id );

		string debugInfo = "发送召唤神兽 ：" + id;
		Print.printString( TAG + debugInfo );
		GameData.httpSender.send( act, outStream.toByteArray(), this, debugInfo, null, true , 4000 );
    }
	private void SendFamilyWish( int id )
	{
		// Same layout as SendFamilyCall, with the blessing id as the int.
		short act = 1805;
		DataOutputStream outStream = new DataOutputStream();
		outStream.writeShort(act);
		outStream.writeLong(GameData.GetServerTime());
		outStream.writeUTF( GameData.sessionId != null ? GameData.sessionId : "" );
		outStream.writeInt( id );
		
		string debugInfo = "发送家族祈福 ：" + id;
		Print.printString( TAG + debugInfo );
		GameData.httpSender.send( act, outStream.toByteArray(), this, debugInfo, null, true , 4000 );
	}
	public void callBack(int act, int result, string strData)
	{
	}
	
	/// <summary>
	/// Result 0 applies the success and result 1 shows the server's text. Other results do nothing,
	/// and exceptions are logged.
	/// </summary>
	public void callBack(int act, int result, string strData , string sendDebugInfo , object objEx )
	{
		try
		{
			Print.printString( TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);	
			
			if( result == 0 )//成功
			{
				if( act == 1805 )
				{	
					UI_Alert.ShowAlert( SysMsg.GetAlertContentByNum( 214 ) );
					SendFamilyWishRes();
				}else if( act == 1771 )//call beast
				{
					// On success for 1771, strData carries the call time as a Java timestamp; an
					// empty reply is ignored.
					if( Tools.isNull( strData ) )
						return;
					SendFamilyCallRes( strData );
				}
			}else if( result == 1 )		//失败
			{
				UI_Alert.ShowAlert( strData );
			}
		}catch(Exception e ){
			Print.printException( e );
		}
	}
	/// <summary>
	/// Set on a bless click and read again when the 1805 response arrives, so the reward applies to
	/// the last clicked blessing.
	/// </summary>
	private int _selectID ;
	private void SendFamilyCallRes( string strData )
	{
		long calltime = Tools.JavaTimeToUnityTime( Tools.str2Long( strData ) );
		CallBeast( calltime );
	}
	public int SelectedID
	{
		get
		{
			return _selectID;
		}
		set
		{
			_selectID = value;
		}
	}
	/// <summary>
	/// Applies the reward locally: marks the blessing taken, adds award[0] exploit and award[2]
	/// capital, and charges money for type 1 or diamonds for type 2. The blessing value itself is
	/// not raised here; the shown code raises it in the 424 push handler.
	/// </summary>
	private void SendFamilyWishRes()
	{
		GameData.mainRole.BlessMark = SelectedID;
		SetBlessBtnState();
		Family.BlessAward ba = Family.GetBlessAwareById( SelectedID );
		GameData.mainRole.FamilyExploit += ba.award[0];
		GameData.mainRole.Family.AddCapital( ba.award[2], 1805 , 1 , "家族祈福" );
		if( ba.type == 1)
		{
			GameData.mainRole.AddMoney( ba.value * -1, 1805 , 1 , "家族祈福" );
		}else if( ba.type == 2 )
		{
			GameData.mainRole.AddDiamond( ba.value * -1, 1805 , 1 , "家族祈福", true );
		}
		//check if open call btn
		GameData.mainRole.AddCurScheduleByID( 5 , 1 );
		int blessingvalue = Family.GetBlessingValueByLv( GetBeastLv() );
		if( BlessingValue >= blessingvalue )
		{
			scaleAni.SetShow(true);
		}
		else
		{
			scaleAni.SetShow(false);
		}
		// Blessing ids 1 to 3 map to note types 10 to 12.
		FamilyNoteUI.AddFamilyNote( 10 + SelectedID -1 , new string[]{
			GameData.mainRole.Name + ""
		}	);
	}
	public override void DestroyUI()
	{
		// The camera is restored before the base teardown. Clearing self makes the next OpenUI
		// build a fresh panel.
		Globals.mainCamera.transform.position = cameraPos;
		Globals.mainCamera.transform.rotation = cameraRot;
		base.DestroyUI();
		self = null;
	}
	public static UI OpenUI( int id,UI preUI=null,object objEx=null )
	{
		GameData.stateUI = 1509;
		// Relies on Awake running while the prefab is created, so that self is set before UISet
		// uses it.
		if( self == null ){
			GameObject go = UIManager.MakeUI( "UI/Prefabs/Panel-FamilyBlessUI" ,GameRoot.root_AllUI);
			go.name = "Panel-FamilyBlessUI";
		}else{
			self.gameObject.SetActive(true);
		}		
		UIManager.UISet( id,self,preUI );
		return self;
	}
	public static string IsAllowOpenUI( int id ,object objEx )
	{
		// Returns the alert text when family module 10 is closed, or an empty string to allow
		// opening.
		string alert = GameData.mainRole.Family.CheckMouldIsOpen(10);
		if( alert != null )
		{
			return alert;
		}
		return string.Empty;
	}
	/// <summary>
	/// Static and independent of the panel, so pushes are applied to the family data even while the
	/// panel is closed.
	/// </summary>
	public class FamilyBlessPushListener : PushListener
	{
		public FamilyBlessPushListener(  )
		{
			
		}
		public override bool PushResultDo( ref PushListener.PushResult pushResult)
		{
			try
			{
				// strData for push 424 is an increment added to FacWish.
				if( pushResult.act == 424 )// blessing 
				{
					if( Tools.isNull( pushResult.strData ) )
						return true;
					if( FamilyState.s_family != null )
					{
						FamilyState.s_family.FacWish += Tools.str2int( pushResult.strData );
						if( FamilyBlessUI.self )
						{
							FamilyBlessUI.self.BlessingValue = FamilyState.s_family.FacWish;
							self.SetBeastInfo();
						}
					}
						
					return true;
				}else if(  pushResult.act == 422 )//family call beast
				{
					if( Tools.isNull( pushResult.strData ) )
						return true;
					string[] strArr = pushResult.strData.Split( new char[]{ ',' } );
					long callTime = Tools.JavaTimeToUnityTime( Tools.str2Long( strArr[1] ) );
					if( self != null )
					{
						self.CallBeast( callTime );
					}else if( FamilyState.s_family != null )
					{
						FamilyState.s_family.CallNum = Tools.str2int( strArr[0] );
						FamilyState.s_family.CallTime = callTime;
						FamilyState.s_family.FacWish -= Family.GetBlessingValueByLv( FamilyState.s_family.CallNum );
						Family.RefreshFamilyBlessBoss( true );
					}
					return true;
				}
			}catch( Exception e ){
				Print.printException( e );
			}
			// Reached for unhandled acts or after an exception, so the push is not marked as
			// handled.
			return false;
			
		}
	}
}
