// Stands in for NGUI's UIPlaySound: keeps the clip a button plays.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
}
