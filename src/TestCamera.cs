/*
 * Debug helper that logs the draggable camera's scroll factor every frame and scrolls by that
 * factor plus or minus 0.1 when A or S is pressed.
 */
using UnityEngine;

public class TestCamera : MonoBehaviour {
	public UIDraggableCamera draggableCamera;
	private float value;

	// Update is called once per frame
	void Update () {
		Debug.Log (draggableCamera.scrollWheelFactor);
		if(Input.GetKeyDown(KeyCode.A))
		{
			draggableCamera.Scroll(draggableCamera.scrollWheelFactor + 0.1f);
		}else if(Input.GetKeyDown(KeyCode.S))
		{
			draggableCamera.Scroll(draggableCamera.scrollWheelFactor - 0.1f);			
		}
	}
}
