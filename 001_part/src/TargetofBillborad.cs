/*
 * Shares this object's transform through a static field once Start runs.
 */
using UnityEngine;

public class TargetofBillborad : MonoBehaviour {

    public static Transform TransformOfCamera;

    // Use this for initialization
    public void Start () {
        TransformOfCamera = transform;
    }

}
