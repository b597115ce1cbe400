using UnityEngine;

public class UITargetPosition : MonoBehaviour {

	public Transform 	target;
	
	private Transform 	myTransform;
	private Vector3		standardVec;
		
	// Use this for initialization
	void Start () {
		myTransform 	= transform;
		// The world offset is captured once at Start, so target must be assigned before then.
		standardVec 	= myTransform.position - target.position;
	}
	
	// Update is called once per frame
	void Update () {
		if (target != null)
		{
			myTransform.position = target.position + standardVec;
		}
	}
}
