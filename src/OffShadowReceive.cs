/*
 * Turns off shadow receiving on every MeshRenderer and SkinnedMeshRenderer under a transform. It
 * does this once for this object at Start, and on demand for any transform through the static Off.
 */
using UnityEngine;

public class OffShadowReceive : MonoBehaviour {	
	// Use this for initialization
	void Start () {
        // GetComponentsInChildren includes this object's own renderers but by default skips
        // inactive children.
        MeshRenderer[] srs = transform.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer r in srs) r.receiveShadows = false;
		
        SkinnedMeshRenderer[] srs2 = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer r in srs2)  r.receiveShadows = false;
                       
	}
	
	public static void Off(Transform t)
	{
        MeshRenderer[] srs = t.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer r in srs) r.receiveShadows = false;

        SkinnedMeshRenderer[] srs2 = t.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer r in srs2) r.receiveShadows = false;

	}
	
}
