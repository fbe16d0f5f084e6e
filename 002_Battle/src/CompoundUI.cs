using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using System;
using TinyJSON;


public class CompoundUI : UI ,Sdk.NetListener ,Sdk.NetListenerEx, TouchListener
{
	private const string TAG = "CompoundUI:";
	
	private static CompoundUI _self;
	
	private List<Grid> _grids_list;
	private List<GameObject> _grids_eight;
	private Goods[] _Goodss;		//背包物品集合
	
	private UILabel _lab_Page;
	private int _pageMax = 1;
	private int _pageCur = 1;
	private int _select = -1;
	
	private int _com_count;
	
	private GameObject _plane_Right;
	private GameObject _up_Lab_Name;
	private GameObject _up_Lab_Count;
	private GameObject _up_Tex_Icon1;
	private GameObject _up_Tex_Icon2;
	private GameObject _down_Lab_Name;
	private GameObject _down_Lab_Count;
	private GameObject _down_Lab_MoCount;
	private GameObject _down_Tex_Icon;
	private GameObject _iBtn_Com;
	private GameObject _tf_First;
	private GameObject _tf_Second;
	private GameObject _tf_Lab;

	private static STATE_COM_LOAD _stateLoad;
	private GameObject _spr_SelectAni;
	private int selectAniAtPage;

	
	private UILabel _bagCount;
	private UILabel _money;
	private Role _mainRole;
	private GameObject _lab_NoInfo;
    private GameObject _tf_Grids;
    private GameObject _tf_BottomPage;

    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {

        if (_self == null || _self.gameObject == null)
        {
            GameObject o = UIManager.MakeUI("UI/Prefabs/Panel-CompoundUI", GameRoot.root_AllUI);
            o.name = "Panel-CompoundUI";
        }
        else
        {
            _self.ShowUI();
        }

        UIManager.UISet(id, _self, preUI);
        return _self;
    }

	public static CompoundUI GetInstance ()
	{
		return _self;
	}

    public override void DestroyUI()
    {
        base.DestroyUI();
        _self = null;
    }
	
	void Awake()
	{
		_self = this;
		
		_lab_NoInfo = gameObject.transform.Find("Lab-NoInfo").gameObject;
        
        Transform bag = gameObject.transform.Find("TF-Bag");
        _bagCount = bag.Find("Lab-Count").GetComponent<UILabel>();

        Transform money = gameObject.transform.Find("TF-MoneyTotal");
        _money = money.Find("Lab-Count").GetComponent<UILabel>();
        
        _tf_Grids = gameObject.transform.Find("TF-Grids").gameObject;
        
        _tf_BottomPage = gameObject.transform.Find("TF-BottomPage").gameObject;

        _lab_Page = _tf_BottomPage.transform.Find("Lab-Page").GetComponent<UILabel>();
		
		_plane_Right = gameObject.transform.Find("Plane-Right").gameObject;
		GameObject tf_Up = _plane_Right.transform.Find("TF-Up").gameObject;
		GameObject tf_Down = _plane_Right.transform.Find("TF-Down").gameObject;
		_tf_First = tf_Up.transform.Find("TF-First").gameObject;
		_tf_Second = tf_Up.transform.Find("TF-Second").gameObject;
		_tf_Lab = tf_Up.transform.Find("TF-Lab").gameObject;
		_up_Lab_Name = _tf_Lab.transform.Find("Lab-Name").gameObject;
		_up_Lab_Count = _tf_Lab.transform.Find("Lab-Count").gameObject;
		_up_Tex_Icon1 = _tf_First.transform.Find("Tex-Icon1").gameObject;
		_up_Tex_Icon2 = _tf_Second.transform.Find("Tex-Icon2").gameObject;
		
		_down_Lab_Name = tf_Down.transform.Find("Lab-Name").gameObject;
		_down_Lab_Count = tf_Down.transform.Find("Lab-Count").gameObject;
		_down_Lab_MoCount = tf_Down.transform.Find("Lab-MoCount").gameObject;
		_down_Tex_Icon = tf_Down.transform.Find("Tex-Icon").gameObject;
		_iBtn_Com = tf_Down.transform.Find("IBtn-Com").gameObject;
		
		_spr_SelectAni = _tf_Grids.transform.Find("Spr-SelectAni").gameObject;
	}

