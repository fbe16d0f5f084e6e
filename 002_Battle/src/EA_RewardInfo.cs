/*
 * One reward cell. Type, Quality and Num identify the reward, while Count, Name and Icon are shown
 * on labels and pictures. Type must be set before Icon, because the icon setter reads Type to
 * choose between a sprite name and a texture path loaded from Resources.
 */
using UnityEngine;

public class EA_RewardInfo : MonoBehaviour
{
    // type:1－GameConfig表资源  2－物品  3－装备  4－宠物
    private int _type;
    public int Type {
        get { return _type; }
        set { _type = value; }
    }

    // quality:0-2－装备品质  3－宠物品质  -1:未知
    private int _quality;
    public int Quality {
        get { return _quality; }
        set { _quality = value; }
    }

    // num:GameConfig表变量号  物品ID号  装备ID号  宠物ID号
    private int _num;
    public int Num
    {
        get { return _num; }
        set { _num = value; }
    }

    [SerializeField]
    private UITexture _texIcon;
    [SerializeField]
    private UISprite _sprIcon;

    public string Icon
    {
        set
        {
            // Both icon widgets are hidden first, so only the one chosen below stays visible.
            if(_texIcon) {
                _texIcon.enabled = false;
            }
            if(_sprIcon) {
                _sprIcon.enabled = false;
            }
            
            // Type 1 uses the sprite if one is assigned. Any other type, or type 1 with no sprite,
            // treats the value as a Resources path for the texture.
            if(Type ==1 && _sprIcon) {
                _sprIcon.enabled = true;
                _sprIcon.spriteName = value;
            }
            else if(_texIcon) {
                _texIcon.enabled = true;
                _texIcon.mainTexture = Resources.Load(value) as Texture;
            }
        }
    }

    [SerializeField]
    private UILabel _lbCount;
    private int _count;
    public int Count
    {
        set
        {
            _count = value;
            if (_lbCount)
            {
                // A count of 3 shows as x3.
                _lbCount.text = "x" + value;
            }
        }

        get
        {
            return _count;
        }
    }

    [SerializeField]
    private UILabel _lbName;
    private string _name;
    public string Name
    {
        set
        {
            _name = value;
            if (_lbName) _lbName.text = value;
        }
        get
        {
            return _name;
        }
    }

}
