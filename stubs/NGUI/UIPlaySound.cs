// Stand-in for the NGUI toolkit: plays a sound on a trigger; nothing is played.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
}
