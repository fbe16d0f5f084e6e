/*
 * Unity component holding an integer id, which stays -1 until Setup assigns it.
 */
using UnityEngine;

public class RaceItem : MonoBehaviour {
    private int _id = -1;

    public RaceItem() {
    }

    public void Setup(int id) {
        _id = id;
    }

    public int id {
        get {
            return _id;
        }
    }
}
