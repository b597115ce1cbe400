using UnityEngine;

/// <summary>
/// A melee enemy whose attack controller hitbox is opened and closed by the AttackStart and
/// AttackStop hooks, with hits going to OnHit.
/// </summary>
public class NpcShortrange : NpcCharacter
{
    public NpcAttackController npcAttackController;

    public BoxCollider shild;

    protected override void Start()
    {
        base.Start();
        // Wired in Start, so a subclass Start that calls base first, like EnemyRuggerMan, can add
        // more callbacks afterwards.
        npcAttackController.hitCollider.onHit = OnHit;
    }
    protected override void AttackStart()
    {
        base.AttackStart();
        npcAttackController.Attack();
    }
    protected override void AttackStop()
    {
        npcAttackController.Stop();
    }
    public override void Dead()
    {
        // The shield collider is turned off before the base death handling runs.
        if(shild != null)
            shild.enabled = false;
        base.Dead();
        // Called after base.Dead. For NpcAttackDefault, this turns any later Attack or Stop call
        // into a no-op.
        npcAttackController.ColliderDisable();
    }
}
