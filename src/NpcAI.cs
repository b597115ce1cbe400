/*
 * SetAnimator must be called before Update does anything, and SetSpeed sets the chase speed that
 * Update scales by the character's moveSlow. Two timers count down every frame: stopTime pauses
 * the chase after Hit, and attackTime spaces attacks by attackDelay. Both keep counting during
 * pauses, so a cooldown can run out while the enemy is stopped.
 */
using UnityEngine;

/// <summary>
/// Enemy steering: walks straight at EnemyMgr's target on the ground plane, turns toward it and
/// triggers the attack animation when in range. Stops while dead, stunned or uncontrollable.
/// </summary>
public class NpcAI : CharacterController
{
    public float attackRange = 1.5f;
    public float attackDelay = 1.5f;
    public float hitDelay = 1f;
    public float turnSpeed = 360f;

    protected NpcAnimator npcAnimator { get; private set; }
    protected NpcCharacter character;
    protected float speed;

    private float attackTime = 0;
    private float stopTime = 0;

    protected override void Awake()
    {
        base.Awake();
        character = GetComponent<NpcCharacter>();
    }

    public void SetAnimator(NpcAnimator animator)
    {
        npcAnimator = animator;
        Initialize();
    }

    protected virtual void Initialize()
    {

    }

    public void SetSpeed(float _speed)
    {
        speed = _speed;
    }

    /// <summary>
    /// The charge touched something: a short pause before chasing again.
    /// </summary>
    public void Hit()
    {
        stopTime = hitDelay;
    }

    protected virtual void Update()
    {
        if (npcAnimator == null || character.isDead)
            return;

        attackTime -= Time.deltaTime;
        stopTime -= Time.deltaTime;

        PlayerCharacter target = EnemyMgr.target;
        if (stopTime > 0 || target == null || target.isDead || character.isUncontroll
            || (character.currentDebuffs & Debuff.Stun) != 0)
        {
            npcAnimator.Move(0);
            return;
        }

        Vector3 dir = target.transform.position - transform.position;
        dir.y = 0;
        float length = dir.magnitude;
        if (length > 0.01f)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), turnSpeed * Time.deltaTime);
        }

        if (length > attackRange)
        {
            // Clamped so the enemy stops exactly at attackRange. Speed 4, moveSlow 0.5 and
            // deltaTime 0.02 give a step of 0.04, but at length 1.52 the step is only 0.02.
            float step = Mathf.Min(speed * character.moveSlow * Time.deltaTime, length - attackRange);
            transform.position += dir / length * step;
            npcAnimator.Move(speed);
        }
        else
        {
            npcAnimator.Move(0);
            if (attackTime <= 0)
            {
                npcAnimator.Attack();
                // The cooldown restarts when the attack is triggered, so an enemy in range attacks
                // at most once every attackDelay seconds.
                attackTime = attackDelay;
            }
        }
    }
}
