// Stands in for NGUI's SpringPosition: only its presence on an object is used.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
}
