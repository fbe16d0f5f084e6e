/*
 * Interface with one boolean-returning hook named for the camera's pre-cull stage.
 */
using UnityEngine;

public interface USCameraEventInterface {

	bool OnCameraPreCull ();
}
