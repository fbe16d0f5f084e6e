/*
 * Manages one team block in the family match screen. It clones a player-row template into a fixed
 * number of rows, collapses and expands the block through a play tween, and turns row button
 * clicks into SendMessage calls on the match UI. Rows are named by two-digit index, and clicks map
 * back to their row by parsing the parent's name. A row is accepted only when the clicked object
 * is the one stored for that row. Removing a player resets the row to its empty look and returns
 * the player to the candidate list, or removes the local player from the team.
 */
using UnityEngine;
using Sdk;
using System;
using System.Collections.Generic;

/// <summary>
/// 家族比赛界面上的逐个队员info
/// </summary>
public class FamilyTeamInfo : MonoBehaviour, NetListener, NetListenerEx, TouchListener
{
    #region 成员变量
    private const string TAG = "FamilyTeamInfo: ";

    /// <summary>
    /// Widgets of one row, filled in Awake by matching child names. PlayerID holds the member id
    /// the row shows.
    /// </summary>
    public class TeamPlayerInfo
    {
        public GameObject remove; // 设置是否加入队伍的按钮
        public UITexture headIcon;
        public UILabel lv;
        public UILabel name;
        public GameObject select; // 选择加入家族表队标记按钮
        public GameObject embattle; // 布阵按钮
        public GameObject check; // 布阵人员的切磋按钮
        private int playerID = 0;

        private TweenAlpha tweenAlpha;
        public int PlayerID 
        { 
            get
            {
                return playerID;
            }
            set
            {
                if (playerID == value)
                    return;
                playerID = value;
            }
        }

        /// <summary>
        /// Restarts the select marker's fade from full alpha, and leaves it running only when bShow
        /// is true. select needs both a TweenAlpha and a UILabel.
        /// </summary>
        public void ShowTweenAlpha(bool bShow)
        {
            if (select == null)
                return;
            if (tweenAlpha == null)
            {
                tweenAlpha = select.GetComponent<TweenAlpha>();
            }
            select.GetComponent<UILabel>().alpha = 1;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.enabled = bShow;
            
        }

        /// <summary>
        /// False until ShowTweenAlpha has run at least once, because the tween is looked up lazily.
        /// </summary>
        public bool IsTweening()
        {
            if (tweenAlpha == null)
                return false;
            return tweenAlpha.enabled;
        }
    }

    public delegate void SetCurTeamPlayerInfo(TeamPlayerInfo info);

    public SetCurTeamPlayerInfo currentTeamPlayerInfo;

    public FamilyMatchUI leagueUI; // 家族赛界面

    private UIPlayTween _playTween;
    public UISprite stretchIcon;

    private TeamPlayerInfo _curTeamPlayerInfo;
    /// <summary>
    /// Read once in Awake to decide how many rows to build, so changing it later adds no rows.
    /// </summary>
    public int teamPlayerNum = 1;
    private List<TeamPlayerInfo> _listTeamPlayerInfo = new List<TeamPlayerInfo>();
    /// <summary>
    /// Tracks whether the block is expanded. Each finished play tween flips it and swaps the
    /// stretch icon.
    /// </summary>
    private bool _open = true;

    public string StretchIconName
    {
        set
        {
            if (stretchIcon && stretchIcon)
            {
                stretchIcon.spriteName = value;
            }
        }
    }
    public UILabel winPoints;

    public int WinPoints
    {
        set
        {
            if (winPoints)
            {
                winPoints.text = value + "";
            }
        }
    }
    #endregion

    #region Awake

    /// <summary>
    /// The family head (position 2) gets the Player2 row template and everyone else gets Player0.
    /// The chosen template is cloned teamPlayerNum times.
    /// </summary>
    void Awake()
    {
        _playTween = gameObject.GetComponent<UIPlayTween>();

        EventDelegate.Add(_playTween.onFinished, OnTweenFinished);

        GameObject objPlayers = Tools.findObjInChild(gameObject, "Players");

        int i = 0;
        int tempPosFamilyPos = GameData.mainRole.PositionFamily == 2 ? 2 : 0;
        GameObject objPlayer = Tools.findObjInChild(objPlayers, "Player" + tempPosFamilyPos);
        if (objPlayer == null)
        {
            Debug.LogError("FamilyTeamInfo: Could not find player clone!!");
        }

        for (i = 0; i < teamPlayerNum; ++i)
        {
            GameObject objPlayerItem = NGUITools.AddChild(objPlayers, objPlayer);
            objPlayerItem.SetActive(true);
            Transform trans = objPlayerItem.transform;
            // The two-digit name is the row index that OnMyClick parses back. For example, row 2
            // is named "02" and placed at y = -22 - 37 * 2 = -96.
            trans.name = i.ToString().PadLeft(2, '0');
            trans.localPosition = Tools.GetVector3(180, -22 - (i * 37), 0);

            TeamPlayerInfo teamPlayer = new TeamPlayerInfo();
            foreach (Transform child in objPlayerItem.transform)
            {
                if (child.name.Equals("Btn-remove"))
                {
                    teamPlayer.remove = child.gameObject;
                }
                else if (child.name.Equals("Tex-Head"))
                {
                    teamPlayer.headIcon = child.GetComponent<UITexture>();
                }
                else if (child.name.Equals("Lab-lv"))
                {
                    teamPlayer.lv = child.GetComponent<UILabel>();
                }
                else if (child.name.Equals("Lab-name"))
                {
                    teamPlayer.name = child.GetComponent<UILabel>();
                }
                else if (child.name.Equals("Btn-select"))
                {
                    teamPlayer.select = child.gameObject;
                }
                else if (child.name.Equals("Btn-embattle"))
                {
                    teamPlayer.embattle = child.gameObject;
                }
                else if (child.name.Equals("Btn-check"))
                {
                    teamPlayer.check = child.gameObject;
                }
            }
            _listTeamPlayerInfo.Add(teamPlayer);
        }
    }
    #endregion

