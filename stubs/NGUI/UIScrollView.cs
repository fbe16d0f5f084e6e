// Stand-in for the NGUI toolkit: a scroll view; ResetPosition puts its content back at the start.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public bool disableDragIfFits;
	public float scrollWheelFactor = 0.25f;
	public UIProgressBar verticalScrollBar;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	Vector3 mStart;
	bool mHasStart;

	public void Awake() { Remember(); }

	void Remember()
	{
		if (!mHasStart) { mStart = transform.localPosition; mHasStart = true; }
	}

	public void ResetPosition()
	{
		Remember();
		transform.localPosition = mStart;
		if (panel != null) panel.clipOffset = Vector2.zero;
		if (verticalScrollBar != null) verticalScrollBar.value = 0f;
	}

	// Content bounds are unknown (nothing is drawn), so there is never anything to pull back.
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		return false;
	}
}
