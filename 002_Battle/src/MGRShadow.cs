/*
 * Keeps a flat shadow under each registered character and repositions it every LateUpdate. Awake
 * builds the static _PfbShadow only while it is null, so later instances reuse it, then creates a
 * Shadows root under this object. AddCaster clones that prefab under the root, tints it with
 * _Color and records the caster's pelvis, RoleShadow and optional MySprite. LateUpdate drops
 * destroyed casters, copies each caster's active state onto its shadow, and places the shadow by a
 * downward raycast or at the caster root's height.
 */
using UnityEngine;
using System.Collections.Generic;
using Sdk;

//---------------------------------------------------------------------------
public class MGRShadow : MonoBehaviour
{
    private Transform _Root;
    public Color _Color = Color.black;

    private struct Caster
    {
        public GameObject	caster;
        public MySprite		msprite;
        public RoleShadow	rs;
        public GameObject 	shadow;
        public GameObject 	pelvis;
        /// <summary>
        /// When true, LateUpdate raycasts to find the ground height. It starts false and is changed
        /// through EnableShadowCast.
        /// </summary>
        public bool 		cast;
    }

    private List<Caster> _Casters = new List<Caster>();

    //---------------------------------------------------------------------------
    void Awake()
    {
        if (null == _PfbShadow)
        {
            Material mat = new Material( MGRBundles.FindShader(".Shaders/Particles/Alpha") );
            mat.mainTexture = Sdk.Tools.Load("P1/Textures/Dot", null) as Texture2D;

            _PfbShadow = Sdk.Tools.Load("P1/Maps/Plane1x1/Plane1x1", null) as GameObject;
            _PfbShadow.renderer.material = mat;
        }

        GameObject go = new GameObject("Shadows");
        _Root = go.transform;

        Sdk.Tools.Attach(_Root, this.transform);
    }
    private static GameObject _PfbShadow = null;

    //---------------------------------------------------------------------------
    private void SetShadowColor( GameObject obj, Color clr )
    {
        // MeshFilter.mesh gives this object its own mesh instance, so tinting one shadow leaves
        // the prefab and the other shadows unchanged.
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;

        // The new array is sized like the mesh's existing colours and filled with clr. A mesh
        // without vertex colours gets an empty array.
        Color[] colors = new Color[mesh.colors.Length];
        int count = colors.Length;
        for (int i = 0; i < count; ++i)
        {
            colors[i] = clr;
        }

        mesh.colors = colors;
    }
    //---------------------------------------------------------------------------
    public void EnableShadowCast(GameObject caster, bool bEnabled)
    {
        int index = _Casters.FindIndex(x => caster == x.caster);
        if (index >= 0)
        {
            Caster data = _Casters[index];
            data.cast = bEnabled;
            // Caster is a struct, so the changed copy must be stored back.
            _Casters[index] = data;
        }
    }
    //---------------------------------------------------------------------------
    public GameObject AddCaster(GameObject caster)
    {
        int index = _Casters.FindIndex(x => caster == x.caster);
        // A repeated call for the same caster returns its existing shadow instead of creating
        // another.
        if (index >= 0)
        {
            return _Casters[index].shadow;
        }

        Caster data;

        data.caster = caster;
        data.rs = caster.GetComponent<RoleShadow>();
        data.cast = false;
        data.pelvis = Tools.findObjInChildrenNameContains(caster, "Pelvis");
        data.msprite = null;

        Games.MySpriteLink link = caster.GetComponent<Games.MySpriteLink>();
        if (link != null)
        {
            data.msprite = link.MySprite;
        }
        data.shadow = UnityEngine.Object.Instantiate(_PfbShadow) as GameObject;
        data.shadow.transform.parent = _Root;
        data.shadow.name = caster.name;
        SetShadowColor(data.shadow, _Color);
        _Casters.Add(data);

        return data.shadow;
    }
	//---------------------------------------------------------------------------
	public GameObject GetShadow( GameObject caster )
	{
		int idx = _Casters.FindIndex( x => caster == x.caster );
		if(idx>=0)
		{
			return _Casters[idx].shadow;
		}
		return null;
	}
	//---------------------------------------------------------------------------
    public void DelCaster(RoleShadow rs)
    {
        // The lookup key is the RoleShadow's GameObject, which matches the caster that AddCaster
        // stored.
        GameObject caster = rs.gameObject;

        int index = _Casters.FindIndex(x => caster == x.caster);
        if (index >= 0)
        {
            UnityEngine.Object.Destroy(_Casters[index].shadow);
            _Casters.RemoveAt(index);
        }
    }
    //---------------------------------------------------------------------------
    public void LateUpdate()
    {
        Camera camera = Globals.mainCamera;

        int count = _Casters.Count;
        // Walks backward so that removing a destroyed caster does not skip the next entry.
        for (int i = count - 1; i >= 0; i--)
        {
            Caster data = _Casters[i];

            if (null == data.caster)
            {
                _Casters.RemoveAt(i);
                continue;
            }

            // Hides the shadow until the MySprite has loaded its real model. Casters without a
            // MySprite skip this check.
            if (data.msprite != null && !data.msprite.IsLoadRealModel)
            {
                if (data.shadow.activeSelf == true)
                {
                    data.shadow.SetActive(false);
                }

                continue;
            }

            GameObject caster;
            Transform shadow;

            caster = data.caster;
            if (caster.activeSelf != data.shadow.activeSelf)
            {
                data.shadow.SetActive(caster.activeSelf);
            }

            if (false == caster.activeSelf)
            {
                continue;
            }

            Vector3 pos = caster.transform.position;

            shadow = data.shadow.transform;

            float offset = data.rs._Offset;

            GameObject pelvis = data.pelvis;
            // With casting off and no pelvis found, the shadow sits at the caster root, raised by
            // the RoleShadow offset.
            if (!data.cast && null == pelvis)
            {
                shadow.localPosition = pos + Vector3.up * offset;
                continue;
            }

            if (data.cast)
            {
                if (null != pelvis)
                {
                    pos = pelvis.transform.position;
                }

                // The ray starts 10 units above the pelvis, or the root, and is cast down up to
                // 10000 units against layer mask 256. For example, a pelvis at y 1.2 casts from
                // 11.2, and a hit at 0 with offset 0.05 gives 0.05.
                pos.y = pos.y + 10.0f;

                RaycastHit hit;

                if (Physics.Raycast(pos, -Vector3.up, out hit, 10000, 256))
                {
                    pos.y = hit.point.y;
                }
                else
                {
                    // Without a ground hit the shadow is placed at -2000 plus the offset.
                    pos.y = -2000.0f;
                }

                pos.y = pos.y + offset;

                shadow.rotation.Set(0.7071068F, 0.0f, 0.0f, -0.7071068F);

                shadow.localPosition = pos;
            }
            else
            {
                // Takes X and Z from the pelvis and the height from the caster root plus the
                // offset.
                Vector3 u = pelvis.transform.position;
                u.y = pos.y + offset;
                shadow.localPosition = u;
            }
        }
    }    
}
