using UnityEngine;

/// <summary>
/// A self-destructing enemy. Starting its attack fires the hitbox and detonates at once. Dead only
/// flags the NPC as dead and, once its health is gone, starts the death animation, while DeadEvent
/// runs the detonation. Unlike the base Dead, no item drop is rolled.
/// </summary>
public class NpcExplosion : NpcCharacter
{
    public NpcAttackController npcAttackController;
    public GameObject fragment;
    public string explosionSound;

    protected override void Start()
    {
        base.Start();
        npcAttackController.hitCollider.onHit = OnHit;
    }
    /// <summary>
    /// The detonation: hides the renderers, plays the dead effect and explosion sound, notifies
    /// DeadCallback and EnemyMgr, and spawns the explosion effect.
    /// </summary>
    private void DeadEffect()
    {
        isDead = true;
        GetComponentInChildren<Projector>().enabled = false;
        audioSource.PlayOneShot(ResourceMgr.GetSound(explosionSound));
        characterParts.RendererDisable();
        CharacterDeadEffect effect = CustomMathf.Instantiate<CharacterDeadEffect>(deadEffect, transform);
        effect.Play(characterParts.GetMaterial());
        if (DeadCallback != null)
            DeadCallback(this);
        EnemyMgr.EnemyDead(this);

        EffectBoomerExplosion explosion = CustomMathf.Instantiate<EffectBoomerExplosion>(fragment);
        // The spawned effect keeps its own height but moves to this NPC's x and z.
        Vector3 pos = explosion.transform.position;
        pos.x = transform.position.x;
        pos.z = transform.position.z;
        explosion.transform.position = pos;
        explosion.SetEffect(1);
    }
    protected override void AttackStart()
    {
        // isDead is set by both DeadEffect and Dead, so an NPC that has already detonated or been
        // killed cannot detonate through an attack.
        if(isDead)
            return;
        base.AttackStart();
        npcAttackController.Attack();
        DeadEffect();
    }
    public override void DeadEvent(int eventType)
    {
        DeadEffect();
    }
    public override void Dead()
    {
        isDead = true;
        // The death animation starts only when Health is zero or below. Other calls only set the
        // flag.
        if(Health <= 0)
        {
            npcAnimator.Dead();
        }
    }
}
