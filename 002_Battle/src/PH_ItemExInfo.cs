/*
 * Binds one item entry, such as a shop or cost item, to its icon, name, amount, selection marker
 * and sold-out label. Setting ID loads the icon for that id as a stuff-type good. A click selects
 * the entry once and tells the clickSkill delegate. SoldOut swaps the amount group for the
 * sold-out label.
 */
using UnityEngine;

public class PH_ItemExInfo : MonoBehaviour
{
    public delegate void ClickSkill(PH_ItemExInfo info);

    public ClickSkill clickSkill;

    int _id;
    int _num;
    [SerializeField]
    UILabel _lbName;
    string _name = string.Empty;

    /// <summary>
    /// The amount label's parent object. It is found and cached the first time SoldOut is set, so
    /// the whole amount group can be hidden.
    /// </summary>
    GameObject _objAmount = null;
    [SerializeField]
    UILabel _needAmount;
    int _amount = 0;

    [SerializeField]
    UITexture _icon;
    Texture _tex;

    //是否选中
    [SerializeField]
    GameObject _selected;
    bool _bSelected = false;

    //物品是否售罄
    [SerializeField]
    UILabel _lbSoldout;
    bool _soldOut = false;

    /// <summary>
    /// 物品ID
    /// </summary>
    public int ID
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
            // Asks Item for a resource path for stuff-type goods with this id, then loads it. If
            // the load gives no Texture, the icon is set to null.
            Texture tex = Resources.Load(Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _id, 1)) as Texture;
            Icon = tex;
        }
    }

    /// <summary>
    /// 物品编号
    /// </summary>
    public int Num
    {
        get
        {
            return _num;
        }
        set
        {
            // Only stores the number, with no lookup or display.
            _num = value;
        }
    }

    /// <summary>
    /// 名字
    /// </summary>
    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
            if (_lbName)
            {
                _lbName.text = value;
            }
        }
    }

    /// <summary>
    /// 消耗数量
    /// </summary>
    public int NeedAmount
    {
        get
        {
            return _amount;
        }
        set
        {
            _amount = value;
            if (_needAmount)
            {
                _needAmount.text = string.Empty + value;
            }
        }
    }

    /// <summary>
    /// 图标
    /// </summary>
    public Texture Icon
    {
        get
        {
            return _tex;
        }
        set
        {
            // The texture is kept even when no UITexture is assigned, so the getter still returns
            // what was last set.
            _tex = value;
            if (_icon == null)
            {
                return;
            }
            _icon.mainTexture = _tex;
        }
    }

    /// <summary>
    /// 选中
    /// </summary>
    public bool Selected
    {
        get
        {
            return _bSelected;
        }
        set
        {
            _bSelected = value;
            if (_selected)
            {
                // Shows or hides the selection marker to match the flag.
                _selected.SetActive(value);
            }
        }
    }

    //图标点击事件
    void OnClick()
    {
        // A click on an entry that is already selected is ignored. Nothing in this class clears
        // Selected, so its owner must reset other entries when another one is chosen.
        if (Selected)
        {
            return;
        }
        if (clickSkill != null)
        {
            // The delegate runs before Selected becomes true, so inside the callback this entry
            // still reads as unselected.
            clickSkill(this);
        }
        Selected = true;
    }

    /// <summary>
    /// 是否售罄
    /// </summary>
    public bool SoldOut
    {
        get
        {
            return _soldOut;
        }
        set
        {
            // Setting true shows the sold-out label and hides the amount group. Setting false does
            // the opposite. If the amount label is missing, only the sold-out label changes.
            _soldOut = value;
            if (_lbSoldout)
            {
                _lbSoldout.enabled = _soldOut;
            }
            if (_objAmount == null && _needAmount)
            {
                _objAmount = _needAmount.transform.parent.gameObject;
            }
            if (_objAmount)
            {
                _objAmount.SetActive(!_soldOut);
            }
        }
    }
}
