/*
 * Shows system notices one page at a time, with wrapping arrow buttons and a badge for unread
 * notices. The first Awake in a session loads cached notices and asks the server for updates.
 * Later opens ask again only after a server change, and otherwise redraw from the cache. The reply
 * is merged into Notice.noticeArr by id, expired entries are dropped, and the result is sorted,
 * saved and shown through SetNoticeInfo, which is also where notices get marked read.
 */
using System;
using Sdk;
using TinyJSON;
using UnityEngine;

public class UI_Notice : UI, NetListener, NetListenerEx, TouchListener {
	public UI_Notice()
	{
	}
	const string TAG = "UI_Notice ";
	private const string pfbName = "UI_Notice";
	/// <summary>
	/// Set in Awake and cleared in DestroyUI, so GetInstance returns null while no panel exists.
	/// </summary>
	private static UI_Notice self;
	/// <summary>
	/// Static, so it outlives the panel and records that the initial cache load and server request
	/// already happened this session.
	/// </summary>
	private static bool isGetByServer;
	
	private UILabel lab_NoticeTitle;
	private UILabel lab_NoticeContent;
	private GameObject btn_LeftArrow_Notice;
	private GameObject btn_RightArrow_Notice;
	private UILabel lab_PageCount_Notice;
	private GameObject spr_NewBg;
	
	private int curPage_Notice;
	private int maxPage_Notice;
	
	public static void OpenUI(Transform parent)
	{
		GameObject obj = Tools.makeInstance("UI/Prefabs/Login/"+pfbName, parent, Tools.GetVector3(-383, 204, 0));
		obj.name = pfbName;
	}
	public static UI_Notice GetInstance()
	{
		return self;
	}
	#region base
	void Awake()
	{
		self = this;
		TouchCenter.registerListener(this); 
		Transform trans_Spr = transform.Find("Spr-Notice");
		lab_NoticeTitle = trans_Spr.Find("Lab-Title").GetComponent<UILabel>();
		lab_NoticeContent = trans_Spr.Find("Lab-Content").GetComponent<UILabel>();
		Transform trans_PageArrow = transform.Find("Page");
		btn_LeftArrow_Notice = trans_PageArrow.Find("Btn-LeftArrow").gameObject;
		btn_RightArrow_Notice = trans_PageArrow.Find("Btn-RightArrow").gameObject;
		lab_PageCount_Notice = trans_PageArrow.Find("Lab-PageCount").GetComponent<UILabel>();
		Transform trans_SignNew = transform.Find("Sprite");
		spr_NewBg = trans_SignNew.Find("Spr_NewBg").gameObject;
		spr_NewBg.SetActive(false);
		if(isGetByServer==false)
		{
			Notice.LoadNoticeData();
			SendGetSysNotice();
			isGetByServer = true;
		}
		else
		{
			if(UI_Login.isChangeServer==true)
			{
				SendGetSysNotice();
			}
			else
			{
				// curPage_Notice is 0 on a fresh instance; SetNoticeInfo clamps it to page 1.
				SetNoticeInfo(curPage_Notice);
			}
		}
	}
	
	public bool OnMyClick(GameObject obj)
	{
		// Clicks are not consumed while a network request is waiting for its result.
		if (GameData.httpSender.NetNeedWaitResult()) {
			return false;
		}
		if(obj==btn_LeftArrow_Notice)
		{
			// Arrows wrap around: left from page 1 goes to the last page, and right from the last
			// page goes to page 1, so with 3 pages, right from page 3 shows page 1.
			curPage_Notice--;
			if(curPage_Notice<1)
			{
				curPage_Notice = maxPage_Notice;
			}
			SetNoticeInfo(curPage_Notice);
			return true;
		}
		else if(obj==btn_RightArrow_Notice)
		{
			curPage_Notice++;
			if(curPage_Notice>maxPage_Notice)
			{
				curPage_Notice = 1;
			}
			SetNoticeInfo(curPage_Notice);
			return true;
		}
		return false;
	}
	
	public bool OnMyPress(GameObject obj)
	{
		return false;
	}
	
