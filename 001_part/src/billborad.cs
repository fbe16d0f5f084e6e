using UnityEngine;

public class Billborad : MonoBehaviour {

    // Update is called once per frame
    public void Update () {
        // Make the 2D Text Face the camera.
               Transform TargetOfBillborad = TargetofBillborad.TransformOfCamera;
               // Turns this object's forward axis toward the camera each frame; the static must be
               // set first.
               transform.LookAt(TargetOfBillborad);
    }
}
