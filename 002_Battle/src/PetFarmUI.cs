/*
 * Shows one farm plot of a role's pet home. OpenUI stores the owner and the plot chosen by
 * PetHome.selectLandIndex in static fields before it makes the prefab, because Awake reads the
 * owner to collect its free stored pets and Start reads the plot to choose a sub-panel. A plot
 * with a crop opens the check panel. An empty plot opens the planting panel with the free pets.
 * Both panels get a listener that closes the whole UI, and clicks go first to the close button,
 * then to whichever panel is active. Static helpers format harvest labels and timers, find
 * clickable children, and place or remove crop and pet models.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;

/// <summary>
/// 农场界面 ---- 宠物农场界面
/// </summary>
public class PetFarmUI : UI, TouchListener
{
    //查看灵田UI
    private PetFarmCheckLandUI checkLandUI;
    //种植UI   
    private PetFarmPlantingUI plantingUI;

    /// <summary>
    /// Plot being shown. OpenUI sets it and DestroyUI clears it. Start reads it, so it must be set
    /// before the prefab is made.
    /// </summary>
    private static PetFarm.FarmLand curLand;

    /// <summary>
    /// Owner of the farm, which is the main role when OpenUI gets no role. Awake reads this owner's
    /// pets.
    /// </summary>
    private static Role curFarmOwner;

    /// <summary>
    /// Pets that Awake found both in store and in the free state; they are handed to the planting
    /// panel.
    /// </summary>
    private List<Pet> freePets = new List<Pet>();

    /// <summary>
    /// Pet model made by AddPetModel. It is static so the static helpers can replace and destroy
    /// it.
    /// </summary>
    private static GameObject  selectPetObj;

    /// <summary>
    /// Live instance. It is null when no farm UI exists, and then OpenUI makes the prefab again.
    /// </summary>
    private static PetFarmUI self = null;

    public static PetFarmUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// Listener given to both sub-panels. When it is called back with the close string it destroys
    /// the whole farm UI, not only the sub-panel.
    /// </summary>
    public class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx) : base(act, strData, objEx) { }

        public override void callBack(int act, string strData, object objEx)
        {
            if ("关闭".Equals(strData))
            {
                self.DestroyUI();
            }
        }
    }

    /// <summary>
    /// Returns an empty string when the farm may open. Otherwise it returns the message of the
    /// first failed check, in this order: no plot selected, no home, no farm, plot missing, plot
    /// open flag above zero. A null objEx means the main role.
    /// </summary>
    public static string IsAllowOpenUI(int id, object objEx)
    {
        string strFailInfo = string.Empty;
        Role owner = objEx == null ? GameData.mainRole : (Role)objEx;

        if (PetHome.selectLandIndex <= -1)
        {
            strFailInfo = "打开农场失败";
        }
        else if (owner.PetHome == null)
        {
            strFailInfo = "家园未开放";
        }
        else if (owner.PetHome.PetFarm == null)
        {
            strFailInfo = "农场未开放";
        }
        else if (owner.PetHome.PetFarm.farmLands[PetHome.selectLandIndex] == null)
        {
            strFailInfo = "此块农田尚未开启";
        }
        else if (owner.PetHome.PetFarm.farmLands[PetHome.selectLandIndex].GetLandOpenFlag() > 0)
        {
            strFailInfo = "此块农田尚未开启";
        }
        return strFailInfo;
    }

    /// <summary>
    /// Makes no checks of its own and indexes the owner's farmLands directly, so it needs the
    /// conditions that IsAllowOpenUI tests.
    /// </summary>
    public static UI OpenUI(int id, UI preUI, object objEx)
    {
        Role farmOwner = (Role)objEx;

        if (farmOwner == null)
        {
            farmOwner = GameData.mainRole;
        }
           
        // The statics are set before MakeUI because the new instance's Awake and Start read them.
        curFarmOwner = farmOwner;

        curLand = curFarmOwner.PetHome.PetFarm.farmLands[PetHome.selectLandIndex];

        if (GetInstance() == null)
        {
            // self is assigned by the new object's Awake, not here.
            GameObject obj = UIManager.MakeUI("UI/Prefabs/PetHome/Panel-PetFarm", GameRoot.root_AllUI);
            obj.name = "Panel-PetFarm";
            // Puts every object in the hierarchy on layer 23, as the other pet home panels in this
            // document do.
            Tools.setLayerRecursively(obj, 23);
        }
        else
        {
            GetInstance().gameObject.SetActive(true);
        }

        UIManager.UISet(id, self, preUI);
        return self;
    }


    void Awake()
    {
        self = this;

        // A pet qualifies only if it is both in store position and in the free state. Null entries
        // and a null list are skipped.
        for (int i = 0; curFarmOwner.Pets != null && i < curFarmOwner.Pets.Count; i++)
        {
            if (curFarmOwner.Pets[i] != null && curFarmOwner.Pets[i].Position_Pet == Position_Pet.Position_InStore && 
                curFarmOwner.Pets[i].CurState == Pet.Pet_STATE.State_Free)
            {
                freePets.Add(curFarmOwner.Pets[i]);
            }
        }
        Print.printString(" ---   > freePets .Count = " + freePets.Count);
    }

    void OnEnable()
    {
        Print.printError("注册监听 -- > PetFarmUI");
        TouchCenter.registerListener(this);
    }

    void Start()
    {
        checkLandUI = gameObject.transform.FindChild("Panel-CheckLand").GetComponent<PetFarmCheckLandUI>();      // 查看种植UI
        MyGameListener go = new MyGameListener(0, "关闭", null);
        checkLandUI.SetParentListener(go);

        plantingUI = gameObject.transform.FindChild("Panel-Plant").GetComponent<PetFarmPlantingUI>();            // 种植灵草UI
        plantingUI.SetParentListener(go);

        // A plot with a crop opens the check panel. An empty plot opens planting, which also needs
        // the free pets.
        if (curLand.CurCrop != null)
        {
            checkLandUI.gameObject.SetActive(true);
            plantingUI.gameObject.SetActive(false);
            checkLandUI.SetCurLand(curLand);
        }
        else
        {
            checkLandUI.gameObject.SetActive(false);
            plantingUI.gameObject.SetActive(true);

            plantingUI.SetFreePets(freePets);
            plantingUI.SetCurLand(curLand);
        }
    }





    /// <summary>
    /// 两个数据{int,int}  or  {int,Item}
    /// </summary>
    /// <param name="harvestName"></param>
    /// <param name="harvestAmount"></param>
    /// <param name="harvestDesc"></param>
    public static string PaintHarvest(UILabel harvestName, UILabel harvestAmount, object[] harvestDesc)
    {
        string strName = string.Empty;
        // harvestDesc[0] picks the layout: type 1 is {1, amount, name} and type 2 is {2, Item}.
        // Types 3 to 5 and any other type leave both labels untouched and return an empty string.
        // Example: {1, 5, "Herb"} sets the labels to Herb and 5 and returns "Herb x [00ff00]5[-]",
        // where the bracket codes are NGUI colour tags.
        if (harvestDesc != null)//{type,数量,name} or {tyep,item}
        {
            switch ((int)harvestDesc[0])
            {
            case 1:
                strName = (string)harvestDesc[2];
                harvestName.text = (string)harvestDesc[2];

                strName += " x " + "[00ff00]" + harvestDesc[1].ToString() + "[-]";
                harvestAmount.text = harvestDesc[1].ToString();
                break;
            case 2:
            {
                // Type 2 takes the name and count from the Item; for 3 of an item it returns "Name
                // x 3[-]".
                Item itm = (Item)harvestDesc[1];
                harvestName.text = itm.GoodsName;
                strName = itm.GoodsName;
                strName += " x " + itm.Count + "[-]";
                harvestAmount.text = itm.Count.ToString();
            }
                break;
            case 3:
                break;
            case 4:
                break;
            case 5://宠物
                break;
            default:
                break;
            }
        }
        return strName;
    }





    /// <summary>
    /// 构成时间字符串  格式"00:00:00"
    /// </summary>
    /// <param name="seconds"></param>
    public static string GetTimeStr(long seconds)
    {
        string timeStr = string.Empty;

        // Splits the value into hours, minutes and seconds; hours do not wrap at 24. Each part
        // below 10 gets a leading zero. Example: 3725 gives 1, 2 and 5, so "01:02:05"; 100000
        // gives "27:46:40".
        int s = (int)(seconds % 60);
        int m = (int)(seconds / 60) % 60;
        int h = (int)(seconds / 60 / 60);
        if (h >= 10)
            timeStr = h + ":";
        else
            timeStr = "0" + h + ":";

        if (m >= 10)
            timeStr += m + ":";
        else 
            timeStr += "0" + m + ":";

        if (s >= 10)
            timeStr += s;
        else
            timeStr += "0" + s;

        return timeStr;
    }

    /// <summary>
    /// 获得所有带 click 组件的游戏对象
    /// </summary>
    public static List<Transform> GetClicks(Transform parent)
    {
        List<Transform> list = new List<Transform>();
        // Walks breadth-first from parent, parent included. It returns the transforms that carry a
        // Click component in visit order, or an empty list for a null parent.
        if (parent)
        {
            Queue<Transform> que = new Queue<Transform>();
            que.Enqueue(parent);
            do
            {
                Transform trObj = que.Dequeue();
                if (trObj && trObj.GetComponent<Click>())
                {
                    list.Add(trObj);
                }
                foreach (Transform tr in trObj)
                {
                    que.Enqueue(tr);
                }
            }
            while (que.Count > 0);
        }
        return list;
    }




    #region TouchListener implementation

    public bool OnMyClick(GameObject click)
    {
        Print.printString("---- > FarmUI --- > click = "+ click);
        // While a request is waiting for its reply, clicks are refused and reported as unhandled.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }

        if (click.name.Equals("Button-CloseFarm"))
        {
            DestroyUI();
            return true;
        }        
        
        // Any click other than close goes to the active sub-panel, checking the check panel first.
        // It is reported as handled whatever that panel does with it.
        if (checkLandUI && checkLandUI.gameObject.activeSelf)
        {
            checkLandUI.OnMyClick(click);
            return true;
        }
        
        if (plantingUI && plantingUI.gameObject.activeSelf)
        {
            plantingUI.OnMyClick(click);
            return true;
        }
        
        return false;
    }   

    public bool OnMyPress(GameObject press)
    {
        return false;
    }
    #endregion

    public override void DestroyUI()
    {
        // Clears the statics, removes the pet model, and restores the pet home building state and
        // main camera before the base teardown. self is cleared last so the next OpenUI makes a
        // new prefab.
        curFarmOwner = null;
        curLand = null;
       
        ClearPetModel();
        PetHome.RecoverBuildLastState();
        PetHome.RecoverMainCamera();
        
        base.DestroyUI();
        
        self = null;
    }


    /// <summary>
    /// 播种
    /// </summary>
    /// <param name="crop"></param>
    /// <param name="parent"></param>
    /// <param name="isHarvest"></param>
    public static void PlantCrop(PetFarm.Crop crop, Transform parent, float[][] pos, bool isHarvest = false)
    {
        // A null crop only logs and returns. When pos is given, pos[0] holds the local position
        // and pos[1] the Euler rotation; without it the model sits at the local origin and its
        // rotation is left as made.
        if (crop == null)
        {
            Print.printString(" --- > 导入作物模型失败 -- > crop = null ");
            return;
        }
        Print.printString(" -- > crop.ModelPath = " + crop.ModelPath);
        Vector3 localPos;
        if (pos == null)
        {
            localPos = Vector3.zero;
        }
        else
        {
            localPos = new Vector3(pos[0][0], pos[0][1], pos[0][2]);
        }
        if (crop != null)
        {
            Print.printString(" --- > crop.ModelPath = " + crop.ModelPath);
            // The crop's own model is used only when isHarvest is true; otherwise a fixed prefab
            // path is loaded.
            string modelPath = isHarvest ? crop.ModelPath : "P1/Maps/Props/scene28_props12/pfb7";
            GameObject obj = Sdk.Tools.makeInstance(modelPath, parent, localPos, true, true);
            if (obj)
            {
                // Named Crop so that ClearCrop can find it under the same parent.
                obj.name = "Crop";
                if (pos != null)
                    obj.transform.localRotation = Quaternion.Euler(pos[1][0], pos[1][1], pos[1][2]);
                obj.transform.localScale = new Vector3(1f, 1f, 1f);
                Print.printString(" obj = " + (obj ? obj.name : " null "));
            }
        }      
    }

    /// <summary>
    /// 清除作物
    /// </summary>
    /// <param name="parent"></param>
    public static void ClearCrop(Transform parent)
    {
        if (parent)
        {
            // Looks for a child named Crop and destroys it immediately rather than at the end of
            // the frame.
            Transform trCrop = parent.transform.FindChild("Crop");
            if (trCrop)
            {
                Object.DestroyImmediate(trCrop.gameObject);
            }
        }
    }

    /// <summary>
    /// Clears the Crop child of each non-null plot object in lands; a null array does nothing.
    /// </summary>
    public static void ClearAllCrops(PickableObject[] lands)
    {
        if (lands != null)
        {
            for (int i = 0; i < lands.Length; i++)
            {
                if (lands[i])
                {
                    ClearCrop(lands[i].transform);
                }
            }
        }
    }


    /// <summary>
    /// posData[0] is the local position and posData[1] the Euler rotation; the scale is the same on
    /// every axis. Any earlier pet model is destroyed first, so only the one tracked in
    /// selectPetObj exists.
    /// </summary>
    public static void AddPetModel(string modelPath, float[][] posData, float scaleRate)
    {
        Print.printString(" -- > modelPath = " + modelPath);
        Vector3 pos = new Vector3(posData[0][0], posData[0][1], posData[0][2]);
        ClearPetModel();
        GameObject obj = Tools.makeInstance(modelPath);
        if (obj)
        {
            selectPetObj = obj;
            Quaternion rotation = Quaternion.Euler(posData[1][0], posData[1][1], posData[1][2]);
            obj.transform.localPosition = pos;
            obj.transform.localRotation = rotation;
            obj.transform.localScale = new Vector3(scaleRate, scaleRate, scaleRate);
            obj.name = "Pet";
        }
        Print.printString(" obj = " + (obj ? obj.name : " null "));
    }

    /// <summary>
    /// Destroys the tracked pet model. A destroyed Unity object then tests false, so repeated calls
    /// do nothing.
    /// </summary>
    public static void ClearPetModel(Transform parent = null)
    {
        if (selectPetObj)
        {
            Object.DestroyImmediate(selectPetObj);
        }
    }

   
}
