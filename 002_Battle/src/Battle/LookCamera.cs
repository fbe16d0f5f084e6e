/*
 * Each frame, turns this object to face the assigned camera object, when one is set.
 */
using UnityEngine;

namespace Battle
{
	public class LookCamera : MonoBehaviour {
		
		public GameObject lookCamera;
		void Update () {	
			if( lookCamera != null ){
				this.gameObject.transform.LookAt( lookCamera.transform );
			}
		}
	}
}
