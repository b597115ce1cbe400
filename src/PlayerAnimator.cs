/*
 * Drives the player's Animator and a looping run sound added in Awake. Move starts or stops the
 * loop and stores the size of the input. Each Update sets the sound's pitch from move speed, slow
 * factor, moveSoundOffset, that size and timeScale, so the pitch falls to zero with no input or
 * while time is paused. Update also pushes move speed and attack speed to the animator.
 */
using UnityEngine;

public class PlayerAnimator : CharacterAnimator
{
    private float moveValue;

    public float moveSoundOffset = 0.9f;

    private UnityEngine.AudioSource moveAudio;
    protected override void Awake()
    {
        base.Awake();
        // This source is created in code. Its volume is copied once from NGUITools.soundVolume
        // here, so later volume changes do not reach it.
        moveAudio = gameObject.AddComponent<AudioSource>();
        moveAudio.volume = NGUITools.soundVolume;
        moveAudio.clip = ResourceMgr.GetSound("Player_Run");
        moveAudio.playOnAwake = false;
        moveAudio.loop = true;
    }
    /// <summary>
    /// Sent to the animator every Update. AttackSpeed changes it, and the change shows on the next
    /// frame.
    /// </summary>
    private float attackSpeed = 1.0f;
    protected override void Update()
    {
        base.Update();
        moveAudio.pitch = moveSpeed * character.moveSlow * moveSoundOffset * moveValue * Time.timeScale;
        animator.SetFloat(CharacterAnimator.hashIds.MoveSpeed, moveSpeed * character.moveSlow);
        animator.SetFloat(CharacterAnimator.hashIds.AttackSpeed, attackSpeed);
    }
    public void SetAnimatorController(string name)
    {
        animator.runtimeAnimatorController = ResourceMgr.GetAnimatorController(name);
    }
    public void Move(float val)
    {
        // Play is called only when the sound is stopped, so the loop is not restarted on every
        // call.
        if(!moveAudio.isPlaying && val != 0)
            moveAudio.Play();
        else if(moveAudio.isPlaying && val == 0)
            moveAudio.Stop();
        // Reduced to its sign: -0.4 gives -1, 0 gives 0 and 0.7 gives 1.
        animator.SetInteger(CharacterAnimator.hashIds.Move, val != 0 ? val > 0 ? 1 : -1 : 0);
        // The magnitude feeds the run sound pitch in Update.
        moveValue = Mathf.Abs(val);
    }
    public void Attack(bool isAttack)
    {
        animator.SetBool(CharacterAnimator.hashIds.Attack, isAttack);
    }
    public void Reload(bool b)
    {
        animator.SetBool(CharacterAnimator.hashIds.Reload, b);
    }
    public void AttackSpeed(float speed)
    {
        attackSpeed = speed;
    }
    public void Revival()
    {
        animator.SetTrigger(CharacterAnimator.hashIds.Revival);
    }
}
