using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trigger volume on the same object. Each target is hit once while the collider stays enabled; a
/// projectile (BulletController) is destroyed after hitting penetration targets or a shield.
/// </summary>
public class SingleHitCollider : HitCollider
{
    private new Collider collider;
    private BulletController bullet;
    private List<Character> hitTargets = new List<Character>();
    private List<Character> insideTargets = new List<Character>();
    private int hitCount = 0;

    void Awake()
    {
        collider = GetComponent<Collider>();
        bullet = GetComponent<BulletController>();
    }

    void Update()
    {
        // A disabled volume (NPC attack between swings) starts a new activation when re-enabled.
        if (collider != null && !collider.enabled)
            hitTargets.Clear();
    }

    void OnTriggerEnter(Collider other)
    {
        if (isDisable)
            return;

        if (bullet != null && other.tag == shieldTag && IsTag(other.tag))
        {
            NoneTargetHit();
            return;
        }

        Character target = GetTarget(other);
        if (target == null)
            return;

        insideTargets.Add(target);
        if (onEnter != null)
            onEnter(target);

        if (hitTargets.Contains(target))
            return;
        hitTargets.Add(target);
        hitCount++;

        currentDir = transform.forward;
        if (onHit != null)
            onHit(this, target, hitCount);

        if (bullet != null && hitCount >= penetration)
        {
            isDisable = true;
            Destroy(gameObject);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (isDisable || onStay == null)
            return;

        Character target = GetTarget(other);
        if (target != null)
            onStay(target);
    }

    void OnTriggerExit(Collider other)
    {
        Character target = other.GetComponentInParent<Character>();
        if (target != null && insideTargets.Remove(target) && onExit != null)
            onExit(target);
    }

    /// <summary>
    /// No exit message comes when the volume goes away, so the targets still inside leave here.
    /// </summary>
    void OnDisable()
    {
        foreach (Character target in insideTargets)
        {
            if (target != null && onExit != null)
                onExit(target);
        }
        insideTargets.Clear();
    }

    /// <summary>
    /// The projectile ends without a target (shield or end of its flight): reported only if it hit
    /// nothing, then it is destroyed.
    /// </summary>
    public void NoneTargetHit()
    {
        if (isDisable)
            return;
        isDisable = true;

        if (hitCount == 0 && onNoneTargetHit != null)
            onNoneTargetHit(this);
        Destroy(gameObject);
    }
}
