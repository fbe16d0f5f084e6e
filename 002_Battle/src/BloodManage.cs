/*
 * Shows floating damage and heal numbers over battle roles as UI labels. showNumber creates a
 * label plus a world-space GameObject with a Rigidbody, and the body's motion carries the number.
 * Every LateUpdate projects that object's position into UI coordinates for the label and removes
 * both after showTime. Awake stores the instance as a static singleton and sets the font, and
 * clear, called from OnDestroy, drops the list and the singleton.
 */
using UnityEngine;
using System.Collections;
using Battle;
using Sdk;


public class BloodManage : MonoBehaviour
{
    public static BloodManage self;
    private ArrayList roleList; //需要统计血量的角色    
    /// <summary>
    /// Pairs a label with the physics object it follows. Being a struct, it is copied into roleList
    /// as a boxed value, so all fields must be set before Add.
    /// </summary>
    private struct NumberObject
    {
        public GameObject flyObj;   //数字的游戏对象
        public UILabel label;       //数字游戏对象上的标签
        public float startTime;     //生成时间
        public float showTime;      //显示时间
        public float yOffset;       //升起高度（屏幕坐标）
    };
    private UIFont _font;
    public void showNumber(BattleRole battleRole, int number, Color color, float yOffset = 0)
    {
        if (number == 0) return;
        var label = NGUITools.AddChild<UILabel>(this.gameObject);
        if (number > 0)
            label.text = "+" + number.ToString();
        else
            label.text = number.ToString();
        label.bitmapFont = _font;
        label.fontSize = _font.defaultSize - 7;
        label.effectStyle = UILabel.Effect.Outline;
        label.effectColor = Color.white;
        GameObject gameObject = new GameObject();
        gameObject.transform.parent = Battle.Battle.battleRoot.transform;
        NumberObject numberobject;
        numberobject.flyObj = gameObject;
        numberobject.label = label;
        numberobject.startTime = Time.time;
        numberobject.yOffset = yOffset;
        // Positive numbers rise slowly without gravity, start 0.3 above the role's height and last
        // 1.5 s. Negative numbers are thrown up and sideways under gravity from 1.2 times the
        // height and last 0.8 s. Friendly roles throw them toward +x and enemies toward -x.
        if (number >= 0) {
            Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.useGravity = false;
            rigidbody.velocity = new Vector3(0, 0.3f, 0);
            label.color = color;
            float lineHeight = battleRole.getHeight();
            gameObject.transform.position = battleRole.getBodyObject().transform.position + new Vector3(0, lineHeight + 0.3f, 0);
            numberobject.showTime = 1.5f;
            // Positioned once here so the label starts in the right screen spot before the first
            // LateUpdate.
            updateLabelPosByGameObject(numberobject, label);
        }
        else {
            Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.useGravity = true;
            if (battleRole.isFriend) {
                rigidbody.velocity = new Vector3(4, 4, 0);
            }
            else {
                rigidbody.velocity = new Vector3(-4, 4, 0);
            }
            numberobject.showTime = 0.8f;
            label.color = color;
            float lineHeight = battleRole.getHeight();
            gameObject.transform.position = battleRole.getBodyObject().transform.position + new Vector3(0, lineHeight * 1.2f, 0);
            updateLabelPosByGameObject(numberobject, label);
        }
        roleList.Add(numberobject);
    }

    private void updateLabelPosByGameObject(NumberObject numberObject, UILabel label)
    {
        GameObject gameObject = numberObject.flyObj;
        Camera camera = Battle.Battle.getInstance().currBattleCamera.camera;
        // yOffset is divided by the screen height scale before it is added to the projected UI
        // position.
        Vector3 uiPos = Tools.getUIPosByWorldPos(camera, gameObject.transform.position, true) + new Vector3(0, numberObject.yOffset / Tools._GameScreenHeightScale, 0);
        label.transform.localPosition = uiPos;
    }

    public static BloodManage getInstance()
    {
        return self;
    }

    void Awake()
    {
        self = this;
        this._font = Globals.battleFont;
        this.roleList = new ArrayList();
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
        clear();
    }

    public void clear()
    {
        roleList = null;
        self = null;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (roleList != null) {
            // Walks backwards so that removing an entry does not skip the next one.
            for (int i = roleList.Count - 1; i >= 0; i--) {
                NumberObject roleHP = (NumberObject)roleList[i];
                updateLabelPosByGameObject(roleHP, roleHP.label);
                if (Time.time - roleHP.startTime > roleHP.showTime) {
                    Destroy(roleHP.flyObj);
                    Destroy(roleHP.label.gameObject);
                    // Remove compares the boxed structs field by field. Each number has its own
                    // flyObj, so this removes exactly this entry.
                    roleList.Remove(roleHP);
                }
            }
        }
    }
}
