using System.Collections.Generic;

/// <summary>
/// The sprites of the loaded map (roles, NPCs): added when their model loads, removed when it goes,
/// cleared when a new map loads.
/// </summary>
public class MySpriteManage
{
	private List<MySprite> sprites = new List<MySprite>();

	public void AddSprite(MySprite sprite)
	{
		if (sprite != null && !sprites.Contains(sprite))
		{
			sprites.Add(sprite);
		}
	}

	public void RemoveSprite(MySprite sprite)
	{
		sprites.Remove(sprite);
	}

	public void RemoveAllSprite()
	{
		sprites.Clear();
	}

	public List<MySprite> GetSpritesByType(MySprite.SPRITE_TYPE type)
	{
		List<MySprite> list = new List<MySprite>();
		for (int i = 0; i < sprites.Count; i++)
		{
			if (sprites[i].SpriteType == type)
			{
				list.Add(sprites[i]);
			}
		}
		return list;
	}
}
