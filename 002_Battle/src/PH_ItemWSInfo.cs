/*
 * Drives one slot in a workshop item list, keeping each value and the widget that shows it in
 * step: item type and number (which load the icon), name, count, needed amount, selection marker
 * and sold-out label. SetOpen switches the slot between unlocked and locked looks; a locked slot
 * shows the opening cost looked up by BoxNum, and a cost of zero opens it at once. A click is
 * passed to the clickSkill delegate, but only an open slot becomes selected. Type must be set
 * before Num, because Num's setter loads the icon using the current type.
 */
using UnityEngine;

public class PH_ItemWSInfo : MonoBehaviour
{
	public delegate void ClickSkill(PH_ItemWSInfo info);

	private int boxNum;

	public UISprite needIcon;

	private bool isOpen;

	private int _type;

	private int _num;

	[SerializeField]
	private UILabel _lbName;

	public UISprite background;

	private string _name;

	[SerializeField]
	private UILabel _lbCount;

	private int _count;

	private GameObject _objAmount;

	[SerializeField]
	private UILabel _needAmount;

	private int _amount;

	[SerializeField]
	private UITexture _icon;

	private Texture _tex;

	[SerializeField]
	private GameObject _selected;

	private bool _bSelected;

	public ClickSkill clickSkill;

	[SerializeField]
	private UILabel _lbSoldout;

	private bool _soldOut;

	public int BoxNum
	{
		get
		{
			return boxNum;
		}
		set
		{
			boxNum = value;
		}
	}

	public bool IsOpen
	{
		get
		{
			return isOpen;
		}
	}

	/// <summary>
	/// Opening restores the name and needed-amount labels from _name and _amount, so values set
	/// earlier through Name and NeedAmount reappear. Locking needs BoxNum set first; if the cost
	/// for that box is 0, the call repeats once with true, so such a box never stays locked.
	/// </summary>
	public void SetOpen(bool isOpen)
	{
		this.isOpen = isOpen;
		if (isOpen)
		{
			background.spriteName = "menubg_slot02";
			needIcon.spriteName = "icon3223";
			_lbName.text = _name;
			_lbCount.gameObject.SetActive(true);
			_needAmount.text = _amount.ToString();
			_icon.gameObject.SetActive(true);
		}
		else
		{
			background.spriteName = "menubg_slot03";
			_lbName.text = "[e30c0c]点击开启";
			needIcon.spriteName = "icon3220";
			_lbCount.gameObject.SetActive(false);
			_icon.gameObject.SetActive(false);
			int workShopBoxOpenNeeds = PetHome.GetWorkShopBoxOpenNeeds(boxNum);
			if (workShopBoxOpenNeeds == 0)
			{
				SetOpen(true);
			}
			else
			{
				_needAmount.text = workShopBoxOpenNeeds.ToString();
			}
		}
	}

	public int Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
		}
	}

	public int Num
	{
		get
		{
			return _num;
		}
		set
		{
			_num = value;
			// The icon path is built from the current _type and the new number. If the resource is
			// missing or is not a Texture, the `as` cast gives null and the shown icon is cleared.
			Texture icon = Resources.Load(Item.SpecificProperty_forType((Goods.GOODS_TYPE)_type, _num, 1)) as Texture;
			Icon = icon;
		}
	}

	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
			if ((bool)_lbName)
			{
				_lbName.text = value;
			}
		}
	}

	public int Count
	{
		get
		{
			return _count;
		}
		set
		{
			_count = value;
			if ((bool)_lbCount)
			{
				_lbCount.text = "x" + value;
			}
		}
	}

	public int NeedAmount
	{
		get
		{
			return _amount;
		}
		set
		{
			_amount = value;
			if ((bool)_needAmount)
			{
				_needAmount.text = string.Empty + value;
			}
		}
	}

	public Texture Icon
	{
		get
		{
			return _tex;
		}
		set
		{
			_tex = value;
			if (!(_icon == null))
			{
				_icon.mainTexture = _tex;
			}
		}
	}

	public bool Selected
	{
		get
		{
			return _bSelected;
		}
		set
		{
			_bSelected = value;
			if ((bool)_selected)
			{
				_selected.SetActive(value);
			}
		}
	}

	/// <summary>
	/// Clicks are ignored while a network request awaits its result, or while this slot is already
	/// selected. The delegate also runs for locked slots, but only open ones are marked selected,
	/// and nothing here ever clears Selected.
	/// </summary>
	private void OnClick()
	{
		if (!GameData.httpSender.NetNeedWaitResult() && !Selected)
		{
			if (clickSkill != null)
			{
				clickSkill(this);
			}
			if (isOpen)
			{
				Selected = true;
			}
		}
	}

	public bool SoldOut
	{
		get
		{
			return _soldOut;
		}
		set
		{
			_soldOut = value;
			if ((bool)_lbSoldout)
			{
				_lbSoldout.enabled = _soldOut;
			}
			// The amount group is found lazily as the needed-amount label's parent, so sold-out
			// hides the whole group and not only the label.
			if (_objAmount == null && (bool)_needAmount)
			{
				_objAmount = _needAmount.transform.parent.gameObject;
			}
			if ((bool)_objAmount)
			{
				_objAmount.SetActive(!_soldOut);
			}
		}
	}
}
