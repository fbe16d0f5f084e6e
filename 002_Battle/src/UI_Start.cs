/*
 * Runs the startup update sequence that ends in the Login scene. Awake opens the notice panel and
 * starts a chain: after short delays it sends a code version check, and depending on the reply it
 * downloads a full package or a patch, or unpacks resources. Unpacking is followed by a resource
 * version check and asset bundle initialization. UnpackDownloader does the work and reports
 * through the interface callbacks here, where success starts the next phase and a listed error
 * code ends in an exit prompt. When bundles are ready, SysLog and SysMsg data are read and the
 * Login scene loads.
 */
using System;
using System.Collections;
using System.IO;
using Sdk;
using TinyJSON;
using UnityEngine;

public class UI_Start : UI, UnpackDownloadInterface, NetListener, NetListenerEx, TouchListener {
	const string TAG = "UI_Start ";
	private const string pfbName = "UI_Start";
	private const string folderName_update = "update";
	
	/// <summary>
	/// Set in Awake and cleared in DestroyUI; GetInstance returns it.
	/// </summary>
	private static UI_Start self;
	
	/// <summary>
	/// Records which startup phase is running; each Open method sets it before its work starts.
	/// </summary>
	private STATE_START_UI state_StartUI;
	private UnpackDownloader unpackDownloader;
	
	private UILabel lab_Ver;
	private UI_NetWait.Word word;
	private UILabel lab_Note_CheckVer;
	private GameObject spr_BarBg_CheckVer;
	
	private int updateType_CodePackage;
	private string ver_CodePackage;
	private string fileName_CodePackage;
	private long size_CodePackage;
	private int isMustUpdate_CodePackage;
	private string savePath_CodePackage;
	private string downPath_CodePackage;
    private string fileName_Patch;
    private long size_Patch;
    private string downPath_Patch;
    private string savePath_Patch;
	
	/// <summary>
	/// Taken from the version check reply and used later when the resource version check starts.
	/// </summary>
	private string downPath_ResFileList;
	
