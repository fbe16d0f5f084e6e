/*
 * Shows clickable screen-space icons for the gather trigger stored in Games.Game and drives the
 * main role's gather action. LoadGatherMark builds one icon per configured icon position from
 * GatherAreaData, and Update keeps the icons on their world points as the camera moves. Clicking
 * an icon through the TouchListener callback either sends the role to a random run target or,
 * while already gathering, opens UI 705. StartGather and EndGather switch the gather animation,
 * the attached tool model and the IsGathering flag, and DestroyGatherMark clears all of it,
 * including the shared trigger.
 */
using UnityEngine;
using System.Collections;
using Sdk;

/*采集图标*/
public class GatherMark : MonoBehaviour, TouchListener
{
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one returned.
    /// </summary>
    private static GatherMark self;

    //和采集图标位置——要求一直保持在一个屏幕位置
    Vector3 prePos_Camera;
    /// <summary>
    /// Kept in step with initPosArr_GatherMark: icon i is placed at the screen point of world
    /// position i.
    /// </summary>
    GameObject[] objArr_GatherMark;
    Vector3[] initPosArr_GatherMark;

    //采集动作执行挂接物品
    GameObject obj_GatherMountPoint;

    public string TAG
    {
        get
        {
            return this.GetType().ToString() + " ";
        }
    }

    //得到对象
    public static GatherMark GetInstance()
    {
        return self;
    }

    void Awake()
    {
        self = this;
        // Registering here is what lets TouchCenter call OnMyClick and OnMyPress.
        TouchCenter.registerListener(this);
    }

    void Update()
    {
        // Screen positions are recomputed only when the camera position differs from the last one
        // recorded.
        if (objArr_GatherMark != null && Vector3.Distance(prePos_Camera, Globals.mainCamera.transform.position) != 0)
        {
            prePos_Camera = Globals.mainCamera.transform.position;
            for (int i = 0; i < objArr_GatherMark.Length; i++)
            {
                // WorldToScreenPoint gives pixel x and y with depth in z, and these are written
                // straight into localPosition under this object.
                objArr_GatherMark[i].transform.localPosition = Globals.mainCamera.WorldToScreenPoint(initPosArr_GatherMark[i]);
            }
        }
    }


    /**
     * 加载采集物品标志
     * *****/
    public void LoadGatherMark()
    {
        if (null == Games.Game.GetInstance().myTrigger_Gather)
        {
            return;
        }
        // Nothing is loaded while stateUI is 705, the same number OnMyClick opens.
        if (GameData.stateUI == 705)
        {
            return;
        }

        float[][] gatherIconPos = GatherAreaData.GetGatherIconPos(Games.Game.GetInstance().myTrigger_Gather);
        if (gatherIconPos != null)
        {
            /**初始化标志*/
            if (objArr_GatherMark != null)
            {
                // Old icons are destroyed before rebuilding so that repeated loads do not stack
                // marks.
                for (int i = 0; i < objArr_GatherMark.Length; i++)
                {
                    Destroy(objArr_GatherMark[i]);
                }
                objArr_GatherMark = null;
                initPosArr_GatherMark = null;
            }

            objArr_GatherMark = new GameObject[gatherIconPos.Length];
            initPosArr_GatherMark = new Vector3[gatherIconPos.Length];
            for (int i = 0; i < gatherIconPos.Length; i++)
            {
                initPosArr_GatherMark[i] = new Vector3(gatherIconPos[i][0], gatherIconPos[i][1], gatherIconPos[i][2]);


                objArr_GatherMark[i] = Tools.makeInstance("P1/UIAni/M/PfbM2", null, Vector3.zero, true, true);
                objArr_GatherMark[i].transform.parent = transform;
                objArr_GatherMark[i].name = "Gather_Mark" + i;
                // 添加脚本(UIWidget继承自UIRect) 
                objArr_GatherMark[i].AddComponent<UIWidget>();
                objArr_GatherMark[i].AddComponent<BoxCollider>();
                objArr_GatherMark[i].AddComponent<Click>();

                objArr_GatherMark[i].transform.localPosition = Globals.mainCamera.WorldToScreenPoint(initPosArr_GatherMark[i]);
            }
            gameObject.SetActive(true);

            StartCoroutine("DelaySetMarkSize");
        }

    }

