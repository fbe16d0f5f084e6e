/*
 * Keeps one floating name label per character on this UIPanel and moves them every camera
 * pre-cull. Awake publishes the instance in Globals.mgrNames and adds it, as a
 * USCameraEventInterface, to the camera event proxy found among its parents. AddRole, DelRole,
 * ShowLabel, SetLabelSize and GetLabel find entries in _Labels by their owner GameObject. Label is
 * a struct, so any change to its fields must be written back into the list.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIPanel))]
public class MGRNames : MonoBehaviour, USCameraEventInterface
{
    /// <summary>
    /// This is the target font size; dividing it by the font's default size gives the label scale.
    /// </summary>
    public float _labelSize = 18;

    public struct Label
    {
        public GameObject owner;
        public UILabel label;
        public CharacterController cc;
        public bool visible;

        public void	SetActive(bool bActive)
        {
            if (bActive != label.gameObject.activeSelf)
            {
                label.gameObject.SetActive(bActive);
            }
        }



        /// <summary>
        /// Returns whether the owner's controller projects inside a screen window with a 20-unit
        /// margin, after dividing out the game's screen scale. A z below 1 means the point is
        /// behind the camera or too close to it.
        /// </summary>
        public bool front( Camera cam )
        {
            Vector3 pos = cam.WorldToScreenPoint( cc.transform.position );

            if (pos.z < 1.0f)
            {
                return false;
            }
            
            pos.x /= Sdk.Tools._GameScreenWidthScale;
            if (pos.x < -20.0f || pos.x > 820.0f)
            {
                return false;
            }
            
            pos.y /= Sdk.Tools._GameScreenHeightScale;
            if (pos.y > 500.0f || pos.y < -20.0f)
            {
                return false;
            }

            return true;
        }
    }
    private List<Label> _Labels = new List<Label>();
    //---------------------------------------------------------------------------------------------------
    void Awake()
    {
        Globals.mgrNames = this;
        
        Globals.guiCamEventProxy = NGUITools.FindInParents<USCameraEventProxy>(this.gameObject);
        Globals.guiCamEventProxy.AddObject(this);
    }
    //---------------------------------------------------------------------------------------------------
    public void Clear()
    {
        List<Transform> list = Sdk.Tools.getChildList(this.transform);

        foreach (Transform t in list)
        {
            // Destroys every child at once, including any that are not tracked in _Labels.
            UnityEngine.Object.DestroyImmediate(t.gameObject);
        }

        _Labels.Clear();
    }
    //---------------------------------------------------------------------------------------------------
    public void AddRole(GameObject obj)
    {
        int index = _Labels.FindIndex(x => obj == x.owner);

        if (index < 0)
        {
            string name = obj.name.Trim();
            // An owner whose trimmed name is empty gets no label.
            if( name.Length <= 0)
            {
                return;
            }

            Label label;
            label.owner = obj;
            label.label = NGUITools.AddChild<UILabel>(this.gameObject);
            label.label.bitmapFont = Globals.uiFont;
            label.label.fontSize = Globals.uiFont.defaultSize;
            label.label.effectStyle = UILabel.Effect.Outline;
            label.label.effectColor = Color.black;
            label.label.depth = 5;
            label.label.overflowMethod = UILabel.Overflow.ResizeFreely;
            label.label.text = name;
            
            // For example, a _labelSize of 18 and a default font size of 24 give 0.75, which is
            // then multiplied by each axis's screen scale.
            float scale = _labelSize / (float)Globals.uiFont.defaultSize;
            Vector3 lablescale = Vector3.one;
            lablescale.Set(scale * Sdk.Tools._GameScreenWidthScale, scale * Sdk.Tools._GameScreenHeightScale, 1);
            label.label.transform.localScale = lablescale;

            label.cc = obj.GetComponent<CharacterController>();
            label.visible = true;

            _Labels.Add(label);
        }
    }
    //---------------------------------------------------------------------------------------------------
    public void DelRole(GameObject obj)
    {
        int index = _Labels.FindIndex(x => obj == x.owner);
        if (index >= 0)
        {
            // Destroy is deferred until the end of the frame, but the entry leaves the list right
            // away.
            UnityEngine.Object.Destroy(_Labels[index].label.gameObject);
            _Labels.RemoveAt(index);
        }
    }
    //---------------------------------------------------------------------------------------------------
    public UILabel GetLabel(GameObject obj)
    {
        int index = _Labels.FindIndex(x => obj == x.owner);
        if (index >= 0)
        {
            return _Labels[index].label;
        }

        return null;
    }

    public void SetLabelSize(GameObject obj, float size)
    {
        int index = _Labels.FindIndex(x => obj == x.owner);
        if (index >= 0)
        {
            float scale = size / (float)Globals.uiFont.defaultSize;
            Vector3 lablescale = Vector3.one;
            lablescale.Set(scale * Sdk.Tools._GameScreenWidthScale, scale * Sdk.Tools._GameScreenHeightScale, 1);

            _Labels[index].label.transform.localScale = lablescale;
        }
    }
    //---------------------------------------------------------------------------------------------------
    public void ShowLabel(GameObject obj,bool bShow)
    {
        int index = _Labels.FindIndex(x => obj == x.owner);
        if (index >= 0) 
        {
            Label label = _Labels[index];
            label.SetActive( bShow );
            label.visible = bShow;
            // Stores the changed copy back, because Label is a struct.
            _Labels[index] = label;
        }
    }

	void OnDisable()
	{
		foreach(Label label in _Labels)
		{
			label.SetActive( false );
		}
	}

    /// <summary>
    /// Does nothing while the object is inactive, while the game is loading or while no labels
    /// exist. Every path returns true.
    /// </summary>
    public bool OnCameraPreCull()
    {
        if (false == gameObject.activeInHierarchy || Games.Game.isLoading)
        {
            return true;
        }

        if (0 >= _Labels.Count)
        {
            return true;
        }

        int count = _Labels.Count;
        // Walks backward so that RemoveAt does not shift entries that have not been visited yet.
        // Owners destroyed elsewhere compare equal to null and are dropped here.
        for (int i = count - 1; i >= 0; i--)
        {
            if (null == _Labels[i].owner)
            {
                _Labels.RemoveAt(i);
                continue;
            }

            Label label1 = _Labels[i];

            // Visibility is recomputed from front() alone on each pass, not from the visible flag.
            // SetActive acts on the shared label object, so the copy need not be stored back.
            label1.SetActive(_Labels[i].front(Globals.mainCamera));

            UILabel label;
            CharacterController cc;
            Vector3 p;

            label = _Labels[i].label;

            if (label.gameObject.activeSelf)
            {
                cc = _Labels[i].cc;
                // The anchor sits 1.2 times the controller height above the owner's origin in its
                // local space. It is converted to screen coordinates and used directly as the
                // label's local position.
                p = cc.transform.TransformPoint(Vector3.up * cc.height * 1.2f);
                p = Globals.mainCamera.WorldToScreenPoint(p);

                label.transform.localPosition = p;
                // Nearer labels get a higher depth and draw on top. For example, z 5 gives -5000
                // and z 10 gives -10000.
                label.depth = -((int)(p.z * 1000.0f));
            }
        }

        return true;
    }
}
