// Stand-in for the NGUI toolkit: an atlas; with no art loaded, each sprite is known by name only.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	Dictionary<string, UISpriteData> mSprites = new Dictionary<string, UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		UISpriteData d;
		if (!mSprites.TryGetValue(name, out d)) mSprites[name] = d = new UISpriteData();
		return d;
	}
}
