/*
 * Temporary slowing field. SetEffect scales it, with particles at 20 times and radius at 4 times
 * the size, and enables the collider. A player who enters is registered with a collider-based Slow
 * and given a 0.5 Slow, and leaving unregisters it. The object is destroyed when the floor
 * particle duration ends.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EffectBoomerExplosion : MonoBehaviour
{
    public ParticleSystem floor;

    SphereCollider sphereCollider;
    SingleHitCollider hitCollider;

    [HideInInspector]
    public float slowVolume = 0;
    void Awake()
    {
        sphereCollider = GetComponent<SphereCollider>();
        sphereCollider.enabled = false;
        hitCollider = GetComponent<SingleHitCollider>();
        hitCollider.SetHitProperty(0, new string[] { "Player" });
        hitCollider.onEnter = OnEnter;
        hitCollider.onExit = OnExit;
    }

    IEnumerator EffectProcees(float time)
    {
        floor.Play();
        sphereCollider.enabled = true;
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }

    public void SetEffect(float size)
    {
        floor.startSize = size * 20;
        sphereCollider.radius = size * 4;
        StartCoroutine(EffectProcees(floor.duration));
    }

    void OnEnter(Character target)
    {
        target.DebuffColliderEnter(Debuff.Slow);
        target.SetDebuff(Debuff.Slow, 0.5f, 0);
    }

    void OnExit(Character target)
    {
        target.DebuffColliderExit(Debuff.Slow);
    }
}
