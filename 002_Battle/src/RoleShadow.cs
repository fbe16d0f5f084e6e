/*
 * Gives a character model a ground shadow and lets it swap between its own shaders and gray ones.
 * Awake registers the object with the global shadow manager and records each child renderer's
 * shader name. Start fetches or creates the shadow object, places it under the model and tints
 * every recorded material with the ambient light. UseGrayShader and RestoreShader work only on the
 * renderers recorded in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleShadow : MonoBehaviour
{
    /// <summary>
    /// Maps each child renderer to the shader name it had in Awake. RestoreShader looks shaders up
    /// again by these names.
    /// </summary>
    Dictionary<Renderer, string> _Renderers = null;
    public float _Size = 1.0f;
    public float _Offset = 0.0275f;

    void OnDestroy()
    {
        if (Globals.mgrShadow)
        {
            Globals.mgrShadow.DelCaster(this);
        }
    }

    void Awake()
    {
        if (Globals.mgrShadow)
        {
            Globals.mgrShadow.AddCaster(gameObject);
        }
        _Renderers = new Dictionary<Renderer, string>();
        var rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            // Reading Renderer.material gives this renderer its own material instance, so later
            // color and shader changes affect only this model.
            Material mt = r.material;
            _Renderers[r] = mt.shader.name;
        }
    }

    public void DelCaster(RoleShadow rs)
    {
        Globals.mgrShadow.DelCaster(rs);
    }

    public GameObject getShadow()
    {
        return Globals.mgrShadow.GetShadow(gameObject);
    }

    void Start()
    {
        if (Globals.mgrShadow)
        {
            GameObject go = Globals.mgrShadow.GetShadow(gameObject);
            // AddCaster is called again when no shadow exists yet, and its return value becomes
            // the shadow object.
            if (null == go)
            {
                go = Globals.mgrShadow.AddCaster(gameObject);
            }
            if (go)
            {
                // Only x and y are scaled by _Size, with z kept at 1. The shadow sits _Offset
                // (0.0275 by default) above the model's origin.
                go.transform.localScale = new Vector3(_Size, _Size, 1.0f);
                go.transform.position = this.transform.position + Vector3.up * _Offset;
            }
        }
        UpdateSkinColor(RenderSettings.ambientLight);
    }

    public void UpdateSkinColor(Color clr)
    {
        foreach (KeyValuePair<Renderer, string> kv in _Renderers)
        {
            kv.Key.material.color = clr;
        }
    }

    public void RestoreShader()
    {
        foreach (KeyValuePair<Renderer, string> kv in _Renderers)
        {
            kv.Key.material.shader = MGRBundles.FindShader(kv.Value);
        }
        UpdateSkinColor(RenderSettings.ambientLight);
    }

    public void UseGrayShader()
    {
        foreach (KeyValuePair<Renderer, string> kv in _Renderers)
        {
            string shName = kv.Value;
            // Matching ignores case. For example, "X/TexCutoff2Side" matches both tests and maps
            // to ".Shaders/Gray/TexCutoff2Side", while a name matching neither maps to
            // ".Shaders/Gray/TexOnly".
            bool c = (shName.IndexOf("cutoff", System.StringComparison.OrdinalIgnoreCase) >= 0);
            bool s = (shName.IndexOf("2side", System.StringComparison.OrdinalIgnoreCase) >= 0);
            string path = ".Shaders/Gray/";
            if (c)
            {
                path += s ? "TexCutoff2Side" : "TexCutoff";
            }
            else
            {
                path += s ? "TexOnly2Side" : "TexOnly";
            }
            Shader sh = MGRBundles.FindShader(path);
            // If the gray shader is not found, that renderer keeps its current shader.
            if (null != sh)
            {
                kv.Key.material.shader = sh;
            }
        }
    }

    public void EnableAllEmitters(bool bEnable)
    {
        ParticleSystem[] ps = GetComponentsInChildren<ParticleSystem>();
        foreach (var p in ps)
        {
            p.enableEmission = bEnable;
        }
    }
}
