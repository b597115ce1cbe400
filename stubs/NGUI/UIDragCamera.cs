// Stands in for NGUI's UIDragCamera: keeps the draggable camera a drag on its object moves.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}
