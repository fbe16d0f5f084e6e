/*
 * Draws each registered role's name, an optional second line and an HP bar on the UI panel, and
 * moves them each frame to follow the role on screen. AddRole creates the widgets and a capsule
 * collider for a game object and stores them in a Label keyed by that object. labs is a list copy
 * of the values, rebuilt on every add or delete, and LateUpdate walks it. Each frame a label is
 * placed at the role's head height projected into UI space, hidden when the role is behind the
 * camera, and given depths derived from the projected z. Roles need a CharacterController, because
 * heights and colliders come from it.
 */
using UnityEngine;
using Sdk;
using System.Collections.Generic;
using System;

//角色头顶的HP、MP、Pet信息
[RequireComponent(typeof(UIPanel))]
public class MGRBattleNames : MonoBehaviour
{
	private UIFont _font;
	/// <summary>
	/// Target on-screen text size. Labels are scaled by this value divided by the font's default
	/// size.
	/// </summary>
	float _labelSize = 14;
	
	GameObject _PfbHPMeter;
	GameObject _PfbMPMeter;
	/// <summary>
	/// Alphas of the prefab's Bar and Base sprites, read in Awake. They are multiplied by each
	/// label's alpha, so the prefab's own transparency is kept.
	/// </summary>
	float _hpAlpha = 1;
	float _hpBaseAlpha = 1;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so getInstance returns null before the manager wakes
	/// and after it is destroyed.
	/// </summary>
	public static MGRBattleNames self;

	Dictionary<GameObject,Label> _Labels = new Dictionary<GameObject,Label>();

	/// <summary>
	/// Widgets and state for one role. alpha is applied to the widgets each frame; alpha2 is the
	/// pending value set by Show and Hide, and UpdateAlpha copies it into alpha.
	/// </summary>
	class Label
	{		
		public GameObject obj;
		public UILabel label;
		public UILabel extraLabel;//非玩家的名称
		public CharacterController cc;
		public CapsuleCollider sc;
		public SphereCollider nameCollider;
		public UISprite hp;
		public UISprite mp;
		public UISprite hpBase;
		public UISprite mpBase;
		public bool visible;
		public bool hpMpVisible;
		public float alpha ;
		public float alpha2 ;
		public float scale;
		public float yOffset;//偏移值，为了解决宠物名字显示的问题
		
		/// <summary>
		/// Switching off also resets both alphas to 1, so a role that reappears is not left faded.
		/// </summary>
		public void SetActive( bool bActive )
		{
			SetLabelActive( bActive );
			SetHPMPActive( bActive );
			if( bActive == false )
			{
				alpha2 = 1.0f;
				alpha = 1.0f;	
			}
		}
		
		public void SetLabelActive( bool bActive)
		{
			if( label != null && label.gameObject.activeSelf != bActive) label.gameObject.SetActive( bActive );
			if( extraLabel != null && extraLabel.gameObject.activeSelf != bActive) extraLabel.gameObject.SetActive( bActive );
		}
		
		/// <summary>
		/// Expects hp and hpBase to be set, as AddRole does. Unlike SetLabelActive, it does not
		/// check them for null.
		/// </summary>
		public void SetHPMPActive( bool bActive )
		{
			if( hpBase.gameObject.activeSelf != bActive ) hpBase.gameObject.SetActive( bActive );
			if( hp.gameObject.activeSelf != bActive ) hp.gameObject.SetActive( bActive );
		}
		
		public void Show()
		{
			alpha2 = 1.0f;
		}
		
		public void Hide()
		{
			alpha2 = 0.5f;
		}
		
		//一定要在regist的时候才能根据alpha2进行淡化处理
		public void UpdateAlpha()
		{
			alpha = alpha2;
		}
		
		//是否在摄像机前方
		public bool front( Camera cam )
		{
			// Screen z is the distance in front of the camera, so anything behind the camera or
			// closer than 1 unit counts as not in front.
			Vector3 pos = cam.WorldToScreenPoint( cc.transform.position );
			if( pos.z < 1.0f )
			{
				return false;
			}
			return true;
		}
		
		//要显示的位置
		public float getNameHeight( )
		{
			// Example: controller height 2, scale 1.5 and yOffset 0.1 give 2*1.5+0.2+0.1 = 3.3
			// units above the object's origin.
			return cc.height*scale + 0.2f + yOffset;
		}
		
		//获得要显示的位置
		public Vector3 getNamePos (  )
		{
			Vector3 pos = obj.transform.position + new Vector3( 0, getNameHeight(), 0 );
			return pos;
		}
		
		//计算名字位置
		public Vector3 calcLabelPos( Camera cam )
		{			
			Vector3 p = getNamePos();			
			return Sdk.Tools.getUIPosByWorldPos( cam, p, true );	
		}
	}

