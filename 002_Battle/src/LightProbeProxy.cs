/*
 * Data-only component holding a three-slot GameObject array.
 */
using UnityEngine;

public class LightProbeProxy : MonoBehaviour {
	public GameObject[] _Objects = new GameObject[3];
}
