/*
 * Shows one friend in a list: name, level, whether their home shows a status marker, and whether
 * they are online. Most properties only write their widgets. ID is read back from the GameObject's
 * name, so whoever builds the list must name each entry with the friend's numeric id.
 */
using UnityEngine;

public class PH_FriendInfo : MonoBehaviour
{

    [SerializeField]
    UILabel _lbName;
    string _name = string.Empty;
    [SerializeField]
    UILabel _lbLv;
    [SerializeField]
    UISprite homeStatus;

    /// <summary>
    /// 好友ID
    /// </summary>
    public int ID
    {
        get
        {
            // Parses the GameObject name. For example, an object named "1024" gives 1024. A name
            // that is not an integer makes int.Parse throw FormatException.
            return int.Parse(name);
        }
    }

    /// <summary>
    /// 名字
    /// </summary>
    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
            if (_lbName)
            {
                _lbName.text = value;
            }
        }
    }

    /// <summary>
    /// 等级
    /// </summary>
    public int Lv
    {
        set
        {
            if (_lbLv)
            {
                // Write-only. The label gets the number followed by a level suffix, and the level
                // is not stored.
                _lbLv.text = value + "级";
            }
        }
    }

    /// <summary>
    /// 家园状态
    /// </summary>
    public int HomeStatus
    {
        set
        {
            if (homeStatus)
            {
                // 0 hides the status sprite and any other value shows it.
                if (value == 0)
                {
                    homeStatus.gameObject.SetActive(false);

                }
                else
                {
                    homeStatus.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 在线状态
    /// </summary>
    public bool Online
    {
        set
        {
            // Offline friends get gray name and level text, online friends white. Both the text
            // and the effect color change.
            Color textColr = value ? Color.white : Color.gray;
            if (_lbName)
            {
                _lbName.color = textColr;
                _lbName.effectColor = textColr;
            }
            if (_lbLv)
            {
                _lbLv.color = textColr;
                _lbLv.effectColor = textColr;
            }
        }
    }
}
