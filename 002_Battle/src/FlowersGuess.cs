/*
 * Holds the client-side state of a flower-betting quiz on sports matches in two static
 * dictionaries: matches keyed by match id and support records keyed by coupon id. SetQuizInfo and
 * AddOneSportQuiz fill these from positional server JSON, and the UI classes read them. Parsing a
 * match also queues both team icon URLs for download. Downloads run one after another through a
 * shared URL list and a busy flag, and each PicDownloadListener starts the next queued URL when
 * its own download ends. LoadIcon serves icons from the local picture cache, and GetProfitRatio
 * derives clamped one-decimal payout odds from the two support counts.
 */
using UnityEngine;
using System;
using Sdk;
using System.Collections.Generic;
using TinyJSON;

public class FlowersGuess
{
    /// <summary>
    /// One match. Each two-element array holds team A at index 0 and team B at index 1, and the
    /// four times are stored after conversion by Tools.JavaTimeToUnityTime.
    /// </summary>
    public class TeamVsInfo
    {
        public int id;
        public int type;            //1:足球比赛 2：NBA
        public string []iconUrl = new string[2];
        public string[] teamName = new string[2];
        public int[] supportNum = new int[2];
        public string[] winCondition = new string[2];
        public string score = null;             //eg: "0:3"
        /// <summary>
        /// Compared directly with SupportCoupon.team, so both must use the same team coding; 0 is
        /// the state QuizHistoryUI.CheckHistory treats as still needing a result from the server.
        /// </summary>
        public int winTeam = 0;                     //0:unfinished, 1A team B team
        public long supportStartTime;
        public long supportEndTime;
        public long contestTime;
        public long awardTime;
    }

    /// <summary>
    /// One support record; gameid links it to a key of dcTeamVsInfo, and award turns true once its
    /// reward has been collected.
    /// </summary>
    public class SupportCoupon
    {
        public int id;
        public int gameid;                  //竞猜赛事的ID
        public int team;                        //支持队伍：1A队，2B队
        public int flower;                      //如果获胜，返利花的数量 = flower * odds
        public bool award;                      //是否已领取返利花
        public long supportTime;
        public float odds;                      //支持赔率：比如：0.5
    }

    /// <summary>
    /// Both dictionaries are shared by every class here; entries with a repeated id are replaced
    /// whole rather than merged.
    /// </summary>
    public static Dictionary<int, TeamVsInfo> dcTeamVsInfo = new Dictionary<int, TeamVsInfo>();
    public static Dictionary<int, SupportCoupon> dcSupportCoupon = new Dictionary<int, SupportCoupon>();
    /// <summary>
    /// Linear scan that stops at the first coupon pointing at gameid, so several coupons for one
    /// match still give a single true.
    /// </summary>
    public static bool IsSupport(int gameid)
    {
        bool bSupport = false;
        foreach(int key in dcSupportCoupon.Keys) {
            if (dcSupportCoupon[key].gameid == gameid) {
                bSupport = true;
                break;
            }
        }

        return bSupport;
    }
    /// <summary>
    /// Counts coupons whose reward can be collected now: the match is known, the coupon's team
    /// equals winTeam, award is false and server time has reached awardTime. Coupons whose match is
    /// missing from dcTeamVsInfo are skipped rather than counted. While winTeam is still 0, a
    /// coupon fails the team check unless its own team is 0.
    /// </summary>
    public static int GetNoneReceiveCoupon()
    {
        int num = 0;

        long curTime = GameData.GetServerTime();
        foreach (int key in dcSupportCoupon.Keys) {
            int gameid = dcSupportCoupon[key].gameid;
            if (!dcTeamVsInfo.ContainsKey(gameid)) continue;
            
            if (dcSupportCoupon[key].team != dcTeamVsInfo[gameid].winTeam) continue;        //没获得该比赛返利
            if (dcSupportCoupon[key].award == true) continue;                               //已领取过返利
            if (curTime < dcTeamVsInfo[gameid].awardTime) continue;                         //现在时间小于开奖时间

            num++;
        }

        return num;
    }

