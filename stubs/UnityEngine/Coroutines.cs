// Stand-in for the Unity engine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame and AsyncOperation (always done). Host steps the coroutines each frame: after Update for
// yield null / WaitForSeconds / a nested Coroutine, after LateUpdate for WaitForEndOfFrame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool finished;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitFor;
		float resumeAt;
		int readyFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Stop() { finished = true; stack.Clear(); }

		internal bool Ready(bool endOfFrame)
		{
			if (finished) return false;
			if (waitFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (waitFor is WaitForSeconds) return Time.time >= resumeAt;
			if (waitFor is Coroutine c) return c.finished;
			return Time.frameCount >= readyFrame;
		}

		// Runs until the next yield; a yielded IEnumerator runs nested, as the engine does.
		internal void Step()
		{
			while (stack.Count > 0 && !finished)
			{
				var e = stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
				if (!moved) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitFor = y;
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				readyFrame = Time.frameCount + 1;
				return;
			}
			finished = true;
		}
	}
}
