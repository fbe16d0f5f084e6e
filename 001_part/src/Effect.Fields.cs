using UnityEngine;

// The fields of Effect that its constructor and Update use.
public partial class Effect : MonoBehaviour {

	// Seconds the effect object stays before it is destroyed.
	public float stayTime;
}
