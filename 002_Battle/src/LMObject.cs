/*
 * Data-only component exposing an int array and a Vector4 array.
 */
using UnityEngine;

public class LMObject : MonoBehaviour
{
    public int[] _lmIndices;
    public Vector4[] _lmRects;
}
