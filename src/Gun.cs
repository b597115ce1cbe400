/*
 * Hitscan gun base. Attack casts a ray through RaycastHitCollider, which reports hits to OnHit and
 * OnCollision and returns a distance. A cosmetic bullet prefab is then spawned with a small random
 * spread and told to travel exactly that distance. OnHit applies the weapon damage after
 * GetDamage's critical adjustment. Hits on EnemyShield colliders play a guard sound and a bounce
 * effect facing the shield's forward direction.
 */
using System;
using UnityEngine;

public class Gun : Ranged
{
    public GameObject flash;
    public AudioClip attackAudioClip;
    public AudioClip reloadSoundClip;
    public float startOffset = 0;

    /// <summary>
    /// Maximum random tilt in degrees on each axis. It applies only to the spawned bullet's
    /// rotation, while the ray goes straight along the character's forward.
    /// </summary>
    protected float coneAngle = 1.5f;
    public float bulletSpeed = 100;
    protected RaycastHitCollider raycastHit;
    protected GunFlash gunFlash;

    protected override void Awake()
    {
        base.Awake();
        raycastHit = GetComponent<RaycastHitCollider>();
        raycastHit.SetHitProperty(0, new string[] { "Enemy", "EnemyShield" });
        raycastHit.onHit = OnHit;
        raycastHit.onCollision = OnCollision;
        if (flash != null)
        {
            gunFlash = CustomMathf.Instantiate<GunFlash>(flash, bulletPoint);
        }
    }

    void CollisionProcess(RaycastHit hit)
    {
        if ("EnemyShield" == hit.collider.tag)
        {
            // The sound plays from the Character this gun belongs to; without one, the shield hit
            // has no sound or effect.
            Character character = GetComponentInParent<Character>();
            if (character != null)
            {
                character.audioSource.PlayOneShot(ResourceMgr.GetSound("Zombie_shielder_guard"));
                Transform effect = CustomMathf.Instantiate<Transform>(ResourceMgr.GetEffect("Fx_Enemy_Oppressor_Bounce"), hit.point);
                effect.forward = hit.collider.transform.forward;
            }
        }
    }

    public override void OnHit(HitCollider hitCollider, Character target, int penetrationCount)
    {
        int totalDamage = damage;
        bool isCritical = GetDamage(ref totalDamage);
        target.Hit(totalDamage, HitType.Normal, isCritical, true);
    }

    public override void OnCollision(RaycastHit hit)
    {
        CollisionProcess(hit);
    }

    public override void Attack()
    {
        audioSource.PlayOneShot(attackAudioClip, 0.5f);

		Vector3 bulletDirection = targetCharacter.transform.forward;
		Vector3 bulletStartPoint = GetStartBulletPoint(bulletDirection);
        float distance = 0;
        if (raycastHit != null)
        {
            distance = raycastHit.Shoot(bulletStartPoint, bulletDirection, bulletSpeed, bulletPointLength);
        }

        // A distance of 0, or a missing RaycastHitCollider, skips the visual bullet, but the flash
        // still shows.
        if (bulletPrefab != null && distance > 0)
        {
            GameObject go = Instantiate(bulletPrefab, 
				bulletStartPoint + (bulletDirection * (bulletPointLength + startOffset)),
				targetCharacter.transform.rotation * Quaternion.Euler(UnityEngine.Random.Range(-coneAngle, coneAngle), UnityEngine.Random.Range(-coneAngle, coneAngle), 0)) as GameObject;
            BulletController bullerController = go.GetComponent<BulletController>();
            bullerController.speed = bulletSpeed;
            bullerController.dist = distance;
        }

        if (gunFlash != null)
        {
            gunFlash.ShowFlash();
        }
    }

    public override void Reload()
    {
        audioSource.PlayOneShot(reloadSoundClip, 0.7f);
    }
}
