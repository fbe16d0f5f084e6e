using UnityEngine;

namespace Blade
{
	/// <summary>
	/// Look-at controller on a model part: keeps the part turned toward the camera it is given
	/// (Battle points it at the UI camera when the role is shown on the win panel).
	/// </summary>
	public class CTLLookAt : MonoBehaviour
	{
		private Camera lookCamera;

		public void SetCamera(Camera camera)
		{
			lookCamera = camera;
		}

		void LateUpdate()
		{
			if (lookCamera != null)
			{
				transform.LookAt(lookCamera.transform);
			}
		}
	}
}
