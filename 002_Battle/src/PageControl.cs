/*
 * Drives a pager with two arrow buttons and an "x/y" label. Paging wraps around at both ends and
 * reports the new page through the pageUp or pageDown delegate.
 */
using UnityEngine;
using Sdk;

public class PageControl : MonoBehaviour
{
    public delegate void PageTurn(int iCurPage);
    private UILabel _labPageNum;
    public int CurrentPage
    {
        get { return _currentPage; }
        set
        {
            _currentPage = value;
            if (_labPageNum)
            {
                _labPageNum.text = _currentPage + "/" + _totalPage;
            }
        }
    }
    /// <summary>
    /// Either setter refreshes the label, so setting TotalPage and CurrentPage in either order
    /// leaves it correct.
    /// </summary>
    public int TotalPage
    {
        get { return _totalPage; }
        set
        {
            _totalPage = value;
            if (_labPageNum)
            {
                _labPageNum.text = _currentPage + "/" + _totalPage;
            }
        }
    }
    public PageTurn pageUp;
    public PageTurn pageDown;
     
    private GameObject[] _objPageBtn = new GameObject[2];

    private int _currentPage = 1, _totalPage = 1;
    private void Awake()
    {
        _objPageBtn[0] = Tools.findObjInChild(gameObject, "Btn-leftarrow");
        _objPageBtn[1] = Tools.findObjInChild(gameObject, "Btn-rightarrow");
        UIEventListener.Get(_objPageBtn[0]).onClick = OnPageTurn;
        UIEventListener.Get(_objPageBtn[1]).onClick = OnPageTurn;

        _labPageNum = Tools.findObjInChild(gameObject, "Lab-pagenum").GetComponent<UILabel>();
    }
    /// <summary>
    /// 页面翻页
    /// </summary>
    private void OnPageTurn(GameObject sender)
    {
        // Page turns are ignored while a network request awaits its result.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return;
        }

        // Left arrow steps back: with TotalPage 3 and CurrentPage 1 the page drops to 0, wraps to
        // 3, and pageUp receives 3; with one page or fewer the page stays and alert 252 is shown
        // instead.
        if (sender == _objPageBtn[0])
        {
            if (TotalPage > 1)
            {
                CurrentPage--;
                if (CurrentPage < 1) CurrentPage = TotalPage;
                if(pageUp!=null)
                    pageUp(CurrentPage);
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(252), 1f);
            }
        }
        else if (sender == _objPageBtn[1])
        {
            // Right arrow mirrors it: from page 3 of 3 it goes to 4, wraps to 1, and pageDown
            // receives 1.
            if (TotalPage > 1)
            {
                CurrentPage++;
                if (CurrentPage > TotalPage) CurrentPage = 1;
                if(pageDown!=null)
                    pageDown(CurrentPage);
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(252), 1f);
            }
        }
    }
}
