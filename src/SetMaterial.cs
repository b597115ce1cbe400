/*
 * When setMaterial is ticked, assigns targetMaterial to every Renderer below. It then destroys its
 * own GameObject in play mode, or clears the flag in edit mode, so the assignment runs once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetMaterial : MonoBehaviour {

    public Material targetMaterial;
    public bool setMaterial;
    private void Update()
    {
        if (setMaterial)
        {
            if (targetMaterial != null)
            {
                Renderer[] renderers = GetComponentsInChildren<Renderer>();
                foreach (Renderer r in renderers)
                    r.material = targetMaterial;
            }

            if (UnityEngine.Application.isPlaying)
            {
                Destroy(gameObject);
            }
            else
            {
                setMaterial = false;
            }
        }
    }
}
