/*
 * Each frame this keeps the object at the target's position plus a fixed offset, and leaves it in
 * place while target is null.
 */
using UnityEngine;

public class Editor_TargetPoint : MonoBehaviour 
{	
	public Transform target;
	public Vector3 offset;
	
	private Transform transform;

	// Use this for initialization
	void Awake () {
		transform = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
		if(target != null)
		{
			transform.position = target.position + offset;
		}
	}
}
