using UnityEngine;

/// <summary>
/// A bar set as a percentage (PetUI's "Slider-Exp", "Slider-Hp", "Slider-Mp"): curPercentValue,
/// 0 to 100, sets the value (0 to 1) of the progress bar on the same object.
/// </summary>
public class AdjustBar : MonoBehaviour
{
	private float percent;

	public float curPercentValue
	{
		get { return percent; }
		set
		{
			percent = value;
			UIProgressBar bar = GetComponent<UIProgressBar>();
			if (bar != null)
				bar.value = value / 100f;
		}
	}
}