	private enum STATE_START_UI {
		State_CheckNetState,
		State_CheckCodeVer,
		State_UnZipRes,
		State_CheckResVer
	}
	public UI_Start()
	{
	}
	public static void OpenUI()
	{
		GameObject obj = UIManager.MakeUI("UI/Prefabs/Login/"+pfbName, Start.anchor_UI_Info);
		obj.name = pfbName;
	}
	public static UI_Start GetInstance()
	{
		return self;
	}
	//Awake
	void Awake()
	{
		MainThreadHandler.CreateMainThreadHandlerObj();
		self = this;
		TouchCenter.registerListener(this); 
		UI_Notice.OpenUI(transform);
		
		// The downloader is a component of the Start object, not of this panel.
		unpackDownloader = Start.GetInstance().GetComponent<UnpackDownloader>();
		lab_Ver = transform.Find("Lab_Ver").GetComponent<UILabel>();
		lab_Ver.text = "V"+GameData.ver_Code;
		lab_Note_CheckVer = transform.Find("Lab_CheckVerNote").GetComponent<UILabel>();
		spr_BarBg_CheckVer = transform.Find("Spr_BarBg").gameObject;
        OpenCheckNetState();
	}
	void Update()
	{
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				GameSet.AskExitGame("是否退出游戏？");
				return;
			}
		}
		if (word!=null && null!=lab_Note_CheckVer) {
			// The animated note is shown only while the progress bar background is hidden, so note
			// and bar never appear together.
			lab_Note_CheckVer.gameObject.SetActive(!spr_BarBg_CheckVer.activeSelf);
			if (lab_Note_CheckVer.gameObject.activeSelf) {
				lab_Note_CheckVer.text = word.GetCurWord();
			}
		}
	}
	public bool OnMyClick(GameObject obj) {
		if (GameData.httpSender.NetNeedWaitResult()) {
			return false;
		}
		return false;
	}
	
	public bool OnMyPress(GameObject obj) {
		return false;
	}
	
	void OnDestroy()
	{
		DestroyUI();
	}
	public override void DestroyUI() {
		base.DestroyUI();
		self = null;
	}
	#region
	private void EnterLoginUI()
	{
		Application.LoadLevel("Login");
    }
	#region
	private void OpenCheckNetState()
	{
		spr_BarBg_CheckVer.SetActive(false);
		SetNote_CheckVer("检测网络状态");
		lab_Note_CheckVer.gameObject.SetActive(true);
		state_StartUI = STATE_START_UI.State_CheckNetState;
		// Setup hands over this object as the callback target and the bar transform, before any
		// coroutine calls the downloader.
		unpackDownloader.Setup(this, spr_BarBg_CheckVer.transform);
		// Coroutines are started by method name, so renaming an IEnumerator method means changing
		// these strings too.
		StartCoroutine("OpenCheckCodeVer");
	}
	private IEnumerator OpenCheckCodeVer()
	{
		SetNote_CheckVer("检测程序版本");
		state_StartUI = STATE_START_UI.State_CheckCodeVer;
		// Each phase waits 0.5 s of scaled game time before acting.
		yield return new WaitForSeconds(0.5f);
		SendCheckCodeVer();
	}
	private IEnumerator OpenUnZipRes()
	{
		state_StartUI = STATE_START_UI.State_UnZipRes;
		yield return new WaitForSeconds(0.5f);
		unpackDownloader.Unpack();
    }	
	private IEnumerator OpenCheckResVer()
	{
		SetNote_CheckVer("检测资源版本");
		state_StartUI = STATE_START_UI.State_CheckResVer;
		yield return new WaitForSeconds(0.5f);
		unpackDownloader.UpdateAssetBundles(downPath_ResFileList, 0);
	}
	#endregion
	#endregion
	/// <summary>
	/// Builds a path inside the cache's update folder, returning null for an empty name or when the
	/// resolved path leaves that folder. For example, a.apk gives .../update/a.apk, while ../a.apk
	/// resolves to the cache root and returns null.
	/// </summary>
	private static string GetUpdateSavePath(string fileName) {
		string folder = Tools.GetCachePath() + "/" + folderName_update;
		if (string.IsNullOrEmpty(fileName)) {
			return null;
		}
		string savePath = folder + "/" + fileName;
		// Trimming and then adding exactly one separator makes the prefix check match whole folder
		// names, so a sibling such as update2 is not taken as lying inside update.
		string fullFolder = Path.GetFullPath(folder).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
		if (!Path.GetFullPath(savePath).StartsWith(fullFolder, StringComparison.Ordinal)) {
			return null;
		}
		return savePath;
	}
	private void SetNote_CheckVer(string str_Note) {
		// The Word object is created on the first note; Update shows no note until it exists.
		if (word == null) {
			word = new UI_NetWait.Word();
		}
		word.SetWord(str_Note);
	}
	#region
	private void SendCheckCodeVer() {
		short act = 101;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeByte(1);
		dos.writeUTF(GameData.ver_Code);
		dos.writeUTF(GameSet.channelId_jointOperation);
		dos.writeUTF(string.Empty);
		dos.writeBool(false);
		dos.writeBool(false);
		dos.writeUTF(string.Empty);
		dos.writeUTF(string.Empty);
		string sendDebugInfo = string.Empty;
		if (Print.isPrint) {
			Print.printString(TAG+"SendCheckCodeVer="+sendDebugInfo);
		}
		// The reply arrives in the five-argument callBack below under this act code.
		GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000L);
	}
	public void callBack(int act, int result, string strData)
	{}
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		try {
			if (Print.isPrint) {
				Print.printString(TAG+"联网监听act="+act+"("+sendDebugInfo+"),result="+result+",strData="+strData);
			}
			if (result==0) {
				if (act==101) {
					// The reply is a JSON array: element 0 describes the code package and may be
					// null or empty, and element 1 is the resource file list path.
					JSONObject jobj = TinyJSON.JSON.Load(strData);
					JSONObject fileList_CodePackage = jobj[0];
					downPath_ResFileList = (string) jobj[1];
					if (fileList_CodePackage!=null && fileList_CodePackage.Count>0) {
						// The common fields are read for every non-empty package description
						// before the update type is examined.
						updateType_CodePackage = (int) fileList_CodePackage["updatetype"];
						Print.printError(TAG+"程序更新类型="+updateType_CodePackage);
						ver_CodePackage = (string) fileList_CodePackage["ver"];
						fileName_CodePackage = (string) fileList_CodePackage["apkfilename"];
						size_CodePackage = (long) fileList_CodePackage["apkfilesize"];
						isMustUpdate_CodePackage = (int) fileList_CodePackage["mustupdate"];
						
						// Type 1 downloads a full package, which OnApkDownloaded later installs
						// from its save path; type 2 downloads a patch file; any other type, like
						// an empty description, goes straight to unpacking.
						if (updateType_CodePackage==1) {
							downPath_CodePackage = (string) fileList_CodePackage["downpath"];
							savePath_CodePackage = GetUpdateSavePath(fileName_CodePackage);
							// A file name that resolves outside the update folder ends startup
							// with an exit prompt.
							if (savePath_CodePackage==null) {
								GameSet.AlertExitGame("下载失败，请退出重试");
								return;
							}
							Tools.EnsureFolders(savePath_CodePackage);
							unpackDownloader.UpdateApk(downPath_CodePackage, savePath_CodePackage, size_CodePackage);
						} else if (updateType_CodePackage==2) {
                            
                            fileName_Patch = (string) fileList_CodePackage["patchfilename"];
                            size_Patch = (long) fileList_CodePackage["patchfilesize"];
                            downPath_Patch = (string) fileList_CodePackage["patchdownpath"];
                            savePath_Patch = GetUpdateSavePath(fileName_Patch);
                            if (savePath_Patch == null) {
                                GameSet.AlertExitGame("下载失败，请退出重试");
                                return;
                            }
                            Tools.EnsureFolders(savePath_Patch);

                            unpackDownloader.UpdateApk(downPath_Patch, savePath_Patch, size_Patch);
						} else {
							StartCoroutine("OpenUnZipRes");
						}
					} else{
						StartCoroutine("OpenUnZipRes");
					}
				}
			} else if(result==1)
			{
				UI_Alert.ShowAlert(strData);
			}
			else if(result==3 || result==4)
			{
				GameSet.AlertReLogin(strData);
			}
		}
		catch(Exception e) {
			// Exceptions are only logged, so no next phase is started for this reply.
			Print.printException(e);
		}
	}
	#endregion
	#region interface
	/// <summary>
	/// Called when unpacking finishes; success moves on to the resource version check. Every
	/// handler below maps the same error codes to the same exit prompts, and a code that is not
	/// listed is ignored.
	/// </summary>
	public void OnUnpackDone(UnpackDownloader.ErrorCode err){
		if (Print.isPrint) {
			Print.printString(TAG+"err="+err);
		}
		if (err==UnpackDownloader.ErrorCode.kNoError) {
			StartCoroutine("OpenCheckResVer");
		}else if(err==UnpackDownloader.ErrorCode.kNetErrorUpdateApk)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kNetErrorGetRemoteFilelist)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kNetErrorDownload)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kErrorNotEnoughSpace)
		{
			GameSet.AlertExitGame("内存空间不足，请清理后重试");
		}else if(err==UnpackDownloader.ErrorCode.kErrorInitBundles)
		{
			GameSet.AlertExitGame("初始化失败，请退出重试");
		}
	}
	public void OnAssetBundlesUpdated(UnpackDownloader.ErrorCode err){
		if (Print.isPrint) {
			Print.printString(TAG+"err="+err);
		}
		if (err==UnpackDownloader.ErrorCode.kNoError) {
			unpackDownloader.InitAssetBundles();
		}else if(err==UnpackDownloader.ErrorCode.kNetErrorUpdateApk)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kNetErrorGetRemoteFilelist)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kNetErrorDownload)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kErrorNotEnoughSpace)
		{
			GameSet.AlertExitGame("内存空间不足，请清理后重试");
		}else if(err==UnpackDownloader.ErrorCode.kErrorInitBundles)
		{
			GameSet.AlertExitGame("初始化失败，请退出重试");
		}
	}
	public void OnBundlesReady(UnpackDownloader.ErrorCode err){
		if (Print.isPrint) {
			Print.printString(TAG+"err="+err);
		}
		if (err==UnpackDownloader.ErrorCode.kNoError) {
			SysLog.ReadFileData();
			SysMsg.ReadFileData();
			EnterLoginUI();
		}
		else if(err==UnpackDownloader.ErrorCode.kNetErrorUpdateApk)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kNetErrorGetRemoteFilelist)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kNetErrorDownload)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kErrorNotEnoughSpace)
		{
			GameSet.AlertExitGame("内存空间不足，请清理后重试");
		}else if(err==UnpackDownloader.ErrorCode.kErrorInitBundles)
		{
			GameSet.AlertExitGame("初始化失败，请退出重试");
		}
	}
	public void OnApkDownloaded(UnpackDownloader.ErrorCode err){
		if (Print.isPrint) {
			Print.printString(TAG+"err="+err);
		}
		if (err==UnpackDownloader.ErrorCode.kNoError) {
			// Type 1 installs the downloaded package from the save path; type 0 continues to
			// unpacking.
			if (updateType_CodePackage==1) {
				AndroidPlugin.installApk(savePath_CodePackage);
			}else if(updateType_CodePackage==2){
                
            } else if (updateType_CodePackage == 0) {
				StartCoroutine("OpenUnZipRes");
			}
		}else if(err==UnpackDownloader.ErrorCode.kNetErrorUpdateApk)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kNetErrorGetRemoteFilelist)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kNetErrorDownload)
		{
			GameSet.AlertExitGame("下载失败，请退出重试");
		}else if(err==UnpackDownloader.ErrorCode.kErrorNotEnoughSpace)
		{
			GameSet.AlertExitGame("内存空间不足，请清理后重试");
		}else if(err==UnpackDownloader.ErrorCode.kErrorInitBundles)
		{
			GameSet.AlertExitGame("初始化失败，请退出重试");
		}
	}
	#endregion
}
