/*
 * Builds and keeps a single persistent top-level UI root from a prefab. MakeTopUIRoot instantiates
 * it only while no instance exists and passes it to DontDestroyOnLoad, so it survives scene loads.
 * Awake on that object stores the instance and looks up three named child roots with their cameras
 * and anchors. Only the info anchor is published, as a static field.
 */
using UnityEngine;
using Sdk;

public class TopUI_Root : MonoBehaviour {
    private const string TAG = "TopUI_Root ";
    private static TopUI_Root self = null;
    Transform root_TopUI_Bg;
    Camera camera_TopUI_Bg;
    Transform anchor_TopUI_Bg;

    Transform root_TopUI_Role;
    Camera camera_TopUI_Role;
    Transform anchor_TopUI_Role;

    Transform root_TopUI_Info;
    Camera camera_TopUI_Info;
    public static Transform anchor_TopUI_Info;

    public static TopUI_Root GetInstance() {
        return self;
    }
    void Awake() {
        self = this;
        root_TopUI_Bg = transform.Find("TopUI_Bg_Root");
        camera_TopUI_Bg = root_TopUI_Bg.Find("Camera").GetComponent<Camera>();
        anchor_TopUI_Bg = camera_TopUI_Bg.transform.Find("Anchor");

        root_TopUI_Role = transform.Find("TopUI_Role_Root");
        camera_TopUI_Role = root_TopUI_Bg.Find("Camera").GetComponent<Camera>();
        anchor_TopUI_Role = camera_TopUI_Bg.transform.Find("Anchor");

        root_TopUI_Info = transform.Find("TopUI_Info_Root");
        camera_TopUI_Info = root_TopUI_Info.Find("Camera").GetComponent<Camera>();
        anchor_TopUI_Info = camera_TopUI_Info.transform.Find("Anchor");
    }

    /// <summary>
    /// 创建本类同实例
    /// </summary>
    public static void MakeTopUIRoot() {
        // self is set by Awake of the new instance, so later calls do nothing.
        if (null == self) {
            string fileName = "TopUI_Root";
            GameObject root_TopUI = Tools.makeInstance("UI/Prefabs/TopUI/" + fileName, null, Vector3.zero, true, true);
            root_TopUI.name = fileName;
            DontDestroyOnLoad(root_TopUI);
        }
    }
}