    /*延迟设置采集标志点大小*/
    IEnumerator DelaySetMarkSize()
    {
        // Waits until the end of the frame, then forces each icon to a 1×1 widget with a unit
        // collider scaled to 60 times the screen scale factors. For example, factors of 1.5 and
        // 1.2 give 90×72.
        yield return new WaitForEndOfFrame();
        if (objArr_GatherMark != null)
        {
            for (int i = 0; i < objArr_GatherMark.Length; i++)
            {
                UIWidget wid = objArr_GatherMark[i].GetComponent<UIWidget>();
                wid.autoResizeBoxCollider = false;
                wid.width = 1;
                wid.height = 1;

                BoxCollider box = objArr_GatherMark[i].GetComponent<BoxCollider>();
                box.size = Vector3.one;


                Vector3 ls = Vector3.one;
                ls.Set(60 * Tools._GameScreenWidthScale, 60 * Tools._GameScreenHeightScale, 1);
                objArr_GatherMark[i].transform.localScale = ls;
            }
        }
    }

    public void HideMark()
    {
        gameObject.SetActive(false);
    }

    public void ShowMark()
    {
        gameObject.SetActive(true);

        // Reapplies the icon size after the object is reactivated.
        StartCoroutine("DelaySetMarkSize");
    }

    public void DestroyGatherMark()
    {
        if (objArr_GatherMark != null)
        {
            for (int i = 0; i < objArr_GatherMark.Length; i++)
            {
                Destroy(objArr_GatherMark[i]);
            }
            objArr_GatherMark = null;
            initPosArr_GatherMark = null;
        }
        // The shared trigger is also cleared, so LoadGatherMark, StartGather and OnMyClick do
        // nothing until a new trigger is set.
        Games.Game.GetInstance().myTrigger_Gather = null;
        gatherRoleRanPos = null;
        gameObject.SetActive(false);
    }



    /*开始采集*/
    public void StartGather()
    {
        if (null == Games.Game.GetInstance().myTrigger_Gather || GameData.mainRole.IsGathering)//防止多点
        {
            return;
        }

        string actionName = GatherAreaData.GetActionName(Games.Game.GetInstance().myTrigger_Gather);
        if (actionName.Length > 0)
        {
            GameData.mainRole.SetAniAct(actionName,true);
        }

        string hangs = GatherAreaData.GetActionHangs(Games.Game.GetInstance().myTrigger_Gather);
        string models = GatherAreaData.GetActionModels(Games.Game.GetInstance().myTrigger_Gather);
        // The tool model is attached only when both a hang point and a model are configured. It is
        // spawned under the named child of the role model and kept in obj_GatherMountPoint so
        // EndGather can destroy it.
        if (hangs.Length > 0 && models.Length > 0)
        {
            Transform hang = Tools.findObjInChildAll(GameData.mainRole.Obj_Model, hangs).transform;
            obj_GatherMountPoint = Tools.makeInstance(models, hang, Vector3.zero, true, true);
            obj_GatherMountPoint.name = "Gather_Tool";
        }

        GameData.mainRole.IsGathering = true;
    }

    /// <summary>
    /// 解除采集
    /// </summary>
    public void EndGather()
    {
        // Returns the role to Idle and clears the flag even if StartGather never ran.
        GameData.mainRole.SetAniAct("Idle",true);

        if (null != obj_GatherMountPoint)
        {
            Destroy(obj_GatherMountPoint);
        }

        GameData.mainRole.IsGathering = false;
    }

    /// <summary>
    /// The last run target chosen by OnMyClick; it is null until a mark is clicked and again after
    /// DestroyGatherMark.
    /// </summary>
    public float[] gatherRoleRanPos;

    /// <summary>
    /// Returns true only when obj is one of the marks, which consumes the click; all other objects
    /// return false.
    /// </summary>
    public bool OnMyClick(GameObject obj)
    {
        if (null == Games.Game.GetInstance().myTrigger_Gather)
        {
            return false;
        }

        if (objArr_GatherMark != null)
        {
            for (int i = 0; i < objArr_GatherMark.Length; i++)
            {
                if (objArr_GatherMark[i] == obj)
                {

                    if (!GameData.mainRole.IsGathering)//如果没有进入采集状态
                    {
                        //离远了主角会自动寻路到采集物品位置 
                        gatherRoleRanPos = GatherAreaData.GetGatherRoleRanPos(Games.Game.GetInstance().myTrigger_Gather);//得到采集人物动作范围
                        // Without a run-target column the click is still consumed, but the role
                        // does not move.
                        if (gatherRoleRanPos != null)
                        {
                            //采集时停止其他移动
                            Games.Game.GetInstance().MainRoleStopMove(true, true);
                            Games.Game.GetInstance().Gps(GameData.mainRole, new Vector3(gatherRoleRanPos[0], gatherRoleRanPos[1], gatherRoleRanPos[2]));//寻路到采集范围
                        }


                    }
                    else
                    {
                        UIManager.OpenUI(705, null, null, true);
                    }


                    return true;
                }
            }
        }


        return false;
    }

    /// <summary>
    /// Presses are never handled here.
    /// </summary>
    public bool OnMyPress(GameObject obj)
    {

        return false;
    }
}
