// Stand-in for the NGUI toolkit: the spring that pulls a panel to its target position.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
}