	void Start()
	{
		_select = -1;
		init ();
		TouchCenter.registerListener (this);
	}
	
	void init()
	{
        _mainRole = GameData.mainRole;
     
        _bagCount.text = GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid() + "/" + GameData.mainRole._bagGrid_Open;
        _money.text = _mainRole.Money + string.Empty;

        if (GameData.mainRole._bagGoods == null)
        {
            _tf_Grids.SetActive(false);
            _tf_BottomPage.SetActive(false);
            _iBtn_Com.GetComponent<BoxCollider>().center = new Vector3(_iBtn_Com.GetComponent<BoxCollider>().center.x, _iBtn_Com.GetComponent<BoxCollider>().center.y, 6);
            return;
        }

        if (_select < 0) 
        {
            _spr_SelectAni.SetActive(false);
        }
        
        _grids_eight = new List<GameObject>();
        for (int i = 0; i < 8; i++) 
        {
            _grids_eight.Add(Tools.findObjInChild(_tf_Grids, "TF-Grid-"+(i+1)));
        }
        
        _grids_list = new List<Grid>();

        _Goodss = GameData.mainRole._bagGoods;

        Goods.sortGoods(_Goodss , 1);
        Grid gG = new Grid();
        int k = 0;

        for (int i = 0; i < _Goodss.Length; i++)
        {
            if (Goods.IsItem(_Goodss[i].GoodsType) && _Goodss[i]._isInBag)
            {  
                bool hasAdd = false;
                for (int j = 0; _grids_list != null && j < _grids_list.Count; j++) 
                {
                    if (_Goodss[i].Number == _grids_list[j]._goods.Number)
                    {
						if (_Goodss[i].Binding == _grids_list[j]._goods.Binding) 
						{
	                        hasAdd = true;
	                        break;
						}
                    }
                }
                
                if (!hasAdd)
                {  
                	int[] compound_ids = ((Item)_Goodss[i]).GetCompound_need();
                    if (compound_ids != null && compound_ids[0] != 0) 
                    {
						if (k >= _grids_eight.Count) 
						{
							k = 0;
						}
						gG._goods = new Item (_Goodss[i].GoodsType , _Goodss[i].Number , 0);
						gG._goods.Binding = _Goodss[i].Binding;
                        
                        gG._obj = _grids_eight[k];
	
						if (compound_ids[0] == 9) 
						{
							gG._compoundGoods = new Equip_Gem (compound_ids[1]);
							gG._compoundGoods.Count = compound_ids[2];
						} 
						else
						{
							gG._compoundGoods = new Item ((Goods.GOODS_TYPE)compound_ids[0], compound_ids[1], compound_ids[2]);
						}
                        
						_grids_list.Add(gG);
						k++;
                    }
                }
            }
        }
        
        
        
        if (_grids_list != null && _grids_list.Count > 0) 
        {
			_lab_NoInfo.SetActive(false);
		    _pageMax = ( _grids_list.Count % _grids_eight.Count == 0) ? _grids_list.Count / _grids_eight.Count : _grids_list.Count / _grids_eight.Count + 1;

         	UpdataPage();
			UpdataRight ();						
		}
		else
		{
           	_tf_Grids.SetActive(false);
            _tf_BottomPage.SetActive(false);
            _iBtn_Com.GetComponent<BoxCollider>().center = new Vector3(_iBtn_Com.GetComponent<BoxCollider>().center.x, _iBtn_Com.GetComponent<BoxCollider>().center.y, 6);
			_lab_NoInfo.SetActive(true);
			return;
        }
	}
	
	private IEnumerator DoRefresh()
	{
		yield return new WaitForEndOfFrame ();	
	}

