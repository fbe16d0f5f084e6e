using UnityEngine;

/// <summary>
/// The panel of a player clicked in the chat: his name, and buttons to add him as a friend, put
/// him on the black list (act 801, answered to MGRChat), chat with him privately, or close.
/// </summary>
public class USFriend : MonoBehaviour
{
	private int _id;

	public void Setup(int id)
	{
		_id = id;
		transform.Find("Name").GetComponent<UILabel>().text = MGRChat.GetPlayerName(id);
		USEventListener.Get(transform.Find("AddFriend").gameObject).onClick += OnAddFriend;
		USEventListener.Get(transform.Find("Black").gameObject).onClick += OnBlack;
		USEventListener.Get(transform.Find("Chat").gameObject).onClick += OnChat;
		USEventListener.Get(transform.Find("Close").gameObject).onClick += OnClose;
	}

	void OnAddFriend(USEventListener sender)
	{
		SocialContactUI.SendAddFrOrBl(_id.ToString(), 1, MGRChat.netListener);
		OnClose(sender);
	}

	void OnBlack(USEventListener sender)
	{
		SocialContactUI.SendAddFrOrBl(_id.ToString(), 2, MGRChat.netListener);
		OnClose(sender);
	}

	void OnChat(USEventListener sender)
	{
		MGRChat.pmPlayer = _id;
		MGRChat.channel = 2;
		OnClose(sender);
	}

	void OnClose(USEventListener sender)
	{
		UIManager.DestroyUI(gameObject);
	}
}