    /// <summary>
    /// data[0] is an array of match arrays and data[1] an array of coupon arrays, and matches are
    /// loaded first. Coupon arrays with fewer than 7 fields are logged and skipped. The rest are
    /// read by position: id, gameid, team, flower, award flag (0 is false, any other value true),
    /// support time in Java time, and odds as a string. An existing id is overwritten, so repeated
    /// calls refresh entries without clearing ones the server no longer sends.
    /// </summary>
    public static void SetQuizInfo(JSONObject data)
    {
        JSONObject sportQuiz = data[0];
        for (int i = 0; i < sportQuiz.Count; i++) {
            AddOneSportQuiz(sportQuiz[i]);
        }

        JSONObject supportCoupon = data[1];
        for (int i = 0; i < supportCoupon.Count; i++) {
            if (supportCoupon[i].Count < 7) {
                Debug.LogError("当前竞猜：竞猜的信息不全！Count = " + supportCoupon[i].Count);
                continue;
            }

            SupportCoupon support = new SupportCoupon();
            support.id = (int)supportCoupon[i][0];
            support.gameid = (int)supportCoupon[i][1];
            support.team = (int)supportCoupon[i][2];
            support.flower = (int)supportCoupon[i][3];
            support.award = (int)supportCoupon[i][4] == 0 ? false : true;
            support.supportTime = Tools.JavaTimeToUnityTime((long)supportCoupon[i][5]);
            support.odds = Tools.str2float((string)supportCoupon[i][6]);

            if (dcSupportCoupon.ContainsKey(support.id)) {
                dcSupportCoupon[support.id] = support;
            }
            else {
                dcSupportCoupon.Add(support.id, support);
            }
        }
    }

    /// <summary>
    /// Needs at least 16 positional fields, and shorter arrays are logged and dropped. Layout: id
    /// and type, then team A's icon URL, name, support count and win condition at 2–5, the same for
    /// team B at 6–9, score at 10, winTeam at 11 and four Java times at 12–15.
    /// </summary>
    public static void AddOneSportQuiz(JSONObject sportQuiz)
    {
        if (sportQuiz.Count < 16) {
            Debug.LogError("体育赛事：赛事信息不全！Count = " + sportQuiz.Count);
            return;
        }

        TeamVsInfo teamVsInfo = new TeamVsInfo();
        teamVsInfo.id = (int)sportQuiz[0];
        teamVsInfo.type = (int)sportQuiz[1];

        teamVsInfo.iconUrl[0] = (string)sportQuiz[2];
        // Queues the download as soon as the URL is known; CheckAndDownLoadPic ignores URLs that
        // are already cached or already queued.
        CheckAndDownLoadPic(teamVsInfo.iconUrl[0]);
        teamVsInfo.teamName[0] = (string)sportQuiz[3];
        teamVsInfo.supportNum[0] = (int)sportQuiz[4];
        teamVsInfo.winCondition[0] = (string)sportQuiz[5];

        teamVsInfo.iconUrl[1] = (string)sportQuiz[6];
        CheckAndDownLoadPic(teamVsInfo.iconUrl[1]);
        teamVsInfo.teamName[1] = (string)sportQuiz[7];
        teamVsInfo.supportNum[1] = (int)sportQuiz[8];
        teamVsInfo.winCondition[1] = (string)sportQuiz[9];

        teamVsInfo.score = (string)sportQuiz[10];
        teamVsInfo.winTeam = (int)sportQuiz[11];
        teamVsInfo.supportStartTime = Tools.JavaTimeToUnityTime((long)sportQuiz[12]);//开始支持时间
        teamVsInfo.supportEndTime = Tools.JavaTimeToUnityTime((long)sportQuiz[13]);//支持截至时间
        teamVsInfo.contestTime = Tools.JavaTimeToUnityTime((long)sportQuiz[14]);//比赛时间
        teamVsInfo.awardTime = Tools.JavaTimeToUnityTime((long)sportQuiz[15]);//开奖时间

        // Replacing the whole object means server values for score and winTeam overwrite any that
        // QuizHistoryUI wrote locally.
        if (dcTeamVsInfo.ContainsKey(teamVsInfo.id)) {
            dcTeamVsInfo[teamVsInfo.id] = teamVsInfo;
        }
        else {
            dcTeamVsInfo.Add(teamVsInfo.id, teamVsInfo);
        }
    }

    /// <summary>
    /// Callback for one icon download; objEx is cast to the requested URL, which is how the
    /// listener finds its queue entry.
    /// </summary>
    public class PicDownloadListener : NetBinaryListener, NetListener
    {
        public void callBack(int act, int result, string strData)
        {
        }

