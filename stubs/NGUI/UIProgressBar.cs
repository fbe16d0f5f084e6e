// Stand-in for the NGUI toolkit: a progress bar keeps its value (0..1) and its widgets' alpha.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public FillDirection fillDirection;
	public UIWidget backgroundWidget;
	public UIWidget foregroundWidget;

	float mValue;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }

	public float alpha
	{
		get { return foregroundWidget != null ? foregroundWidget.alpha : backgroundWidget != null ? backgroundWidget.alpha : 1f; }
		set
		{
			if (foregroundWidget != null) foregroundWidget.alpha = value;
			if (backgroundWidget != null) backgroundWidget.alpha = value;
		}
	}
}
