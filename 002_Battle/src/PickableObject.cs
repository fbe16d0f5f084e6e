using UnityEngine;

/// <summary>
/// A building of the homeland map that the player can pick (click): PetHome sets its state as the
/// buildings open, get chosen and go back.
/// </summary>
public class PickableObject : MonoBehaviour
{
    public enum PickableState
    {
        kPSNormal,
        kPSSelected,
        kPSDisabled,
    }

    public PickableState state = PickableState.kPSNormal;

    /// <summary>
    /// Makes the pickable objects of a loaded map clickable: each gets a PickableProxy and the
    /// building touch layer, which PetHome's ray (mask 1 &lt;&lt; 13) hits.
    /// </summary>
    public static void Load(GameObject root, string mapModelName)
    {
        PickableObject[] objs = root.GetComponentsInChildren<PickableObject>(true);
        for (int i = 0; i < objs.Length; i++)
        {
            MakeClickable(objs[i].gameObject);
        }
    }

    /// <summary>
    /// A pickable object that joins the map after its load (PetHome finds the home's buildings by
    /// name) is made clickable as it wakes.
    /// </summary>
    void Awake()
    {
        MakeClickable(gameObject);
    }

    static void MakeClickable(GameObject go)
    {
        go.layer = Globals.Layer_TouchBuilding;
        PickableProxy proxy = go.GetComponent<PickableProxy>();
        if (proxy == null)
        {
            proxy = go.AddComponent<PickableProxy>();
        }
        proxy._Pickable = go;
    }
}