	List<Label> labs;
	
	public static MGRBattleNames getInstance()
	{
		return self;
	}
	
	void Awake()
	{
		self = this;
		
		// AddRole puts every role on layer 10, so this stops the roles' colliders from colliding
		// with each other.
		Physics.IgnoreLayerCollision( 10, 10 );
			
		_font = Globals.uiFont;
		_PfbHPMeter = Sdk.Tools.Load( "UI/Prefabs/HPMeter" ) as GameObject;
		_hpAlpha = Sdk.Tools.findObjInChild( _PfbHPMeter, "Bar" ).GetComponent<UISprite>().alpha;
		_hpBaseAlpha = Sdk.Tools.findObjInChild( _PfbHPMeter, "Base" ).GetComponent<UISprite>().alpha;
	}
	
	/// <summary>
	/// 释放一些UI资源
	/// </summary>
	public void clear()
	{
		// Destroys every child widget of the panel and empties the dictionary; any exception is
		// swallowed. labs keeps its old entries until the next AddRole or DelRole, but LateUpdate
		// does nothing while the dictionary is empty.
		try
		{
			List<Transform> list = Sdk.Tools.getChildList( this.transform );
			foreach( Transform childItem in list ){
				UnityEngine.GameObject.DestroyImmediate( childItem.gameObject );
			}
			_Labels.Clear();
		}catch( Exception ){
			
		}
	}
	
	void OnDestroy()
	{
		clear();
		self = null;
	}
	
	//注册一个姓名用于显示，scale是标准高度的多少倍数
	public void AddRole( GameObject obj, string extraStr, float scale, float yOffset )
	{
		// Registering the same object again is ignored, and its first scale and offset stay.
		if( !_Labels.ContainsKey( obj ) )
		{
			obj.layer = 10;
			Label l = new Label();
			l.obj = obj;
			l.scale = scale;
			l.yOffset = yOffset;
			
			l.label = NGUITools.AddChild<UILabel>( this.gameObject );
			l.label.bitmapFont = _font;
			l.label.fontSize = _font.defaultSize;
			l.label.effectStyle = UILabel.Effect.Outline;
			l.label.effectColor = Color.black;
			l.label.overflowMethod = UILabel.Overflow.ResizeFreely;
			l.label.depth = 5; //最下面有一个HP墙  
			l.label.text = obj.name;
			// Example: with _labelSize 14 and a font default size of 28, s is 0.5 and the label is
			// drawn at half size.
			float s = _labelSize / (float)_font.defaultSize;
			l.label.transform.localScale = new Vector3( s, s, 1f );
			
			if( extraStr != null && !extraStr.Equals( String.Empty ) ){
				l.extraLabel = NGUITools.AddChild<UILabel>( this.gameObject );
				l.extraLabel.bitmapFont = _font;
				l.extraLabel.fontSize = _font.defaultSize;
				l.extraLabel.effectStyle = UILabel.Effect.Outline;
				l.extraLabel.effectColor = Color.black;
				l.extraLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
				l.extraLabel.depth = 5; //最下面有一个HP墙
				l.extraLabel.transform.localScale = new Vector3( s, s, 1f );
				l.extraLabel.text = extraStr;  
			}
			
			// The code below reads this controller's center, height and radius, so a role without
			// one fails here.
			l.cc = ( CharacterController )obj.GetComponent<CharacterController>();
							
			//增加蛋疼的HP/MP 血条
			GameObject p = NGUITools.AddChild( this.gameObject, _PfbHPMeter );
			// Afterwards the prefab instance is reached only through hp's parent: LateUpdate moves
			// it and DelRole destroys it.
			l.hp = Sdk.Tools.findObjInChild( p, "Bar" ).GetComponent<UISprite>();
			l.hpBase = Sdk.Tools.findObjInChild( p, "Base" ).GetComponent<UISprite>();
			
			// The capsule copies the controller's shape, and LateUpdate takes the role object from
			// it.
			l.sc = (CapsuleCollider)obj.AddComponent<CapsuleCollider>();
			l.sc.center = l.cc.center;
			l.sc.height = l.cc.height;
			l.sc.radius = l.cc.radius;
			
			l.visible = true;
			l.hpMpVisible = true;
			l.alpha = l.alpha2 = 1.0f;
			
			_Labels[obj] = l;	
			
			// labs is rebuilt as a new list, so LateUpdate iterates a snapshot rather than the
			// dictionary.
			labs = new List<Label>(_Labels.Values);
		}
	}