    #region OnDestroy
    void OnDestroy()
    {
        EventDelegate.Remove(_playTween.onFinished, OnTweenFinished);
    }
    #endregion

    #region OnUnityDelegate
    void OnEnable()
    {
        TouchCenter.registerListener(this);
    }

    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    /// <summary>
    /// Runs at the end of each collapse or expand tween. The first finish turns _open false and
    /// shows the plus icon.
    /// </summary>
    void OnTweenFinished()
    {
        if (!_playTween) return;
        _open = !_open;
        StretchIconName = _open ? "menubg_btnmin01" : "menubg_btnplus01";
    }

    public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    /// <summary>
    /// Returns true, consuming the click, while a request is pending. For each button name it
    /// parses the row index from the parent. An index out of range, or an object not stored for
    /// that row, is consumed without acting, so same-named objects outside this block's rows do
    /// nothing.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
            return true;

        if (sender.name.Equals("Btn-remove"))
        {
            int i = int.Parse(sender.transform.parent.name);
            if (i < 0 || i >= _listTeamPlayerInfo.Count)
                return true;

            if (sender != _listTeamPlayerInfo[i].remove)
                return true;
            RemovePlayerFromTeam(_listTeamPlayerInfo[i]);
            return true;
        }
        else if (sender.name.Equals("Btn-select"))
        {
            // Only the family head may pick members.
            if (GameData.mainRole.PositionFamily != 2) // 族长身份
                return true;

            int i = int.Parse(sender.transform.parent.name);
            if (i < 0 || i >= _listTeamPlayerInfo.Count)
                return true;

            if (sender != _listTeamPlayerInfo[i].select)
                return true;

            if (leagueUI)
            {
                leagueUI.gameObject.SendMessage("ClickSelectMember", _listTeamPlayerInfo[i], SendMessageOptions.DontRequireReceiver);
            }

            JoinTeamSelected(_listTeamPlayerInfo[i]);
            return true;
        }
        else if (sender.name.Equals("Btn-check"))
        {
            int i = int.Parse(sender.transform.parent.name);
            if (i < 0 || i >= _listTeamPlayerInfo.Count)
                return true;

            if (sender != _listTeamPlayerInfo[i].check)
                return true;
            CheckEmbattled(_listTeamPlayerInfo[i].PlayerID);
            return true;
        }
        else if (sender.name.Equals("Tex-Head"))
        {
            int i = int.Parse(sender.transform.parent.name);
            if (i < 0 || i >= _listTeamPlayerInfo.Count)
                return true;

            if (sender != _listTeamPlayerInfo[i].headIcon.gameObject)
                return true;
            if (leagueUI)
            {
                leagueUI.gameObject.SendMessage("AddSelfToTeam", _listTeamPlayerInfo[i], SendMessageOptions.DontRequireReceiver);
            }
            return true;
        }
        else if (sender.name.Equals("Btn-embattle"))
        {
            int i = int.Parse(sender.transform.parent.name);
            if (i < 0 || i >= _listTeamPlayerInfo.Count)
                return true;

            if (sender != _listTeamPlayerInfo[i].embattle.gameObject)
                return true;
            if (leagueUI)
            {
                leagueUI.gameObject.SendMessage("AddSelfToTeam", _listTeamPlayerInfo[i], SendMessageOptions.DontRequireReceiver);
            }
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// For another member, looks up their Homeboy record and hands it to the match UI as a
    /// candidate again. For the local player, it tells the match UI to drop them instead. It then
    /// resets the row to empty: select and embattle shown, remove and check hidden, labels off,
    /// head clickable with the blank portrait.
    /// </summary>
    private void RemovePlayerFromTeam(TeamPlayerInfo info)
    {
        if (leagueUI)
        {
            if (info.PlayerID != GameData.mainRole.Id)
            {
                // 将赛区里的选手放在可选的队员列表里
                Family.Homeboy homeboy;
                homeboy = new Family.Homeboy();
                GameData.mainRole.Family.GetHomeboyByID(info.PlayerID, ref homeboy);
                leagueUI.gameObject.SendMessage("AddHomeboyToEmbattle", homeboy, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                leagueUI.gameObject.SendMessage("RemoveSelfFromTeam", SendMessageOptions.DontRequireReceiver);
            }
        }
                
        if (info.remove)
        {
            info.remove.SetActive(false);
        }
        if (info.select)
        {
            info.select.SetActive(true);
        }
        if (info.embattle)
        {
            info.embattle.SetActive(true);
        }
        // Unlike the buttons above, check, name, lv and headIcon are used without a null check, so
        // Awake must have found them in the template.
        info.check.SetActive(false);
        info.name.enabled = false;
        info.lv.enabled = false;
        info.headIcon.collider.enabled = true;
        Tools.SetUITexture(info.headIcon, "P1/Head-GUI/teambg_head00blank", false);
    }

    private void JoinTeamSelected(TeamPlayerInfo info)
    {
        // 玩家选择加入家族赛
        // 点击往队里添加队员时不用和服务器交互
    }

    private void CheckEmbattled(int iPlayerID)
    {
        // 玩家查看对应赛区布阵成员
    }

    public void callBack(int act, int result, string strData)
    {
    }

    /// <summary>
    /// Only result 1 has an effect here, showing the server text as an alert. A successful act 1851
    /// reply takes no action, and exceptions are logged.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
    {
        try
        {
            Print.printString("FamilyTeamInfo: 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == 1851)
                {
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1);
            }
        }
        catch (Exception e)
        {
            Print.printException(e);
        }
    }
}
