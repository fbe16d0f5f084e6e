// Stand-in for the NGUI toolkit: plays the tweens of a target and runs onFinished after them.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();
}
