/*
 * Displays one reward item. Each property stores its value and, when the matching serialized
 * widget is assigned, pushes it to that widget. ItemIcon drives the display: it looks up the
 * item's name and texture path through Item.SpecificProperty_forType using ItemType, so ItemType
 * has to be set before ItemIcon.
 */
using UnityEngine;

public class ItemAward : MonoBehaviour
{
    [SerializeField]
    private UILabel itemCount;
    private int _itemCount;
    public int ItemCount
    {
        get { return _itemCount; }
        set
        {
            _itemCount = value;
            if (itemCount)
            {
                itemCount.text = "x" + value;
            }
        }
    }

    [SerializeField]
    private UILabel itemName;
    private string _itemName;
    public string ItemName
    {
        get { return _itemName; }
        set
        {
            _itemName = value;
            if (itemName)
            {
                itemName.text = value;
            }
        }
    }

    private Goods.GOODS_TYPE _itemType;
    public Goods.GOODS_TYPE ItemType
    {
        get { return _itemType; }
        set
        {
            _itemType = value;
        }
    }

    [SerializeField]
    private UITexture itemIcon;
    private int _itemIcon;
    public int ItemIcon
    {
        get { return _itemIcon; }
        set
        {
            // Assigning the same id again does nothing, so with the default of 0 a first
            // assignment of 0 leaves name and texture unset; without an icon widget the name is
            // not looked up either.
            if (_itemIcon == value) { return; }
            _itemIcon = value;

            if (itemIcon == null) { return; }

            ItemName = Item.SpecificProperty_forType(ItemType, _itemIcon, 2);
            string path = Item.SpecificProperty_forType(ItemType, _itemIcon, 1);

            Texture t = Resources.Load(path) as Texture;
            itemIcon.mainTexture = t;
        }
    }
}
