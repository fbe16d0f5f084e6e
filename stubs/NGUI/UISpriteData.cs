// Stand-in for the NGUI toolkit: one sprite of an atlas, by its size.
public class UISpriteData
{
	public int width;
	public int height;
}
