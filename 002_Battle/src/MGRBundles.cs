/*
 * Static cache that serves assets from a fixed set of preloaded asset bundles and from per-id
 * bundle files on disk. Init runs once: it stores the fixed bundles indexed by BundleType, parses
 * "id:dep,dep" dependency strings and preloads the shaders from the shader bundle by name. Load
 * and LoadDependencies look in the material bundle first; otherwise AddBundle opens <path><id>.dat
 * and caches it by case-insensitive id. Unload releases the bundles but keeps assets already
 * loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class MGRBundles
{
    public enum BundleType
    {
        kBundleConfig = 0,
        kBundleShader,
        kBundleMaterial,
        kBundleEquipIcons,
        kBundleItemIcons,
        kBundleSkillIcons,
        kBundleCount,
    }

    /// <summary>
    /// True only once Init has finished, since _bundles is created last.
    /// </summary>
    public static bool inited
    {
        get { return (null != _bundles && null != _dependencies); }
    }

    public static bool Init(string pathBundles, AssetBundle[] bundles, string[] deps)
    {
        // Later calls return true without applying their arguments.
        if (null != _dependencies) {
            return true;
        }

        _fixed = bundles;

        _dependencies = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
        int nCount = deps.Length;
        for (int i = 0; i < nCount; ++i)
        {
            string str = deps[i];
            int index = str.IndexOf(':');
            // Split at the first ':', so "hero:matA,matB" maps hero to "matA,matB"; a later
            // duplicate id overwrites an earlier one.
            _dependencies[str.Substring(0, index)] = str.Substring(index + 1);
        }

		_shaders = new Dictionary<string, Shader>();
		Object[] shaders = _fixed[(int)BundleType.kBundleShader].LoadAll();
		nCount = shaders.Length;
		for (int i = 0; i < nCount; ++i) {
			_shaders[shaders[i].name] = shaders[i] as Shader;
		}

        _bundlePath = pathBundles;

        _bundles = new Dictionary<string, AssetBundle>(System.StringComparer.OrdinalIgnoreCase);

        return true;
    }

    public static void LoadDependencies(string bundleId)
    {
        if (!_dependencies.ContainsKey(bundleId)) {
            return;
        }

        string[] deps = _dependencies[bundleId].Split(new char[]{','},
            System.StringSplitOptions.RemoveEmptyEntries);

        if (null == deps) {
            return;
        }

        int nCount = deps.Length;
        for (int i = 0; i < nCount; ++i)
        {
            // Material dependencies are loaded from the fixed bundle and the result discarded;
            // anything else is opened as its own bundle file.
            if (_fixed[(int)BundleType.kBundleMaterial].Contains(deps[i])) {
                // load material from fixed bundle.
                _fixed[(int)BundleType.kBundleMaterial].Load(deps[i]);
            }
            else {
                AddBundle(deps[i]);
            }
        }
    }

	// find a shader object by id
	public static Shader FindShader(string shaderId) {
		// Before Init this falls back to Shader.Find; afterwards only shaders preloaded from the
		// shader bundle are found, and any other id returns null.
		if (!inited) {
			return Shader.Find(shaderId);
		}

		Shader sRet = null;
		if (_shaders.ContainsKey(shaderId)) {
			sRet = _shaders[shaderId];
		}
		return sRet;
	}

	public static TextAsset GetTextFromConfigBundle(string textId)
    {
        TextAsset txAsset = _fixed[(int)BundleType.kBundleConfig].Load(textId,
            typeof(TextAsset)) as TextAsset;

        return txAsset;
    }

	public static Texture2D LoadIcon(string iconId)
    {
		Object tex = null;
        // Searches the three icon bundles in enum order (equip, item, then skill) and returns the
        // first hit, or null.
        for (int i = 0; i < 3; ++i) {
            int ibundle = (int)BundleType.kBundleEquipIcons + i;
            if (_fixed[ibundle].Contains(iconId))
            {
                tex = _fixed[ibundle].Load(iconId);
				break;
            }
        }

        return tex as Texture2D;
    }

    public static Object Load(string bundleId)
    {
        if (_fixed[(int)BundleType.kBundleMaterial].Contains(bundleId)) {
            return _fixed[(int)BundleType.kBundleMaterial].Load(bundleId);
        }

        AssetBundle bundle = AddBundle(bundleId);
        if (null != bundle) {
            return bundle.Load(bundleId);
        }

        return null;
    }

    public static AssetBundle AddBundle(string bundleId)
    {
        // A cached null from a failed load is retried on the next call.
        if (_bundles.ContainsKey(bundleId)
            && null != _bundles[bundleId]) {
            return _bundles[bundleId];
        }

        // File names are lower-cased: path "Data/" with id "Hero01" gives "Data/hero01.dat".
        string strFile = string.Format("{0}{1}.dat", _bundlePath, bundleId.ToLower());
        AssetBundle bundle = AssetBundle.CreateFromFile(strFile);

        _bundles[bundleId] = bundle;

        return bundle;
    }

    public static void Unload()
    {
        int nSum = _bundles.Count;
        int nOld = 0;
        List<KeyValuePair<string, AssetBundle>> lstBundles
            = new List<KeyValuePair<string, AssetBundle>>();

        // Entries are copied out first because the dictionary cannot be changed while it is
        // enumerated; Unload(false) frees bundle data but keeps assets already loaded.
        foreach(KeyValuePair<string, AssetBundle> kvp in _bundles) {
            if (null != kvp.Value) {
                ++nOld;
                kvp.Value.Unload(false);
            }
            lstBundles.Add(kvp);
        }

        _bundles.Clear();

        // Only entries whose value does not compare equal to null are put back, so cached failed
        // loads are dropped.
        for (int i = 0; i < nSum; ++i) {
            KeyValuePair<string, AssetBundle> kvp = lstBundles[i];
            if (null != kvp.Value) {
                _bundles.Add(kvp.Key, kvp.Value);
            }
        }
    }

    static private string _bundlePath = string.Empty;
    static private Dictionary<string, AssetBundle> _bundles;
    static private Dictionary<string, string> _dependencies;
	static private Dictionary<string, Shader> _shaders;

    static private AssetBundle[] _fixed;
}
