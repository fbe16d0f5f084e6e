/*
 * Full-screen world map panel with two zoom states. In _type 1 the whole map is shown at scale 1
 * with region names. In _type 2 it is shown at scale 2 around the clicked point, with map names
 * and clickable icons. Start fills the map from WorldMap data, clicks switch _type, and Update
 * then animates the scale by _speed per frame toward the new state. Only the zoomed state can be
 * dragged, and clicking an icon there travels to that map. A single static instance, set in Awake
 * and cleared on destroy, is what OpenUI and GetInstance return, and the main camera stays hidden
 * while it exists.
 */
using UnityEngine;
using Sdk;
using Games;

public class WorldMapUI : UI , DragListener , Sdk.TouchListener {
	private static WorldMapUI _self;
	private static string TAG = "世界地图:";
	
	//关闭按钮
	private GameObject _btn_Close;
	//缩小按钮
	private GameObject _btn_Shrink;
	//世界地图背景
	private GameObject _tex_WorldMap;
	//名字拷贝
	private GameObject _lab_NameClone;
	//icon拷贝
	private GameObject _spr_IconClone;
	//区域名拷贝
	private GameObject _lab_AreaNameClone;
	//名字父级
	private GameObject _tf_Name;
	//icon父级
	private GameObject _tf_Icon;
	//区域名父级
	private GameObject _tf_AreaName;
	
	
	//类型
	//1.大图
	//2.小图地区大图
	private int _type;
	//鼠标点击 坐标
	private float _mouse_x;
	private float _mouse_y;
	
	//记录拖动刚开始时，鼠标的位置
	private float _remember_dray_X;
	private float _remember_dray_Y;
	
	//鼠标的偏移值
	private float _dray_X;
	private float _dray_Y;
	
	//记录拖动开始时，地图位置
	private float _tex_WorldMap_StartX;
	private float _tex_WorldMap_StartY;
	
	//图片缩放速度
	private float _speed = 0.1f;
	//图片缩放值
	private float _initScale = 1f;
	
	//屏幕宽的一半、屏幕高的一半
	private float _screenWidth_half = 400f;
	private float _screenHeight_half = 240f;
	
	//打开UI，id = 0
	public static UI OpenUI(int id, UI preUI, object objEx) { //id = 0
		// A newly made panel sets _self in its Awake, which is what UISet and the return value
		// then use.
		if(_self == null || _self.gameObject == null)
		{
			GameObject go = UIManager.MakeUI("UI/Prefabs/Panel-WorldMapUI", GameRoot.root_AllUI);
			go.name = "Panel-WorldMap";
			Sdk.Tools.setLayerRecursively(go , 23);
		}
		else
		{
			_self.ShowUI();
		}
		
		Globals.HideMainCamera();
		UIManager.UISet(id, _self, preUI);				
		return _self;
	}
	
	public static WorldMapUI GetInstance()
	{
		return _self;
	}

	/// <summary>
	/// Restores the main camera that OpenUI hid, and clears the singleton so the next OpenUI builds
	/// a new panel.
	/// </summary>
	public override void DestroyUI() {
		Globals.ShowMainCamera();
		
		DragCenter.UnRegisterListener(this);
		base.DestroyUI ();
		_self = null;
	}
	
	public override void DestroyImmediateUI() {
		Globals.ShowMainCamera();
		
		DragCenter.UnRegisterListener(this);
		base.DestroyImmediateUI ();
		_self = null;

	}	
	
	void Awake ()
	{
		_self = this;	
		TouchCenter.registerListener(this);
		DragCenter.RegisterListener(this);
		
		_btn_Close = gameObject.transform.Find("Btn-Close").gameObject;
		_btn_Shrink = gameObject.transform.Find("Btn-Shrink").gameObject;
		_tex_WorldMap = gameObject.transform.Find("Tex-WorldMap").gameObject;
		_lab_NameClone = _tex_WorldMap.transform.Find("Lab-NameClone").gameObject;
		_spr_IconClone = _tex_WorldMap.transform.Find("Spr-IconClone").gameObject;
		_lab_AreaNameClone = _tex_WorldMap.transform.Find("Lab-AreaNameClone").gameObject;
		_tf_Name = _tex_WorldMap.transform.Find("TF-Name").gameObject;
		_tf_Icon = _tex_WorldMap.transform.Find("TF-Icon").gameObject;
		_tf_AreaName = _tex_WorldMap.transform.Find("TF-AreaName").gameObject;
	}
	
