using UnityEngine;
using Sdk;

/// <summary>
/// Base of the screens. UIManager.UISet records the screen's number (Id) and the screen it was
/// opened from (PreUI); closing a screen shows PreUI again, or the main UI when there is none.
/// </summary>
public class UI : MonoBehaviour
{
	private int id;
	private UI preUI;

	public int Id
	{
		get { return id; }
		set { id = value; }
	}

	public UI PreUI
	{
		get { return preUI; }
		set { preUI = value; }
	}

	public virtual void ShowUI()
	{
		gameObject.SetActive(true);
		GameData.stateUI = id;
	}

	public virtual void HideUI()
	{
		gameObject.SetActive(false);
	}

	public virtual void DestroyUI()
	{
		BackToPreUI();
		UIManager.DestroyUI(gameObject);
	}

	public virtual void DestroyImmediateUI()
	{
		BackToPreUI();
		Object.DestroyImmediate(gameObject);
	}

	void BackToPreUI()
	{
		// Touches that arrive later must not reach a closed screen.
		if (this is TouchListener)
		{
			TouchCenter.unRegisterListener((TouchListener)this);
		}
		if (preUI)
		{
			preUI.ShowUI();
		}
		else
		{
			GameData.stateUI = 0;
			MainUI.ShowMainUI();
		}
	}
}
