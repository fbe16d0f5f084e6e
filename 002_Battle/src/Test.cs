using UnityEngine;
using Sdk;

public class Test : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Registers a listener on start and never unregisters it.
		TouchCenter.registerListener(new MyTouchListener());
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
