/*
 * Lets the player pick which server address to use and whether debug printing is on, then returns
 * to the start or login screen. Awake builds one radio toggle per configured server from a hidden
 * template, plus a separate print toggle. OnMyClick applies each choice as soon as it is clicked.
 */
using System;
using Sdk;
using UnityEngine;

public class UI_SetServerAdress : UI, TouchListener {
	private static string pfbName = "UI_SetServerAdress";
	
	private UIToggle[] toggle_SetServerAdress;
	private UIImageButton iBtn_Ok_SetServerAdress;
	private UIToggle toggle_SetPrint;
	
	public static void OpenUI(Transform parent)
	{
		GameObject obj = UIManager.MakeUI("UI/Prefabs/Login/"+pfbName, parent);
		obj.name = pfbName;
		UI_Login.state_LoginUI = UI_Login.STATE_LOGIN_UI.State_SetServerAdress;
	}
	//Awake
	void Awake()
	{
		TouchCenter.registerListener(this);
		iBtn_Ok_SetServerAdress = transform.Find("Btn-Ok").GetComponent<UIImageButton>();
		Transform trans_clone = transform.Find("Clone");
		trans_clone.gameObject.SetActive(false);
		Transform trans_Toggle = trans_clone.Find("Toggle");
		GameObject go = null;
		UISprite bgSprite = null;
		UILabel lab = null;
		BoxCollider bc = null;
		int startX = -390;
		int startY = 220;
		int xSpace = 400;
		int ySpace = 30;
		int groupNum = 2;
		// serverIpArr and serverPortArr are read with the same index, so they need at least as
		// many entries as serverNameArr.
		toggle_SetServerAdress = new UIToggle[GameData.serverNameArr.Length];
		for(int i=0; i<GameData.serverNameArr.Length; i++)
		{
			// Two columns 400 apart, with rows 30 apart going down: toggle 3 lands at x
			// -390+400=10, y 220-30=190.
			int x = startX + (i%groupNum)*xSpace;
			int y = startY - (i/groupNum)*ySpace;
			go = Tools.Instantiate(trans_Toggle.gameObject, transform, new Vector3(x,y,0), Vector3.one);
			go.name = "Toggle_SetServerAdress"+i;
			bgSprite = go.transform.Find("Background").GetComponent<UISprite>();
			lab = go.transform.Find("Label").GetComponent<UILabel>();
			lab.text = GameData.serverIpArr[i] + ":" + GameData.serverPortArr[i]+"("+GameData.serverNameArr[i]+")";
			lab.MakePixelPerfect();
			bc = go.GetComponent<BoxCollider>();
			// The collider is widened to span background plus label and centered at half that
			// width, so the clickable area runs rightward from the toggle's origin across its
			// text.
			bc.size = new Vector3(bgSprite.width+lab.width,bc.size.y,0);
			bc.center = new Vector3(bc.size.x/2,bc.center.y,0);
			toggle_SetServerAdress[i] = go.GetComponent<UIToggle>();
			// A shared group makes the server toggles mutually exclusive.
			toggle_SetServerAdress[i].group = 1;
		}
		toggle_SetServerAdress[GameSet.indexInitNet].value = true;
		startY = -100;
		go = Tools.Instantiate(trans_Toggle.gameObject, transform, new Vector3(startX,startY,0), Vector3.one);
		go.name = "Toggle_SetPrint";
		bgSprite = go.transform.Find("Background").GetComponent<UISprite>();
		lab = go.transform.Find("Label").GetComponent<UILabel>();
		lab.text = "是否输出打印（手机上运行请关闭）";
		lab.MakePixelPerfect();
		bc = go.GetComponent<BoxCollider>();	
		bc.size = new Vector3(bgSprite.width+lab.width,bc.size.y,0);
		bc.center = new Vector3(bc.size.x/2,bc.center.y,0);
		toggle_SetPrint = go.GetComponent<UIToggle>();
		toggle_SetPrint.value = Print.isPrint;
	}
	void Update()
	{
		// On Android the back key asks whether to quit the game.
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				GameSet.AskExitGame("是否退出游戏？");
				return;
			}
		}
	}
	public bool OnMyClick(GameObject obj)
	{
		if(obj.name.StartsWith("Toggle_SetServerAdress"))
		{
			// Matching by GameObject recovers the index the toggle was built with, which is the
			// index passed to SetUserServerAddress.
			for(byte i=0; i<toggle_SetServerAdress.Length; i++)
			{
				if(obj==toggle_SetServerAdress[i].gameObject)
				{
					GameData.SetUserServerAddress(i);
				}
			}
			return true;
		}
		else if(obj==toggle_SetPrint.gameObject)
		{
			Print.isPrint = toggle_SetPrint.value;
			return true;
		}
		if(obj==iBtn_Ok_SetServerAdress.gameObject)
		{
			if(Start.isStart)
			{
				UI_Start.OpenUI();
			}
			else
			{
				UI_Login.OpenUI();
			}
			DestroyUI();
			return true;
		}
		return false;
	}
	public bool OnMyPress(GameObject obj)
	{
		return false;
	}
}
