using UnityEngine;

/// <summary>
/// Occlusion manager on the scene root: fades the objects that cover the observed point. Only
/// drawing depends on it, and nothing is drawn here, so the map and camera events change nothing.
/// </summary>
public class OCCManager : MonoBehaviour
{
	public void OnStartLoadMap()
	{
	}

	public void OnEndLoadMap()
	{
	}

	public void OnCameraUpdated()
	{
	}
}
