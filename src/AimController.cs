using UnityEngine;

// Sniper's aiming reticle: lives under the UI camera and is shown while the aim stick is held.
public class AimController : MonoBehaviour
{
    private bool enable;

    public bool isEnable
    {
        get { return enable; }
        set
        {
            if (enable != value)
                Show(value);
        }
    }

    void Awake()
    {
        Show(false);
    }

    void Show(bool show)
    {
        enable = show;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(show);
        }
    }

    public void TakeAim(Vector3 position)
    {
        Vector3 pos = NGUIMath.WorldToLocalPoint(position, Camera.main, UICamera.mainCamera, transform.parent);
        pos.z = 0;
        transform.localPosition = pos;
    }
}
