/*
 * Spawns an unrotated copy of explosion at this object's position on each frame where Fire1 is
 * pressed down.
 */
using UnityEngine;

public partial class EffectSpawner : MonoBehaviour
{
    // Update is called once per frame
    public void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            Transform go = null;
            go = (Transform)Instantiate(explosion, transform.position, Quaternion.identity);
        }
    }
}
