/*
 * Binds one pet-equipment entry to its labels and icon. Setting Num looks up the name, icon
 * texture and slot type through Pet_Equip. Lv, Quality and NeedAmount write their labels when set,
 * and a click passes the entry to the clickSkill delegate. ID, Place, NeedLv and Selected only
 * store their values.
 */
using UnityEngine;
using System.Collections.Generic;

public class PH_EquipExInfo : MonoBehaviour
{
    public delegate void ClickSkill(PH_EquipExInfo info);

    /// <summary>
    /// Set by the owner of this entry. If it is null, clicks do nothing.
    /// </summary>
    public ClickSkill clickSkill;

    int _id;
    int _num;
    [SerializeField]
    UILabel _lbLv;
    int _lv;
    int _quality = 0;
    string _place = string.Empty;
    int _needLv = 0;
    [SerializeField]
    UILabel _lbName;
    string _name = string.Empty;
    [SerializeField]
    UITexture _icon;
    [SerializeField]
    UILabel _lbNeedAmount;
    int _needAmount;
    bool _bSelected = false;

    public List<string> attributeName = new List<string>();
    public List<string> attributeValue = new List<string>();

    /// <summary>
    /// 道具ID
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
        }
    }

    /// <summary>
    /// 道具编号
    /// </summary>
    public int Num
    {
        get
        {
            return _num;
        }
        set
        {
            _num = value;
            // All three values come from Num. Name also writes the name label, and Icon is null
            // when the resource path loads nothing or is not a Texture.
            Name = Pet_Equip.GetPetEquipNameByNum(_num);
            Icon = Resources.Load(Pet_Equip.GetPetEquipIconPathByNum(_num)) as Texture;
            Place = Pet_Equip.GetPetEquipTypeNameByNum(_num);
        }
    }

    /// <summary>
    /// 等级
    /// </summary>
    public int Lv
    {
        get
        {
            return _lv;
        }
        set
        {
            // The label shows the level with an "Lv." prefix. For example, 5 is shown as "Lv.5".
            _lv = value;
            if (_lbLv)
            {
                _lbLv.text = "Lv." + value;
            }
        }
    }

    /// <summary>
    /// 颜色
    /// </summary>
    public int Quality
    {
        get
        {
            return _quality;
        }
        set
        {
            _quality = value;
            // Casts the number to GameTools.Color_String_Type and uses the resulting color for
            // both the text and the outline or shadow of the name label.
            Color QualityColor = GameTools.GetColorByColorType((GameTools.Color_String_Type)_quality);

            if (_lbName)
            {
                _lbName.color = QualityColor;
                _lbName.effectColor = QualityColor;
            }
        }
    }

    /// <summary>
    /// 次类型
    /// </summary>
    public string Place
    {
        get
        {
            return _place;
        }
        set
        {
            _place = value;
        }
    }

    /// <summary>
    /// 需求等级
    /// </summary>
    public int NeedLv
    {
        get
        {
            return _needLv;
        }
        set
        {
            _needLv = value;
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
    /// 图标
    /// </summary>
    public Texture Icon
    {
        get
        {
            // With no UITexture assigned, the getter returns null and the setter throws the
            // texture away, so Icon stores nothing of its own.
            if (_icon)
            {
                return _icon.mainTexture;
            }
            return null;
        }
        set
        {
            if (_icon)
            {
                _icon.mainTexture = value;
            }
        }
    }

    /// <summary>
    /// 数量
    /// </summary>
    public int NeedAmount
    {
        get
        {
            return _needAmount;
        }
        set
        {
            _needAmount = value;
            if (_lbNeedAmount)
            {
                _lbNeedAmount.text = value + string.Empty;
            }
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
            // Only stores the flag. Nothing in this class changes any visuals when it is set.
            _bSelected = value;
        }
    }

    //图标点击事件
    void OnClick()
    {
        // NGUI-style OnClick message. It passes this entry to clickSkill if one is set.
        if (clickSkill != null)
        {
            clickSkill(this);
        }
    }

}
