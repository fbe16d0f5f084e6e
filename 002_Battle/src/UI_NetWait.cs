using UnityEngine;

/// <summary>
/// The "waiting for the network" cover, opened and closed by MainThreadHandler.
/// </summary>
public class UI_NetWait : MonoBehaviour
{
	private const string pfbName = "UI_NetWait";
	private static UI_NetWait self;

	void Awake()
	{
		self = this;
	}

	void OnDestroy()
	{
		if (self == this)
			self = null;
	}

	public static void Open()
	{
		if (self != null)
			return;
		GameObject obj = UIManager.MakeUI("UI/Prefabs/TopUI/" + pfbName, TopUI_Root.anchor_TopUI_Info);
		if (obj != null)
		{
			obj.name = pfbName;
			self = obj.GetComponent<UI_NetWait>();
		}
	}

	public static void Close()
	{
		if (self != null)
		{
			UIManager.DestroyUI(self.gameObject);
			self = null;
		}
	}

	/// <summary>
	/// A waiting text whose trailing dots grow with time: "text", "text.", "text..", "text...".
	/// </summary>
	public class Word
	{
		private string word = string.Empty;
		private float startTime;

		public void SetWord(string str)
		{
			word = str;
			startTime = Time.realtimeSinceStartup;
		}

		public string GetCurWord()
		{
			int dots = (int)((Time.realtimeSinceStartup - startTime) * 2) % 4;
			return word + new string('.', dots);
		}
	}
}
