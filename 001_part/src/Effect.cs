/*
 * Destroys its game object stayTime seconds after updating begins; stayTime defaults to 3.5.
 */
using UnityEngine;

public partial class Effect : MonoBehaviour {

    public Effect()
	{
		stayTime = 3.5f;
	}

    public void Update () {
        Destroy (gameObject, stayTime);
    }
}
