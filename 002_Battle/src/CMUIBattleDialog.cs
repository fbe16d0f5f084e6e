/*
 * Shows battle dialogue in an NGUI panel: the Say methods lay out the optional icon, speaker name
 * and text, then type the quoted part of the line one character every 0.1 s through Invoke. While
 * typing the state is busy; a click shows the whole text at once, and a click after that marks the
 * line as clicked, which callers can poll. FadeOut schedules a fade after 3 s, a coroutine lowers
 * the panel alpha, and Reset then hides everything and returns to idle. Child widgets are found by
 * name prefix in Awake.
 */
using UnityEngine;
using System.Collections;

public class CMUIBattleDialog : MonoBehaviour
{
    private enum State
    {
        kSTIdle = 0,
        kSTExpanded,
        kSTExpandedClicked,
        kSTBusy,
        kSTFadingOut
    }

    private State _State;
    private bool _fadeOutIssued;
    private UIPanel _panel;
    private UITexture _LIcon;
    private UITexture _RIcon;
    private UILabel _Text;
    private UILabel _Name;
    private UISprite _Bar;
    private Collider _Collider;
    private float _timeIdle;
    /// <summary>
    /// The Text child's starting height and horizontal scale, reused for every layout; widths are
    /// divided by the scale to get label units.
    /// </summary>
    private float _TextY;
    private float _TextScale;
    private string _cached;
    private string _fulltext;

    //compatible with ngui 3.0.9
    //add margin of name and text as 0px
    private const float kSpaceIconName = 16 + 0;
    private const float kSpaceNameText = 0;
    private const float kSpaceScreenEdge = 30 + 30;
    private const float kWidthNarrate = 550;

