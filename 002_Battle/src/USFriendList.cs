using UnityEngine;

/// <summary>
/// The main role's friends in the chat window, each a line with its name and whether it is on
/// line; a click on a friend starts a private chat with it (MGRChat.friendList while it exists).
/// </summary>
public class USFriendList : MonoBehaviour
{
	void Awake()
	{
		MGRChat.friendList = this;
		Refresh();
	}

	void OnDestroy()
	{
		if (MGRChat.friendList == this)
		{
			MGRChat.friendList = null;
		}
	}

	public void Refresh()
	{
		Transform grid = transform.Find("Grid");
		for (int i = grid.childCount - 1; i >= 0; i--)
		{
			Destroy(grid.GetChild(i).gameObject);
		}
		foreach (Friend f in GameData.mainRole.FriendList)
		{
			UILabel lab = NGUITools.AddChild<UILabel>(grid.gameObject);
			lab.name = f.Id.ToString();
			USEventListener listener = USEventListener.Get(lab.gameObject);
			listener.parameter = f;
			listener.onClick += OnFriend;
			SetLine(lab, f.Name, f.IsOnline);
		}
	}

	public void SetFriendIsOnline(int id, bool isOnline)
	{
		foreach (Transform t in transform.Find("Grid"))
		{
			if (t.name == id.ToString())
			{
				SetLine(t.GetComponent<UILabel>(), ((Friend)t.GetComponent<USEventListener>().parameter).Name, isOnline);
			}
		}
	}

	void SetLine(UILabel lab, string name, bool isOnline)
	{
		lab.text = isOnline ? name : name + "(离线)";
	}

	void OnFriend(USEventListener sender)
	{
		MGRChat.pmPlayer = ((Friend)sender.parameter).Id;
		MGRChat.channel = 2;
	}
}
