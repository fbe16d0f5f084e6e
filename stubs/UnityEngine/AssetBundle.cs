// Stand-in for the Unity engine's AssetBundle. No bundle is shipped: every bundle is blank
// (contains nothing), and a load from it gives a placeholder as Resources.Load does, but its own,
// kept while the bundle is open: a bundle unloaded and opened again gives new copies, as the engine does.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static AssetBundle CreateFromFile(string path) { return new AssetBundle { name = path }; }
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest(new AssetBundle()); }

		public bool Contains(string name) { return false; }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, System.Type type)
		{
			string key = type.FullName + ":" + name;
			if (!loaded.TryGetValue(key, out var asset)) loaded[key] = asset = Resources.Make(name, type);
			return asset;
		}
		public Object[] LoadAll() { return new Object[0]; }
		// The bundle is gone (it compares equal to null); what was loaded from it stays.
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; }
		public AssetBundle assetBundle { get; }
	}
}
