/*
 * Base class for NPC attack hitboxes. Awake takes the HitCollider on the same object and gives it
 * hitTags. Subclasses open and close the hitbox, and ColliderDisable sets a flag those subclasses
 * can check.
 */
using UnityEngine;

public abstract class NpcAttackController : MonoBehaviour {
	public string[] hitTags;
	protected bool isDisable;

	public HitCollider hitCollider { get; private set; }

	protected virtual void Awake()
	{
		hitCollider = GetComponent<HitCollider>();
		// Configured in Awake, so it is ready before any Start code sets its callbacks.
		hitCollider.SetHitProperty(0, hitTags);
	}
	public abstract void Attack();
    public abstract void Stop();
    public virtual void ColliderDisable()
    {
        hitCollider.Disable();
        isDisable = true;
    }
}
