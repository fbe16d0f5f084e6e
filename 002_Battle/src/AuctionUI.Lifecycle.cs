/*
 * Runs the auction screen's second-level tab bar and its per-frame work. SetTitle rebuilds the
 * tabs by cloning a hidden template label and sizes the background. It then shifts the menu left
 * by its full width and sets a positive _speed_title, so Update slides the menu back in. A
 * negative speed makes Update slide it out to _xMin_MenuBg, clear the highlight, and then rebuild
 * or hide the menu according to isBack. OnMyPress toggles rotation flags that Update applies to
 * the preview models each frame, and RefreshAuctionTime rewrites countdown labels for the list
 * that matches the current states.
 */
using System.Collections.Generic;
using Sdk;
using Utils;
using System.Collections;
using DataTable;
using UnityEngine;

/// <summary>
/// 拍卖场Ui
/// </summary>
public partial class AuctionUI : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
	/// <summary>
	/// Waits until the end of the current frame before resetting the scroll view position, so the
	/// reset runs after everything else in this frame.
	/// </summary>
	IEnumerator DoRefresh()
	{
		yield return new WaitForEndOfFrame();

		this.svAuctionGood.ResetPosition();
	}

	/// <summary>
	/// 二级菜单
	/// </summary>
	/// <param name="title_arr">菜单标题名字</param>
	public void SetTitle(string[] title_arr)
	{
		// A positive speed starts the slide-in, which Update moves 20 units per frame until x
		// reaches 0.
		_speed_title = 20;
		_obj_SecondMenus.SetActive(true);
		// Removes the tabs built earlier; the "Label-obj" template is kept because it is cloned
		// again below.
		for (int i = 0; i < _obj_Menus.transform.childCount; ++i)
		{
			Transform t = _obj_Menus.transform.GetChild(i);
			if (t.gameObject.name.Equals("Label-obj"))
				continue;
			Destroy(t.gameObject);
		}
		GameObject go_temp1 = Sdk.Tools.findObjInChild(_obj_Menus, "Label-obj");
		go_temp1.SetActive(true);
		// The first tab sits at x=-56, and each next tab starts after the previous collider width
		// plus a 32 gap; widthSize starts at 36 and grows by the same step. For example, collider
		// widths 60 and 80 give tabs at x=-56 and x=36, and widthSize=36+92+112=240.
		float xSpace = 32;
		float x = -56;
		int widthSize = 36;
		// A null title_arr builds no tabs, so the background keeps a width of 36.
		for (int i = 0; title_arr!=null && i < title_arr.Length; ++i)
		{
			GameObject go_temp2 = Sdk.Tools.Instantiate(go_temp1, _obj_Menus.transform, Sdk.Tools.GetVector3(x, go_temp1.transform.localPosition.y, go_temp1.transform.localPosition.z), go_temp1.transform.localScale);
			if (go_temp2)
			{
				go_temp2.name = "Title-0" + (i + 1);
				UILabel label = go_temp2.GetComponent<UILabel>();
				label.text = title_arr[i];
				Vector2 v_temp = Sdk.Tools.GetUILabelWH(label);
				// The first tab starts selected and is stored in _obj_preClick so selectObj can
				// dim it later; the two marker labels sit 7 units outside its text edges.
				if (i == 0)
				{
					//初始状态的颜色
					label.effectColor = new Color(246, 224, 34) / 255;
					label.color = new Color(246, 224, 34) / 255;
					label.alpha = 1;
					_obj_preClick = go_temp2;
					_label_point1.gameObject.transform.localPosition = Sdk.Tools.GetVector3(x - 7, _label_point1.gameObject.transform.localPosition.y, _label_point1.gameObject.transform.localPosition.z);
					_label_point2.gameObject.transform.localPosition = Sdk.Tools.GetVector3(x + v_temp.x + 7, _label_point2.gameObject.transform.localPosition.y, _label_point2.gameObject.transform.localPosition.z);
				}
				BoxCollider bc = go_temp2.GetComponent<BoxCollider>();
				// Advances by the clone's collider width, not by the text width measured above.
				x = x + bc.size.x + xSpace;
				label.autoResizeBoxCollider = true;
				widthSize += (int)(bc.size.x + xSpace);
			}
		}
		//二级菜单位置
		_sprite_TitleBg.GetComponent<UISprite>().width = widthSize;
		// Moving left by the full width puts the menu out of view; _xMin_MenuBg records that
		// position as the stop for a later slide-out.
		_obj_SecondMenus.transform.localPosition = Sdk.Tools.GetVector3(_obj_SecondMenus.transform.localPosition.x - widthSize, _obj_SecondMenus.transform.localPosition.y, _obj_SecondMenus.transform.localPosition.z);
		_xMin_MenuBg = -widthSize;
		// The second-level state defaults to the first tab of the Sale or Auction state; other
		// states leave _state_Second as it was.
		if (_state == STATE_AuctionUI._STATE_Sale)
		{
			_state_Second = STATE_Second._STATE_Sale_Goods;
		}
		else if (_state == STATE_AuctionUI._STATE_Auction)
		{
			_state_Second = STATE_Second._STATE_Auction_Center;
		}
		// Hides the template again so only the clones are shown.
		go_temp1.SetActive(false);
	}
	void Start()
	{

	}

	void Update()
	{
		// A speed of 0 means no slide is running; otherwise the menu moves by _speed_title each
		// frame.
		if (_obj_SecondMenus != null && _speed_title != 0)
		{
			_obj_SecondMenus.transform.localPosition = Sdk.Tools.GetVector3(_obj_SecondMenus.transform.localPosition.x + _speed_title, _obj_SecondMenus.transform.localPosition.y, _obj_SecondMenus.transform.localPosition.z);
			if (_speed_title > 0)
			{
				if (_obj_SecondMenus.transform.localPosition.x >= 0)
				{
					_obj_SecondMenus.transform.localPosition = Sdk.Tools.GetVector3(0,
						_obj_SecondMenus.transform.localPosition.y,
						_obj_SecondMenus.transform.localPosition.z);

					_speed_title = 0;
				}
			}
			else if (_speed_title < 0)
			{
				// The slide-out stops at the hidden position, which is clamped so that it does not
				// overshoot.
				if (_obj_SecondMenus.transform.localPosition.x <= _xMin_MenuBg)
				{
					_obj_SecondMenus.transform.localPosition = Sdk.Tools.GetVector3(_xMin_MenuBg, _obj_SecondMenus.transform.localPosition.y, _obj_SecondMenus.transform.localPosition.z);
					_speed_title = 0;
					selectObj(null);
					// isBack decides what follows a slide-out: 1 and 2 rebuild with sale or
					// auction titles, which starts a new slide-in, and 3 hides the menu; it is
					// reset to 0 so this runs once.
					if (isBack == 1)
						SetTitle(sale_title);
					else if (isBack == 2)
						SetTitle(auction_title);
					else if (isBack == 3)
					{   //完全归位
						_obj_SecondMenus.SetActive(false);
					}
					isBack = 0;
				}
			}
		}

		//长按旋转
		if (isLongTouchBeginPet)
		{
			// While a flag is set, the model turns by angle degrees about the vertical axis every
			// frame, which is 2 or -2 as set by OnMyPress.
			Quaternion turnAngle = Quaternion.AngleAxis(angle, Vector3.up);
			uIRole01.GetRole().transform.localRotation *= turnAngle;
		}
		if (isLongTouchBeginRole)
		{
			Quaternion turnAngle = Quaternion.AngleAxis(angle, Vector3.up);
			uIRole02.GetRole().transform.localRotation *= turnAngle;
		}
	}

	private void RefreshAuctionTime()
	{
		// Only the list shown for the current state and second-level state is updated; other
		// states change no label.
		if (_state == AuctionUI.STATE_AuctionUI._STATE_Buy)
		{

			for (int i = 0; _BuyGoodsOrPet != null && i < _BuyGoodsOrPet.Count; ++i)
			{
				if (_BuyGoodsOrPet[i] != null)
				{

					// A UILink may hold Goods or a PetItem, and Goods is checked first.
					if (_BuyGoodsOrPet[i].GetComponent<UILink>().Goods != null)//道具
					{
						Goods good = _BuyGoodsOrPet[i].GetComponent<UILink>().Goods;
						// Once the end time has passed, the label is left as it was and keeps the
						// last text written.
						if (good != null && good.CountDown > GameData.GetServerTime())
						{
							_BuyGoodsOrPet[i].transform.Find("Lab-time").GetComponent<UILabel>().text = "距离结束时间  " + Sdk.Tools.getTimeStr4(good.CountDown - GameData.GetServerTime());
						}
					}
					else if (_BuyGoodsOrPet[i].GetComponent<UILink>().PetItem != null)//宠物
					{
						PetItem petItem = _BuyGoodsOrPet[i].GetComponent<UILink>().PetItem;
						if (petItem != null && petItem.EndTime > GameData.GetServerTime())
						{
							_BuyGoodsOrPet[i].transform.Find("Lab-time").GetComponent<UILabel>().text = "距离结束时间  " + Sdk.Tools.getTimeStr4(petItem.EndTime - GameData.GetServerTime());
						}
					}
				}
			}

		}
		else if (_state == AuctionUI.STATE_AuctionUI._STATE_Auction)
		{
			// Each of the three auction sub-lists is handled the same way as the buy list above.
			if (_state_Second == STATE_Second._STATE_Auction_Center)
			{
				for (int i = 0; _AuctionGoods != null && i < _AuctionGoods.Count; ++i)
				{
					if (_AuctionGoods[i] != null)
					{
						if (_AuctionGoods[i].GetComponent<UILink>().Goods != null)//道具
						{
							Goods good = _AuctionGoods[i].GetComponent<UILink>().Goods;
							if (good != null && good.CountDown > GameData.GetServerTime())
							{
								_AuctionGoods[i].transform.Find("Lab-time").GetComponent<UILabel>().text = "距离结束时间  " + Sdk.Tools.getTimeStr4(good.CountDown - GameData.GetServerTime());
							}
						}
						else if (_AuctionGoods[i].GetComponent<UILink>().PetItem != null)//宠物
						{
							PetItem petItem = _AuctionGoods[i].GetComponent<UILink>().PetItem;
							if (petItem != null && petItem.EndTime > GameData.GetServerTime())
							{
								_AuctionGoods[i].transform.Find("Lab-time").GetComponent<UILabel>().text = "距离结束时间  " + Sdk.Tools.getTimeStr4(petItem.EndTime - GameData.GetServerTime());
							}
						}
					}
				}
			}
			else if (_state_Second == STATE_Second._STATE_Auction_Collect)//物品收藏
			{
				for (int i = 0; _CollectGoods != null && i < _CollectGoods.Count; ++i)
				{
					if (_CollectGoods[i] != null)
					{
						if (_CollectGoods[i].GetComponent<UILink>().Goods != null)//道具
						{
							Goods good = _CollectGoods[i].GetComponent<UILink>().Goods;
							if (good != null && good.CountDown > GameData.GetServerTime())
							{
								_CollectGoods[i].transform.Find("Lab-time").GetComponent<UILabel>().text = "距离结束时间  " + Sdk.Tools.getTimeStr4(good.CountDown - GameData.GetServerTime());
							}
						}
						else if (_CollectGoods[i].GetComponent<UILink>().PetItem != null)//宠物
						{
							PetItem petItem = _CollectGoods[i].GetComponent<UILink>().PetItem;
							if (petItem != null && petItem.EndTime > GameData.GetServerTime())
							{
								_CollectGoods[i].transform.Find("Lab-time").GetComponent<UILabel>().text = "距离结束时间  " + Sdk.Tools.getTimeStr4(petItem.EndTime - GameData.GetServerTime());
							}
						}
					}
				}
			}
			else if (_state_Second == AuctionUI.STATE_Second._STATE_Auction_Price)
			{
				for (int i = 0; _BidCenterGoods != null && i < _BidCenterGoods.Count; ++i)
				{
					if (_BidCenterGoods[i] != null)
					{
						if (_BidCenterGoods[i].GetComponent<UILink>().Goods != null)//道具
						{
							Goods good = _BidCenterGoods[i].GetComponent<UILink>().Goods;
							if (good != null && good.CountDown > GameData.GetServerTime())
							{
								_BidCenterGoods[i].transform.Find("Lab-time").GetComponent<UILabel>().text = "距离结束时间  " + Sdk.Tools.getTimeStr4(good.CountDown - GameData.GetServerTime());
							}
						}
						else if (_BidCenterGoods[i].GetComponent<UILink>().PetItem != null)//宠物
						{
							PetItem petItem = _BidCenterGoods[i].GetComponent<UILink>().PetItem;
							if (petItem != null && petItem.EndTime > GameData.GetServerTime())
							{
								_BidCenterGoods[i].transform.Find("Lab-time").GetComponent<UILabel>().text = "距离结束时间  " + Sdk.Tools.getTimeStr4(petItem.EndTime - GameData.GetServerTime());
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// 选择状态初始化
	/// </summary>
	/// <param name="curObj">按钮对象</param>
	private void selectObj(GameObject curObj)
	{
		// Returns the previous tab to a dimmed white with a shadow at alpha 0.565.
		if (_obj_preClick != null)
		{
			var preLabel = _obj_preClick.GetComponent<UILabel>();
			preLabel.effectStyle = UILabel.Effect.Shadow;
			preLabel.effectColor = new Color(1, 1, 1, 0.565f);
			preLabel.color = new Color(1, 1, 1);
			preLabel.alpha = 0.565f;
		}
		// A null curObj only dims the previous tab, and _obj_preClick keeps pointing at it.
		if (curObj != null)
		{
			var label = curObj.GetComponent<UILabel>();
			// Divides by 255 to turn 0–255 colour values into Unity's 0–1 range.
			label.effectColor = new Color(246, 224, 34, 255) / 255;
			label.color = new Color(246, 224, 34, 255) / 255;
			label.alpha = 1;
			_obj_preClick = curObj;
			// The markers follow the new tab, 7 units past each edge of its text.
			_label_point1.gameObject.transform.localPosition = Sdk.Tools.GetVector3(label.gameObject.transform.localPosition.x - 7, _label_point1.gameObject.transform.localPosition.y, _label_point1.gameObject.transform.localPosition.z);
			_label_point2.gameObject.transform.localPosition = Sdk.Tools.GetVector3(label.gameObject.transform.localPosition.x + Sdk.Tools.GetUILabelWH(label).x + 7, _label_point2.gameObject.transform.localPosition.y, _label_point2.gameObject.transform.localPosition.z);
		}
	}
	public bool OnMyPress(GameObject gameObject)
	{


		// Each press toggles the flag, so one press starts rotation and the next stops it. Left
		// and right share one flag, so pressing left and then right stops rotation even though
		// angle changes. Returns true only for these four buttons.
		if (gameObject == btn_buyEquip_leftRotate)
		{
			angle = 2;
			isLongTouchBeginRole = !isLongTouchBeginRole;
			return true;
		}
		else if (gameObject == btn_buyEquip_rightRotate)
		{
			angle = -2;
			isLongTouchBeginRole = !isLongTouchBeginRole;
			return true;
		}
		else if (gameObject == btn_buyPet_leftRotate)
		{
			angle = 2;
			isLongTouchBeginPet = !isLongTouchBeginPet;
			return true;
		}
		else if (gameObject == btn_buyPet_rightRotate)
		{
			angle = -2;
			isLongTouchBeginPet = !isLongTouchBeginPet;
			return true;
		}

		return false;
	}

	//销毁自已
	public override void DestroyUI()
	{
		// openFlag is set only when nothing was clicked and no race index is selected.
		if (!isClick && _selectIndex_race < 0)
		{
			openFlag = true;
		}
		if (_BuyGoodsOrPet != null)
		{
			// Destroys each buy-list object, then drops the list so RefreshAuctionTime skips it.
			for (int i = 0; _BuyGoodsOrPet != null && i < _BuyGoodsOrPet.Count; ++i)
			{
				Destroy(_BuyGoodsOrPet[i]);
			}
			_BuyGoodsOrPet = null;
		}

		// Clears the first preview model and restores the main camera before the base teardown;
		// the static instance is cleared last.
		uIRole01.Clear();
		Globals.ShowMainCamera();
		base.DestroyUI();
		AuctionUI.self = null;
	}
}
