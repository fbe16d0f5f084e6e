/*
 * Forwards drag callbacks from a GameObject's Drag component to a static hub, which broadcasts
 * them to registered DragListener objects. Drag passes its own GameObject, so listeners learn
 * which object is being dragged. DragCenter keeps one shared list for the whole program.
 */
using UnityEngine;
using System;

public class Drag : MonoBehaviour
{

	void OnDrag()
	{
		DragCenter.OnDrag(gameObject);
	}
	
	void OnDragStart()
	{
		DragCenter.OnDragStart(gameObject);
	}
	
	void OnDragEnd()
	{
		DragCenter.OnDragEnd(gameObject);
	}
}

public class DragCenter
{
	/// <summary>
	/// Created on first registration and set back to null by UnRegisterAllListeners, so every
	/// reader checks for null first.
	/// </summary>
	static System.Collections.Generic.List<DragListener> listeners;
	
	public static bool RegisterListener(DragListener listener)
	{
		if(null == listeners)
		{
			listeners = new System.Collections.Generic.List<DragListener>();
		}
		// Duplicates are refused: registering the same listener twice returns false, and it still
		// gets each event only once.
		if (!listeners.Contains(listener))
		{
			listeners.Add(listener);
			return true;
		}
		else
		{
			return false;
		}
	}

	public static bool UnRegisterListener(DragListener listener)
	{
		if (null != listeners && listeners.Contains(listener))
		{
			listeners.Remove(listener);
			return true;
		}
		return false;
	}
	
	public static void UnRegisterAllListeners()
	{
		if( null != listeners )
		{
			listeners.Clear();
			listeners = null;
		}
	}
	
	public static void OnDrag(GameObject obj)
	{
		// The null check sits in the loop condition, so if a listener clears all listeners during
		// dispatch, the loop stops instead of throwing.
		for (int i = 0; null != listeners && i < listeners.Count; i++)
		{
			listeners[i].OnMyDrag(obj);
		}
	}
	
	public static void OnDragStart(GameObject obj)
	{
		for (int i = 0; null != listeners && i < listeners.Count; i++)
		{
			listeners[i].OnMyDragStart(obj);
		}
	}
	
	public static void OnDragEnd(GameObject obj)
	{
		for (int i = 0; null != listeners && i < listeners.Count; i++)
		{
			listeners[i].OnMyDragEnd(obj);
		}
	}
}
