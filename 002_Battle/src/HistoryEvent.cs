/*
 * View component for one row of the quiz history list, with widget references assigned in the
 * inspector. Most properties are write-only and push the value into their widget, doing nothing
 * when that widget is unassigned. The icon properties also read back, which QuizHistoryUI uses to
 * tell whether a row still lacks an icon. Flower keeps its own copy of the amount so it can be
 * read back when the reward is credited.
 */
using UnityEngine;

public class HistoryEvent : MonoBehaviour
{
    #region TeamVs
    [SerializeField]
    private UILabel _leftName;
    public string LeftName
    {
        set {
            if (_leftName) {
                _leftName.text = value;
            }
        }
    }

    [SerializeField]
    private UILabel _rightName;
    public string RightName
    {
        set {
            if (_rightName) {
                _rightName.text = value;
            }
        }
    }

    [SerializeField]
    private UITexture leftIcon;
    public Texture LeftIcon
    {
        set {
            if (leftIcon) {
                leftIcon.mainTexture = value;
                // MakePixelPerfect sizes the widget to the newly assigned texture.
                leftIcon.MakePixelPerfect();
            }
        }

        get {
            if (leftIcon) {
                return leftIcon.mainTexture;
            }

            return null;
        }
    }

    [SerializeField]
    private UITexture rightIcon;
    public Texture RightIcon
    {
        set {
            if (rightIcon) {
                rightIcon.mainTexture = value;
                rightIcon.MakePixelPerfect();
            }
        }

        get {
            if (rightIcon) {
                return rightIcon.mainTexture;
            }

            return null;
        }
    }

    [SerializeField]
    private UILabel _score;
    public string Score
    {
        set {
            if (_score) {
                _score.text = value;
            }
        }
    }
    #endregion

    #region Result
    [SerializeField]
    private GameObject _failed;
    [SerializeField]
    private GameObject _succeed;
    /// <summary>
    /// Unlike the other setters there is no null check here, so both _failed and _succeed must be
    /// assigned in the inspector.
    /// </summary>
    public bool Win
    {
        set {
            if (value) {
                _failed.SetActive(false);
                _succeed.SetActive(true);
            }
            else {
                _failed.SetActive(true);
                _succeed.SetActive(false);
            }
        }
    }

    [SerializeField]
    private UILabel _result;
    public string Result
    {
        set {
            if (_result) {
                _result.text = value;
            }
        }
    }

    [SerializeField]
    private UILabel _flower;
    /// <summary>
    /// Reward amount for the row; QuizHistoryUI reads it back through Flower to add to the player's
    /// flowers after a successful claim.
    /// </summary>
    private int flowerNum = 0;
    public int Flower
    {
        set {
            flowerNum = value;
            if (_flower) {
                _flower.text = value + string.Empty;
            }
        }
        get { return flowerNum; }
    }

    public GameObject btnReceive;
    [SerializeField]
    private UILabel _alreadyReceive;
    /// <summary>
    /// Shows either the claim button or the already-claimed label. With no button assigned, nothing
    /// changes, including the label.
    /// </summary>
    public void EnableReceiveBtn(bool bEnable)
    {
        if (btnReceive == null) {
            return;
        }

        btnReceive.SetActive(bEnable);
        _alreadyReceive.enabled = !bEnable;
    }
    #endregion
}
