// Stand-in for the NGUI toolkit: an image button holds the sprite names of its states.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public bool isEnabled = true;
}
