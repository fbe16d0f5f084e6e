// Stand-in for the Unity engine: Camera, a perspective projection onto the fixed screen (nothing is drawn).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public float[] layerCullDistances { get; set; } = new float[32];

		public static void SetupCurrent(Camera cam) { }

		float Focal => Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		// Screen point: pixels from the bottom-left corner; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Quaternion r = transform.rotation;
			Vector3 p = new Quaternion(-r.x, -r.y, -r.z, r.w) * (position - transform.position);
			float k = Math.Abs(p.z) < 1e-6f ? 0f : Focal / p.z;
			return new Vector3(Screen.width * 0.5f + p.x * k, Screen.height * 0.5f + p.y * k, p.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			var dir = new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f, Focal);
			return new Ray(transform.position, transform.rotation * dir);
		}
	}
}
