// Stand-in for the Unity engine: Mesh and MeshFilter (geometry is held, not drawn).
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];

		public Vector3[] vertices
		{
			get => _vertices;
			set { _vertices = value ?? new Vector3[0]; colors = new Color[0]; }
		}
		public Color[] colors { get; set; } = new Color[0];
		public int vertexCount => _vertices.Length;

		// The box around the vertices.
		public Bounds bounds
		{
			get
			{
				if (_vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Vector3 min = _vertices[0], max = _vertices[0];
				foreach (Vector3 v in _vertices)
				{
					min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
					max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		public void MarkDynamic() { }
		public void Clear() { vertices = null; }
		/// <summary>
		/// The indices and topology are ignored in this stub, unlike Unity, which stores them for
		/// the submesh; only vertices and colors are kept.
		/// </summary>
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) { }
	}

	public enum MeshTopology { Triangles = 0, Lines = 3, LineStrip = 4, Points = 5 }

	public class MeshFilter : Component
	{
		Mesh _mesh;
		public Mesh mesh
		{
			get => _mesh ??= new Mesh();
			set => _mesh = value;
		}
	}
}
