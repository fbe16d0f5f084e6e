/*
 * Fades a UILabel's alpha in or out over a given duration in LateUpdate and, if requested, reports
 * to Globals.CME.OnActionDone once the fade has ended.
 */
using UnityEngine;

public class CMText : MonoBehaviour
{
    public enum CMTLayout
    {
        kCMTLayoutHorz = 0,
        kCMTLayoutVert,
        kCMTLayoutLast
    }
    public CMTLayout _layout;
    public UILabel _label;
    private float _spdFade;
    private bool _callback;
    void LateUpdate()
    {
        // A zero rate means no fade is running; dur 0.5 gives a rate of ±2 per second, and the
        // callback fires on the frame after alpha reaches 0 or 1.
        if (0 == _spdFade)
        {
            if (_callback)
            {
                _callback = false;
                Globals.CME.OnActionDone(gameObject);
            }
        }
        else
        {
            Color clr = _label.color;
            clr.a = Mathf.Clamp01(clr.a + Time.deltaTime * _spdFade);
            _label.color = clr;
            if (clr.a >= 1.0f || clr.a <= 0.0f)
            {
                _spdFade = 0;
            }
        }
    }
    public void FadeIn(float dur, bool bCallback)
    {
        Color clr = _label.color;
        clr.a = 0.0f;
        _label.color = clr;
        _spdFade = 1.0f / dur;
        _callback = bCallback;
    }
    public void FadeOut(float dur, bool bCallback)
    {
        Color clr = _label.color;
        clr.a = 1.0f;
        _label.color = clr;
        _spdFade = -1.0f / dur;
        _callback = bCallback;
    }
}
