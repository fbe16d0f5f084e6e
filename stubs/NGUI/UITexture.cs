// Stand-in for the NGUI toolkit: a texture widget holds its texture and shader.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Shader shader;
}
