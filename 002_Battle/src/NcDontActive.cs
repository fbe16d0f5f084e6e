/*
 * Destroys its own game object as soon as Awake runs, so the object never stays in the scene.
 */
using UnityEngine;

public class NcDontActive : NcEffectBehaviour
{
    void Awake()
    {
        Destroy(gameObject);
    }

    void OnEnable()
    {
    }
}
