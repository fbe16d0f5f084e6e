using UnityEngine;

/// <summary>
/// The small chat box on the main screen: the last messages of its channel, shown while it exists
/// (MGRChat.mc).
/// </summary>
public class USMinichat : MonoBehaviour
{
	const int kLines = 5;

	private int _channel;

	void Awake()
	{
		MGRChat.mc = this;
		_channel = MGRChat.channel;
		Reload();
	}

	void OnDestroy()
	{
		if (MGRChat.mc == this)
		{
			MGRChat.mc = null;
		}
	}

	public void SetChannel(int channel)
	{
		_channel = channel;
		Reload();
	}

	public void Reload()
	{
		transform.Find("Content").GetComponent<UILabel>().text = MGRChat.ComposeMessages(_channel, kLines);
	}
}
