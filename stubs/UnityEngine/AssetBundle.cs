// Stand-in for the Unity engine's AssetBundle. No bundle is shipped: every bundle is blank
// (contains nothing), and a load from it gives the same placeholder as Resources.Load.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public static AssetBundle CreateFromFile(string path) { return new AssetBundle { name = path }; }
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest(new AssetBundle()); }

		public bool Contains(string name) { return false; }
		public Object Load(string name) { return Resources.Load(name); }
		public Object Load(string name, System.Type type) { return Resources.Load(name, type); }
		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; }
		public AssetBundle assetBundle { get; }
	}
}
