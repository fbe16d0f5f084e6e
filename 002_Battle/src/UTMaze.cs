/*
 * Builds a root object named "Maze" from a line-based text asset. block and prop lines instantiate
 * prefabs as children at parsed transforms; unit, unitY and scale lines fill fields on an MZ2Maze
 * component; a maze line sets the root position. Returns null when the asset can't be loaded or
 * its text is empty. In play mode the MZ2Block and MZ2Prop components are stripped from each
 * instance, and the root's MZ2Maze is removed after its scale is applied to the root.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 迷宫方块管理器。
/// </summary>
public class UTMaze
{
	/// <summary>
	/// 根据迷宫文本创建迷宫方块组。
	/// </summary>
	/// <param name="mazePath">迷宫方块组文本路径。</param>
	public static GameObject LoadMaze2(string mazePath)
	{
		TextAsset mTemp = Sdk.Tools.Load(mazePath) as TextAsset;
		if (null == mTemp) return null;
		string mText = mTemp.text;
        if (mText.Length <= 0) return null;
        GameObject mGameObject = new GameObject("Maze");
        MZ2Maze mMazeData = mGameObject.AddComponent<MZ2Maze>();
        // Splitting on both CR and LF with empty entries removed gives one entry per line for CRLF
        // or LF files and drops blank lines.
        string[] mBlockArray = mText.Split(new char[] { '\x000d', '\x000a' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string mBlockString in mBlockArray)
		{
			if (mBlockString.StartsWith("block="))
			{
				// The key becomes its own token, so "block=path,x,y,z,d" yields 6 tokens; any
				// other count skips the line silently, as does a prefab that fails to load.
				string[] mValueArray = mBlockString.Split(new char[] { ',', '=' }, StringSplitOptions.RemoveEmptyEntries);
				if (6 == mValueArray.Length)
				{
					GameObject mBlockObject = Sdk.Tools.Load(mValueArray[1]) as GameObject;
					if (null != mBlockObject)
					{
						GameObject mInstance = GameObject.Instantiate(mBlockObject) as GameObject;
						// The MZ2Block component is removed from the copy only in play mode; in
						// the editor it stays.
						if (Application.isPlaying) GameObject.DestroyImmediate(mInstance.GetComponent<MZ2Block>());
						// Blocks supply only x, y, z and d. The slots props read as r and p get 0,
						// and w, h, t get 1.
						Sdk.Tools.Attach(mInstance.transform,mGameObject.transform, 
							float.Parse(mValueArray[2], CultureInfo.InvariantCulture),//x
							float.Parse(mValueArray[3], CultureInfo.InvariantCulture),//y
							float.Parse(mValueArray[4], CultureInfo.InvariantCulture),//z
							0, 
							float.Parse(mValueArray[5], CultureInfo.InvariantCulture),//d
							0,
							1,1,1
						);
					}
				}
			}
			else if (mBlockString.StartsWith("prop="))
			{
				string[] mValueArray = mBlockString.Split(new char[] { ',', '=' }, StringSplitOptions.RemoveEmptyEntries);
				// Props need 12 tokens: the key, the prefab path, the instance name, then nine
				// numbers passed to Attach in order.
				if (12 == mValueArray.Length)
				{
					GameObject mBlockObject = Sdk.Tools.Load(mValueArray[1]) as GameObject;
					if (null != mBlockObject)
					{
						GameObject mInstance = GameObject.Instantiate(mBlockObject) as GameObject;
                        if (Application.isPlaying) GameObject.DestroyImmediate(mInstance.GetComponent<MZ2Prop>());
						Sdk.Tools.Attach(mInstance.transform, mGameObject.transform,
                            float.Parse(mValueArray[3], CultureInfo.InvariantCulture),//x
                            float.Parse(mValueArray[4], CultureInfo.InvariantCulture),//y
                            float.Parse(mValueArray[5], CultureInfo.InvariantCulture),//z
                            float.Parse(mValueArray[6], CultureInfo.InvariantCulture),//r
                            float.Parse(mValueArray[7], CultureInfo.InvariantCulture),//d
                            float.Parse(mValueArray[8], CultureInfo.InvariantCulture),//p
                            float.Parse(mValueArray[9], CultureInfo.InvariantCulture),//w
                            float.Parse(mValueArray[10], CultureInfo.InvariantCulture),//h
                            float.Parse(mValueArray[11], CultureInfo.InvariantCulture)//t
                        );
						mInstance.name = mValueArray[2];//名称
					}
				}
			}
			else if (mBlockString.StartsWith("unit="))
            {
				// float.Parse throws on bad text, which stops the
				// whole load.
				mMazeData._UnitMin = float.Parse(mBlockString.Substring("unit=".Length), CultureInfo.InvariantCulture);
			}
			else if (mBlockString.StartsWith("unitY="))
            {
                // A "unitY=" line never matches the earlier "unit=" test, because its fifth
                // character is 'Y', not '='.
                mMazeData._UnitMinY = float.Parse(mBlockString.Substring("unitY=".Length), CultureInfo.InvariantCulture);
            }
			else if (mBlockString.StartsWith("scale="))
            {
				mMazeData._MazeScale = float.Parse(mBlockString.Substring("scale=".Length), CultureInfo.InvariantCulture);
			}
			else if (mBlockString.StartsWith("maze="))
            {
				string[] mValueArray = mBlockString.Split(new char[] { '=', ',' }, StringSplitOptions.RemoveEmptyEntries);
				// "maze=x,y,z" yields 4 tokens and sets the root's position; other counts are
				// ignored.
				if (4 == mValueArray.Length)
                {
					mGameObject.transform.position = new Vector3(float.Parse(mValueArray[1], CultureInfo.InvariantCulture), float.Parse(mValueArray[2], CultureInfo.InvariantCulture), float.Parse(mValueArray[3], CultureInfo.InvariantCulture));
				}
			}
        }
        if (Application.isPlaying)
        {
            // The scale is read before DestroyImmediate removes the component that holds it.
            float vScale = mMazeData._MazeScale;
            GameObject.DestroyImmediate(mGameObject.GetComponent<MZ2Maze>());
            mGameObject.transform.localScale = Vector3.one * vScale;
        }
        return mGameObject;
    }
}
