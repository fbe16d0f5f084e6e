using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The minimap on the main screen: the map's small picture with the main role's arrow kept in the
/// middle, the marked objects (NPCs, gather areas, enemy zones) as dots, the map's side texts, and
/// the main role's position written in its label.
/// </summary>
public class USMinimap : MonoBehaviour
{
	/// <summary>
	/// How a marked object shows: only in the list of the map's objects, or also as a dot.
	/// </summary>
	public enum BigmapDrawType
	{
		kDTListOnly,
		kDTBoth,
	}

	class MapObject
	{
		public GameObject target;
		public string name;
		public BigmapDrawType drawType;
		public UISprite sprite;
	}

	private Rect _mapArea;
	private int _width;
	private int _height;
	private UIAtlas _atlas;
	private UILabel _labPos;
	private UITexture _map;
	private UISprite _player;
	private List<MapObject> _objects = new List<MapObject>();
	private List<KeyValuePair<USBigmap.Side, string>> _infos = new List<KeyValuePair<USBigmap.Side, string>>();

	/// <summary>
	/// The names of the marked objects, both kinds, as the big map lists them.
	/// </summary>
	public List<string> ObjectNames
	{
		get { return _objects.ConvertAll(o => o.name); }
	}

	/// <summary>
	/// The marked objects themselves, in the order of ObjectNames (a click on the big map walks to one).
	/// </summary>
	public List<GameObject> ObjectTargets
	{
		get { return _objects.ConvertAll(o => o.target); }
	}

	/// <summary>
	/// The map's edge texts with their sides, as the big map shows them.
	/// </summary>
	public List<KeyValuePair<USBigmap.Side, string>> Infos
	{
		get { return _infos; }
	}

	/// <summary>
	/// mapArea is the part of the world (x, z, width, depth) that the w x h picture tex shows.
	/// </summary>
	public void SetupMinimap(Rect mapArea, Texture2D tex, UIAtlas atlas, UILabel labPos, UILabel labMapName, int w, int h)
	{
		_mapArea = mapArea;
		_atlas = atlas;
		_labPos = labPos;
		_width = w;
		_height = h;
		_map = NGUITools.AddChild<UITexture>(gameObject);
		_map.name = "Map";
		_map.mainTexture = tex;
		_map.width = w;
		_map.height = h;
	}

	public void SetPlayerSprite(string spriteName, Color color)
	{
		_player = NewSprite("Player", spriteName, color);
		_player.depth = 10;
	}

	/// <summary>
	/// Marks target; an object already marked keeps its one mark (Npc.RefreshNpcIsAppear adds
	/// every shown NPC again).
	/// </summary>
	public void AddObject(GameObject target, string name, string icon, Color color, BigmapDrawType drawType)
	{
		if (_objects.Exists(o => o.target == target))
		{
			return;
		}
		MapObject mo = new MapObject();
		mo.target = target;
		mo.name = name;
		mo.drawType = drawType;
		if (drawType == BigmapDrawType.kDTBoth)
		{
			mo.sprite = NewSprite(name, icon, color);
			mo.sprite.transform.localPosition = ToMap(target.transform.position);
		}
		_objects.Add(mo);
	}

	public void DelObject(GameObject target)
	{
		for (int i = _objects.Count - 1; i >= 0; i--)
		{
			if (_objects[i].target == target)
			{
				if (_objects[i].sprite != null)
				{
					Destroy(_objects[i].sprite.gameObject);
				}
				_objects.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// A text at one edge of the map, scaled by scale.
	/// </summary>
	public void AddInfo(string text, USBigmap.Side side, float scale, Color color)
	{
		_infos.Add(new KeyValuePair<USBigmap.Side, string>(side, text));
		UILabel lab = NGUITools.AddChild<UILabel>(gameObject);
		lab.name = "Info";
		lab.text = text;
		lab.color = color;
		lab.transform.localScale = Vector3.one * scale;
		Vector3 pos = Vector3.zero;
		switch (side)
		{
			case USBigmap.Side.kSLeft: pos.x = -_width * 0.5f; break;
			case USBigmap.Side.kSTop: pos.y = _height * 0.5f; break;
			case USBigmap.Side.kSRight: pos.x = _width * 0.5f; break;
			case USBigmap.Side.kSBottom: pos.y = -_height * 0.5f; break;
		}
		lab.transform.localPosition = pos;
	}

	/// <summary>
	/// Moves the arrow to the main role's place and turn, keeps it in the middle by moving the map,
	/// moves the dots of objects that moved, and writes the position (x,z) in the label.
	/// </summary>
	public void OnPlayerPosChanged()
	{
		if (Globals.mainRole == null || _map == null)
		{
			return;
		}
		Transform role = Globals.mainRole.transform;
		Vector3 at = ToMap(role.position);
		if (_player != null)
		{
			_player.transform.localPosition = at;
			_player.transform.localRotation = Quaternion.Euler(0, 0, -role.eulerAngles.y);
		}
		_map.transform.localPosition = -at;
		for (int i = 0; i < _objects.Count; i++)
		{
			if (_objects[i].sprite != null && _objects[i].target != null)
			{
				_objects[i].sprite.transform.localPosition = ToMap(_objects[i].target.transform.position);
			}
		}
		if (_labPos != null)
		{
			_labPos.text = string.Format("{0},{1}", Mathf.RoundToInt(role.position.x), Mathf.RoundToInt(role.position.z));
		}
	}

	// A world position as a place on the picture, measured from its middle.
	Vector3 ToMap(Vector3 world)
	{
		float u = _mapArea.width != 0 ? (world.x - _mapArea.x) / _mapArea.width : 0;
		float v = _mapArea.height != 0 ? (world.z - _mapArea.y) / _mapArea.height : 0;
		return new Vector3((u - 0.5f) * _width, (v - 0.5f) * _height, 0);
	}

	UISprite NewSprite(string name, string spriteName, Color color)
	{
		UISprite sp = NGUITools.AddChild<UISprite>(_map != null ? _map.gameObject : gameObject);
		sp.name = name;
		sp.atlas = _atlas;
		sp.spriteName = spriteName;
		sp.color = color;
		return sp;
	}
}
