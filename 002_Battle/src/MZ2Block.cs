/*
 * Snaps this object's local position to the grid of the nearest MZ2Maze above it in the hierarchy
 * every frame, even in the editor. It uses the maze's horizontal step for x and z and its vertical
 * step for y, and draws green guide lines while the object is selected.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MZ2Block : MonoBehaviour
{
    void Update()
    {
        MZ2Maze maze = NGUITools.FindInParents<MZ2Maze>(transform);

        if (null != maze)
        {
            Vector3 pos = transform.localPosition;
            pos.x = maze.Rounded(pos.x);
            pos.y = maze.RoundedY(pos.y);
            pos.z = maze.Rounded(pos.z);
            transform.localPosition = pos;
        }
    }

    void OnDrawGizmosSelected()
    {
        MZ2Maze maze = NGUITools.FindInParents<MZ2Maze>(transform);

        if (null != maze)
        {
            Gizmos.color = Color.green;
            // Each line runs 50 grid steps either way from the object; with _UnitMin 10 that is
            // 500 units to each side.
            Gizmos.DrawLine(transform.position + Vector3.right * maze._UnitMin * 50f,
                transform.position - Vector3.right * maze._UnitMin * 50f);
            Gizmos.DrawLine(transform.position + Vector3.forward * maze._UnitMin * 50f,
                transform.position - Vector3.forward * maze._UnitMin * 50f);
        }
    }
}
