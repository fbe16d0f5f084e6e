// Stand-in for the NGUI toolkit: a panel holds its depth, alpha and clipping; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;
	public UIDrawCall.Clipping clipping;
	public Vector2 clipSoftness;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
	public BetterList<UIDrawCall> drawCalls = new BetterList<UIDrawCall>();

	public float width { get { return baseClipRegion.z; } }

	public Vector2 GetViewSize() { return new Vector2(baseClipRegion.z, baseClipRegion.w); }

	public void Refresh() { }
}
