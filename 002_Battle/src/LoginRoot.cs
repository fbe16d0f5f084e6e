/*
 * Sets up the login scene when it wakes, then decides which first UI to show. Awake stores the
 * instance, finds the scene root, its main camera and the UI anchor by child name, and runs
 * GameSet.StartJustDoOnce. Start.isStart is a static flag set only in Start.Awake, so it shows
 * whether the Start scene woke earlier in this process.
 */
using UnityEngine;
using DG.Tweening;
using Sdk;
using TinyJSON;
public class LoginRoot : MonoBehaviour
{
    static LoginRoot self = null;

    public static Transform root_LoginScene;
    public static Camera camera_LoginScene;

    Transform root_LoginUI_Info;
    Camera camera_LoginUI_Info;
    public static Transform anchor_LoginUI_Info;

    string TAG
    {
        get { return this.GetType().ToString(); }
    }


    public static LoginRoot GetInstance()
    {
        return self;
    }

    // Use this for initialization
    void Awake()
    {
        LoginRoot.self = this;

        root_LoginScene = this.transform.Find("Scene_Root");
        camera_LoginScene = root_LoginScene.Find("MainCamera").GetComponent<Camera>();

        root_LoginUI_Info = this.transform.Find("UI_Info_Root");
        camera_LoginUI_Info = root_LoginUI_Info.Find("Camera").GetComponent<Camera>();
        LoginRoot.anchor_LoginUI_Info = camera_LoginUI_Info.transform.Find("Anchor");


        GameSet.StartJustDoOnce();

        // When UI_Login.isChangeServer is set, user data is not reloaded and the login UI opens at
        // once.
        if(!UI_Login.isChangeServer)
        {
            GameData.LoadUserData();
            
            if(GameSet.runVer==1)
            {
                // With runVer 1, the server address UI opens here only if Start.Awake never ran.
                if(!Start.isStart)
                {
                    UI_SetServerAdress.OpenUI(LoginRoot.anchor_LoginUI_Info);
                }
                else
                {
                    UI_Login.OpenUI();
                }
            }
            else
            {              
                UI_Login.OpenUI();
            }
        }
        else
        {
            UI_Login.OpenUI();
        }
    }
}