        public void callBack(int act, int result, byte[] binData, object objEx)
        {
            // On failure the URL is dropped from the queue and the next queued URL is started.
            if (result == 0) {
                // The cache name is the text after the last '/', the same rule LoadIcon and
                // CheckAndDownLoadPic use to find the file, so the three must stay in step.
                string url = (string)objEx;
                string name = url.Substring(url.LastIndexOf('/') + 1);
                string log = string.Empty;
                for(int i = 0; i < binData.Length; i++) {
                    log = log + binData[i] + string.Empty;
                }
                Debug.LogWarning(log);
                GameData.SavePicToCache(name, binData);

                // The 4x4 size is only a starting size; LoadImage resizes the texture to the
                // decoded image.
                Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB4444, false);
                texture.LoadImage(binData);
                binData = null;

                Print.printString("Download successed!Name: " + url);

                // The finished URL is removed and loadingIconUrl[0] is started, so downloads stay
                // strictly sequential. downLoading is cleared only when the queue is empty, which
                // lets CheckAndDownLoadPic start a new chain.
                loadingIconUrl.Remove(url);
                if (loadingIconUrl.Count > 0) {
                    GameData.DownLoadPic(loadingIconUrl[0], new PicDownloadListener());
                }
                else {
                    downLoading = false;
                }

                // Hands the texture to the open SportQuizUI, if any, so rows waiting on this URL
                // can show it.
                if (SportQuizUI.GetInstance() != null) {
                    SportQuizUI.GetInstance().SetTeamIcon(url, texture);
                }
            }
            else {
                loadingIconUrl.Remove((string)objEx);
                if (loadingIconUrl.Count > 0) {
                    GameData.DownLoadPic(loadingIconUrl[0], new PicDownloadListener());
                }
                else {
                    downLoading = false;
                }
            }
        }
    }
    /// <summary>
    /// Queue shared by CheckAndDownLoadPic and every PicDownloadListener. A URL stays in the list
    /// while it is being fetched, until its callback removes it, so it cannot be queued twice.
    /// </summary>
    static bool downLoading = false;
    static List<string> loadingIconUrl = new List<string>();

    /// <summary>
    /// find pic res in cache
    /// if(res.length !=0 )return res
    /// else
    /// return null and call-> CheckAndDownLoadPic
    /// </summary>
    public static Texture LoadIcon(string url)
    {
        if (url == null) {
            Debug.LogError("url = null!");
            return null;
        }

        // When the file is not cached yet, this call starts a download and the method returns
        // null; the texture reaches the UI later through SportQuizUI.SetTeamIcon.
        string name = url.Substring(url.LastIndexOf('/') + 1);
        CheckAndDownLoadPic(url);

        /*获取文件夹路径*/
        string path = Tools.GetResPathDirectoryInfo().Parent.FullName + "/cache/pic/";

        /*如果本地文件存在*/
        if (Tools.findFile(path + name)) {
            // A new texture is built on every call; nothing here keeps it for reuse.
            byte[] buffer = GameData.LoadPicFromCache(name);
            if (buffer != null) {
                Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB4444, false);
                texture.LoadImage(buffer);
                return texture;
            }
        }

        return null;
    }

    /// <summary>
    /// Adds url to the queue unless its file is already in the cache folder or it is already
    /// queued. It starts a download only when none is running; otherwise the current download's
    /// listener reaches this URL later.
    /// </summary>
    private static void CheckAndDownLoadPic(string url)
    {
        string name = url.Substring(url.LastIndexOf('/') + 1);
        string path = Tools.GetResPathDirectoryInfo().Parent.FullName + "/cache/pic/";

        /*如果本地文件存在*/
        if (Tools.findFile(path + name)) {
            return;
        }
        if (loadingIconUrl.Contains(url)) {
            return;
        }

        loadingIconUrl.Add(url);
        if (downLoading) {                  //正在下载
            return;
        }
        downLoading = true;
        GameData.DownLoadPic(url, new PicDownloadListener());
    }

    /// <summary>
    /// Odds for sides A and B are 80% of the total support divided by each side's own support,
    /// clamped to 1.1–10 and then truncated to one decimal. For example, a 7, b 3: sum 8, ratio1
    /// 8/7 ≈ 1.14 gives 1.1, and ratio2 8/3 ≈ 2.67 gives 2.6, not 2.7.
    /// </summary>
    public static float[] GetProfitRatio(int aSupport, int bSupport)
    {
        float sum = (aSupport + bSupport) * 0.8f;
        // A zero support count gives infinity, which the clamp turns into 10. If both are zero the
        // lowest odds are used.
        float ratio1 = sum / aSupport;
        float ratio2 = sum / bSupport;

        ratio1 = Mathf.Clamp(float.IsNaN(ratio1) ? 1.1f : ratio1, 1.1f, 10);
        ratio2 = Mathf.Clamp(float.IsNaN(ratio2) ? 1.1f : ratio2, 1.1f, 10);

        // The cast to Int32 truncates toward zero, so 26.67 becomes 26 and the result 2.6.
        ratio1 = (Int32)(ratio1 * 10) / 10.0f;
        ratio2 = (Int32)(ratio2 * 10) / 10.0f;

        return new float[] {ratio1, ratio2};
    }
}
