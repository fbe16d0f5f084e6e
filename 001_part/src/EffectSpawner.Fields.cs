using UnityEngine;

// The fields of EffectSpawner that its Update uses.
public partial class EffectSpawner : MonoBehaviour
{
	// The explosion prefab spawned at this position on "Fire1".
	public Transform explosion;
}
