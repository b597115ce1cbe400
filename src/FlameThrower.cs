/*
 * Hits apply a Blaze debuff carrying the weapon's damage, critical and accuracy stats instead of
 * dealing direct damage.
 */
using UnityEngine;

public class FlameThrower : Squirt
{
    public override void OnHit(HitCollider hitCollider, Character target, int penetrationCount)
    {
        target.SetDebuff(Debuff.Blaze, damage, 0, criProbability, criDamage, accuracy);
    }
}
