using System;
using System.Collections.Generic;

/// <summary>
/// The main role's messages (system notes and pushed news, MessageList) and the requests that
/// wait for an answer (team invitations 2003 and applications 2005, RequestList).
/// </summary>
public class MyMessageManager
{
    public class MyMessage
    {
        public string Title;
        public string Content;
        public DateTime DateTime;
        public bool IsRead;
        /// <summary>
        /// The act that answers a request; ObjEx is what the answer needs (the team, the applicant's id).
        /// </summary>
        public int Act;
        public object ObjEx;
    }

    private static MyMessageManager self;
    public List<MyMessage> MessageList = new List<MyMessage>();
    public List<MyMessage> RequestList = new List<MyMessage>();

    public static MyMessageManager GetInstance()
    {
        if (self == null)
        {
            self = new MyMessageManager();
        }
        return self;
    }

    /// <summary>
    /// Adds a message, newest first. time is a server time (ms); 0 means now.
    /// </summary>
    public void AddMessage(string title, string content, int type, long time = 0, int act = 0)
    {
        MyMessage message = new MyMessage();
        message.Title = title;
        message.Content = content;
        message.DateTime = time > 0 ? new DateTime(time * 10000) : GameData.GetServerDateTime();
        message.Act = act;
        MessageList.Insert(0, message);
    }

    public void AddRequest(string content, int act, object objEx)
    {
        MyMessage request = new MyMessage();
        request.Content = content;
        request.DateTime = GameData.GetServerDateTime();
        request.Act = act;
        request.ObjEx = objEx;
        RequestList.Add(request);
    }

    /// <summary>
    /// listType 1 removes from the messages, 2 from the requests.
    /// </summary>
    public void RemoveMyMessage(MyMessage message, int listType)
    {
        (listType == 1 ? MessageList : RequestList).Remove(message);
    }

    public void RemoveMyMessage(List<MyMessage> messages, int listType)
    {
        for (int i = 0; i < messages.Count; i++)
        {
            RemoveMyMessage(messages[i], listType);
        }
    }
}
