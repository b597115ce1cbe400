// Stands in for NGUI's UIDragScrollView: keeps the scroll view a drag on its object moves.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
