/*
 * Calls Java methods on the current Android activity through Unity's JNI bridge. Each method looks
 * up UnityPlayer.currentActivity and invokes a method of the same name on it, so the activity
 * class must define getPhoneInfo, patchApk and installApk with matching parameters.
 */
using UnityEngine;

namespace Sdk
{
public class AndroidPlugin {

	public static string getPhoneInfo()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		string str_from_java = jo.Call<string>("getPhoneInfo");
		return str_from_java;
	}

	public static void patchApk(string newApkPath, string patchPath, string gameObjectName, string method) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("patchApk", newApkPath, patchPath, gameObjectName, method);
	}

	public static void installApk(string path) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
		jo.Call("installApk", path);
	}
}
}
