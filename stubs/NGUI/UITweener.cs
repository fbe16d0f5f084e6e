// Stand-in for the NGUI toolkit: a tween jumps to its end value when played and reports the finish next frame.
using System.Collections.Generic;
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mFinishPending;

	// factor 0 is the start value, 1 the end value.
	protected virtual void SetValue(float factor) { }

	public void Play(bool forward)
	{
		SetValue(forward ? 1f : 0f);
		mFinishPending = true;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void ResetToBeginning()
	{
		mFinishPending = false;
		SetValue(0f);
	}

	public void Update()
	{
		if (!mFinishPending) return;
		mFinishPending = false;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}
}