	public void DelRole( GameObject obj )
	{
		if (!_Labels.ContainsKey (obj)) {
						return;	
				}
				Label l = _Labels [obj];
				if( l.label != null )
				{
						UnityEngine.Object.DestroyImmediate (l.label.gameObject);
				}
				if( l.extraLabel != null )
				{
						UnityEngine.Object.DestroyImmediate (l.extraLabel.gameObject);
				}
				// Destroying the bar's parent removes the whole HP prefab instance, bar and base
				// together.
				UnityEngine.Object.DestroyImmediate(l.hp.gameObject.transform.parent.gameObject);
				 _Labels.Remove (obj);
		
		labs = new List<Label>(_Labels.Values);
	}
	
	public UILabel GetLabel( GameObject obj )
	{
		if (_Labels.ContainsKey (obj)) {
			return _Labels[obj].label;	
		}
		return null;		
	}
	
	public void SetLabelSize( GameObject obj, float size )
	{		
		if (_Labels.ContainsKey (obj)) {
						
			float scale = size / _font.defaultSize;
			if( _Labels[obj].label != null )
			{
				_Labels[obj].label.transform.localScale = new Vector3( scale, scale, 1f );
			}
				
		}
	}
	
	public void SetMP( GameObject obj, float val )
	{
	}
	
	public void SetHP( GameObject obj, float val )
	{
		if (_Labels.ContainsKey (obj)) {
			// val is written straight to fillAmount, so callers pass a fraction from 0 to 1.
			_Labels[obj].hp.fillAmount = val;
		}
	}
	
	public void ShowHPMP( GameObject obj, bool bShow )
	{
		if( _Labels.ContainsKey( obj ) )
		{
			Label l = _Labels[obj];
			l.SetHPMPActive( bShow );
			// The flag is stored so that LateUpdate keeps applying it on later frames.
			l.hpMpVisible = bShow;
			_Labels[obj] = l;
		}
	}

	public void ShowLabel( GameObject obj, bool bShow )
	{
		if( _Labels.ContainsKey( obj ) )
		{
			Label l = _Labels[obj];
			if( l.label != null )
			{
				l.label.gameObject.SetActive( bShow );
			}
			l.visible = bShow;
			_Labels[obj] = l;
		}
	}
	
	void OnDisable()
	{
		foreach( KeyValuePair<GameObject, Label> item in _Labels ){
			// Hides every widget and resets the alphas, but leaves the visible flags alone so
			// LateUpdate can restore the widgets.
			item.Value.SetActive( false );
		}
	}
		
	void LateUpdate()
	{
		if( _Labels.Count <= 0 ){
			return;
		}
		for( int i = 0; i < labs.Count; ++i )
		{
			Label l = labs[i];			
			// Roles with both the name and the bar switched off are skipped, so their widgets keep
			// their last state.
			if( l.visible == false && l.hpMpVisible == false ) continue;
			
			//为了效率和表现，使用label的albedo认为是姓名是否被显示
			GameObject obj = l.sc.gameObject;

			//是否在相机前面，考虑在lateupdate，会导致开始时，匆忙度下看不到血蓝条
			bool front = l.front( Globals.mainCamera );
			// SetActive switches everything by camera side and resets alpha when the role is
			// behind. The next two calls then narrow this to what the flags allow.
			l.SetActive( front );
			l.SetLabelActive( l.visible && front );
			l.SetHPMPActive( l.hpMpVisible && front );
			
			Vector3 p = l.calcLabelPos( Globals.mainCamera );			
			//must integer to avoid pid
			p.x = Mathf.Round( p.x );
			p.y = Mathf.Round( p.y );
			if( l.visible && l.label != null )
			{
				l.label.transform.localPosition = p;
				l.label.alpha = l.alpha;
				// Example: p.z of 12 gives the name depth -12 and the second line depth -11, one
				// step above the name.
				l.label.depth = (int)(-1 * p.z);
				
				if( l.extraLabel != null ){
					// The second line sits 20 UI units above the name.
					l.extraLabel.transform.localPosition = p + new Vector3( 0, 20, 0 );
					l.extraLabel.alpha = l.alpha;
					l.extraLabel.depth = (int)(-1*p.z + 1);
				}
			}			
			if( l.hpMpVisible )
			{
				//如果有名字头顶血条没有，唯一卡顿的在调用这边
				p.y -= 10;
				
				// The bar sits 10 units below the name position. With p.z of 12 the bar gets depth
				// -116 and its base -117, which keeps the bar above its base.
				l.hp.transform.parent.localPosition = p;
				l.hp.alpha = l.alpha * _hpAlpha;
				l.hpBase.alpha = l.alpha * _hpBaseAlpha;
				l.hp.depth = (int)(-10 * p.z + 4);
				l.hpBase.depth = (int)(-10 * p.z + 3);
			}
		}
	}
}
