// Stand-in for the Unity engine: AndroidJavaClass and AndroidJavaObject (no Android device: calls do
// nothing, except the calls and static fields that the host answers through Host.JavaStatic).
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal string className;
		public void Call(string methodName, params object[] args) { Host.JavaStatic?.Invoke(className, methodName, args); }
		public T Call<T>(string methodName, params object[] args) => default;
		public T CallStatic<T>(string methodName, params object[] args) => Host.JavaStatic?.Invoke(className, methodName, args) is T t ? t : default;
		public T GetStatic<T>(string fieldName) => Host.JavaStatic?.Invoke(className, fieldName, null) is T t ? t : default;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { this.className = className; }
	}
}
