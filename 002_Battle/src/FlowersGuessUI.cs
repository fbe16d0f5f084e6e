/*
 * Entry panel of the quiz feature, showing a sports-quiz button labelled with the number of known
 * matches and a game-quiz button with a fixed count. A single instance lives in the static self:
 * Awake sets it when the prefab is built, OpenUI reuses it by reactivating it, and DestroyUI
 * clears it. Clicks come from TouchCenter while the panel is enabled and are ignored while a
 * network result is awaited.
 */
using UnityEngine;
using Sdk;

public class FlowersGuessUI : UI, TouchListener
{
    private static FlowersGuessUI self;
    /// <summary>
    /// On first open, self is passed to UIManager.UISet right after MakeUI, so this relies on Awake
    /// having assigned it during prefab creation.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (self == null) {
            GameObject go = UIManager.MakeUI("UI/Prefabs/Panel-FlowersGuessUI", GameRoot.root_AllUI);
            go.name = "Panel-FlowersGuessUI";
        }
        else {
            self.gameObject.SetActive(true);
        }

        UIManager.UISet(id, self, preUI);
        return self;
    }

    public override void DestroyUI()
    {
        base.DestroyUI();

        self = null;
    }

    private GameObject _btnClose;

    private GameObject _btnSportQuiz;
    private UILabel _labSportContest;

    private GameObject _btnGameQuiz;
    private UILabel _labGameContest;

    private void Awake()
    {
        _btnClose = Tools.findObjInChild(gameObject, "Btn-close");

        _btnSportQuiz = Tools.findObjInChild(gameObject, "Btn-sportquiz");
        _labSportContest = _btnSportQuiz.GetComponentInChildren<UILabel>();
        // Read only in Awake, so reactivating the panel through OpenUI does not refresh the match
        // count.
        _labSportContest.text = FlowersGuess.dcTeamVsInfo.Count + "场比赛";

        _btnGameQuiz = Tools.findObjInChild(gameObject, "Btn-gamequiz");
        _labGameContest = _btnGameQuiz.GetComponentInChildren<UILabel>();
        _labGameContest.text = "0场比赛";

        self = this;
    }

    void OnEnable()
    {
        TouchCenter.registerListener(this);
    }

    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    public bool OnMyPress(GameObject sender)
    {
        return false;
    }

    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult()) return false;
        
        if (sender == _btnClose) {
            DestroyUI();
            return true;
        }
        if (sender == _btnSportQuiz) {
            SportQuizUI.OpenUI(1409, null, null);
            DestroyUI();
            return true;
        }
        if (sender == _btnGameQuiz) {

            return true;
        }

        return false;
    }
}
