/*
 * Interface receiving the dragged GameObject at drag start, during the drag and at drag end.
 */
using UnityEngine;

public interface DragListener {
    void OnMyDrag (GameObject obj);
    void OnMyDragStart (GameObject obj);
    void OnMyDragEnd (GameObject obj);
}
