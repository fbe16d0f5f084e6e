/*
 * Pulses an icon background. After SetShow(true), Update fades the Background sprite's alpha down
 * and up each frame, and during the fading half it shows Background2 growing and fading as a
 * ripple; SetShow(false) stops the pulse and restores both sprites.
 */
using UnityEngine;
using Sdk;

public class ScaleAni : MonoBehaviour
{
    /// <summary>
    /// 设置头像是否发光
    /// </summary>
    /// <param name="isShow"></param>
    public void SetShow(bool isShow)
    {
        // The sprites are found on the first call, and Background2 starts hidden.
        if (null == spr_IconBg)
        {
            spr_IconBg = this.transform.Find("Background").GetComponent<UISprite>();
            spr_IconBg2 = this.transform.Find("Background2").GetComponent<UISprite>();
            spr_IconBg2.gameObject.SetActive(false);
        }
        if (isShow)
            isAlpha = true;
       else
        {
            isAlpha = false;
            spr_IconBg.color = Color.white;
            spr_IconBg2.gameObject.SetActive(false);
            spr_IconBg2.color = Color.white;
            spr_IconBg2.transform.localScale = Vector3.one;
        }
    }
    public UISprite spr_IconBg;
    public UISprite spr_IconBg2;
    bool isAlpha = false;
    private float curSpeedAlpha = speedAlpha;
    const float speedAlpha = 0.05f;
    void Update()
    {
        if (!this.gameObject.activeSelf)
            return;
        if (isAlpha)
        {
            float r = spr_IconBg.color.r;
            float g = spr_IconBg.color.g;
            float b = spr_IconBg.color.b;
            // Alpha moves by curSpeedAlpha each frame: from 1 it falls by 0.05 per frame, once it
            // or the blue channel drops below 0.1 the step turns negative so alpha climbs, and
            // above 1 the step turns positive again.
            float a = spr_IconBg.color.a - curSpeedAlpha;
            if (a < 0.1 || b < 0.1)
            {
                curSpeedAlpha = -speedAlpha;
            }
            else if (a > 1 || b > 1)
                curSpeedAlpha = speedAlpha;
            spr_IconBg.color = Tools.GetColor(r, g, b, a);
            // Background2 is shown only while alpha is falling; each such frame its alpha drops by
            // 0.05 and its scale grows by 0.025 per axis, otherwise it is hidden and reset to
            // white and unit scale.
            if (curSpeedAlpha > 0 && a >= 0)
            {
                spr_IconBg2.gameObject.SetActive(true);
                spr_IconBg2.color = Tools.GetColor(r, g, b, spr_IconBg2.color.a - curSpeedAlpha);
                spr_IconBg2.transform.localScale = Tools.GetVector3(spr_IconBg2.transform.localScale.x + curSpeedAlpha / 2, spr_IconBg2.transform.localScale.y + curSpeedAlpha / 2f, 1);
            }
            else
            {
                spr_IconBg2.gameObject.SetActive(false);
                spr_IconBg2.color = Color.white;
                spr_IconBg2.transform.localScale = Vector3.one;                
            }
        }
    }
}
