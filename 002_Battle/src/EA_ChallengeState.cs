/*
 * Shows one challenge entry: a wave label, a status label and a down arrow. Awake hides it, and
 * callers then set Pass and State, which store the value and refresh whichever labels are
 * assigned.
 */
using UnityEngine;

public class EA_ChallengeState : MonoBehaviour
{
    #region 挑战状态

    [SerializeField]
    private GameObject _objArrow; // 挑战箭头
    [SerializeField]
    private UILabel _lbPass; // 挑战波数
    private int _pass;

    [SerializeField]
    private UILabel _lbState; // 挑战状态
    private int _state;

    private void Awake()
    {
        /*** 默认不显示 ***/
        Open = false;
    }

    /* 状态 */

    public bool Open
    {
        set
        {
            gameObject.SetActive(value);
        }
    }

    public int Pass
    {
        set
        {
            _pass = value;
            // A value of 3 shows the wave text built around 3. A value of 1 also hides the arrow.
            if (_lbPass) _lbPass.text = "第" + value.ToString() + "波";

            /*** 挑战第1波后，向下箭头消失 ***/
            if (_pass == 1 && _objArrow) _objArrow.SetActive(false);
        }
        get
        {
            return _pass;
        }
    }

    public int State
    {
        set
        {
            _state = value;
            if (_lbState)
            {
                // State 1 shows the cleared text in FamilyState.yellow. Any other value shows the
                // challengeable text in green. The outline colour is set to match the text colour.
                Color color = value == 1 ? FamilyState.yellow : new Color(0, 1, 0);
                _lbState.color = color;
                _lbState.effectColor = color;
                string str = value == 1 ? "已通关" : "可挑战";
                _lbState.text = str;
            }
        }
        get
        {
            return _state;
        }
    }
    #endregion
}
