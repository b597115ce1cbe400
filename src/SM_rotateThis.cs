/*
 * Spins the object each frame by three times rotationVector degrees per second, and snaps its
 * position to target when one is set.
 */
using UnityEngine;

public class SM_rotateThis : MonoBehaviour {
	
	public Vector3 	rotationVector 	= new Vector3(0, 90, 0);
	public GameObject 	target;
	void Update () 
	{
		this.transform.Rotate(rotationVector * Time.deltaTime * 3);
		
		if(null!=target)
			this.gameObject.transform.position  = target.transform.position ;
	}
}
