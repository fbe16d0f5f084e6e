// Stand-in for the Unity engine: AndroidJavaClass and AndroidJavaObject (no Android device: calls do
// nothing, except the calls that the host answers through Host.JavaStatic; a static object field
// gives an object whose calls go to the host too).
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal string className;
		public void Call(string methodName, params object[] args) { Host.JavaStatic?.Invoke(className, methodName, args); }
		public T Call<T>(string methodName, params object[] args) => default;
		public T CallStatic<T>(string methodName, params object[] args) => Host.JavaStatic?.Invoke(className, methodName, args) is T t ? t : default;
		// A static object of the device (UnityPlayer.currentActivity) is there; its calls go to the host.
		public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { className = className + "." + fieldName } : default;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { this.className = className; }
	}
}
