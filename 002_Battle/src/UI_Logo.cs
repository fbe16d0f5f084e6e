/*
 * Shows a sequence of splash logos before the start screen. OpenUI reads names, per-logo durations
 * and background colors from a text file into static arrays and spawns the prefab. Each frame,
 * Update assigns the current logo's texture once and NextLogo times it; after the last logo,
 * control passes to UI_Start. With no logo entry in the file, the sequence is skipped.
 */
using UnityEngine;

public class UI_Logo : UI {
	const string TAG = "UI_Logo ";
	private static string pfbName = "UI_Logo";
	
	private static string[] logoNames;
	private static short[] logoTimes;
	private static int[] logoBgColors;
	/// <summary>
	/// One flag per logo, so each texture is assigned only on the first frame it is shown.
	/// </summary>
	private static bool[] haveLoad;
	
	private byte logoIndex = 0;
	private float startTime = 0;
	private bool timerOn = false;
	
	private UITexture tex_Logo;
	
	public static void OpenUI()
	{
		string contentLogo = Sdk.Tools.readTextFile("/Logo/logo.txt");
		logoNames = Sdk.Tools.getStrArrProperty(contentLogo, "logo");
		if(logoNames==null)
		{
			UI_Start.OpenUI();
			return;	
		}
		
		UI_Login.state_LoginUI = UI_Login.STATE_LOGIN_UI.State_Logo;
		logoTimes = Sdk.Tools.getShortArrProperty(contentLogo, "logoTime");
		logoBgColors = Sdk.Tools.getIntArrProperty(contentLogo, "logoBgColor");
		
		Sdk.Print.printArray(logoNames, TAG+"logoNames");
		Sdk.Print.printArray(logoTimes, TAG+"logoTime");
		Sdk.Print.printArray(logoBgColors, TAG+"logoBgColor");
		if(logoNames!=null)
		{
			haveLoad = new bool[logoNames.Length];
		}
		GameObject obj = UIManager.MakeUI("UI/Prefabs/Login/"+pfbName, LoginRoot.anchor_LoginUI_Info);
		obj.name = pfbName;
	}
	//Awake
	void Awake()
	{
		tex_Logo = transform.Find("Tex-Logo").GetComponent<UITexture>();
	}
	
	void Update()
	{
		if(haveLoad[logoIndex]==false)
		{
			string logoName = logoNames[logoIndex];
			Sdk.Print.printString(TAG+"logoName="+logoName);
			Sdk.Tools.SetUITexture(tex_Logo, logoName);
			haveLoad[logoIndex] = true;
		}
		NextLogo();
	}
	#region
	private void NextLogo()
	{
		if(timerOn==false)
		{
			startTime = Time.realtimeSinceStartup;
			timerOn = true;
		}
		else
		{
			float passTime = Time.realtimeSinceStartup - startTime;
			// Durations are seconds of real time, unaffected by timeScale: with logoTime 3 the
			// logo advances on the first frame more than 3 s after its timer started, and clearing
			// timerOn lets the next Update load the next texture and restart the clock.
			if(passTime>logoTimes[logoIndex])
			{
				if(logoIndex<logoNames.Length-1)
				{
					logoIndex++;
					timerOn = false;
				}
				else
				{
					UI_Start.OpenUI();
					DestroyUI();
				}
			}
		}
	}
	#endregion
}
