/*
 * Picks random animation variants once at start. Random.Range over ints excludes its upper bound,
 * so attack, hit and dead get 0 or 1, and move gets 0 to 2.
 */
using UnityEngine;

public class EnemyDefaultAI : NpcAI {
    protected override void Initialize() {
        npcAnimator.AnimType(CharacterAnimator.hashIds.AttackType, Random.Range(0,2));
        npcAnimator.AnimType(CharacterAnimator.hashIds.MoveType, Random.Range(0, 3));
        npcAnimator.AnimType(CharacterAnimator.hashIds.HitType, Random.Range(0, 2));
        npcAnimator.AnimType(CharacterAnimator.hashIds.DeadType, Random.Range(0, 2));
    }
}
