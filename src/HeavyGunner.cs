/*
 * Component whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class HeavyGunner : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