	void UpdataGrid()
	{
		_grids_list.Sort (delegate(Grid a , Grid b) {
			return a._goods.getSortValue(false).CompareTo(b._goods.getSortValue(false));	
		});
		
		for (int i = 0; i < _grids_eight.Count; i++) 
		{
			_grids_eight[i].SetActive(false);
		}

		for (int i = (_pageCur - 1) * _grids_eight.Count; i < _grids_list.Count; i++)
		{
			if (i > (_pageCur) * _grids_eight.Count - 1)
			{
				break;
			}
			
			GameObject item = _grids_eight[i % _grids_eight.Count];

			item.SetActive(true);
			
			_grids_list[i]._goods.Count = Item.GetItemCount(_grids_list[i]._goods.GoodsType , _grids_list[i]._goods.Number , GameData.mainRole , _grids_list[i]._goods.Binding);

			Tools.findObjInChild(item , "Lab-Name").GetComponent<UILabel>().text = _grids_list[i]._goods.GetNameByLine ();
			
			UILabel lab = Tools.findObjInChild(item , "Lab-Count").GetComponent<UILabel>();
			if (_grids_list[i]._goods.Count < _grids_list[i]._compoundGoods.Count) 
			{
				lab.color = new Color(0.890196f, 0.047059f, 0.047059f);
			}
			else
			{
				lab.color = new Color(1, 1, 1);
			}
			lab.text = _grids_list[i]._goods.Count + string.Empty;
			
			
			Tools.findObjInChild(item , "Tex-Icon").GetComponent<UITexture>().mainTexture = Tools.Load(_grids_list[i]._goods.GetIcon() , typeof(Texture)) as Texture;
			
			if (_grids_list[i]._goods.Binding == 1) 
			{
				Tools.findObjInChild(item , "Spr-Bind").SetActive(true);
			}
			else
			{
				Tools.findObjInChild(item , "Spr-Bind").SetActive(false);
			}
		}
	}

    void UpdataPage()
    {
        _lab_Page.text = "页 " + _pageCur + "/" + _pageMax;
        UpdataGrid();
    }

