// Stand-in for the NGUI toolkit: a sprite holds its atlas and sprite name.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	// A sprite of an absent prefab had its atlas there: it draws from a blank one (every name, size 0).
	public UISpriteData GetAtlasSprite()
	{
		return (atlas != null ? atlas : (UIAtlas)Resources.Load("Atlas", typeof(UIAtlas))).GetSprite(spriteName);
	}
}
