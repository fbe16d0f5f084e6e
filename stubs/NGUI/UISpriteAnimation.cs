// Stand-in for the NGUI toolkit: a frame animation over the sprites that share a name prefix.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";

	// Restarts from the first frame; nothing is drawn, so there is no frame to show.
	public void Reset() { }
}
