/*
 * NGUI texture widget that carries a second texture and, before the GUI camera culls, sets it as
 * _SecondTex on each draw call of its panel whose main texture and shader match its own. It
 * registers with Globals.guiCamEventProxy only while playing and enabled, and Awake looks up the
 * panel only while playing.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Extra/UITexture with 2 Textures")]
public class USTexture2 : UITexture, USCameraEventInterface {
	[SerializeField][HideInInspector] Texture mTexture2nd;
	UIPanel _panel;
	
	public bool OnCameraPreCull(){
        // 遍历panel的绘制节点，在第二层Texture背景之前，替换掉Texture2，以改变渲染方式
        for(int i = 0; i < _panel.drawCalls.size; i++)
        {
            UIDrawCall dc = _panel.drawCalls[i];
            if(dc.mainTexture == mainTexture && dc.shader == shader)
            {
                dc.dynamicMaterial.SetTexture("_SecondTex", mTexture2nd);
            }
        }
		return true;
	}
	
	void OnEnable()
	{
		if( Application.isPlaying && null != Globals.guiCamEventProxy ){
			Globals.guiCamEventProxy.AddObject(this);
		}
	}
	
	void OnDisable()
	{
		if( Application.isPlaying && null != Globals.guiCamEventProxy ){
			Globals.guiCamEventProxy.DelObject(this);
		}
	}
	
	void Awake()
	{
		if( Application.isPlaying )
			_panel = NGUITools.FindInParents<UIPanel>(transform);
	}	
}
