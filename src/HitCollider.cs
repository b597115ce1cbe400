using UnityEngine;

/// <summary>
/// Hit detection base. The damage value is only stored; owners deal the real damage in the callbacks.
/// </summary>
public abstract class HitCollider : MonoBehaviour
{
    public delegate void OnHit(HitCollider hitCollider, Character target, int penetrationCount);
    public delegate void OnNoneTargetHit(HitCollider hitCollider);
    public delegate void OnTarget(Character target);

    protected const string shieldTag = "EnemyShield";

    public OnHit onHit;
    public OnNoneTargetHit onNoneTargetHit;
    public OnTarget onEnter;
    public OnTarget onStay;
    public OnTarget onExit;

    protected int damage;
    protected int penetration = 1;
    protected string[] tags;
    protected bool isDisable;

    public Vector3 currentDir { get; protected set; }

    public void SetHitProperty(int _damage, string[] _tags)
    {
        SetHitProperty(_damage, 1, _tags);
    }

    public void SetHitProperty(int _damage, int _penetration, string[] _tags)
    {
        damage = _damage;
        penetration = _penetration;
        tags = _tags;
    }

    public void Disable()
    {
        isDisable = true;
    }

    protected bool IsTag(string tag)
    {
        return tags != null && System.Array.IndexOf(tags, tag) >= 0;
    }

    /// <summary>
    /// A living character under a collider whose tag is one of the hit tags. Shields are never targets.
    /// </summary>
    protected Character GetTarget(Collider other)
    {
        if (other.tag == shieldTag || !IsTag(other.tag))
            return null;

        Character target = other.GetComponentInParent<Character>();
        if (target == null || target.isDead)
            return null;
        return target;
    }
}