	void OnDestroy()
	{
		DestroyUI();
	}
	public override void DestroyUI()
	{
		base.DestroyUI();
		self = null;
	}
	#endregion
	#region
	/// <summary>
	/// Clamps the page to at least 1 and shows notice curPage-1, or empty text with "1 / 1" when
	/// there are no notices. Viewing an unread notice marks it read and saves at once. It then
	/// recomputes the badge, which stays visible only while some notice is still unread; for
	/// example, with notices 1 and 3 already read, viewing unread notice 2 hides it.
	/// </summary>
	private void SetNoticeInfo(int curPage)
	{
		curPage_Notice = curPage;
		if(curPage_Notice<1)
		{
			curPage_Notice = 1;
		}
		string show_NoticeTitle = string.Empty;
		string show_NoticeContent = string.Empty;
		if(Notice.noticeArr!=null)
		{
			maxPage_Notice = Notice.noticeArr.Length;
			Notice notice = Notice.noticeArr[curPage_Notice-1];
			show_NoticeTitle = notice.title;
			show_NoticeContent = notice.note;
			if(notice.isRead==false)
			{
				notice.isRead = true;
				Notice.SaveNoticeData();
				bool showNewBg = false;
				if(Notice.noticeArr!=null)
				{
					for(int i=0; i<Notice.noticeArr.Length; i++)
					{
						if(Notice.noticeArr[i].isRead==false)
						{
							showNewBg = true;
							break;
						}
					}
				}
				spr_NewBg.SetActive(showNewBg);
			}
		}
		else
		{
			curPage_Notice = maxPage_Notice = 1;
		}
		lab_NoticeTitle.text = show_NoticeTitle;
		lab_NoticeContent.text = show_NoticeContent;
		lab_PageCount_Notice.text = string.Format("{0} / {1}", curPage_Notice, maxPage_Notice);
	}
	
	private void SendGetSysNotice()
	{
		short act = 122;	
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeLong(Notice.time_LastGetNotice);
		string sendDebugInfo = string.Format("发送获取系统公告，上次获取公告的时间={0}", Notice.time_LastGetNotice!=0 ? Tools.JaveTimeToFormat(Notice.time_LastGetNotice, "yyyy年MM月dd日HH:mm:ss") : string.Empty);
		if (Print.isPrint) {
			Print.printString(TAG+"SendGetSysNotice="+sendDebugInfo);
		}
		GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000L);
	}
	public void callBack(int act, int result, string strData)
	{}
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		try {
			if (Print.isPrint) {
				Print.printString(TAG+"联网监听act="+act+"("+sendDebugInfo+"),result="+result+",strData="+strData);
			}
			if (result==0) {
				if (act==122) {
					// The reply is a JSON array. Element 0 is a list of notices, each an array of
					// id, title, text, start time and end time. Element 1 is a timestamp that is
					// stored and sent back with the next request.
					JSONObject jobj = TinyJSON.JSON.Load(strData);
					JSONObject list = jobj[0];
					Notice.time_LastGetNotice = (long) jobj[1];
					if (Print.isPrint) {
						Print.printString(TAG+"从服务端获取公告数据如下-----------");
					}
					if (list!=null) {
						for (int i=0; i<list.Count; i++) {
							JSONObject item = list[i];
							Notice newNotice = new Notice();
							newNotice.id = (int) item[0];
							newNotice.title = (string) item[1];
							newNotice.note = (string) item[2];
							newNotice.time_Start = (long) item[3];
							newNotice.time_End = (long) item[4];
							// Every existing entry with the same id is overwritten in place and
							// keeps its read flag; an id not found is appended.
							bool isAdd = false;
							if(Notice.noticeArr!=null)
							{
								for (int j=0; j<Notice.noticeArr.Length; j++) {
									if (newNotice.id==Notice.noticeArr[j].id) {
										Notice.noticeArr[j].title = newNotice.title;
										Notice.noticeArr[j].note = newNotice.note;
										Notice.noticeArr[j].time_Start = newNotice.time_Start;
										Notice.noticeArr[j].time_End = newNotice.time_End;
										isAdd = true;
									}
								}
							}							
							if(isAdd==false){
								Notice.noticeArr = ext<Notice>.AddOrMake(Notice.noticeArr, newNotice);
							}
						}
					}
					if (Print.isPrint) {
						Print.printString(TAG+"去掉过期后的公告数据如下-----------");
					}
					Notice[] goodNoticeArr = null;
					if(Notice.noticeArr!=null)
					{
						for (int i=0; i<Notice.noticeArr.Length; i++) {
							// Keeps only notices whose end time is later than the timestamp just
							// received; if none remain, the array becomes null and the panel shows
							// an empty page.
							if(Notice.noticeArr[i]!=null && Notice.time_LastGetNotice<Notice.noticeArr[i].time_End){
								goodNoticeArr = ext<Notice>.AddOrMake(goodNoticeArr, Notice.noticeArr[i]);
							}
						}
					}
					Notice.noticeArr = goodNoticeArr;
					Tools.sort(Notice.noticeArr, 1);
					Notice.SaveNoticeData();
					SetNoticeInfo(curPage_Notice);
				}
			}
			else if(result==1)
			{
				// Result 1 shows the server's text in an alert; results 3 and 4 lead to a re-login
				// prompt.
				UI_Alert.ShowAlert(strData);
			}
			else if(result==3 || result==4)
			{
				GameSet.AlertReLogin(strData);
			}
		}
		catch(Exception e) {
			// Exceptions are only logged, not rethrown.
			Print.printException(e);
		}
	}
	#endregion
}
