/*
 * Shows a single loading screen with a progress bar that eases toward a target percent, plus an
 * optional showcase entry read from /Data/load.txt. The entry gives a 3D model, a name, a random
 * tip line, and either text lines or attribute bars with stars. ShowLoadBar creates the prefab or
 * resets the existing instance and then calls SetModel, which does nothing unless the refresh flag
 * was passed. Callers push progress with SetLoadingPercent, and Update moves the shown value
 * toward it. When the shown value reaches 100, a half-second timer calls OnRemoveLoadingUI, which
 * tears the entry down, hides the screen and runs the end listener. The table is parsed once into
 * parallel static arrays indexed by row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sdk;
using Games;

public class UI_Load : MonoBehaviour
{
    private const string TAG = "UI_Load ";
    
    private static string pfbName = "UI_Load";
    /// <summary>
    /// Set in Awake; ShowLoadBar reuses this instance instead of creating a second one.
    /// </summary>
    private static UI_Load self;
    
    private UISprite spr_Bar;
    
    private UILabel lab_info;
    
    /// <summary>
    /// Target percent, raised by SetLoadingPercent and capped at 100; showLoadingPercent is the
    /// displayed value that chases it.
    /// </summary>
    private int loadingPercent;

    private float showLoadingPercent;

    /// <summary>
    /// Static, so the end callback set by ShowLoadBar survives until OnRemoveLoadingUI runs it.
    /// </summary>
    private static GameListener gameListener_LoadBarEnd;
    /// <summary>
    /// Replaced on every ShowLoadBar call; SetModel returns at once when it is false.
    /// </summary>
    private static bool isRefreshModel = false;
    
    //model
    private Transform root_UIRole=null;
    private GameObject obj_UIRole=null;
    /// <summary>
    /// Five rows of bar sprites, one row per attribute, each filled in Awake with five sprites;
    /// _starArr holds the five star sprites.
    /// </summary>
    private UISprite[][] _proArr = new UISprite[5][];
    private UISprite[] _starArr = new UISprite[5];

    //+本体星级
    private GameObject _tf_star;
    private float _tf_star_x;

    //+扩展北海神行者提示
    private GameObject _tf_ShowInfo;

    //+英雄名提示
    private UILabel _lab_Name;

    //+卡牌描述
    private GameObject _tf_Infos;
    private UILabel _lab_AnimInfoClone;

    /// <summary>
    /// Parallel arrays with one entry per "load:" row; the column order is fixed in ReadFileData.
    /// </summary>
    private static int[] _types = null;
    private static int[] _nums = null;
    private static string[] _names = null;
    private static string[] _paths = null;
    private static string[] _animNames = null;
    private static float[] _scales = null;

    private static int[] _starLvs = null;
    private static int[] _forces = null;
    private static int[] _bodys = null;
    private static int[] _strongs = null;
    private static int[] _agilitys = null;
    private static int[] _magics = null;

    private static string[] _hangPaths;
    private static string[] _hangPosNameArr;
    private static string[] _infos;
    /// <summary>
    /// One x,y pair per row, used as the model's local position.
    /// </summary>
    private static float[][] _posArr;

    /// <summary>
    /// Tip lines from the "taget:" section, one of which is picked at random per showing.
    /// </summary>
    private static string[] _tagetArr;

    public static UI_Load GetInstance()
    {
        return UI_Load.self;
    }

    void Awake()
    {
        UI_Load.self = this;

        // A new screen starts with an empty bar and both percents at 1, the same state ShowLoadBar
        // restores when it reuses the instance.
        this.spr_Bar = transform.Find("Spr_Bar").GetComponent<UISprite>();
        this.spr_Bar.fillAmount = 0;

        this.lab_info = transform.Find("Lab_Info").GetComponent<UILabel>();

        loadingPercent = 1;
        showLoadingPercent = 1f;


        Transform parent = transform.Find("Spr-AnimInfo");

        this._tf_ShowInfo = parent.transform.Find("TF-ShowInfo").gameObject;
        this._tf_star = this._tf_ShowInfo.transform.Find("TF-Star").gameObject;
        
        // The children TF-1..TF-5 each supply Spr-1..Spr-5, appended with ext<UISprite>.AddOrMake
        // into _proArr[j], and TF-Star supplies Spr-Star1..Spr-Star5.
        for (int j = 0; j < 5; j++)
        {
            Transform tf = this._tf_ShowInfo.transform.Find("TF-" + (j + 1));
            for (int i = 0; i < 5; i++)
            {
                Transform _Spr= tf.transform.Find("Spr-" + (i + 1));
                _proArr[j] = ext<UISprite>.AddOrMake(_proArr[j], _Spr.GetComponent<UISprite>());
            }

            Transform starTf = this._tf_star.transform.Find("Spr-Star" + (j + 1));
            this._starArr[j] = starTf.GetComponent<UISprite>();
        }

        this._lab_Name = parent.transform.Find("Lab-Name").GetComponent<UILabel>();
        
        this._tf_Infos = parent.transform.Find("TF-Infos").gameObject;
        this._lab_AnimInfoClone = parent.transform.Find("Lab-AnimInfoClone").GetComponent<UILabel>();
        this._lab_AnimInfoClone.gameObject.SetActive(false);

        //model
        this.root_UIRole = transform.Find("Root_UIRole");
        
        //tagets
        this.lab_taget = transform.Find("Lab-Taget").GetComponent<UILabel>();

        this._tf_star_x = this._tf_star.transform.localPosition.x;
    }


    private void SetModel()
    {
        // The data file is read only when a model is to be shown, and ReadFileData itself reads it
        // just once.
        if (!isRefreshModel)
        {
            return;
        }

        ReadFileData();

        this.lab_taget.text = _tagetArr[Tools.GetRandomValue(0, _tagetArr.Length - 1)];

        // The row is chosen at random over 0 to _nums.Length - 1; a negative result, as an empty
        // range could give, stops before anything is shown.
        int index = Tools.GetRandomValue(0, _nums.Length - 1);

        if (index < 0)
        {
            return;
        }

        this._lab_Name.text = _names[index];

        // The model is placed under root_UIRole, turned 180 degrees about Y, and positioned from
        // the row's x,y while its own z is kept.
        this.obj_UIRole = Tools.makeInstance(_paths[index], this.root_UIRole, Vector3.zero, true, true);
        this.obj_UIRole.transform.localEulerAngles = Tools.GetVector3(0, 180, 0);

        float scale = _scales[index];

        this.obj_UIRole.transform.localPosition = new Vector3(_posArr[index][0], _posArr[index][1], this.obj_UIRole.transform.localPosition.z);
        // "0" in either hang column means no attached object. Otherwise the object is parented to
        // the named node found anywhere in the model, reset to that node's origin and given the
        // row scale.
        if (!_hangPosNameArr[index].Equals("0") && !_hangPaths[index].Equals("0"))
        {
            GameObject handPointOBj = Tools.findObjInChildAll(obj_UIRole, _hangPosNameArr[index]);
            GameObject handObj = Tools.makeInstance(_hangPaths[index]);
            if (handObj != null && handPointOBj != null)
            {
                handObj.transform.parent = handPointOBj.transform;
                handObj.transform.localScale = new Vector3(scale, scale, scale);
                handObj.transform.localRotation = Quaternion.identity;
                handObj.transform.localPosition = Vector3.zero;
            }
        }

        // The layer is set after attaching, so the recursive pass also covers the hung object.
        Tools.setLayerRecursively(obj_UIRole, 29);
        this.obj_UIRole.animation.Play(_animNames[index]);
        // The model is scaled by 100 times the row value, so 0.8 becomes 80 on every axis.
        this.obj_UIRole.transform.localScale = new Vector3(100 * scale, 100 * scale, 100 * scale);

        this.root_UIRole.gameObject.SetActive(true);

       
        #region 信息
        // Children are collected first and destroyed afterwards, because DestroyImmediate lowers
        // childCount during the loop.
        Transform trans = this._tf_Infos.transform;
        List<GameObject> objList = new List<GameObject>();
        for (int i = 0; i < trans.childCount; i++)
        {
            objList.Add(trans.GetChild(i).gameObject);
        }
        for (int i = 0; i < objList.Count; i++)
        {
            GameObject.DestroyImmediate(objList[i]);
        }
        

        // Type 2 rows show text lines, hide the star and attribute panel, and return early.
        if (_types[index] == 2)
        {

            #region 信息栏
            // Each '|' part becomes a clone of the hidden template at x -63. y starts at 55 and
            // drops by each label's height, so heights of 20 give 55, 35 and 15.
            string[] infoArr_ = Tools.splitStr(_infos[index], "|", false);
            float _y_ = 55;
            for (int i = 0; i < infoArr_.Length; i++)
            {
                GameObject infoObj = NGUITools.AddChild(_tf_Infos, this._lab_AnimInfoClone.gameObject);
                infoObj.SetActive(true);
                UILabel lb = infoObj.GetComponent<UILabel>();
                lb.text = infoArr_[i];
                infoObj.transform.localPosition = new Vector3(-63, _y_, infoObj.transform.localPosition.z);
                infoObj.transform.localScale=new Vector3(0.8f, 0.8f, 1f);
                _y_ -= Sdk.Tools.GetUILabelWH(lb).y;

            }

            #endregion

            #region 显示北海神行者的图片提示
            this._tf_ShowInfo.SetActive(false);
            #endregion
            return;
        }
        else
        {
            this._tf_ShowInfo.SetActive(true);
        }

        // Each value counts half-bars across five sprites. An even value fills value/2 sprites; an
        // odd value fills value/2 and half-fills the next. For example, 7 gives full, full, full,
        // half, empty, and 4 gives two full sprites.
        int[] attriNums = this.GetAttriByIndex(index);
        for (int i = 0; i < attriNums.Length; i++)
        {
            for (int j = 0; j < _proArr[i].Length; j++)
            {

                if (attriNums[i] % 2 == 0)
                {
                    if (j < attriNums[i] / 2)
                    {
                        _proArr[i][j].fillAmount = 1.0f;
                    }
                    else
                    {
                        _proArr[i][j].fillAmount = 0f;

                    }
                }
                else
                {
                    if (j < attriNums[i] / 2 + 1)
                    {
                        if (j == attriNums[i] / 2)
                        {
                            _proArr[i][j].fillAmount = 0.5f;
                        }
                        else
                        {
                            _proArr[i][j].fillAmount = 1f;
                        }
                    }
                    else
                    {
                        _proArr[i][j].fillAmount = 0f;
                    }
                }
            }
        }

        // Up to 5, the first starLv stars show sprite menubg_sts06 and the rest are hidden. Above
        // 5, all five show and the first starLv - 5 use menubg_sts03, so 7 gives two of those and
        // three of menubg_sts06.
        int starLv = _starLvs[index];

        for (int i = 0; i < _starArr.Length; i++)
        {
            if (starLv <= 5)
            {
                if ((starLv - 1) >= i)
                {
                    _starArr[i].gameObject.SetActive(true);
                    _starArr[i].spriteName = "menubg_sts06";
                }
                else
                {
                    _starArr[i].gameObject.SetActive(false);
                }
            }
            else
            {
                _starArr[i].gameObject.SetActive(true);

                if (i <= (starLv - 6))
                {
                    _starArr[i].spriteName = "menubg_sts03";
                }
                else
                {
                    _starArr[i].spriteName = "menubg_sts06";
                }
            }
        }

        int starNum2 = starLv > 5 ? 5 : starLv;
        // The star row shifts right 10 units per missing star: starLv 3 gives x 20, and anything
        // of 5 or more gives 0.
        int _x = (5 - starNum2) * 10;
        this._tf_star.transform.localPosition = new Vector3(_x, this._tf_star.transform.localPosition.y, this._tf_star.transform.localPosition.z);
        #endregion
    }

    private UILabel lab_taget=null;
    void Update()
    {
        // Once 100 is shown Update stops, so the removal timer is created once per showing.
        if (showLoadingPercent >= 100)
        {
            return;
        }

        // The bar moves 2 points per frame and is capped at the target, so going from 1 to 100
        // takes 50 frames at the least.
        showLoadingPercent += 2;
        if (showLoadingPercent > loadingPercent)
        {
            showLoadingPercent = loadingPercent;
        }

        spr_Bar.fillAmount = showLoadingPercent / 100f;

        if (showLoadingPercent >= 100)
        {
            // A temporary object carries the USTimeListener and is destroyed in the callback.
            GameObject tempObj = new GameObject("Temp");
            USTimeListener.Get(tempObj, 0.5f).onTimeOut += OnRemoveLoadingUI;
        }
    }

    private void OnRemoveLoadingUI(USTimeListener sender)
    {
        GameObject.Destroy(sender.gameObject);

        GameObject.Destroy(this.obj_UIRole);
        Transform trans = this._tf_Infos.transform;
        List<GameObject> objList = new List<GameObject>();
        for (int i = 0; i < trans.childCount; i++)
        {
            objList.Add(trans.GetChild(i).gameObject);
        }
        for (int i = 0; i < objList.Count; i++)
        {
            GameObject.DestroyImmediate(objList[i]);
        }

        // The screen is hidden rather than destroyed, so the next ShowLoadBar reuses it through
        // GetInstance; the teardown runs before the listener, which sees the screen already
        // hidden.
        this.gameObject.SetActive(false);

        if(UI_Load.gameListener_LoadBarEnd!=null)
        {
            UI_Load.gameListener_LoadBarEnd.callBack(UI_Load.gameListener_LoadBarEnd.Act, UI_Load.gameListener_LoadBarEnd.StrData, UI_Load.gameListener_LoadBarEnd.ObjEx);
        }
    }

    /// <summary>
    /// Only the upper bound is clamped. A target below the shown value pulls the bar back on the
    /// next frame: shown 60 with target 40 becomes 40.
    /// </summary>
    public void SetLoadingPercent(int loadingPercent)
    {
        this.loadingPercent = loadingPercent;

        if (this.loadingPercent > 100)
        {
            this.loadingPercent = 100;
        }
    }

    public void SetInfo(string info)
    {
        this.lab_info.text = info;
    }

    public static void ShowLoadBar(GameListener gameListener_LoadBarEnd, bool isRefreshModel)
    {
        UI_Load.isRefreshModel = isRefreshModel;

        if (null == UI_Load.GetInstance())
        {
            TopUI_Root.MakeTopUIRoot();
            // The top UI root is made first so the anchor exists; the screen sits at z -10 under
            // it, and Awake registers the new instance.
            GameObject uiLoad = Tools.makeInstance("UI/Prefabs/TopUI/" + UI_Load.pfbName, TopUI_Root.anchor_TopUI_Info, new Vector3(0, 0, -10), true, true);
            uiLoad.name = UI_Load.pfbName;
        }
        else
        {
            UI_Load.GetInstance().loadingPercent = 1;
            UI_Load.GetInstance().showLoadingPercent = 1f;
            UI_Load.GetInstance().spr_Bar.fillAmount = 0;
            if (!UI_Load.GetInstance().gameObject.activeSelf)
            {
                UI_Load.GetInstance().gameObject.SetActive(true);
            }
        }

        // SetModel runs after the reset or creation, and the end listener is stored only
        // afterwards.
        UI_Load.GetInstance().SetModel();

        UI_Load.gameListener_LoadBarEnd = gameListener_LoadBarEnd;
    }



    /// <summary>
    /// For type 1 rows this returns the five values in order forces, bodys, strongs, agilitys,
    /// magics; for other types or a negative index it returns null.
    /// </summary>
    private int[] GetAttriByIndex(int index)
    {
        int[] attris = null;
        if (index >= 0)
        {
            if (_types[index] == 1)
            {
                attris = Tools.addToIntArr(attris, _forces[index]);
                attris = Tools.addToIntArr(attris, _bodys[index]);
                attris = Tools.addToIntArr(attris, _strongs[index]);
                attris = Tools.addToIntArr(attris, _agilitys[index]);
                attris = Tools.addToIntArr(attris, _magics[index]);
            }
        }

        return attris;
    }

    public static void ReadFileData()
    {
        // A null _nums marks the table as not loaded, so the file is parsed only on the first call
        // after startup or after Clear.
        if (UI_Load._nums == null)
        {
            UI_Load.Clear();
            string ss = Tools.readTextFile("/Data/load.txt");

            // Each row between "load:" and "end" is tab-separated into 16 columns. Column 15 holds
            // comma-separated floats for the position.
            string[][] strss = Sdk.Tools.getStrLineArrEx2(ss, "load:", "end", null, "\t");
            if (strss != null)
            {
                for (int i = 0; i < strss.Length; i++)
                {
                    _types = Tools.addToIntArr(_types, Tools.str2int(strss[i][0]));
                    _nums = Tools.addToIntArr(_nums, Tools.str2int(strss[i][1]));
                    _names = Tools.addToStrArr(_names, strss[i][2]);
                    _paths = Tools.addToStrArr(_paths, strss[i][3]);
                    _animNames = Tools.addToStrArr(_animNames, strss[i][4]);
                    _scales = Tools.addToFloatArr(_scales, Tools.str2float(strss[i][5]));
                    _starLvs = Tools.addToIntArr(_starLvs, Tools.str2int(strss[i][6]));
                    _forces = Tools.addToIntArr(_forces, Tools.str2int(strss[i][7]));
                    _bodys = Tools.addToIntArr(_bodys, Tools.str2int(strss[i][8]));
                    _strongs = Tools.addToIntArr(_strongs, Tools.str2int(strss[i][9]));
                    _agilitys = Tools.addToIntArr(_agilitys, Tools.str2int(strss[i][10]));
                    _magics = Tools.addToIntArr(_magics, Tools.str2int(strss[i][11]));
                    _hangPaths = Tools.addToStrArr(_hangPaths, strss[i][12]);
                    _hangPosNameArr = Tools.addToStrArr(_hangPosNameArr, strss[i][13]);
                    _infos = Tools.addToStrArr(_infos, strss[i][14]);
                    _posArr = Tools.addToFloatArr2(_posArr, Tools.splitStrToFloatArr(strss[i][15], ",", false));
                }
            }

            // Only the first column of each "taget:" row is kept, appended to _tagetArr.
            strss = Sdk.Tools.getStrLineArrEx2(ss, "taget:", "end", null, "\t");
            if (strss != null)
            {
                for (int i = 0; i < strss.Length; i++)
                {
                    _tagetArr = Tools.addToStrArr(_tagetArr, strss[i][0]);
                }
            }
            strss = null;
            ss = null;
        }
    }

    /// <summary>
    /// Resets the load-row arrays, so the next ReadFileData parses the file again.
    /// </summary>
    public static void Clear()
    {
        _types = null;
        _nums = null;
        _names = null;
        _paths = null;
        _animNames = null;
        _scales = null;
        _starLvs = null;
        _forces = null;
        _bodys = null;
        _strongs = null;
        _agilitys = null;
        _magics = null;

        _infos = null;
        _hangPaths = null;
        _hangPosNameArr = null;
        _posArr = null;
    }
    
}
