using UnityEngine;

/// <summary>
/// A one-shot timer placed on a GameObject.
/// </summary>
public class USTimeListener : MonoBehaviour
{
	public delegate void VoidDelegate (USTimeListener go);
	
	/// <summary>
	/// Callback triggered when the time runs out.
	/// </summary>
	
	public VoidDelegate onTimeOut;	
	
	void OnTimeOut()
	{
		// The callbacks are taken off before they run, so one added by a Get inside them waits
		// for its own timeout instead of this one running again.
		VoidDelegate callback = onTimeOut;
		onTimeOut = null;
		if (callback != null) callback(this);
		// The listener component removes itself after firing when no other timeout is pending, so
		// every timeout needs another call to Get.
		if (!IsInvoking("OnTimeOut")) DestroyObject(this);
	}
	
	/// <summary>
	/// Helper function -- get or add the specified listener
	/// </summary>
	
	static public USTimeListener Get (GameObject go , float time)
	{
		USTimeListener listener = go.GetComponent<USTimeListener>();
		if (listener == null) listener = go.AddComponent<USTimeListener>();
		// Each call schedules one more timeout, even when the component already exists on the
		// object.
		listener.Invoke("OnTimeOut" , time);
		return listener;
	}
}
