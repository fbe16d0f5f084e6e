using UnityEngine;

/// <summary>
/// The chat window: the messages of the chosen channel, a tab for each channel with its count of
/// unread messages, an input line and the send button (MGRChat.bc while it is open).
/// </summary>
public class USBigchat : MonoBehaviour
{
	public UIButton btnSend;
	private UIInput _input;
	private UILabel _content;

	/// <summary>
	/// Opens the chat window on MGRChat.channel, or shows it again when it is open.
	/// </summary>
	public static void OpenUI()
	{
		if (null != MGRChat.bc)
		{
			MGRChat.bc.gameObject.SetActive(true);
			MGRChat.bc.SetChannel(MGRChat.channel, true);
			return;
		}
		GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-Bigchat", GameRoot.root_AllUI);
		obj.name = "Panel-Bigchat";
		obj.GetComponent<USBigchat>();
	}

	void Awake()
	{
		MGRChat.bc = this;
		_content = transform.Find("Content").GetComponent<UILabel>();
		_input = transform.Find("Input").GetComponent<UIInput>();
		btnSend = transform.Find("Send").GetComponent<UIButton>();
		USEventListener.Get(btnSend.gameObject).onClick += OnSend;
		USEventListener.Get(transform.Find("Close").gameObject).onClick += OnClose;
		for (int i = 0; i < MGRChat.newMessages.Length; i++)
		{
			USEventListener tab = USEventListener.Get(transform.Find("Tab" + i).gameObject);
			tab.parameter = i;
			tab.onClick += OnTab;
		}
		SetChannel(MGRChat.channel, true);
	}

	void OnDestroy()
	{
		if (MGRChat.bc == this)
		{
			MGRChat.bc = null;
		}
	}

	void OnTab(USEventListener sender)
	{
		MGRChat.channel = (int)sender.parameter;
	}

	void OnClose(USEventListener sender)
	{
		UIManager.DestroyUI(gameObject);
	}

	void OnSend(USEventListener sender)
	{
		MGRChat.composingMessage = _input.value;
		MGRChat.AddMessage(MGRChat.channel, 0, MGRChat.channel == 2 ? MGRChat.pmPlayer : 0, MGRChat.composingMessage, true);
		_input.value = string.Empty;
		MGRChat.composingMessage = string.Empty;
		MGRChat.UpdateCDButtons();
	}

	/// <summary>
	/// Marks the tab of channel and shows its messages.
	/// </summary>
	public void SetChannel(int channel, bool bReload)
	{
		for (int i = 0; i < MGRChat.newMessages.Length; i++)
		{
			UIManager.TopBotton(transform.Find("Tab" + i).gameObject, i == channel);
		}
		OnNewMessage();
		if (bReload)
		{
			Reload();
		}
	}

	/// <summary>
	/// Writes on each tab how many of its messages are unread.
	/// </summary>
	public void OnNewMessage()
	{
		for (int i = 0; i < MGRChat.newMessages.Length; i++)
		{
			int n = MGRChat.newMessages[i];
			transform.Find("Tab" + i + "/New").GetComponent<UILabel>().text = n > 0 ? n.ToString() : string.Empty;
		}
	}

	public void Reload()
	{
		_content.text = MGRChat.ComposeMessages(MGRChat.channel, MGRChat.kMaxMessageCount);
	}
}
