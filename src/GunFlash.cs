/*
 * Muzzle flash that fades out after each ShowFlash. ShowFlash sets value to 1, and each Update
 * drives the tint and the light intensity, up to 8, from value. It then lowers value by 5 per
 * second, so the flash is gone within 0.2 seconds.
 */
using UnityEngine;

public class GunFlash : MonoBehaviour
{
    Transform transform;
    Light flash;
    MeshRenderer meshRenderer;
    Color targetColor = new Color(0.8f, 0.8f, 0.8f, 1f);

    float value;

    void Awake()
    {
        transform = GetComponent<Transform>();
        flash = GetComponentInChildren<Light>();
        meshRenderer = GetComponentInChildren<MeshRenderer>();
        if (meshRenderer != null){
            meshRenderer.material.SetColor ("_TintColor", Color.clear);
        }
        flash.intensity = 0;
    }

    void Update()
    {
        if (meshRenderer != null)
        {
            meshRenderer.material.SetColor("_TintColor", Color.Lerp(Color.clear, targetColor, value));
        }
        // For example, 0.1 seconds after ShowFlash the value is 0.5 and the intensity is 4.
        flash.intensity = Mathf.Lerp(0, 8, value);
        value = Mathf.Clamp01(value - Time.deltaTime * 5);
    }

    public void ShowFlash()
    {
        value = 1;
	}
}
