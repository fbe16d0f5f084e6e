/*
 * Shows one player row: head icon, name, level and rank. The head picture is chosen by number,
 * turned into a resource path through RoleBase with the team head type, and loaded from Resources.
 * The other setters store their value and write it to their label when one is assigned.
 */
using UnityEngine;

public class EA_PlayerInfo : MonoBehaviour
{
    #region 玩家头像

    [SerializeField]
    private UITexture _texIcon;

    public int HeadNum
    {
        set
        {
			if (_texIcon)
			{
				// The head number itself is not stored, which is why HeadNum has no getter.
				string strPath = RoleBase.GetRoleHeadPath(value, RoleBase.RoleHeadTex_Type.RoleHeadTex_Team);
				Texture icon = Resources.Load(strPath) as Texture;
				_texIcon.mainTexture = icon;
			}
        }
    }
    #endregion

    #region 玩家名称

    [SerializeField]
    private UILabel _lbName;

    private string _name;

    public string Name
    {
        set
        {
            _name = value;
            if (_lbName) _lbName.text = value;
        }
        get
        {
            return _name;
        }
    }

    #endregion

    #region 玩家等级

    [SerializeField]
    private UILabel _lbLv;

    private int _lv;

    public int Lv
    {
        set
        {
            _lv = value;
            if (_lbLv) _lbLv.text = "" + value;
        }

        get
        {
            return _lv;
        }
    }

    #endregion

    #region 排名
    [SerializeField]
    private UILabel _lbRank;

    private int _rank;

    public int Rank
    {
        set
        {
            _rank = value;
            // A rank of 3 shows as 3 followed by a dot.
            if (_lbRank) _lbRank.text = value + ".";
        }

        get
        {
            return _rank;
        }
    }
    #endregion
}
