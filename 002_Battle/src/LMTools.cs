/*
 * Applies per-scene lighting and camera settings read from a text asset named "lightmap" in the
 * scene's folder. LoadLightmaps clears the current lightmaps and parses key=value lines into
 * ambient color, background color, per-layer cull distances, fog and lightmap texture paths. It
 * applies these to RenderSettings and the main camera, then loads each listed texture. When fog is
 * set, CalculateFarPlaneByFog derives the camera far plane from the fog density.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LMTools {

	public static bool LoadLightmaps(string pathScene)
	{
		Camera camera = Globals.mainCamera;

		// Cleared first, so any early false return leaves the scene with no lightmaps, while fog
		// and camera settings stay as they were.
		LightmapSettings.lightmaps = null;

        if (pathScene.Length <= 0) {
            return false;
        }

		string basename = string.Empty;
		// The mapping sits next to the scene: "Scenes/Battle/field01" gives the basename
		// "Scenes/Battle/", and a path with no slash uses an empty basename.
		int index = pathScene.LastIndexOf('/');
		if (index >= 0) {
			basename = pathScene.Substring(0, index+1);
		}

		TextAsset mapping = Sdk.Tools.Load(basename + "lightmap", null) as TextAsset;
		if (!mapping) {
			return false;
		}

		string[] lines = mapping.text.Split(new char[]{'\r', '\n'},
			StringSplitOptions.RemoveEmptyEntries);
		if (lines.Length <= 0) {
			return false;
		}

		List<string> paths = new List<string>();
		Color ambientColor = Color.white;
		Color backgroundColor = _bgColorDefault;

		// One entry per layer; layers left at 0 use the camera's far plane, and the three defaults
		// below can be overridden by the file.
		float[] layerCullDistances = new float[32];
		layerCullDistances[20] = 20.0f;
		layerCullDistances[19] = 40.0f;
		layerCullDistances[10] = 30.0f;
		
		RenderSettings.fog = false;

		foreach (string line in lines) {
			// Lines starting with '/' are skipped. Keywords are case-insensitive, and values
			// follow '=' or ',', as in fog=<color>,<density>.
			if (line[0] == '/') {
				continue;
			}

			string[] tokens = line.Split(new char[]{'=', ',' }, StringSplitOptions.RemoveEmptyEntries);

			string keyWord = tokens[0].ToLower();
			if ("ambient" == keyWord) {
				ambientColor = NGUIText.ParseColor(tokens[1], 0);
			}
			else if ("lightmap" == keyWord) {							
				paths.Add(tokens[1]);
			}
			else if ("bgcolor" == keyWord) {
				backgroundColor = NGUIText.ParseColor(tokens[1], 0);
			}
			else if ("layersmallobjects" == keyWord) {
				layerCullDistances[20] = float.Parse(tokens[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			else if ("layerbigobjects" == keyWord) {
				layerCullDistances[19] = float.Parse(tokens[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			else if ("layersprites" == keyWord) {
				layerCullDistances[10] = float.Parse(tokens[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			else if ("fog" == keyWord && Application.isPlaying) {
				RenderSettings.fog = true;
				RenderSettings.fogColor = NGUIText.ParseColor(tokens[1], 0);
				RenderSettings.fogMode = FogMode.ExponentialSquared;
				RenderSettings.fogDensity = float.Parse(tokens[2], System.Globalization.CultureInfo.InvariantCulture);
                // Also we update the camera's farClip, see kGoldenRatio-related.
                camera.farClipPlane = CalculateFarPlaneByFog();
                backgroundColor = RenderSettings.fogColor;
            }
        }

		RenderSettings.ambientLight = ambientColor;
        camera.backgroundColor = backgroundColor;
		camera.layerCullDistances = layerCullDistances;


		// Settings are applied even when the file lists no lightmaps, and that still counts as
		// success.
		if (paths.Count <= 0) {
			return true;
		}

		LightmapData[] lightmaps = new LightmapData[paths.Count];
		for (int i = 0; i < paths.Count; ++i)
		{
			LightmapData lightmap = new LightmapData();

            UnityEngine.Object objTex = Sdk.Tools.Load(basename + paths[i], null);
            // Each path is relative to the scene folder; a texture that fails to load leaves a
            // null far map in its slot.
            lightmap.lightmapFar = objTex as Texture2D;
			lightmap.lightmapNear = null;
			lightmaps[i] = lightmap;
		}
		LightmapSettings.lightmaps = lightmaps;
		return true;
	}

    private static Color _bgColorDefault = NGUIText.ParseColor("526f74", 0);

    /// <summary>
    /// Calculates the far plane according to fog settings.
    /// This algorithm is come from OpenGL Specification in *4.1.3 Fog*.
    /// So the default threshold of fog density will be 0.003f, which is
    /// the value we may use when coding.
    /// </summary>
    static private float CalculateFarPlaneByFog()
    {
        // The far plane sits where fog transmittance drops to 1/kGoldenRatio (0.003). For
        // ExponentialSquared that distance is sqrt(ln 333.3)/density, about 2.41/density, so
        // density 0.02 gives about 120.5; LoadLightmaps always reaches that branch.
        if (RenderSettings.fogMode == FogMode.Exponential) {
            return Mathf.Log(kGoldenRatio)
                / RenderSettings.fogDensity;
        }
        else if (RenderSettings.fogMode == FogMode.ExponentialSquared) {
            return Mathf.Sqrt(Mathf.Log(kGoldenRatio))
                / RenderSettings.fogDensity;
        }
        else {
            return RenderSettings.fogEndDistance;
        }
    }

    private const float kGoldenRatio = 1.0f / 0.003f;
}