    public bool isIdle()
    {
        return State.kSTIdle == _State;
    }
    public bool isExpaned()
    {
        return State.kSTExpanded == _State;
    }
    public bool isExpanedClicked()
    {
        return State.kSTExpandedClicked == _State;
    }
    void Awake()
    {
        _panel = gameObject.GetComponent<UIPanel>();

        //詳細找出 defs
        foreach (Transform trans in transform)
        {
            // Every listed child must exist, because Reset at the end of Awake uses each of these
            // fields.
            if (trans.name.StartsWith("Text"))
            {
                _Text = trans.GetComponent<UILabel>();
                _TextY = _Text.transform.localPosition.y;
                _TextScale = _Text.transform.localScale.x;
            }
            else if (trans.name.StartsWith("Name"))
            {
                _Name = trans.GetComponent<UILabel>();
            }
            else if (trans.name.StartsWith("IconL"))
            {
                _LIcon = trans.GetComponent<UITexture>();
            }
            else if (trans.name.StartsWith("IconR"))
            {
                _RIcon = trans.GetComponent<UITexture>();
            }
            else if (trans.name.StartsWith("LowerBar"))
            {
                _Bar = trans.GetComponent<UISprite>();
            }
            else if (trans.name.StartsWith("Collider"))
            {
                _Collider = trans.GetComponent<Collider>();
                UIEventListener.Get(trans.gameObject).onClick += OnClick;
            }
        }
        Reset();
    }
    private string extractTalk(string s)
    {   //only return [""] part
        // Returns the text between the first and last double quote, e.g. Hero: "Hi" gives Hi; the
        // input needs at least two quotes, otherwise the length is negative and Substring throws.
        int i1 = s.IndexOf('"');
        int i2 = s.LastIndexOf('"');
        s = s.Substring(i1 + 1, i2 - i1 - 1);
        return s;
    }
    void OnClick(GameObject obj)
    {
        if (State.kSTBusy == _State)
        {
            // Cancels only the pending ShowNextChar, so a scheduled FadeOutImmediate
            // still runs.
            CancelInvoke("ShowNextChar");     //invoke comes from ShowNextChar
            _State = State.kSTExpanded;
            _Text.text = _fulltext;
        }
        else if (State.kSTExpanded == _State)
        {
            // The clicked state lasts until the next Say or Reset.
            _State = State.kSTExpandedClicked;
        }
    }
    public void Reset()
    {
        // This cancels every pending Invoke, including a scheduled FadeOutImmediate and further
        // typing.
        CancelInvoke();
        _LIcon.enabled = false;
        _RIcon.enabled = false;
        _Bar.enabled = false;
        _Collider.enabled = false;
        _fadeOutIssued = false;
        _panel.alpha = 0;
        _Text.text = string.Empty;
        _Name.text = string.Empty;
        _State = State.kSTIdle;
    }
    public void FadeOut()
    {
        // Only the first call until Reset schedules the fade; later calls are ignored.
        if (!_fadeOutIssued)
        {
            //push in idle state to check time to close
            _fadeOutIssued = true;
            Invoke("FadeOutImmediate", 3.0f);
        }
    }
    public void FadeOutImmediate()
    {   //continue FadeOut
        CancelInvoke("DoFadeOut");
        _State = State.kSTFadingOut;
        StartCoroutine("FadingOut");
    }
    IEnumerator FadingOut()
    {
        while (true)
        {
            // Alpha drops at a fixed rate per second, and the coroutine calls Reset once it
            // reaches zero.
            _panel.alpha = Mathf.Clamp01(_panel.alpha - Time.deltaTime * 2.857143f);
            if (_panel.alpha <= 0)
                break;
            yield return null;
        }
        Reset();
    }
    private void ShowPanel()
    {
        _Bar.enabled = true;
        _panel.alpha = 1;
        _Collider.enabled = true;
    }
    public void Say(string s)
    {
        if (!_Collider.enabled)
            ShowPanel();

        _LIcon.enabled = false;
        _RIcon.enabled = false;
        _State = State.kSTBusy;

        _cached = extractTalk(s);
        _fulltext = _cached;

        _Name.text = string.Empty;
        // The full text is set briefly to measure its printed width, then cleared so typing starts
        // empty.
        _Text.width = Mathf.RoundToInt(kWidthNarrate / _TextScale);
        _Text.text = _fulltext;
        float cx = _Text.printedSize.x * _TextScale;
        _Text.text = string.Empty;
        // This centres the line: a printed width of 300 at scale 1 places the text at -150.
        float x = -cx * 0.5f;
        _Text.transform.localPosition = new Vector3(Mathf.RoundToInt(x), _TextY, 0);
        ShowNextChar();
    }
    public void SayIconLeft(string pathIcon, string s, string sayer, Color clrName)
    {
        if (!_Collider.enabled)
            ShowPanel();

        _LIcon.enabled = true;
        _RIcon.enabled = false;
        Texture texIcon = Sdk.Tools.Load(pathIcon) as Texture;
        // If the icon fails to load, the previous texture and size stay and are still used for the
        // layout below.
        if (null != texIcon)
        {
            _LIcon.mainTexture = texIcon;
            // force set texture width and height
            _LIcon.width = texIcon.width;
            _LIcon.height = texIcon.height;
        } 
        _State = State.kSTBusy;

        _Name.text = sayer + '：';
        _Name.color = clrName;
        _cached = extractTalk(s);
        _fulltext = _cached;
        _Text.text = string.Empty;

        // E.g. a 128-wide icon puts the name at -256; with a 100-wide name at scale 1, the text
        // starts at -156 and gets a width of 800-128-16-100-60 = 496.
        float xs = -400 + _LIcon.mainTexture.width + kSpaceIconName;
        _Name.transform.localPosition = new Vector3(xs, _TextY, 0);
        float cxn = _Name.width * _TextScale;
        _Text.transform.localPosition = new Vector3(xs + cxn, _TextY, 0);
        _Text.width = Mathf.RoundToInt((800 - _LIcon.mainTexture.width - kSpaceIconName - cxn - kSpaceScreenEdge)
            / _TextScale);
        ShowNextChar();
    }
    public void SayIconRight(string pathIcon, string s, string sayer, Color clrName)
    {
        if (!_Collider.enabled)
            ShowPanel();

        _LIcon.enabled = false;
        _RIcon.enabled = true;
        Texture texIcon = Sdk.Tools.Load(pathIcon) as Texture;
        if (null != texIcon)
        {
            _RIcon.mainTexture = texIcon;
            // force set texture width and height
            _RIcon.width = texIcon.width;
            _RIcon.height = texIcon.height;
        } 
        _State = State.kSTBusy;

        _Name.text = sayer + '：';
        _Name.color = clrName;
        _cached = extractTalk(s);
        _fulltext = _cached;
        _Text.text = string.Empty;

        // On the right-icon layout the name starts at a fixed x, and only the text width allows
        // for the icon.
        float xs = -340;
        _Name.transform.localPosition = new Vector3(xs, _TextY, 0);
        float cxn = _Name.width * _TextScale;
        _Text.transform.localPosition = new Vector3(xs + cxn, _TextY, 0);
        _Text.width = Mathf.RoundToInt((800 - _RIcon.mainTexture.width - kSpaceScreenEdge - cxn - kSpaceIconName)
            / _TextScale);
        ShowNextChar();
    }
    private void ShowNextChar()
    {
        while (true)
        {
            // Tags in square brackets at the head of the remaining text are appended whole, so
            // "[ff0000]Hi" adds "[ff0000]H" in one step; an unclosed '[' is typed as an ordinary
            // character.
            if (_cached.Length > 0 && _cached[0] == '[')
            {
                int inx = _cached.IndexOf(']');
                if (inx < 0)
                    break;
                _Text.text += _cached.Substring(0, inx + 1);
                _cached = _cached.Substring(inx + 1, _cached.Length - inx - 1);
            }
            else
                break;
        }
        if (_cached.Length > 0)
        {
            _Text.text += _cached[0];
            _cached = _cached.Substring(1, _cached.Length - 1);
        }
        // Typing continues every 0.1 s until nothing remains, and empty text ends as expanded
        // right away.
        if (_cached.Length > 0)
        {
            Invoke("ShowNextChar", 0.1f);
        }
        else
        {
            _State = State.kSTExpanded;
        }
    }
}
