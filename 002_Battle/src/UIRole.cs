using UnityEngine;

/// <summary>
/// Shows one role or pet model inside a screen (the screen's "UI-Role" child), with its shadow and
/// the zone that can be touched to turn it.
/// </summary>
public class UIRole : MonoBehaviour
{
	private GameObject role;
	private GameObject shadow;
	private BoxCollider touchZone;

	/// <summary>
	/// Replaces the shown model with the one at path, placed at pos and scaled by scale.
	/// </summary>
	public GameObject SetUIRole(string path, Vector3 pos, bool isShowShadow, float scale = 100, float shadowScale = 150)
	{
		Clear();
		Object prefab = Resources.Load(path);
		if (prefab == null)
			return null;
		role = (GameObject)Object.Instantiate(prefab);
		role.transform.parent = transform;
		role.transform.localPosition = pos;
		role.transform.localScale = new Vector3(scale, scale, scale);
		Sdk.Tools.setLayerRecursively(role, gameObject.layer);
		if (isShowShadow)
		{
			shadow = new GameObject("Shadow");
			shadow.transform.parent = transform;
			shadow.transform.localPosition = pos;
			shadow.transform.localScale = new Vector3(shadowScale, shadowScale, shadowScale);
		}
		return role;
	}

	public GameObject GetRole()
	{
		return role;
	}

	/// <summary>
	/// The area (centre x, y and size w, h) that takes the drags turning the model.
	/// </summary>
	public void SetTouchZone(float x, float y, float w, float h)
	{
		if (touchZone == null)
			touchZone = gameObject.AddComponent<BoxCollider>();
		touchZone.center = new Vector3(x, y, 0);
		touchZone.size = new Vector3(w, h, 0);
	}

	public void SetRoleAnimation(string animName)
	{
		if (role == null || string.IsNullOrEmpty(animName))
			return;
		Animation anim = role.GetComponentInChildren<Animation>();
		if (anim != null)
			anim.Play(animName);
	}

	public void Show(bool isShow)
	{
		if (role != null)
			role.SetActive(isShow);
	}

	public void ShowShadow(bool isShow)
	{
		if (shadow != null)
			shadow.SetActive(isShow);
	}

	public void Clear()
	{
		if (role != null)
			Destroy(role);
		if (shadow != null)
			Destroy(shadow);
		role = null;
		shadow = null;
	}
}
