/*
 * Runs in edit mode as a one-shot batch editor for an NGUI hierarchy. When _isUpdataNow is set,
 * Update clears it and walks this object and every descendant breadth-first through a queue. Each
 * visited node gets whichever edits the boolean fields enable, such as zeroing local z, changing
 * label depth, scale, outline or gradient, swapping sprite atlases or evening sprite sizes.
 * Objects picked for deletion are only collected during the walk, then destroyed together once the
 * queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;
[ExecuteInEditMode]
public class Ztest : MonoBehaviour
{
    /// <summary>
    /// One-shot trigger: Update sets it back to false before working, so each tick runs a single
    /// pass.
    /// </summary>
    public bool _isUpdataNow = false;
    public bool isSetAll_Z = false;
    public bool isAddClick = false;
    public bool isSetLabelDepth = false;
    public bool isSetFondSize = false;
    public bool isSetLabelOutLine = false;
    public bool isDeleteClipBarFromScrollPanel = false;
    public bool isChangeBg2AtlasTopartAtlas = false;
    public bool isChangeUIToUS = false;
    public bool isAddToUITexture = false;
    public bool isSetUILabelGradientAtFalse = false;
    public bool ResetBtnLabPos = false;
    public bool isAlterUISpriteWHAtEven = false;
    public bool deleteHelper = false;
    public int depthValueOfLab = 10;//退出字一般为10
    public GameObject lab;
    public GameObject btn;
    public int outLine_x = 1;
    public int outLine_y = 1;
    public Color outLineColor = Color.black;
    /// <summary>
    /// With ExecuteInEditMode this also runs in the editor, so ticking the trigger in the inspector
    /// starts a pass.
    /// </summary>
    void Update(){
        if (_isUpdataNow)
        {
            // Objects to destroy. It is filled during the walk and emptied after it, so no
            // transform still waiting in the queue gets destroyed mid-traversal.
            List<GameObject> bgAtlasList1=new List<GameObject>();
            _isUpdataNow = false;
            // Breadth-first queue seeded with this object's own transform, so the root is edited
            // too.
            Queue<Transform> queueList = new Queue<Transform>();
            queueList.Enqueue(gameObject.transform);

            do
            {
                Transform curT = queueList.Dequeue();
                GameObject curObj = curT.gameObject;
                if (isSetAll_Z)
                {
                    curObj.transform.localPosition = new Vector3(curObj.transform.localPosition.x, curObj.transform.localPosition.y, 0f);
                }
				UILabel curObjUiLabel = curObj.GetComponent<UILabel>();
				if (curObjUiLabel != null) {
                    if (isSetLabelDepth)
                    {
                        curObjUiLabel.depth = depthValueOfLab;
                    }

                    if (isSetFondSize) {
                        // Labels whose parent has a UIButton or UIImageButton get scale 0.9, and
                        // every other label gets 0.7.
                        UIButton btn=	curObjUiLabel.transform.parent.GetComponent<UIButton>();
                        UIImageButton uiImageBtn=	curObjUiLabel.transform.parent.GetComponent<UIImageButton>();
                        if (uiImageBtn != null || btn!=null) {
                            curObjUiLabel.transform.localScale=new Vector3(0.9f,0.9f,0.9f);
						} else {
                            curObjUiLabel.transform.localScale=new Vector3(0.7f,0.7f,0.7f);
                        }

                    }
                    if (isSetLabelOutLine) {
                        // Exact float match on 0.7. With isSetFondSize also on, only labels that
                        // the non-button branch has just scaled, or that were already at 0.7, can
                        // get an outline.
                        if(curObjUiLabel.transform.localScale.x==0.7f && curObjUiLabel.transform.localScale.y==0.7f ){
                            // Only plain white labels with no existing effect are changed. Others
                            // keep their style.
                            if (curObjUiLabel.effectStyle == UILabel.Effect.None && curObjUiLabel.color==Color.white) {
                                curObjUiLabel.effectStyle = UILabel.Effect.Outline;
                                curObjUiLabel.effectColor = outLineColor;
                                curObjUiLabel.drawingDimensions.Set(1f,1f, curObjUiLabel.drawingDimensions.z, curObjUiLabel.drawingDimensions.w);
                            }
                        }
                                }
                    if (isSetUILabelGradientAtFalse) {
                        curObjUiLabel.applyGradient=false;
                            }
                        }
                if (isDeleteClipBarFromScrollPanel) {
                            }
                if (isChangeBg2AtlasTopartAtlas) {
                    UISprite sp = curObj.GetComponent<UISprite>();
                    if (sp != null) {
                        // Sprites using the atlas named Atlas-Bg2 are switched to the loaded UI
                        // parts atlas.
                        if (sp.atlas.name.Equals("Atlas-Bg2")) {
                            UIAtlas topAtlas = Sdk.Tools.Load("UI/Atlas-GUI/Atlas-UI-Parts", typeof(UIAtlas)) as UIAtlas;
                            sp.atlas=	topAtlas;
                            //修改或添加Sliced类型属性
                            if (sp.spriteName.Equals("menubg_pub11")) {
                                sp.type=UIBasicSprite.Type.Advanced;
                                sp.leftType = UIBasicSprite.AdvancedType.Tiled;
                                sp.rightType = UIBasicSprite.AdvancedType.Tiled;
                                sp.topType = UIBasicSprite.AdvancedType.Tiled;
                                sp.bottomType = UIBasicSprite.AdvancedType.Tiled;
                                sp.centerType = UIBasicSprite.AdvancedType.Tiled;
                            }
                            if (sp.spriteName.Equals("menubg_pub02")) {
                                // drawingDimensions holds left, bottom, right and top. This keeps
                                // sprites at most 450 wide and 600 tall: 400 by 500 is collected,
                                // 500 by 500 is not.
                                if (sp.drawingDimensions.w-sp.drawingDimensions.y<=600 && sp.drawingDimensions.z-sp.drawingDimensions.x<=450 ) {
                                    bgAtlasList1.Add(curObj);
                                }
                        }
                    }
                }

                    }
                if (isChangeUIToUS) {
                    }
                if (isAddToUITexture) {
                    // Only prints a one-entry JSON object for each visited node. The hierarchy is
                    // not changed.
                    Dictionary<string,object> returnJson=TinyJSON.JSON.MakeDictionary();
                    returnJson["keyname"]=1;
                    Sdk.Print.printString("returnJson =>"+TinyJSON.JSON.ToJson(returnJson, false));
                }
                if (isAlterUISpriteWHAtEven) {
					UISprite uiSprite=curObj.GetComponent<UISprite>();
					if (uiSprite != null) {
						bool disableStyleIsClice=false;
                        // Logs the scene path of sprites whose atlas sprite cannot be found.
                        if(uiSprite.GetAtlasSprite()==null)
                        {
                             Debug.LogError(Sdk.Tools.getFullpathScene(uiSprite.transform));
                        }

						// A Sliced sprite within one pixel of its atlas sprite on both axes
						// becomes Simple. A 101x60 widget against a 100x60 atlas sprite passes,
						// but 102x60 does not.
						if (uiSprite.GetAtlasSprite() != null
							&& uiSprite.width+1 >= uiSprite.GetAtlasSprite().width && uiSprite.GetAtlasSprite().width>=uiSprite.width-1 
							&& uiSprite.height+1>=uiSprite.GetAtlasSprite().height && uiSprite.GetAtlasSprite().height>=uiSprite.height-1
							&& uiSprite.type==UISprite.Type.Sliced) {
							uiSprite.type=UIBasicSprite.Type.Simple;
							disableStyleIsClice=true;
						}

						if (disableStyleIsClice) {
							// Pixel-perfect resets the now Simple sprite to its atlas sprite's own
							// size.
							uiSprite.MakePixelPerfect();
						} else {
							if (uiSprite.type == UISprite.Type.Sliced || uiSprite.type == UISprite.Type.Advanced) {
                                // Other Sliced or Advanced sprites round odd sizes up to even, so
                                // 101x75 becomes 102x76.
                                uiSprite.width = (uiSprite.width%2==0)?uiSprite.width:uiSprite.width+1;
                                uiSprite.height =(uiSprite.height%2==0)?uiSprite.height:uiSprite.height+1;
							}
							
						}
					}
                }
                if (ResetBtnLabPos && curObj != null && curObj.GetComponent<UIImageButton>() != null)
                {

                    // Only the first child holding a UILabel is moved to local y 3, because the
                    // loop breaks after it.
                    for (int i = 0; i < curObj.transform.childCount; i++)
                    {
                        Transform child = curObj.transform.GetChild(i);
                        if (child.GetComponent<UILabel>() != null)
                        {
                            child.localPosition = new Vector3(child.localPosition.x, 3, child.localPosition.z);
                            break;
                        }
                    }
                }
                if (deleteHelper) {
                }

				// Children join the back of the queue, so the tree is handled level by level.
				foreach(Transform T in curT){
					queueList.Enqueue(T);
				}




            } while (queueList.Count > 0);

            // Deferred deletion of the small menubg_pub02 sprites collected above.
            for (int i=0; i<bgAtlasList1.Count; i++ ) {
				DestroyImmediate(bgAtlasList1[i]);
            }

		}
        
    }

}
