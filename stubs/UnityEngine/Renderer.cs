// Stand-in for the Unity engine: Renderer and its kinds (nothing is drawn; they hold their material).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;

		public bool enabled { get; set; } = true;

		// Like the engine, the first read gives this renderer its own material.
		public Material material
		{
			get => _material ??= new Material((Shader)null);
			set => _material = value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }
}