    void UpdataRight()
    {
		bool canSee = true;
		if (_select < 0) 
		{
			canSee = false;
		}

		if (_up_Lab_Name.activeSelf != canSee) 
		{
			List<Transform> l = new List<Transform>();
			l.Add(_plane_Right.transform);
			while (l.Count > 0) 
			{
				Transform temp = l[0];
				if (!temp.name.Equals("Plane-Right") && !temp.name.Equals("Tex-Bg") && !temp.name.Equals("Spr-Bg") && !temp.name.Equals("TF-Up") && !temp.name.Equals("TF-Down") && !temp.name.Equals("IBtn-Com") && !temp.name.Equals("Spr-Arrow") && !temp.name.Equals("Spr-IconBg"))
				{
					temp.gameObject.SetActive(canSee);
				}
				if (!temp.name.Equals("IBtn-Com")) 
				{
					foreach (Transform obj in temp) 
					{
						l.Add(obj);
					}
				}
				l.Remove(temp);
			}
			_plane_Right.GetComponent<UIPanel>().alpha = 0.6f;
			_iBtn_Com.GetComponent<UIPanel>().alpha = 0.6f;
			_iBtn_Com.GetComponent<BoxCollider>().center = new Vector3(_iBtn_Com.GetComponent<BoxCollider>().center.x, _iBtn_Com.GetComponent<BoxCollider>().center.y, 6.0f);
		}
		
		
		if (_select < 0) 
		{
			return;
		}
		
		if (_plane_Right.GetComponent<UIPanel>().alpha < 1) 
		{
			_plane_Right.GetComponent<UIPanel>().alpha = 1;
			_iBtn_Com.GetComponent<UIPanel>().alpha = 1;
			_iBtn_Com.GetComponent<BoxCollider>().center = new Vector3(_iBtn_Com.GetComponent<BoxCollider>().center.x, _iBtn_Com.GetComponent<BoxCollider>().center.y, -2f);
		}
		
		int temp_select = _select + (_pageCur - 1) * _grids_eight.Count;
		
		_up_Lab_Name.GetComponent<UILabel>().text = _grids_list[temp_select]._goods.GoodsName;
		_up_Lab_Count.GetComponent<UILabel>().text = _grids_list[temp_select]._compoundGoods.Count + string.Empty;
		
		_up_Tex_Icon1.GetComponent<UITexture>().mainTexture = Tools.Load(_grids_list[temp_select]._goods.GetIcon() , typeof(Texture)) as Texture;

		_down_Lab_Name.GetComponent<UILabel>().text = _grids_list[temp_select]._compoundGoods.GoodsName;

		_com_count = 0;
		if (_grids_list[temp_select]._goods.Count >= _grids_list[temp_select]._compoundGoods.Count)
		{
			_com_count = 1;
			_tf_Second.SetActive(false);
			_tf_Lab.transform.localPosition = new Vector3(0, _tf_Lab.transform.localPosition.y, _tf_Lab.transform.localPosition.z);
		}
		else
		{
			int overlay = Item.GetItemCount(_grids_list[temp_select]._goods.GoodsType , _grids_list[temp_select]._goods.Number , GameData.mainRole , -1);
			if (overlay >=  _grids_list[temp_select]._compoundGoods.Count)
			{
				_com_count = 1;
				_up_Tex_Icon2.GetComponent<UITexture>().mainTexture = _up_Tex_Icon1.GetComponent<UITexture>().mainTexture;
				_tf_Second.SetActive(true);
				_tf_Lab.transform.localPosition = new Vector3(60, _tf_Lab.transform.localPosition.y, _tf_Lab.transform.localPosition.z);
			}
			else
			{
				_tf_Second.SetActive(false);
				_tf_Lab.transform.localPosition = new Vector3(0, _tf_Lab.transform.localPosition.y, _tf_Lab.transform.localPosition.z);
			}
		}
		
		if (_com_count == 0)
		{
			_down_Lab_Count.GetComponent<UILabel>().color = new Color(0.890196f, 0.047059f, 0.047059f);
		}
		else
		{
			_down_Lab_Count.GetComponent<UILabel>().color = new Color(1, 1, 1);
		}
		
		int cost = 0;
		if (_grids_list[temp_select]._compoundGoods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem) 
		{
			cost = Equip_Com.GetCostByGroup (((Equip_Gem)_grids_list[temp_select]._compoundGoods).Group);
		}
		else
		{
			cost = Equip_Com.GetCostByGroup (((Item)_grids_list[temp_select]._compoundGoods).GetGroup ());
		}
		
		_down_Lab_Count.GetComponent<UILabel>().text = _com_count + string.Empty;
		_down_Lab_MoCount.GetComponent<UILabel>().text = cost + string.Empty;
		
		_down_Tex_Icon.GetComponent<UITexture>().mainTexture = Tools.Load(_grids_list[temp_select]._compoundGoods.GetIcon() , typeof(Texture)) as Texture;
		
		GameObject tf1 = Tools.findObjInChild(_tf_First , "Spr-Bind");
		GameObject tf2 = Tools.findObjInChild(_tf_Second , "Spr-Bind");
		if (_grids_list[temp_select]._goods.Binding == 1) 
		{
			tf1.SetActive(true);
			tf2.SetActive(false);
		}
		else
		{
			tf2.SetActive(true);
			tf1.SetActive(false);
		}
		
		if (tf1.activeSelf || (tf2.activeSelf && _tf_Second.activeSelf)) 
		{
			Tools.findObjInChild(Tools.findObjInChild(_plane_Right , "TF-Down") , "Spr-Bind").SetActive(true);
		}
		else
		{
			Tools.findObjInChild(Tools.findObjInChild(_plane_Right , "TF-Down") , "Spr-Bind").SetActive(false);
		}
	}

