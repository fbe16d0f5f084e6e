/*
 * A tab-style button whose select property switches between two looks: background sprite, label
 * scale and colours, an arrow, and a tween played forward or back.
 */
using UnityEngine;

public class PetBlessButton : MonoBehaviour
{
    public UITweener target;
    [SerializeField]
    private UILabel labelTag;
    [SerializeField]
    private UISprite background;
	[SerializeField]
	private UISprite arrow;
    public Vector3 biasPos = new Vector3(0, 0f, 0f);

    private bool bSelect;
	private Vector3 fixPos = Vector3.zero;
   

    void Awake()
    {
		// The position at load time, restored on every selection change.
		fixPos = this.transform.localPosition;
    }

    public string BtnTag
    {
        set
        {
            if (labelTag)
            {
                labelTag.text = value;
            }
        }
    }
    string Background
    {
        set
        {
            if (background)
            {
                background.spriteName = value;
            }
        }
    }
	public bool ShowArrow{
		set{
			if(arrow){
				arrow.enabled = value;
			}
		}
	}

    public bool select
    {
        get
        {
            return bSelect;
        }
        set
        {
			// The arrow updates on every assignment, even when the value is unchanged, and it
			// shows only while the button is not selected.
			ShowArrow = !value;
            // Everything else runs only on an actual change, so setting the same value twice does
            // not replay the tween. labelTag and target must be assigned, because they are used
            // here without a check.
            if (bSelect != value)
            {
                bSelect = value;
                Background = value ? "menubg_pub05" : "menubg_pub13";
                labelTag.transform.localScale = value ? new Vector3(0.8f, 0.8f, 1f) : new Vector3(0.7f, 0.7f, 1f);
                labelTag.color = value ? Color.black : Color.white;
                labelTag.effectColor = value ? Color.black : Color.white;
                transform.localPosition = fixPos;
                if (value)
                {
                   
                    transform.localPosition = fixPos;
                }
                target.Play(value);
            }
        }
    }
   
}
