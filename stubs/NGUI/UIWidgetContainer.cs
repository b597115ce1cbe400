// Stands in for NGUI's UIWidgetContainer: base of the NGUI controls that hold widgets.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
