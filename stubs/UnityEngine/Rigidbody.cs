// Stand-in for the Unity engine: Rigidbody (no physics: it holds its settings).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
	}
}
