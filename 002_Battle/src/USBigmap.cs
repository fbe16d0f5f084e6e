using UnityEngine;

/// <summary>
/// The big map panel. Its Side tells at which edge of the map a text (the map's enemy info) stands;
/// the map data gives it as a number: 0 left, 1 top, 2 right, 3 bottom.
/// </summary>
public class USBigmap : MonoBehaviour
{
	public enum Side : byte
	{
		kSLeft,
		kSTop,
		kSRight,
		kSBottom,
	}
}
