/*
 * Lets the HTML layout engine place a sprite as an inline image. The constructor fixes the size
 * the layout reserves, and Draw later creates an NGUI sprite under the Transform passed as
 * userData. Animated images take their size from MGRChat's emoticon lookup, and other images from
 * the default atlas. A non-empty link text also makes the sprite clickable, sending clicks to
 * MGRChat.OnHref.
 */
using UnityEngine;
using System;
using HTMLEngine.NGUI;

namespace HTMLEngine.NGUI
{
    public class NGUIImage : HtImage
    {
        public readonly string spriteName;
        /// <summary>
        /// True when fps is zero or more, and false for a negative fps. This flag is the only thing
        /// kept from fps.
        /// </summary>
        public readonly bool isAnim;
        
        private short maxWidth;
        private short maxHeight;

        public NGUIImage(string source,int fps)
        {
            // The 1x1 fallback remains when neither the emoticon lookup nor the atlas finds the
            // name.
            this.maxWidth = 1;
            this.maxHeight = 1;

            this.spriteName = source;
            this.isAnim = fps >= 0;

            if(isAnim && MGRChat.GetEmoWidthHeight(source,ref maxWidth,ref maxHeight))
            {
                return;
            }

            UISpriteData sprite = NGUIDevice.DefaultAtlas.GetSprite(spriteName);
            if (sprite == null) return;
            // Atlas sizes are narrowed to short, so values above 32767 would wrap.
            this.maxWidth = (short)sprite.width;
            this.maxHeight = (short)sprite.height;
        }
        
        public override int Width
        {
            get
            {
                // Reserves one extra pixel on each side, and Draw shifts the sprite right by that
                // one pixel. For example, a 20-wide sprite reserves 22.
                return this.maxWidth + 2;
            }
        }

        public override int Height
        {
            get
            {
                // The line height is fixed at 22, whatever the sprite's own height is.
                return 22;
            }
        }

        public override void Draw(String id, HtRect rect, HtColor color, String linkText, object userData)
        {
            Transform parent = userData as Transform;
            if(parent!=null)
            {
                UISprite sprite = NGUITools.AddChild<UISprite>(parent.gameObject);
                sprite.pivot = UIWidget.Pivot.Center;
                sprite.atlas = NGUIDevice.DefaultAtlas;
                sprite.transform.localScale = Vector3.one;
                // Centres the sprite in the layout rect. Y is negated because layout Y grows
                // downward while local Y grows upward. For example, X=10, Y=4, W=22, H=22 gives
                // (22, -15, 0).
                sprite.transform.localPosition = new Vector3(rect.X + 1 + rect.Width * 0.5f, -(rect.Y + rect.Height * 0.5f), 0);
                sprite.depth = 10;
                sprite.color = new Color32(color.R, color.G, color.B, color.A);
                if (!isAnim)
                {
                    sprite.spriteName = this.spriteName;
                }
                else
                {
                    UISpriteAnimation sa = sprite.gameObject.AddComponent<UISpriteAnimation>();
                    // The playback rate is fixed at 10 whatever fps the constructor got, and
                    // namePrefix selects frames whose names start with spriteName.
                    sa.framesPerSecond = 10;
                    sa.namePrefix = this.spriteName;
                    sa.Reset();
                }
                sprite.MakePixelPerfect();
                if (!String.IsNullOrEmpty(linkText))
                {
                    BoxCollider coll = sprite.gameObject.AddComponent<BoxCollider>();
                    coll.isTrigger = true;
                    coll.center = Vector3.zero;
                    coll.size = new Vector3(rect.Width, rect.Height, 1);
                    USEventListener t1 = USEventListener.Get(sprite.gameObject);
                    t1.onClick += MGRChat.OnHref;
                    t1.parameter = linkText;
                    
                    if(this.isAnim)
                    {
                        if(linkText.StartsWith("VOC-") || linkText.StartsWith("NETVOC-"))
                        {
                            // Links starting with VOC- or NETVOC- freeze the animation by setting
                            // its rate to 0.
                            sprite.gameObject.GetComponent<UISpriteAnimation>().framesPerSecond = 0;
                        }
                    }
                }
            }
            else
            {
                HtEngine.Log(HtLogLevel.Error, "Can't draw without root.");
            }
        }

    }
}
