using UnityEngine;

/// <summary>
/// A melee enemy that hurts a character by bumping into it, reports the bump to its AI and knocks
/// the character back.
/// </summary>
public class EnemyRuggerMan : NpcShortrange {
    protected override void Start()
    {
        base.Start();
        // Set after base.Start, which has already wired onHit for the same collider.
        npcAttackController.hitCollider.onEnter = onBump;
    }
    private void onBump(Character target)
    {
        // Runs even when this NPC is dead or the target is null. Only the knockback is guarded.
        npcAI.Hit();
        if (!isDead && target != null)
            target.Knockback(transform.forward, 0.3f, 2);
    }
}
