// Stand-in for the NGUI toolkit: a scroll bar, a progress bar with a bar size.
public class UIScrollBar : UIProgressBar
{
	public float barSize = 1f;
}
