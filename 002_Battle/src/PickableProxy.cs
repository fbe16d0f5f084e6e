using UnityEngine;

/// <summary>
/// Sits on what PetHome's touch ray hits and names the PickableObject's object it stands for.
/// </summary>
public class PickableProxy : MonoBehaviour
{
    public GameObject _Pickable;
}
