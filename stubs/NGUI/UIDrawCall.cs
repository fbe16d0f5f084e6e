// Stand-in for the NGUI toolkit: a draw call of a panel; nothing is drawn, so none is made.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	public Texture mainTexture;
	public Shader shader;
	public Material dynamicMaterial;
}
