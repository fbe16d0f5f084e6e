/*
 * Shows the main role's pet home log as a scrolling column of notes. Awake fills the column from
 * listPetHomeLog. Each log entry picks a text template by its logAct, has its placeholders
 * replaced by its elapsed time and data, and gets a background sized to its text. The first note
 * added starts UpdateNoteTime, which every second advances each note's elapsed time, rewrites the
 * time part of its text and restacks the notes. Four parallel lists hold each note's object,
 * background, label and elapsed time at the same index. OnEnable restarts the ticker and OnDisable
 * stops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

/// <summary>
/// 宠物家园记事界面
/// </summary>

public class PetHomeNoteUI : UI, TouchListener
{
    private const string TAG = "PetHomeNoteUI";
    private static PetHomeNoteUI self;

    private GameObject _btnClose;			// 关闭按钮
    private GameObject _objClone;			// 克隆对象
    private GameObject _objParent;			// 父对象

    /// <summary>
    /// These four lists are parallel: index i in each refers to the same note.
    /// </summary>
    private List<GameObject> _listNote = new List<GameObject>();							// 记事
    private List<UISprite> _listNoteSprite = new List<UISprite>();							// 进度
    private List<long> _listNoteTime = new List<long>();									// 时间
    private List<UILabel> _listNoteLabel = new List<UILabel>();								// 描述

    private UILabel _lbNoNotes;				// 无记事描述
    private UIScrollView noteScrollView;

    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (self == null)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/PetHome/Panel-PetHomeNoteUI", GameRoot.root_AllUI);
            if (obj)
            {
                obj.name = "Panel-PetHomeNoteUI";
                Tools.setLayerRecursively(obj, 23);
            }
        }
        else
            self.gameObject.SetActive(true);
        
        UIManager.UISet(id, self, preUI);
        
        return self;
    }

    public override void DestroyUI()
    {
        base.DestroyUI();
        self = null;
    }

    void Awake()
    {
        _btnClose = Tools.findObjInChild(gameObject, "Btn-close");
       
        self = this;

        GameObject content = Tools.findObjInChild(gameObject, "Clone");
        _objClone = Tools.findObjInChild(content, "NoteElement");

        content = Tools.findObjInChild(gameObject, "Content");
        _lbNoNotes = Tools.findObjInChild(content, "Lab-nonotes").GetComponent<UILabel>();
        this.noteScrollView = content.transform.FindChild("Notes").GetComponent<UIScrollView>();
        _objParent = this.noteScrollView.gameObject.transform.FindChild("Grid").gameObject;
       
        // Notes are built and stacked in Awake, so the log must already be loaded on the main
        // role's PetHome.
        InitNotes();
        UpdateNotePos();
    }

    void OnClickTest()
    {
    }

    /// <summary>
    /// 初始化记事
    /// </summary>
    private void InitNotes()
    {
        List<PetHome.PetHomeLog> _noteDatas = GameData.mainRole.PetHome.listPetHomeLog;
        // Entries are added in list order and each is appended at the end, so the first log entry
        // appears at the top.
        for (int i = 0; i < _noteDatas.Count; i++)
        {
            AddNoteToFront(_noteDatas[i], false);
        }
        UpdateNotePos();
        _lbNoNotes.enabled = _listNote.Count == 0;
    }

    /// <summary>
    /// 添加新记事
    /// </summary>
    private void AddNoteToFront(PetHome.PetHomeLog homeLog, bool updatePos = false)
    {
        int type = homeLog.logAct;
        // datas[0] is the entry's timestamp, compared against GetServerTime. Entries whose logAct
        // has no template are skipped.
        long time = (long)homeLog.datas[0];

        if (!PetHome.PH_NoteTemplates.ContainsKey(type))
            return;

        string strTemplate = PetHome.PH_NoteTemplates[type];
        // Elapsed time is clamped to at least 1000, the amount the ticker adds each second.
        long lTime = GameData.GetServerTime() - time;
        if (lTime < 1000)
            lTime = 1000;

        string strTime = Tools.getTimeStr2(lTime);
        string strName = string.Empty;

        // Placeholder (1) takes the elapsed time string, and (n) for n above 1 takes datas[n-1].
        // Example: datas {t, "A", 5} puts the time in (1), A in (2) and 5 in (3).
        for (int i = 0; i < homeLog.datas.Count; i++)
        {
            if (i == 0)
            {
                strTemplate = strTemplate.Replace("("+(i+1)+")", strTime);
            }
            else
            {
                strTemplate = strTemplate.Replace("(" + (i + 1) + ")", homeLog.datas[i].ToString());
            }
        }
        GameObject newNote = NGUITools.AddChild(_objParent, _objClone);
        UILabel lbNote = Tools.findObjInChild(newNote, "Lab-note").GetComponent<UILabel>();
        UISprite spBg = Tools.findObjInChild(newNote, "Spr-background").GetComponent<UISprite>();
       
        lbNote.text = strTemplate;
        // The background is the label's scaled height plus 30 padding; a 40-high label at scale 1
        // gives 70.
        float height = lbNote.height * lbNote.transform.localScale.y;
        spBg.height = (int)height + 30;

		// 根据记事数量来判断秒针更新是否应启动
		int count = _listNote.Count;

        _listNote.Add(newNote);
        _listNoteSprite.Add(spBg);
        _listNoteLabel.Add(lbNote);
        _listNoteTime.Add(lTime);
        // Only the first note starts the ticker, so a single coroutine runs however many notes
        // exist.
        if (count == 0)
        {
            StartCoroutine("UpdateNoteTime");
        }

        if (updatePos)
        {
            UpdateNotePos();
        }
    }

    /// <summary>
    /// 更新记事位置
    /// </summary>
    private void UpdateNotePos()
    {
        // Stacks the notes downward from y 0, each below the previous one by its background
        // height; heights 70 and 100 give y 0 and -70.
        float localY = 0f;
		float content = 0f;
        for (int i = 0; i < _listNote.Count; i++)
        {
            _listNote[i].transform.localPosition = new Vector3(0, localY, 0);
            localY -= _listNoteSprite[i].height;
            content += _listNoteSprite[i].height;
        }

        _lbNoNotes.enabled = _listNote.Count == 0;
        StartCoroutine("DoRefresh");
    }
    private IEnumerator DoRefresh()
    {
        yield return new WaitForEndOfFrame();
        this.noteScrollView.ResetPosition();
    }

    /// <summary>
    /// 更新记事时间
    /// </summary>
    /// <returns></returns>
    private IEnumerator UpdateNoteTime()
    {
        List<PetHome.PetHomeLog> listTmp = GameData.mainRole.PetHome.listPetHomeLog;

        // The ticker rebuilds the elapsed times from the whole log and clamps zero or negative
        // values to 1000.
        _listNoteTime.Clear();
        for (int i = 0; i < listTmp.Count; i++)
        {
            long time = GameData.GetServerTime();
            PetHome.PetHomeLog homeLog = listTmp[i];
            long lTime = time - (long)homeLog.datas[0];
            if (lTime <= 0)
                lTime = 1000;
            _listNoteTime.Add(lTime);
        }
        while (true)
        {
            if (_listNote.Count == 0)
            {
                yield break;
            }
            string strTamplate = string.Empty;
            Vector3 localPos = _listNote[0].transform.localPosition;
            // Restacking starts from the first note's current y, because label heights can change
            // as the time text changes.
            float fStartY = localPos.y;
            for (int i = 0; i < _listNoteLabel.Count; i++)
            {
                _listNoteTime[i] += 1000;
                string strTime = Tools.getTimeStr2(_listNoteTime[i]);
                // The text before the first full-width comma is taken as the time part and
                // replaced, so a template must put (1) before that comma.
                string oldStr = _listNoteLabel[i].text.Split('，')[0];
                _listNoteLabel[i].text = _listNoteLabel[i].text.Replace(oldStr, strTime);

                float fScaleHeight = _listNoteLabel[i].height * (_listNoteLabel[i].transform.localScale.y);
                _listNoteSprite[i].height = (int)fScaleHeight + 30;
                _listNote[i].transform.localPosition = new Vector3(0, fStartY, 0);

                fStartY -= _listNoteSprite[i].height;
            }

            // Each pass waits one second; the loop ends only when there are no notes.
            yield return new WaitForSeconds(1f);
        }       
    }

    /// <summary>
    /// 建筑每条记事的数据格式
     /// </summary>
	private static JSONObject BuildPetHomeNote(long lTime, int id, string[] strData = null)
    {
        // Builds text such as {'time':5,'content':{'id':3, 'name0':'a'}} from lTime 5, id 3 and
        // strData {"a"}, then parses it with TinyJSON.
        string strJson = ("{'time':" + lTime + ",");
        strJson += ("'content':{'id':" + id);
        if (strData != null)
        {
            for (int i = 0; i < strData.Length; i++)
            {
                strJson += (", 'name" + i + "':'" + strData[i] + "'");
            }
        }
        strJson += ("}}");
        return JSON.Load(strJson);
    }

    void OnEnable()
    {
        TouchCenter.registerListener(this);
        // Stopping by name before starting keeps a single ticker running when the panel is shown
        // again.
        if (_listNote.Count > 0)
        {
            StopCoroutine("UpdateNoteTime");
            StartCoroutine("UpdateNoteTime");
        }
     
    }

    void OnDisable()
    {
        if (_listNote.Count > 0)
            StopCoroutine("UpdateNoteTime");
    }
	#region TouchListener implementation
	public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    public bool OnMyClick(GameObject sender)
    {
        // While a request is waiting for its reply, clicks are refused.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
		if (sender == _btnClose) // 关闭按钮
		{
			DestroyUI();
			return true;
		}
        return false;
    }
	#endregion
}
