/*
 * Drives a floating quest marker: it turns toward the main camera about the vertical axis and bobs
 * on a sine wave. In yellow, it also moves a glow child toward the camera and pulses its alpha.
 * Awake disables the component, and visibility callbacks switch it on and off, so LateUpdate runs
 * only while the marker is on screen.
 */
using UnityEngine;

public class QuestMark : MonoBehaviour {
	public enum QuestMarkColor
	{
		kMCGray,
		kMCYellow,
	}

	public  float 				_ampFloat;
	public  float 				_spdFloat;
	public	float				_aphFrom;
	public	float				_aphTo;
	public	float				_aphSpeed;
	public	float				_lookatOffset;

	private	Vector3				_posBirth;
	private Vector3				_posGlowBirth;

	private Transform			_glow;
	private Mesh				_glowMesh;

	private	float				_time;
	private QuestMarkColor		_markColorType = QuestMarkColor.kMCGray;
	private Color				_clrGlow;
	private Color[]				_colors;

	/// <summary>
	/// Takes the current local position as the centre of the bob and restarts the wave; call it
	/// again after moving the marker.
	/// </summary>
	public void Restart()
	{
		_posBirth = transform.localPosition;
		_time = 0;
	}

	/// <summary>
	/// The initial colour is gray, so a first call with gray changes nothing and the mesh keeps its
	/// authored colours. Every vertex gets the same colour, and gray also hides the glow.
	/// </summary>
	public void SetMarkColor(QuestMarkColor colorType)
	{
		if(_markColorType != colorType)
		{
			_markColorType = colorType;
			Color clr = (colorType == QuestMarkColor.kMCGray ? new Color(0.75f, 0.75f, 0.75f, 1.0f) : new Color(0.8f, 0.65f, 0.0f, 1.0f));
			Mesh ms = GetComponent<MeshFilter>().mesh;
			int count = ms.vertexCount;
			Color[] colors = new Color[count];
			for(int i = 0; i < count; i++)
			{
				colors[i] = clr;
			}
			ms.colors = colors;
			if(colorType == QuestMarkColor.kMCGray)
			{
				_clrGlow = Color.clear;
				_glow.renderer.enabled = false;
			}
			else if(colorType == QuestMarkColor.kMCYellow)
			{
				// Dividing by 255 gives (1,1,0,1), an opaque yellow.
				_clrGlow = new Color(255, 255, 0, 255) / 255;
				_glow.renderer.enabled = true;
			}
		}
	}

	void Awake()
	{
		enabled = false;
		// The glow must be the first child, and it needs a MeshFilter.
		_glow = transform.GetChild(0);
		_posGlowBirth = _glow.localPosition;
		_glowMesh = _glow.GetComponent<MeshFilter>().mesh;
		_colors = new Color[_glowMesh.vertexCount];
		Restart();
	}

	void OnBecameVisible()
	{
		enabled = true;
	}
	
	void OnBecameInvisible()
	{
		enabled = false;
	}

	void LateUpdate()
	{
		Vector3 pos;
		if(null != Globals.mainCamera)
		{
			Vector3 tarPos = Globals.mainCamera.transform.position;
			// Giving the target the marker's own height limits the turn to the vertical axis.
			tarPos.y = transform.position.y;
			transform.LookAt(tarPos);
			if(_markColorType != QuestMarkColor.kMCGray)
			{
				tarPos = Globals.mainCamera.transform.position;
				pos = transform.TransformPoint(_posGlowBirth);
				// Places the glow _lookatOffset units from its start point along the line toward
				// the camera.
				_glow.position = pos + (tarPos - pos).normalized * _lookatOffset;
				_glow.transform.LookAt(tarPos);
			}
		}
		_time += Time.deltaTime;

		pos = transform.localPosition;
		// Moves y by up to _ampFloat around the start height; x and z are left as they are.
		pos.y = _posBirth.y + Mathf.Sin(_time * _spdFloat) * _ampFloat;
		transform.localPosition = pos;

		if(_markColorType != QuestMarkColor.kMCGray)
		{
			// Mathf.Lerp clamps t to 0..1, so during the negative half of the sine wave the alpha
			// rests at _aphFrom.
			_clrGlow.a = Mathf.Lerp(_aphFrom, _aphTo, Mathf.Sin(_time * _aphSpeed));
			UpdateMesh(_clrGlow);
		}
	}

	/// <summary>
	/// Reuses the _colors buffer allocated in Awake, which has one slot per glow vertex.
	/// </summary>
	private void UpdateMesh(Color clr)
	{
		for(int i = 0, k = _glowMesh.vertexCount; i < k; i++)
		{
			_colors[i] = clr;
		}
		_glowMesh.colors = _colors;
	}
}
