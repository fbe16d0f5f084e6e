using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the GUI camera and passes its pre-cull to the registered objects (name labels,
/// two-texture widgets).
/// </summary>
public class USCameraEventProxy : MonoBehaviour
{
	private List<USCameraEventInterface> objects = new List<USCameraEventInterface>();

	public void AddObject(USCameraEventInterface obj)
	{
		if (!objects.Contains(obj))
			objects.Add(obj);
	}

	public void DelObject(USCameraEventInterface obj)
	{
		objects.Remove(obj);
	}

	void OnPreCull()
	{
		USCameraEventInterface[] arr = objects.ToArray();
		for (int i = 0; i < arr.Length; i++)
		{
			arr[i].OnCameraPreCull();
		}
	}
}
