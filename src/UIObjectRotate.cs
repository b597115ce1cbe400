/*
 * Dragging turns m_TargetTransform about its local Y by -m_Speed degrees per unit of horizontal
 * drag; with 30, a 2-unit drag gives -60.
 */
using UnityEngine;

public class UIObjectRotate : MonoBehaviour
{
    #region Field
    public Transform    m_TargetTransform;

    public float        m_Speed     = 30f;
    #endregion

    #region SendMessage
    private void OnDrag(Vector2 delta)
    {
        m_TargetTransform.Rotate(Vector3.up * m_Speed * -delta.x);
    }
    #endregion
}