    void UpdataGridsList(Item item) 
    {
    	bool noContent = false;
    	if (item != null) {
	        int[] compound_ids = item.GetCompound_need();
	    	if (compound_ids != null && compound_ids[0] != 0) 
	    	{
	    		noContent = true;
	    	}
    	}
		int removeCount = 0;
		for (int i = 0; _grids_list != null && i < _grids_list.Count; i++) 
		{
			if (noContent) 
			{
				if (item.Number == _grids_list[i]._goods.Number) 
				{
					if (item.GoodsType == _grids_list[i]._goods.GoodsType) 
					{
						noContent = false;
						_grids_list[i]._goods.Count = _grids_list[i]._goods.Count + item.Count;
					}
				}
			}
			
			if (_grids_list[i]._goods.Count <= 0) 
			{
				for (int j = i; j < _grids_list.Count - 1 - removeCount; j++)
				{
					Grid t = _grids_list[j];
					t._goods = _grids_list[j + 1]._goods;
					t._compoundGoods= _grids_list[j + 1]._compoundGoods;
					t._obj = _grids_list[j + 1]._obj;
					_grids_list[j] = t;
				}
				removeCount++;
			}
		}
		List<Grid> tempList = _grids_list;
		for (int i = tempList.Count - removeCount; _grids_list != null && i < tempList.Count; i++) 
		{
			_grids_list.Remove(tempList[i]);
		}
		
		if (noContent) 
		{
			Grid t;
			t._goods = item;

			t._obj = _grids_eight[(_grids_list != null ? _grids_list.Count + 1 : 0) % _grids_eight.Count];
			
			int[] need = item.GetCompound_need();
			if (need[0] == 9) 
			{
				t._compoundGoods = new Equip_Gem (need[1]);
				t._compoundGoods.Count = need[2];
			} 
			else
			{
				t._compoundGoods = new Item ((Goods.GOODS_TYPE)need[0] , need[1] , need[2]);
			}
			
			_grids_list.Add(t);
		}
	
        _pageMax = (_grids_list.Count % _grids_eight.Count == 0) ? _grids_list.Count / _grids_eight.Count : _grids_list.Count / _grids_eight.Count + 1;
        if (_pageCur > _pageMax) 
        {
        	_pageCur = _pageMax;
        }
	
        UpdataPage();
    }