	// Use this for initialization
	void Start () {	
		// The clone objects are hidden templates; the copies made below are switched on
		// individually.
		_lab_NameClone.SetActive(false);
		_spr_IconClone.SetActive(false);
		_lab_AreaNameClone.SetActive(false);
		_type = 1;
		// Map names start hidden because the panel opens in the full view; Update shows them once
		// the zoom reaches 2.
		_tf_Name.SetActive(false);
		
		Sdk.Tools.DestroyChild(_tf_Name.transform);
		Sdk.Tools.DestroyChild(_tf_Icon.transform);
		
		WorldMap[] worldMaps = WorldMap.GetOpenMap(GameData._worldMaps);
		if (worldMaps != null)
		{
			for (int i = 0; i < worldMaps.Length; i++)
			{
				GameObject obj_Name = NGUITools.AddChild(_tf_Name , _lab_NameClone);
				obj_Name.SetActive(true);
				Vector3 _pos;
				_pos.x = worldMaps[i]._namePos[0];
				_pos.y = worldMaps[i]._namePos[1];
				_pos.z = obj_Name.transform.localPosition.z;
				obj_Name.transform.localPosition = _pos;
				obj_Name.transform.localScale = Vector3.one * 0.7f;
				obj_Name.GetComponent<UILabel>().text = worldMaps[i]._name;
				
				GameObject obj_Spr = NGUITools.AddChild(_tf_Icon , _spr_IconClone);
				obj_Spr.SetActive(true);
				// OnMyClick recognises icons by this exact name and gets the WorldMap back through
				// the UILink.
				obj_Spr.name = "Str-MapIcon";
				UILink _uiLink = obj_Spr.AddComponent<UILink>();
				_uiLink.LinkObject = worldMaps[i];
				_pos.x = worldMaps[i]._iconPos[0];
				_pos.y = worldMaps[i]._iconPos[1];
				_pos.z = obj_Spr.transform.localPosition.z;
				obj_Spr.transform.localPosition = _pos;
				
				// The role marker is shown only on the icon of the map the main role is on.
				obj_Spr.transform.Find("Spr-Role").gameObject.SetActive(worldMaps[i]._mapNum == GameData.mainRole.MapNum);
			}
		}
		
		string[][] _areaDataArr = WorldMap.GetAreaDataArr();
		if (_areaDataArr != null)
		{
			for (int i = 0; i < _areaDataArr.Length; i++)
			{
				GameObject obj_AreaName = NGUITools.AddChild(_tf_AreaName , _lab_AreaNameClone);
				obj_AreaName.SetActive(true);
				Vector3 _pos;
				_pos.x = Sdk.Tools.str2float(_areaDataArr[i][1]);
				_pos.y = Sdk.Tools.str2float(_areaDataArr[i][2]);
				_pos.z = obj_AreaName.transform.localPosition.z;
				obj_AreaName.transform.localPosition = _pos;
				obj_AreaName.transform.localScale = Vector3.one * 0.9f;
				obj_AreaName.GetComponent<UILabel>().text = _areaDataArr[i][0];
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Zoom out: the scale drops by 0.1 per frame from 2 to 1, and region names come back only
		// when it reaches 1.
		if (_type == 1 && _initScale > 1f)
		{
			_initScale -= _speed;
			if (_initScale <= 1f)
			{
				_initScale = 1f;
				_tf_AreaName.SetActive(true);
			}
			SetWorldMapScale(_initScale);
			// times = 20 - 10*scale runs from 0 at scale 2 to 10 at scale 1, which puts the map at
			// _mouse_x * (1 - scale): the zoom-in path in reverse, ending at the origin.
			SetScaleOfCenter(0 , 0 , _type , (int)(20 - _initScale * 10) , -_mouse_x , -_mouse_y);
		}
		else if (_type == 2 && _initScale < 2f)
		{
			_initScale += _speed;
			if (_initScale >= 2f)
			{
				_initScale = 2f;
				_tf_Name.SetActive(true);
			}
			SetWorldMapScale(_initScale);
			// times = 10*scale - 10 puts the map at -_mouse_x * (scale - 1), which keeps the
			// clicked point where it was. With _mouse_x = 100 at scale 1.5, the map sits at -50,
			// and the point, now 150 from the map's centre, stays at 100.
			SetScaleOfCenter(_mouse_x , _mouse_y , _type , (int)(_initScale * 10 - 10) );
		}
	}
	
	//设置地图缩放系数
	private void SetWorldMapScale(float scale)
	{
		Vector3 _scale;
		_scale.x = scale;
		_scale.y = scale;
		_scale.z = scale;
		_tex_WorldMap.transform.localScale = _scale;		
	}
	
	//设置第二次缩放时，以点击图标的位置为中心
	private void SetScaleOfCenter(float x, float y , int type , int times , float center_x = 0 , float center_y = 0)
	{
		// times is in tenths. Type 1 moves from the centre toward x, type 2 moves the opposite
		// way, and any other type puts the map at the origin.
		float _x = (x - center_x) * times / 10f;
		float _y = (y - center_y) * times / 10f;
		Vector3 _pos;
		_pos.x = _pos.y = _pos.z = 0;
	
		if (type == 1)
		{
			_pos.x = center_x + _x;
			_pos.y = center_y + _y;
		}
		else if (type == 2)
		{
			_pos.x = center_x - _x;
			_pos.y = center_y - _y;
		}
		_tex_WorldMap.transform.localPosition = _pos;
	}
	
		
	public bool OnMyClick (GameObject sender)
	{	
		// While a network reply is awaited, or once the panel is gone, the click is left
		// unhandled.
		if (GameData.httpSender.NetNeedWaitResult() || _self == null) 		//在等待网络消息结果
			return false;
		
		if (_btn_Close == sender)
		{
			DestroyUI();
			return true;
		}
		else if (_btn_Shrink == sender)
		{
			// Shrink acts only in the zoomed state: it restarts the scale at 2 so that Update
			// animates back down to 1.
			if (_type == 2)
			{
				_tf_Name.SetActive(false);
				_initScale = 2f;
				_type = 1;
			}
			return true;
		}
		
		// Any other click in the full view zooms in around the click point.
		if (_type == 1)
		{
			_tf_AreaName.SetActive(false);
			_initScale = 1f;
			_type = 2;
			
			// Both axes divide by the width scale. Example: with a scale of 2, a click at pixel
			// (1000, 600) becomes (100, 60) relative to the centre.
			_mouse_x = Input.mousePosition.x / Sdk.Tools._GameScreenWidthScale - _screenWidth_half;
			_mouse_y = Input.mousePosition.y/ Sdk.Tools._GameScreenWidthScale - _screenHeight_half;
		}
		else if (_type == 2)
		{
			if (sender.name.Equals("Str-MapIcon"))
			{
				UILink _uilink = sender.GetComponent<UILink>();
				WorldMap _worldMap = (WorldMap)_uilink.LinkObject;
				// Picking the map the role is already on shows an alert and does not travel.
				if (_worldMap._mapNum == GameData.mainRole.MapNum)
				{
					UI_Alert.ShowAlert("你已经当前场景了！",1f);
					return true;
				}
				float[] _arr = MapData.GetInPoint_Init(_worldMap._mapNum);
				// When no entry point comes back, the click is still consumed, but nothing else
				// happens.
				if (_arr != null && _arr.Length > 1)
				{
					// The panel is torn down at once, which shows the main camera again, before
					// Gps is asked to go to the entry point.
					DestroyImmediateUI();
					Game.GetInstance().Gps(new float[]{2,_worldMap._mapNum,_arr[0],_arr[1],_arr[2]}, null);
				}
				return true;
			}
			// Clicking anything other than an icon in the zoomed view zooms back out.
			_tf_Name.SetActive(false);
			_initScale = 2f;
			_type = 1;
		}
		
		return false;
	}
	
	public bool OnMyPress (GameObject sender)
	{
		return false;
	}
	
	public void OnMyDrag(GameObject sender)
	{
		if (_type == 1)
			return;
		
		// The offset is in raw screen pixels, not divided by the width scale as click positions
		// are, and it is added to the map position saved at drag start.
		_dray_X = Input.mousePosition.x - _remember_dray_X;
		_dray_Y = Input.mousePosition.y - _remember_dray_Y;
		Vector3 _pos;	
		_pos.z = 0f;
		_pos.x = _tex_WorldMap_StartX + _dray_X;
		_pos.y = _tex_WorldMap_StartY + _dray_Y;
		
		// Keeps the map centre inside the half-screen bounds, for example x within -400 to 400.
		if (_pos.x < -_screenWidth_half)
		{
			_pos.x = -_screenWidth_half;	
		}
		else if (_pos.x > _screenWidth_half)
		{
			_pos.x = _screenWidth_half;	
		}
		if (_pos.y < -_screenHeight_half)
		{
			_pos.y = -_screenHeight_half;	
		}
		else if (_pos.y > _screenHeight_half)
		{
			_pos.y = _screenHeight_half;	
		}
		
		_tex_WorldMap.transform.localPosition = _pos;		
	}
	
	public void OnMyDragStart(GameObject sender)
	{
		if (_type == 1)
			return;
		
		// Saves the mouse and map positions that OnMyDrag measures from; in the full view, drags
		// are ignored.
		_remember_dray_X = Input.mousePosition.x;
		_remember_dray_Y = Input.mousePosition.y;
		_tex_WorldMap_StartX = _tex_WorldMap.transform.localPosition.x;
		_tex_WorldMap_StartY = _tex_WorldMap.transform.localPosition.y;
	}
	
	public void OnMyDragEnd(GameObject sender)
	{
		if (_type == 1)
			return;
	}
	
}
