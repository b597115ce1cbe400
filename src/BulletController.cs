using UnityEngine;

/// <summary>
/// Flies along its forward at speed and is removed after dist. A projectile whose SingleHitCollider
/// hit nothing reports onNoneTargetHit where it ends.
/// </summary>
public class BulletController : MonoBehaviour
{
    public float speed = 100;
    public float dist = 50;

    private float moveDist = 0;
    private SingleHitCollider hitCollider;

    void Awake()
    {
        hitCollider = GetComponent<SingleHitCollider>();
    }

    void Update()
    {
        float step = Mathf.Min(speed * Time.deltaTime, dist - moveDist);
        transform.position += transform.forward * step;
        moveDist += step;

        if (moveDist >= dist)
        {
            if (hitCollider != null)
                hitCollider.NoneTargetHit();
            Destroy(gameObject);
        }
    }
}
