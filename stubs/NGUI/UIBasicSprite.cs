// Stand-in for the NGUI toolkit: the sprite kinds and fill settings shared by sprites and textures.
public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum AdvancedType { Invisible, Sliced, Tiled }

	public Type type;
	public FillDirection fillDirection = FillDirection.Radial360;
	public float fillAmount = 1f;
	public bool invert;
	public AdvancedType leftType, rightType, topType, bottomType, centerType;
}
