using UnityEngine;

/// <summary>
/// Base of the effect components (NcDetachObject, NcDontActive): a change of the effect's play
/// speed reaches each of them through OnUpdateEffectSpeed.
/// </summary>
public class NcEffectBehaviour : MonoBehaviour
{
	public virtual void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
	}

	/// <summary>
	/// Sets the play speed of the animations under target.
	/// </summary>
	public static void AdjustSpeedRuntime(GameObject target, float fSpeedRate)
	{
		if (target == null)
		{
			return;
		}
		foreach (Animation ani in target.GetComponentsInChildren<Animation>(true))
		{
			foreach (AnimationState st in ani)
			{
				st.speed = fSpeedRate;
			}
		}
	}
}
