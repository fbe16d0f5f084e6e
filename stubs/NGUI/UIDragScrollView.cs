// Stand-in for the NGUI toolkit: passes drags on its object to a scroll view (no input here).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
