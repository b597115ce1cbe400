/*
 * Acid pool that poisons the player while they stay inside it. Awake disables the collider and
 * wires SingleHitCollider to report Player targets through OnStay. SetEffect stores the damage,
 * scales the floor particles to 20 times and the radius to 4 times the given size, and plays the
 * melt sound. It then enables the collider and destroys the object once the particle duration
 * ends.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EffectAciderGround : MonoBehaviour
{
    public ParticleSystem floor;

    SphereCollider sphereCollider;
    SingleHitCollider hitCollider;

    int damage = 0;
    int crowdcontrolId = 100;

    void Awake()
    {
        sphereCollider = GetComponent<SphereCollider>();
        sphereCollider.enabled = false;
        hitCollider = GetComponent<SingleHitCollider>();
        hitCollider.SetHitProperty(0, new string[] {"Player"});
        hitCollider.onStay = OnStay;
    }

    IEnumerator EffectProcees(float time)
    {
        floor.Play();
        sphereCollider.enabled = true;
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }

    public void SetEffect(float size, int _damage)
    {
        damage = _damage;
        floor.startSize = size * 20;
        sphereCollider.radius = size * 4;
        NGUITools.PlaySound(ResourceMgr.GetSound("Ingame_acider_melt"));
        StartCoroutine(EffectProcees(floor.duration));
    }

    void OnStay(Character target)
    {
        target.SetDebuff(Debuff.Poison, damage, 0);
    }
}
