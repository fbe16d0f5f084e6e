// Stand-in for the NGUI toolkit: a button that a prefab wires to a script by name; a click sends
// functionName to its target (its own object when none), with the button's object as the argument.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	public void OnClick()
	{
		GameObject to = target != null ? target : gameObject;
		if (!string.IsNullOrEmpty(functionName)) to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
