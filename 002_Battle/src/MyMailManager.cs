using System.Collections.Generic;

/// <summary>
/// The main role's mail box: the mail headers from the login data ("mail") and from push 351.
/// The body and the attachments of a mail are read by MyMailUI when it is opened.
/// </summary>
public class MyMailManager
{
    public class MyMail
    {
        public int _id;
        public string _title;
        public string _content;
        public string _sendPlayerName;
        /// <summary>
        /// Server time (ms) at which the mail runs out.
        /// </summary>
        public long _time;
        public bool _isRead;
        public bool _isHaveObtain;
        public bool _isOutTime;
        /// <summary>
        /// The body reply of the mail once it has been fetched.
        /// </summary>
        public TinyJSON.JSONObject js;
        public TinyJSON.JSONObject js_Goods;
        public string awardVir;
        public object[][] _goods_Arr;
        public object[][] _vir_Arr;
        public List<Pet> _Pets;

        /// <summary>
        /// Time left: "N天" / "N小时" in the list, days and hours in the detail; "已过期" once run out.
        /// </summary>
        public string GetTimeInfo(bool isDetail)
        {
            long left = _time - GameData.GetServerTime();
            if (_isOutTime || left <= 0)
            {
                return "已过期";
            }
            long hours = left / 3600000;
            if (isDetail)
            {
                return "剩余" + (hours / 24) + "天" + (hours % 24) + "小时";
            }
            return hours >= 24 ? (hours / 24) + "天" : (hours + 1) + "小时";
        }
    }

    private static MyMailManager self;
    private List<MyMail> mails = new List<MyMail>();

    public static MyMailManager getInstance()
    {
        if (self == null)
        {
            self = new MyMailManager();
        }
        return self;
    }

    /// <summary>
    /// A mail header: [id, title, sender name ("" for the system), run-out time (java ms), read (1/0),
    /// claimed (1/0)]. type is 0 for the login data and 1 for a pushed mail, which is new and so
    /// unread.
    /// </summary>
    public static MyMail GetMailByJs(TinyJSON.JSONObject js, int type)
    {
        MyMail mail = new MyMail();
        mail._id = (int)js[0];
        mail._title = (string)js[1];
        mail._sendPlayerName = (string)js[2];
        mail._time = Sdk.Tools.JavaTimeToUnityTime((long)js[3]);
        mail._isRead = type == 0 && (int)js[4] == 1;
        mail._isHaveObtain = (int)js[5] == 1;
        mail._content = string.Empty;
        mail.awardVir = string.Empty;
        return mail;
    }

    public List<MyMail> GetMyMail()
    {
        return mails;
    }

    public void AddMail(MyMail mail)
    {
        mails.Add(mail);
    }

    public void RemoveMyMail(MyMail mail)
    {
        mails.Remove(mail);
    }

    /// <summary>
    /// The one-key delete: every mail whose attachments are claimed goes.
    /// </summary>
    public void RemoveMyMailByHaveRead()
    {
        mails.RemoveAll(m => m._isHaveObtain);
    }

    public void SetMyMailListIsOutTime(MyMail mail, bool isOutTime)
    {
        int index = mails.IndexOf(mail);
        if (index >= 0)
        {
            mails[index]._isOutTime = isOutTime;
        }
    }
}
