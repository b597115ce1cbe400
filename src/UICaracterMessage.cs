/*
 * Spawns floating combat text over world positions. Each static factory instantiates a labelled
 * prefab under the UI camera, sets its vertical offset or rising motion, and calls SetData.
 * Process then follows the world point each frame by converting it to UI local space until the
 * prefab's animation stops, and destroys the object.
 */
using System.Collections;
using UnityEngine;

public class UICaracterMessage : MonoBehaviour
{
    private Transform mTrans;
    private Animation anim;
    private UILabel uiLabel;

    private Vector3 targetPos;

    private bool isUpmove;
    private float height;
    private float speed = 200;

    public static void Recovery(Vector3 position, int recovery)
    {
        // Recovery and PlayerHit texts sit 10 units above the point, EnemyCritical 150.
        UICaracterMessage message = CustomMathf.Instantiate<UICaracterMessage>(ResourceMgr.GetHitLabel("Recovery"), UICamera.mainCamera.transform);
        message.height = 10;
        message.SetData(position, string.Format("+{0}", recovery));
    }

    public static void PlayerHit(Vector3 position, int damage)
    {
        UICaracterMessage message = CustomMathf.Instantiate<UICaracterMessage>(ResourceMgr.GetHitLabel("PlayerHit"), UICamera.mainCamera.transform);
        message.height = 10;
        message.SetData(position, damage.ToString());
    }

    public static void EnemyHit(Vector3 position, int damage)
    {
        UICaracterMessage message = CustomMathf.Instantiate<UICaracterMessage>(ResourceMgr.GetHitLabel("EnemyHit"), UICamera.mainCamera.transform);
        // Starts at height 0 and rises at speed 200 per second until reaching 100; at 60 frames
        // per second that is about 3.3 per frame, roughly 30 frames.
        message.isUpmove = true;
        message.SetData(position, damage.ToString());
    }

    public static void EnemyCritical(Vector3 position, int damage)
    {
        UICaracterMessage message = CustomMathf.Instantiate<UICaracterMessage>(ResourceMgr.GetHitLabel("EnemyCritical"), UICamera.mainCamera.transform);
        message.height = 150;
        message.SetData(position, string.Format("Critical\n{0}", damage));
    }

    void Awake()
    {
        mTrans = GetComponent<Transform>();
        anim = GetComponent<Animation>();

        uiLabel = GetComponentInChildren<UILabel>();
    }

    void SetData(Vector3 position, string text)
    {
        targetPos = position;
        uiLabel.text = text;

        StartCoroutine(Process());
    }

    IEnumerator Process()
    {
        anim.Play();

        while (anim.isPlaying)
        {
            // Reprojected every frame so the text tracks the point as the camera moves; z is
            // zeroed to keep it on the UI plane.
            Vector3 pos = NGUIMath.WorldToLocalPoint(targetPos, Camera.main, UICamera.mainCamera, UICamera.mainCamera.transform);

            if (isUpmove && height < 100.0f)
            {
                height += speed * Time.deltaTime;
            }

            pos.y += height;
            pos.z = 0;
            mTrans.localPosition = pos;

            yield return 0;
        }

        Destroy(gameObject);
    }
}