	//UI监听=========================﻿NGUI MouseListener============================	
	public bool OnMyClick(GameObject sender)
	{
		if (GameData.httpSender.NetNeedWaitResult()) 	
		{
			return false;
		}
		if (sender.name.Equals("Btn-Close")) 
		{		
			DestroyUI();
			return true;
		}
		else if (sender.name.Equals("IBtn-Com")) 
		{
			if (_select < 0) 
			{	
				UI_Alert.ShowAlert (SysMsg.GetAlertContentByNum (117), 1);
				return true;
			}
			if (_com_count < 1) 
			{
				UI_Alert.ShowAlert (SysMsg.GetAlertContentByNum (118), 1);
				return true;
			}
			if (GameData.mainRole.GetBagSurplusGrid() < 1) 
			{
				UI_Alert.ShowAlert (SysMsg.GetAlertContentByNum (119), 1);
				return true;
			}
			int tempSelect = _select + _grids_eight.Count * (_pageCur - 1);
			int cost = 0;
			if (_grids_list[tempSelect]._compoundGoods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem) 
			{
				cost = Equip_Com.GetCostByGroup (((Equip_Gem)_grids_list[tempSelect]._compoundGoods).Group);
			}
			else
			{
				cost = Equip_Com.GetCostByGroup (((Item)_grids_list[tempSelect]._compoundGoods).GetGroup ());
			}
			if (cost > _mainRole.Money) 
			{
				UI_Alert.ShowAlert (SysMsg.GetAlertContentByNum (120), 1);
				return true;
			}
			
			int temp_select = _select + _grids_eight.Count * (_pageCur - 1);
			SendPropBlend(
						  (int)_grids_list [temp_select]._goods.GoodsType, 
						  _grids_list [temp_select]._goods.Number, 
						  _com_count, 
						  _grids_list [temp_select]._goods.Binding
						  );
			
			return true;
		}
		else if (sender.name.Equals("Btn-B-1")) 
		{
			if (_pageMax <= 1) 
			{
				UI_Alert.ShowAlert("只有一页" , 1);
				return true;
			}
			if (_pageCur <= 1)
			{
				_pageCur = _pageMax;
			} 
			else
			{
				_pageCur -= 1;
			}
			if (selectAniAtPage == _pageCur && _select > 0) 
			{
				_spr_SelectAni.SetActive(true);
			}
			else 
			{
				_spr_SelectAni.SetActive(false);
			}
			UpdataPage ();
			if (_select < 0) 
			{
				return true;
			}
			Refresh(0, _grids_eight[0].transform.localPosition.x , _grids_eight[0].transform.localPosition.y);
			return true;
		}
		else if (sender.name.Equals("Btn-B-2"))
		{
			if (_pageMax <= 1) 
			{
				UI_Alert.ShowAlert("只有一页" , 1);
				return true;
			}
			if (_pageCur >= _pageMax) 
			{
				_pageCur = 1;
			} 
			else
			{
				_pageCur += 1;
			}
			if (selectAniAtPage == _pageCur && _select > 0) 
			{
				_spr_SelectAni.SetActive(true);
			}
			else 
			{
				_spr_SelectAni.SetActive(false);
			}
			UpdataPage ();
			if (_select < 0) 
			{		
				return true;
			}
			Refresh(0, _grids_eight[0].transform.localPosition.x , _grids_eight[0].transform.localPosition.y);
			return true;
		}
		else if (sender.name.Equals("Btn-D-2")) 
		{
			if (_com_count >= 99) 
			{
				return true;
			}
			
			int temp_select = _select + (_pageCur - 1) * _grids_eight.Count;
			if ((_com_count + 1) * _grids_list[temp_select]._compoundGoods.Count > _grids_list[temp_select]._goods.Count) 
			{
				UI_Alert.ShowAlert (SysMsg.GetAlertContentByNum (118), 1);
				return true;
			}
			
			int cost = 0;
			if (_grids_list[temp_select]._compoundGoods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem) 
			{
				cost = Equip_Com.GetCostByGroup (((Equip_Gem)_grids_list[temp_select]._compoundGoods).Group);
			}
			else
			{
				cost = Equip_Com.GetCostByGroup (((Item)_grids_list[temp_select]._compoundGoods).GetGroup ());
			}
			
			if (cost * (_com_count + 1) > _mainRole.Money) 
			{
				UI_Alert.ShowAlert (SysMsg.GetAlertContentByNum (120), 1);
				return true;
			}
			_com_count += 1;
			_down_Lab_Count.GetComponent<UILabel>().text = _com_count + string.Empty;
			_up_Lab_Count.GetComponent<UILabel>().text = (_grids_list[temp_select]._compoundGoods.Count * _com_count) + string.Empty;
			_down_Lab_MoCount.GetComponent<UILabel>().text = (cost * _com_count) + string.Empty;
			
			return true;
		}
		else if (sender.name.Equals("Btn-D-1")) 
		{
			if (_com_count <= 1) 
			{
				return true;
			}
			_com_count -= 1;
			
			int temp_select = _select + (_pageCur - 1) * _grids_eight.Count;
			_down_Lab_Count.GetComponent<UILabel>().text = _com_count + string.Empty;
			_up_Lab_Count.GetComponent<UILabel>().text = (_grids_list[temp_select]._compoundGoods.Count * _com_count) + string.Empty;
			
			int cost = 0;
			if (_grids_list[temp_select]._compoundGoods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem) 
			{
				cost = Equip_Com.GetCostByGroup (((Equip_Gem)_grids_list[temp_select]._compoundGoods).Group);
			}
			else
			{
				cost = Equip_Com.GetCostByGroup (((Item)_grids_list[temp_select]._compoundGoods).GetGroup ());
			}
			_down_Lab_MoCount.GetComponent<UILabel>().text = (cost * _com_count) + string.Empty;

			return true;
		}
		else if (sender.name.StartsWith("Spr-Bg-")) 
		{
			for (int i = 0; _grids_eight != null && i < _grids_eight.Count; i++) 
			{
				if (sender.name.Equals("Spr-Bg-" + (i + 1))) 
				{
					Refresh(i, sender.transform.parent.transform.localPosition.x , sender.transform.parent.transform.localPosition.y);						

					return true;
				}
			}
			return true;
		}
		return false;
	}
	public bool OnMyPress(GameObject sender)
	{
		return false;
	}
	
	
	private void Refresh(int index , float posX , float posY)
	{
		_select = index;
		_spr_SelectAni.SetActive(true);
		_spr_SelectAni.transform.localPosition = new Vector3(posX , posY, _spr_SelectAni.transform.localPosition.z); 
		selectAniAtPage = _pageCur;
		UpdataRight();
	}

