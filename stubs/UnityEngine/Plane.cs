// Stand-in for the Unity engine: Plane (normal and distance) and GeometryUtility.
namespace UnityEngine
{
	public struct Plane
	{
		public Vector3 normal;
		public float distance;
	}

	public static class GeometryUtility
	{
		// No renderer: the six frustum planes are given as blank planes.
		public static Plane[] CalculateFrustumPlanes(Camera camera) => new Plane[6];
	}
}
