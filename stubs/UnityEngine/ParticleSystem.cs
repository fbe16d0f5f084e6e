// Stand-in for the Unity engine: ParticleSystem (no particles; it holds its settings).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;

		public void Play() { }
		public void Clear() { }
		public void Simulate(float t) { }
	}
}
