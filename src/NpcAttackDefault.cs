/*
 * Opens a single Collider on Attack and closes it on Stop. After ColliderDisable, both calls do
 * nothing.
 */
using UnityEngine;

[RequireComponent(typeof(SingleHitCollider))]
public class NpcAttackDefault : NpcAttackController {
    private new Collider collider;

    protected override void Awake()
    {
        base.Awake();
        collider = GetComponent<Collider>();
        // Starts closed, so nothing is hit before the first attack window.
        collider.enabled = false;
    }
    public override void Attack()
    {
        if(!isDisable)
            collider.enabled = true;
    }
    public override void Stop()
    {
        if (!isDisable)
            collider.enabled = false;
    }
}
