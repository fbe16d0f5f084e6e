/*
 * Runs first in the entry scene. Awake stores the instance, sets the static isStart flag that
 * LoginRoot.Awake later reads, finds the UI anchor, runs GameSet.StartJustDoOnce, then opens the
 * server address UI when runVer is 1 and UI_Start otherwise.
 */
using UnityEngine;
using DG.Tweening;
using Sdk.ResManager;

public class Start : MonoBehaviour
{
    static Start self = null;

    public static bool isStart = false;

    Transform root_UI_Info;
    Camera camera_UI_Info;
    public static Transform anchor_UI_Info;

    string TAG
    {
        get { return this.GetType().ToString(); }
    }

    public static Start GetInstance()
    {
        return self;
    }

    // Use this for initialization
    void Awake()
    {
        Start.self = this;
        Start.isStart = true;

        root_UI_Info = this.transform.Find("UI_Info_Root");
        camera_UI_Info = root_UI_Info.Find("Camera").GetComponent<Camera>();
        Start.anchor_UI_Info = camera_UI_Info.transform.Find("Anchor");

        GameSet.StartJustDoOnce();

        if (GameSet.runVer == 1)
        {
            UI_SetServerAdress.OpenUI(Start.anchor_UI_Info);
        }
        else
        {
            UI_Start.OpenUI();
        }
    }

    void OnDestroy()
    {
        // Only the instance is cleared, so isStart stays true after this object is destroyed.
        Start.self = null;
    }
}
