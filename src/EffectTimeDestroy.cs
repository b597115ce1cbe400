/*
 * Destroys its object once its particle system's duration has elapsed, using its own
 * ParticleSystem when none is assigned.
 */
using UnityEngine;

public class EffectTimeDestroy : MonoBehaviour
{
    public ParticleSystem particle;

    void Awake()
    {
        if (particle == null)
        {
            particle = GetComponent<ParticleSystem>();
        }

        Invoke("DestroyNow", particle.duration);
    }

    void DestroyNow()
    {
        DestroyObject(gameObject);
    }
}
