/*
 * Loads the "Login" scene once per run; the static flag skips it afterwards.
 */
using UnityEngine;
using Sdk;

public class login : MonoBehaviour {
	
	public static bool haveLogin = false;
	
	void Start () {
		
		if (!haveLogin)
		{
	        Application.LoadLevel("Login");
            haveLogin = true; //不让再进入该界面
        }
	}
	
    void Update()
    { 

    }
}
