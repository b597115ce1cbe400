using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hit-scan: the ray passes through up to penetration targets and stops at a shield, at a solid
/// collider on the Default layer (as Squirt's mask) or at the last target it may hit.
/// </summary>
public class RaycastHitCollider : HitCollider
{
    public delegate void OnCollision(RaycastHit hit);

    public OnCollision onCollision;
    public float maxDistance = 100;

    /// <summary>
    /// Returns the distance from the muzzle (start + direction * offset) to where the shot stopped,
    /// or to the end of its range.
    /// </summary>
    public float Shoot(Vector3 start, Vector3 direction, float speed, float offset)
    {
        return ShootPenetration(start, direction, speed, penetration, offset);
    }

    public float ShootPenetration(Vector3 start, Vector3 direction, float speed, int penetration, float offset)
    {
        currentDir = direction;
        if (isDisable)
            return 0;

        RaycastHit[] hits = Physics.RaycastAll(start, direction, maxDistance);
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

        List<Character> targets = new List<Character>();
        for (int i = 0; i < hits.Length; i++)
        {
            Collider col = hits[i].collider;
            bool isStop = col.tag == shieldTag;

            if (!isStop && !col.isTrigger)
            {
                Character target = GetTarget(col);
                if (target != null)
                {
                    if (targets.Contains(target))
                        continue;
                    targets.Add(target);
                    if (onHit != null)
                        onHit(this, target, targets.Count);
                    isStop = targets.Count >= penetration;
                }
                else
                {
                    isStop = col.gameObject.layer == 0 && hits[i].distance > offset
                        && col.GetComponentInParent<Character>() == null;
                }
            }

            if (isStop)
            {
                if (onCollision != null)
                    onCollision(hits[i]);
                return hits[i].distance - offset;
            }
        }
        return maxDistance - offset;
    }
}
