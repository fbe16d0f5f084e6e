/*
 * Carries an action code, a text value and an extra object for Games.Listener callbacks, and
 * reacts to two fixed text values by exiting the game or by logging out and returning to login.
 */
using System;
using Sdk;

public class GameListener : Games.Listener
{
    private const string TAG = "GameListener ";

    private int act;

    private string strData;

    private object objEx;

    public GameListener(int act = 0, string strData = "", object objEx = null)
    {
        this.act = act;
        this.strData = strData;
        this.objEx = objEx;
        Print.printString(TAG + "act=" + act + ",strData=" + strData + ",objEx=" + objEx);
    }

    public int Act
    {
        get
        {
            return act;
        }
        set
        {
            this.act = value;
        }
    }

    public string StrData
    {
        get
        {
            return strData;
        }
    }

    public object ObjEx
    {
        get
        {
            return objEx;
        }
    }

    /// <summary>
    /// Only strData chooses the branch. The exit text calls GameSet.Exit; the re-login text runs
    /// Games.Game.LogOutUpdatePos before UI_Login.ReLogin; any other text is only logged.
    /// </summary>
    public virtual void callBack(int act, string strData, object objEx)
    {
        Print.printString(TAG + "callBack act=" + act + ",strData=" + strData + ",objEx=" + objEx);
        if ("退出游戏".Equals(strData))
        {
            //退出游戏
            GameSet.Exit();
        }
        else if ("重新登录".Equals(strData))
        {
            //重新登录
            Games.Game.LogOutUpdatePos();
            UI_Login.ReLogin();
        }

    }
}
