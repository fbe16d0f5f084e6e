/*
 * Holds and shows one pet entry: name, level, head icon and a selection frame. It also keeps model
 * scale, rank number and model path, which have no widget. Each display setter stores its value
 * and updates its widget only when that widget is assigned. When the object receives an OnClick
 * message, it passes itself to the click delegate, so one list owner can tell which entry was hit.
 */
using UnityEngine;

public class EA_PetInfo : MonoBehaviour
{
    /// <summary>
    /// The clicked entry is passed in, so a single handler can serve every entry in a list.
    /// </summary>
    public delegate void ClickCallBack(EA_PetInfo info);

    #region  Model

    [HideInInspector]
    private int _scale; // 模型大小

    public int ModelScale
    {
        set
        {
            _scale = value;
        }
        get
        {
            return _scale;
        }

    }

    #endregion

    #region Name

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

    #endregion

    #region Number

    [HideInInspector]
    private int _num; // 名次

    public int Num
    {
        set
        {
            _num = value;
        }

        get
        {
            return _num;
        }
    }

    #endregion

    #region Lv

    [SerializeField]
    private UILabel _lbLv; // Lv

    private int _lv;

    public int Lv
    {
        set
        {
            _lv = value;
            // A level of 12 shows as Lv.12.
            if (_lbLv) _lbLv.text = "Lv." + _lv;
        }

        get
        {
            return _lv;
        }
    }

    #endregion

    #region  Icon
    [SerializeField]
    private UITexture _texIcon;

    public Texture HeadIcon
    {
        set
        {
            if (_texIcon) _texIcon.mainTexture = value;
        }
        get
        {
            // With no texture widget assigned, setting the icon is ignored and reading it returns
            // null.
            if (_texIcon) return _texIcon.mainTexture;
            return null;
        }
    }

    #endregion

    #region 模型路径

    [HideInInspector]
    private string _modelPath; // 模型路径

    public string ModelPath
    {
        get
        {
            return _modelPath;
        }
        set
        {
            _modelPath = value;
        }
    }

    #endregion

    #region 选中框

    [SerializeField]
    private GameObject _objSelected; // 选中框

    private bool _select;

    public bool Select
    {
        set
        {
            _select = value;
            // The frame is shown or hidden together with the stored flag.
            if (_objSelected) _objSelected.SetActive(value);
        }

        get
        {
            return _select;
        }
    }

    #endregion

    #region 接口
    public ClickCallBack click; // 点击回调
    #endregion

    private void OnClick()
    {
        // A click with no handler attached does nothing.
        if (click != null) click(this);
    }

}
