/*
 * Hits apply a Freezing debuff carrying the weapon's damage, critical and accuracy stats instead
 * of dealing direct damage.
 */
using UnityEngine;

public class IceThrower : Squirt
{
    public override void OnHit(HitCollider hitCollider, Character target, int penetrationCount)
    {
        target.SetDebuff(Debuff.Freezing, damage, 0, criProbability, criDamage, accuracy);
    }
}
