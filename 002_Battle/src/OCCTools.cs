using UnityEngine;

/// <summary>
/// Loads a map's occluders: the objects that OCCManager fades when they cover the observed point.
/// </summary>
public class OCCTools
{
	/// <summary>
	/// Puts the occluder prefab that lies beside the map model ("{map folder}/Occluders", a maze's
	/// "Occluders_N") beside the map root, on the occluder layer. Gives it, or null when there is none.
	/// </summary>
	public static GameObject loadOccluderData(GameObject root_MapObj, string mapModelName)
	{
		int slash = mapModelName.LastIndexOf('/');
		string fileName = mapModelName.Substring(slash + 1);
		int under = fileName.LastIndexOf('_');
		string suffix = fileName.StartsWith("Maze", System.StringComparison.OrdinalIgnoreCase) && under >= 0 ? fileName.Substring(under) : string.Empty;
		string path = mapModelName.Substring(0, slash + 1) + "Occluders" + suffix;
		GameObject obj = Sdk.Tools.makeInstance(path, root_MapObj.transform.parent, Vector3.zero, true, false);
		if (obj != null)
		{
			Sdk.Tools.setLayerRecursively(obj, Globals.Layer_Occluder);
		}
		return obj;
	}
}
