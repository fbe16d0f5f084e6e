// Stand-in for the Unity engine's MonoBehaviour: a script component. The engine calls its messages
// by name (Host), runs its coroutines and its Invoke timers.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledState;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Host.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Host.FindMethod(GetType(), methodName, 1 - (value == null ? 0 : 1));
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			// On an inactive object Unity logs an error and starts nothing; here a coroutine with
			// no routine is still handed to Host under the method name.
			if (!gameObject.activeInHierarchy) return Host.StartCoroutine(this, null, methodName);
			var routine = (IEnumerator)Host.Invoke(this, m, value);
			return routine == null ? null : Host.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Host.coroutines) if (c.owner == this && c.methodName == methodName) c.Stop();
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.invokes.Add(new Host.Timer { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
		}
		public void CancelInvoke() { Host.invokes.RemoveAll(t => t.owner == this); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(t => t.owner == this && t.method == methodName); }
		public bool IsInvoking(string methodName) { return Host.invokes.Exists(t => t.owner == this && t.method == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
