using UnityEngine;

/// <summary>
/// Click listener of the game's own panels (race, chat links): hands the OnClick that reaches its
/// object to onClick with itself as sender, carrying the parameter set on it.
/// </summary>
public class USEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(USEventListener sender);

	public VoidDelegate onClick;
	public object parameter;

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(this);
		}
	}

	public static USEventListener Get(GameObject go)
	{
		USEventListener listener = go.GetComponent<USEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<USEventListener>();
		}
		return listener;
	}
}
