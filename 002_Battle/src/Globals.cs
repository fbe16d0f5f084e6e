/*
 * Holds shared Unity layer numbers and static references to scene-wide managers, cameras, fonts
 * and the main role. It also has helpers that show or hide the main camera and that add or toggle
 * a touch capsule on a character. The static references start null and must be assigned before the
 * helpers or other readers use them.
 */
using UnityEngine;  
using Books; 
using Sdk;

public class Globals
{
    private const string TAG = "Globals ";

   //layer为游戏资源层（layer object）；
   //tag为游戏逻辑层（hero boss small_object）；  
   public const byte Layer_Default             = 0;   
   /// <summary>
   /// These are Unity layer indices, so each must stay within 0 to 31.
   /// </summary>
   public const byte Layer_Walkable            = 8;   
   public const byte Layer_Trigger             = 9;  
   public const byte Layer_Sprite              = 10;  
   public const byte Layer_TouchSprite         = 11;  
   public const byte Layer_TouchGather         = 12;  
   public const byte Layer_TouchBuilding       = 13;
   public const byte Layer_Occluder            = 15;   
   public const byte Layer_BigObjects          = 19;  
   public const byte Layer_SmallObjects        = 20;  
   public const byte Layer_UI_Bg               = 21;
   public const byte Layer_UI_Role             = 22;
   public const byte Layer_UI_Info             = 23;
   public const byte Layer_UI_Ani              = 24;
   public const byte Layer_TopUI_Bg = 28;
   public const byte Layer_TopUI_Role = 29;
   public const byte Layer_TopUI_Info = 30;


    //角色相关--UI层--系统帽子
    public static UIRole uIRole;//对于副本
    //状态相关--UI层--状态图标
    public static GameObject UIEffect3D;

    //其他
    public static MGRShadow mgrShadow;//阴影管理器。影响游戏的运行效率，在正式中可以不挂载。
    //战斗逻辑引擎
    public static CMEngine CME;
    //遮挡管理器
    public static OCCManager OCM;
    //相机
    public static Camera mainCamera;//--切换后重新赋予
    public static USCameraEventProxy guiCamEventProxy;
    //游戏内角色名称管理器
    public static MGRNames mgrNames;

    //3D字体（会有默认字体，如果使用logo字体的话需要再次加载字体，因为字义表里存储是实例对象内存地址）--切换后重新赋予--在更新中下载
    public static UIFont uiFont;
    public static UIFont battleFont;

    //本地主角实例
    public static GameObject mainRole;





    /*显示场景C相机*/
    public static void ShowMainCamera()
    {
        mainCamera.gameObject.SetActive(true);
    }

    /*隐藏场景C相机*/
    public static void HideMainCamera()
    {
        mainCamera.gameObject.SetActive(false);
    }




    /**添加胶囊状的触摸Collider*/
    public static void AddTouchCollider(GameObject go, int layer = Layer_TouchSprite, float radiusScale = 2, float heightScale = 1.5f)
    {
        // go must have a CharacterController, because its center, radius and height are used to
        // size the capsule.
        CharacterController cc = go.GetComponent<CharacterController>();

        // SetTouchColliderActive finds this child by the name Collider_touch.
        GameObject obj_touchCollider = new GameObject("Collider_touch");
        obj_touchCollider.layer = layer;
        obj_touchCollider.transform.parent = go.transform;
        obj_touchCollider.transform.localPosition = Vector3.zero;
        obj_touchCollider.transform.localRotation = Quaternion.identity;
        obj_touchCollider.transform.localScale = Vector3.one;
        CapsuleCollider cpc = obj_touchCollider.AddComponent<CapsuleCollider>();
        cpc.center = cc.center;
        // Example: with the defaults, a radius of 0.5 and a height of 2 give a capsule of radius 1
        // and height 3.
        cpc.radius = cc.radius * radiusScale;
        cpc.height = cc.height * heightScale;
        cpc.direction = 1;//y
    }

    /**启用或禁用Collider_touch*/
    public static void SetTouchColliderActive(GameObject go, bool active)
    {
        // Does nothing when go has no such child.
        GameObject obj = Sdk.Tools.findObjInChild(go, "Collider_touch");
        if (null != obj)
        {
            obj.SetActive(active);
        }
    }
}
