/*
 * Reports each drag event as up (0, 1) or down (0, -1) when its horizontal delta is at most 3 and
 * its vertical delta exceeds 10.
 */
using UnityEngine;

public class UIDragDirection : MonoBehaviour
{
    public delegate void OnDragDirection(Vector2 dir);

    public OnDragDirection onDragDirection;

    private float dragX = 3;
    private float dragY = 10;

    void OnDrag(Vector2 delta)
    {
        if (Mathf.Abs(delta.x) > dragX)
        {
            return;
        }

        if (Mathf.Abs(delta.y) > dragY)
        {
            if(onDragDirection != null)
                onDragDirection (delta.y > 0 ? new Vector2 (0, 1) : new Vector2(0, -1));
        }
    }
}
