using UnityEngine;
using Sdk;

/// <summary>
/// Another player's information (name, level, family, model). OpenUI(id, ...) asks the server for
/// the player's data (act 307); MainUI's answer handler keeps it in js_GetPlarerData and opens the
/// panel with OpenUI(false), or hands it to the GetRoleInfoDelegate sent along with the request.
/// </summary>
public class RoleProInforUI : UI
{
    private const string TAG = "RoleProInforUI ";
    private static RoleProInforUI self;

    public delegate void GetRoleInfoDelegate(TinyJSON.JSONObject jsonData);

    /// <summary>
    /// The last player data the server sent for act 307.
    /// </summary>
    public static TinyJSON.JSONObject js_GetPlarerData;

    // Where the next panel goes: under the asking screen at its position, or on the screens' root.
    private static Vector3 openPos = Vector3.zero;
    private static Transform openParent;

    private UIRole uiRole;

    /// <summary>
    /// Asks for player id's data; the panel opens on the screens' root when it comes.
    /// </summary>
    public static void OpenUI(int id)
    {
        OpenUI(id, Vector3.zero, false, null);
    }

    /// <summary>
    /// Asks for player id's data; the panel opens inside parent at pos when it comes.
    /// </summary>
    public static void OpenUI(int id, Vector3 pos, bool isSelf, GameObject parent)
    {
        openPos = pos;
        openParent = parent != null ? parent.transform : null;
        if (isSelf)
        {
            OpenUI(true);
            return;
        }
        short act = NetAct.ACT_PLAYER_GETDATA;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(id);
        string strDebugInfo = "发送获取玩家信息,ID=" + id;
        Print.printString(TAG + strDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), MainUI.GetInstance(), strDebugInfo);
    }

    /// <summary>
    /// Shows the panel with the main role (isSelf) or with js_GetPlarerData.
    /// </summary>
    public static void OpenUI(bool isSelf)
    {
        Role role = isSelf ? GameData.mainRole : Role.CreateRoleByJsonData(js_GetPlarerData, (byte)RoleJsonDataType.LoginData);
        if (role == null)
        {
            return;
        }
        if (self == null)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-RoleProInforUI", openParent != null ? openParent : GameRoot.root_AllUI);
            obj.name = "Panel-RoleProInforUI";
        }
        else
        {
            self.ShowUI();
        }
        self.transform.localPosition = openPos;
        self.SetRole(role);
    }

    public static RoleProInforUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// Shows or hides the player's model.
    /// </summary>
    public static void GetUIRole(bool isShow)
    {
        if (self != null)
        {
            self.uiRole.Show(isShow);
        }
    }

    void Awake()
    {
        self = this;
        uiRole = transform.Find("UI-Role").GetComponent<UIRole>();
    }

    private void SetRole(Role role)
    {
        transform.Find("Lab-Name").GetComponent<UILabel>().text = role.Name;
        transform.Find("Lab-Lv").GetComponent<UILabel>().text = "Lv." + role.Lv;
        transform.Find("Lab-Family").GetComponent<UILabel>().text = role.FamilyName;
        uiRole.SetUIRole(RoleBase.GetRoleModelPath(role.Number), Vector3.zero, true);
    }

    public void Close()
    {
        UIManager.DestroyUI(gameObject);
    }

    void OnDestroy()
    {
        self = null;
    }
}
