using System.Collections.Generic;
using UnityEngine;

namespace Sdk
{
/// <summary>
/// Hands each click or press from Click to the registered TouchListeners, newest first, until one
/// returns true (taken). A listener unregistered while a touch is being handed out is only marked;
/// clearAllUnreg removes the marked ones.
/// </summary>
public class TouchCenter
{
	static List<TouchListener> listeners = new List<TouchListener>();
	static List<TouchListener> unregs = new List<TouchListener>();

	/// <summary>
	/// Returns whether the listener is registered now.
	/// </summary>
	public static bool registerListener(TouchListener listener)
	{
		if (listener == null)
			return false;
		unregs.Remove(listener);
		if (!listeners.Contains(listener))
			listeners.Add(listener);
		return true;
	}

	public static void unRegisterListener(TouchListener listener)
	{
		if (listener != null && !unregs.Contains(listener))
			unregs.Add(listener);
	}

	/// <summary>
	/// Removes every listener marked by unRegisterListener.
	/// </summary>
	public static void clearAllUnreg()
	{
		for (int i = 0; i < unregs.Count; i++)
			listeners.Remove(unregs[i]);
		unregs.Clear();
	}

	public static void UnRegisterAllListener()
	{
		listeners.Clear();
		unregs.Clear();
	}

	public static void OnClick(GameObject obj)
	{
		Dispatch(obj, false);
	}

	public static void OnPress(GameObject obj)
	{
		Dispatch(obj, true);
	}

	static void Dispatch(GameObject obj, bool isPress)
	{
		clearAllUnreg();
		// A copy, since a listener may open or close screens (register/unregister) while handling.
		TouchListener[] arr = listeners.ToArray();
		for (int i = arr.Length - 1; i >= 0; i--)
		{
			if (unregs.Contains(arr[i]))
				continue;
			// A destroyed screen that did not unregister is skipped.
			Object o = arr[i] as Object;
			if (arr[i] is Object && o == null)
				continue;
			if (isPress ? arr[i].OnMyPress(obj) : arr[i].OnMyClick(obj))
				break;
		}
		clearAllUnreg();
	}
}
}
