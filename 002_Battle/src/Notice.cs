/*
 * Holds announcement records and saves the static notice list to a file under
 * Application.persistentDataPath as a compact JSON array. The file layout is [lastFetchTime, [[id,
 * title, note, isRead, start, end], ...]], so LoadNoticeData and SaveNoticeData must agree on
 * every position. Loading fills noticeArr at most once per process, while saving writes whatever
 * noticeArr and time_LastGetNotice hold at that moment. Errors in either direction are caught and
 * printed, not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TinyJSON;
using UnityEngine;

public class Notice : Sdk.Sortable
{
    private const string TAG = "Notice ";

    public int id;
    public string title;
    public string note;
    public bool isRead;
    public long time_Start;
    public long time_End;

    public static long time_LastGetNotice;

    /// <summary>
    /// Stays null until loaded or assigned, and also when the file is missing, empty or lists no
    /// notices.
    /// </summary>
    public static Notice[] noticeArr;

    static string noticeRecordName = "Notice_Record";

    public void PrintNotice()
    {
        if (Sdk.Print.isPrint)
        {
            string startTimeStr = Sdk.Tools.JaveTimeToFormat(time_Start, "yyyy年MM月dd日HH:mm:ss");
            string endTimeStr = Sdk.Tools.JaveTimeToFormat(time_End, "yyyy年MM月dd日HH:mm:ss");
            Sdk.Print.printString("Notice PrintNotice()" + "id=" + id + ",title=" + title + ",isRead=" + isRead + ",发布时间="+ startTimeStr +",过期时间="+ endTimeStr);
        }
    }

    /// <summary>
    /// Supplies the id as the value that Sdk.Sortable ordering uses.
    /// </summary>
    public int getSortValue()
    {
        return id;
    }

    public static void LoadNoticeData()
    {
        // Returning here keeps data already in memory, so a second call never rereads the file or
        // overwrites changes not yet saved.
        if (noticeArr != null)
        {
            return;
        }

        string path = Application.persistentDataPath + "/" + noticeRecordName;

        if (!File.Exists(path))
        {
            return;
        }


        try
        {
            string pathString = File.ReadAllText(path);
            if (!string.IsNullOrEmpty(pathString))
            {
                JSONObject jsonObject_root = JSON.Load(pathString);
                time_LastGetNotice = (long)jsonObject_root[0];//上次获取时间
                JSONObject jsonObject_noticeArr = jsonObject_root[1];
                // A null notice list counts as zero, and with zero entries noticeArr is left null
                // rather than set to an empty array.
                int jsonObject_noticeArr_count = jsonObject_noticeArr != null ? jsonObject_noticeArr.Count : 0; //数组长度

                if (jsonObject_noticeArr_count > 0)
                {
                    Sdk.Print.printString("Notice 读取公告数据-----------");
                    noticeArr = new Notice[jsonObject_noticeArr_count];
                    for (int i = 0; i < jsonObject_noticeArr_count; i++)
                    {
                        JSONObject jsonObject_notice = jsonObject_noticeArr[i];

                        // Each inner array is read by position: 0 id, 1 title, 2 note, 3 isRead, 4
                        // start time, 5 end time, the same order SaveNoticeData writes.
                        noticeArr[i] = new Notice();
                        noticeArr[i].id = (int)jsonObject_notice[0];
                        noticeArr[i].title = (string)jsonObject_notice[1];
                        noticeArr[i].note = (string)jsonObject_notice[2];
                        noticeArr[i].isRead = (bool)jsonObject_notice[3];
                        noticeArr[i].time_Start = (long)jsonObject_notice[4];
                        noticeArr[i].time_End = (long)jsonObject_notice[5];
                    }
                }

            }
            else
            {
                Sdk.Print.printString("Notice 读取公告数据失败,数据为空！");
            }
        }
        catch (Exception ex)
        {
            Sdk.Print.printException(ex);
        }

    }

    public static void SaveNoticeData()
    {
        try
        {
            List<object> jsonArray_Root = JSON.MakeArray();
            jsonArray_Root.Add(time_LastGetNotice);//添加最近读取时间

            List<object> jsonArray_noticeArr = JSON.MakeArray();
            // With no notices an empty inner array is still written, so the root always has two
            // elements and a later load sees a count of 0.
            int jsonArray_noticeArr_count = noticeArr != null ? noticeArr.Length : 0; //数组长度

            if (jsonArray_noticeArr_count > 0)
            {
                Sdk.Print.printString("Notice 存储公告数据-----------");
                for (int i = 0; i < jsonArray_noticeArr_count; i++)
                {
                    List<object> jsonArray_Notice = JSON.MakeArray(); //Notice body

                    jsonArray_Notice.Add(noticeArr[i].id);
                    jsonArray_Notice.Add(noticeArr[i].title);
                    jsonArray_Notice.Add(noticeArr[i].note);
                    jsonArray_Notice.Add(noticeArr[i].isRead);
                    jsonArray_Notice.Add(noticeArr[i].time_Start);
                    jsonArray_Notice.Add(noticeArr[i].time_End);

                    jsonArray_noticeArr.Add(jsonArray_Notice);
                }
            }

            jsonArray_Root.Add(jsonArray_noticeArr);


            string json = JSON.ToJson(jsonArray_Root, false);
            // A failure while building or writing the JSON is only logged, and the caller is not
            // told.
            Sdk.Tools.writeFileFromString(json, Application.persistentDataPath + "/" + noticeRecordName);
        }
        catch (Exception ex)
        {
            Sdk.Print.printException(ex);
        }
    }
}
