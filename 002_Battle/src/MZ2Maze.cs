/*
 * Defines the grid that MZ2Block children snap to by rounding values to multiples of _UnitMin or
 * _UnitMinY. It keeps its own local position on that grid, with y pinned to zero.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MZ2Maze : MonoBehaviour
{
    public float _UnitMin = 10;
    public float _UnitMinY = 10;
    public float _MazeScale = 0.2f;
    public string _MazePath = string.Empty;

    void Update()
    {
        Vector3 p = transform.localPosition;

        transform.localPosition = new Vector3(Rounded(p.x), 0, Rounded(p.z));
    }

    /// <summary>
    /// Rounds to the nearest multiple. With _UnitMin 10, 14.9 gives 10 and 15.1 gives 20.
    /// </summary>
    public float Rounded(float f)
    {
        int a = Mathf.RoundToInt(f / _UnitMin);
        return a * _UnitMin;
    }

    public float RoundedY(float f)
    {
        int a = Mathf.RoundToInt(f / _UnitMinY);
        return a * _UnitMinY;
    }
}