	///发送生活技能道具合成
	private void SendPropBlend(int type, int num, int count, byte bindType) 
	{
		short act = 652;
		DataOutputStream dos = new DataOutputStream();
		
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
		dos.writeInt (type);
		dos.writeInt (num);
		dos.writeInt (count);
		dos.writeByte (bindType);

		string tips = "发送生活道具合成:" +
					"类型[" + type + "]，编号[" + num + "]，数量[" + count + "]，绑定类型：[" + bindType + "]";
		
		Print.printString(TAG + "SendMakeItem=" + tips);
		GameData.httpSender.send(act,dos.toByteArray(),
                                 		this , tips , null , true, 4000L);
	}
	
	public void callBack (int act , int result , string strData)
	{
		
	}
	public void callBack (int act , int result , string strData , string sendDebugInfo , object objEx)
	{
		#region ---监听Http返回数据---
		try
		{
			Print.printString("CompoundUI:联网监听act=" + act+"("+sendDebugInfo+"),result="+result+",strData="+strData);
			
			if (result == 0)
			{
				if (act == 652)
				{
					JSONObject jsonReturn = JSON.Load(strData);
					Goods.UpdateGoodsByJson(act,1, jsonReturn,GameData.mainRole);	//道具 设置封装
					
					int temp_select = _select + (_pageCur - 1)*_grids_eight.Count;
					Grid t = _grids_list[temp_select];			
					_grids_list[temp_select]._goods.Count = _grids_list[temp_select]._goods.Count - _grids_list[temp_select]._compoundGoods.Count * _com_count;
					
					int cost = 0;
					if (t._compoundGoods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem) 
					{
						cost = Equip_Com.GetCostByGroup (((Equip_Gem)t._compoundGoods).Group);
					}
					else
					{
						cost = Equip_Com.GetCostByGroup (((Item)t._compoundGoods).GetGroup ());
					}
					_mainRole.AddMoney(-cost * _com_count , 652 , 1 , "生活-道具合成");

					if ((int)jsonReturn[1]["type"] != 9) 
					{
						UpdataGridsList(new Item(jsonReturn[1]));
					}
					
					if (t._goods.Count <= 0) 
					{
						_select = -1;
						_spr_SelectAni.SetActive(false);
						UpdataRight ();
					}
					else
					{
						int count = t._goods.Count / t._compoundGoods.Count;
						if (_com_count > count) 
						{
							_com_count = count;
							if (_com_count == 0) 
							{
								_down_Lab_Count.GetComponent<UILabel>().color = new Color(0.890196f, 0.047059f, 0.047059f);
								_up_Lab_Count.GetComponent<UILabel>().text = t._goods.Count + string.Empty;
							}
							else
							{
								_down_Lab_Count.GetComponent<UILabel>().color = new Color(1, 1, 1);
								_up_Lab_Count.GetComponent<UILabel>().text = (_com_count * t._compoundGoods.Count) + string.Empty;
							}
						}
						int cost1 = 0;
						if (t._compoundGoods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem) 
						{
							cost1 = Equip_Com.GetCostByGroup (((Equip_Gem)t._compoundGoods).Group);
						}
						else
						{
							cost1 = Equip_Com.GetCostByGroup (((Item)t._compoundGoods).GetGroup ());
						}
						_down_Lab_Count.GetComponent<UILabel>().text = _com_count + string.Empty;
						_down_Lab_MoCount.GetComponent<UILabel>().text = (cost1 * _com_count) + string.Empty;
					}
					_bagCount.text = GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid() + "/" + GameData.mainRole._bagGrid_Open;
					_money.text = _mainRole.Money + string.Empty;
					
					UI_Alert.ShowAlert (SysMsg.GetAlertContentByNum (121), 1);
				}
			}
			else if(result == 1)
			{
				return ;
			}

		}
		catch (Exception e)
		{
			Print.printString(TAG+"异常="+e.StackTrace);
		}
		#endregion
	}
	
	private struct Grid
    {
        public Goods _goods;
        public GameObject _obj;
        public Goods _compoundGoods;
    }
    
    private enum STATE_COM_LOAD
    {
        _LOAD_one = 1, _LOAD_two, _LOAD_finish
    };
}
