/*
 * Drives an NPC's Animator. While the character is alive, each frame sets the move speed scaled by
 * its slow factor, and the class also offers setters for the attack trigger and the move value.
 */
using UnityEngine;

public class NpcAnimator : CharacterAnimator
{
    private bool moveCheck = false;

    protected override void Update()
    {
        base.Update();
        if(!character.isDead)
        {
            animator.SetFloat(CharacterAnimator.hashIds.MoveSpeed, moveSpeed * character.moveSlow);
        }
    }
    public void Attack()
    {
        animator.SetTrigger(CharacterAnimator.hashIds.Attack);
    }
    public void Move(float vel)
    {
        // Move does nothing until a character is assigned.
        if(character == null)
            return;
        animator.SetFloat(CharacterAnimator.hashIds.Move, vel);
    }
}
