/*
 * Editor toggle: ticking set turns off light probes on all child MeshRenderers once and then
 * clears itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetMeshRanderer : MonoBehaviour {
	public bool set;

	void Update()
	{
		if(!set) return;
		MeshRenderer[] meshRanders = GetComponentsInChildren<MeshRenderer>();
			foreach(var p in meshRanders)
		{
			p.useLightProbes = false;
		}
		set = false;
	}
}
