// Stand-in for the NGUI toolkit: a bitmap font, by its default size.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public int defaultSize = 20;
}
