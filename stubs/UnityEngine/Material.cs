// Stand-in for the Unity engine: Material, holds its shader, colour and texture.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		// A material from shader source text: the shader is not compiled, only kept by name.
		public Material(string contents) { shader = new Shader { name = contents }; }

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		public void SetTexture(string propertyName, Texture texture) { }
	}
}
