// Stand-in for the NGUI toolkit: a widget holds its depth, size, colour and pivot; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public int depth;
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public bool autoResizeBoxCollider;

	public float alpha { get { return color.a; } set { color.a = value; } }

	// The widget's corners in local space (left, bottom, right, top), placed by its pivot.
	public Vector4 drawingDimensions
	{
		get
		{
			int p = (int)pivot;
			float x0 = -(p % 3) * 0.5f * width, y0 = ((p / 3) * 0.5f - 1f) * height;
			return new Vector4(x0, y0, x0 + width, y0 + height);
		}
	}

	public virtual void MakePixelPerfect() { }

	// Fits the box collider on this object, if there is one, to the widget's rectangle.
	public void ResizeCollider()
	{
		BoxCollider[] bc = GetComponents<BoxCollider>();
		if (bc.Length == 0) return;
		Vector4 d = drawingDimensions;
		bc[0].center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, bc[0].center.z);
		bc[0].size = new Vector3(d.z - d.x, d.w - d.y, bc[0].size.z);
	}
}
