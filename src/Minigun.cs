/*
 * Spinning-barrel gun that fires continuously. Attack only sets isAttack and a target barrel speed
 * of 50, and Stop sets them back. Each Update moves the barrel speed toward the target by 100 per
 * second, so spin-up takes 0.5 seconds, and rotates the barrel by that many degrees per frame.
 * While attacking, it fires one hitscan shot as in Gun.Attack on each frame where bulletCheck
 * reports its 0.15 second interval is up.
 */
using System;
using UnityEngine;

public class Minigun : Gun
{
    public Transform tfBarrel;
    bool isAttack = false;
    float currenBarrelSpeed;
    float targetBarrelSpeed;

    Timer bulletCheck = new Timer(0.15f, false);

    public override void OnHit(HitCollider hitCollider, Character target, int penetrationCount)
    {
        int totalDamage = damage;
        bool isCritical = false;
        target.Hit(totalDamage, HitType.Normal, isCritical, true);
        // Hits skip GetDamage and are never critical. Each hit also pushes the target along the
        // shot direction, scaled by 5.
        target.Force(hitCollider.currentDir * 5);
    }

    protected override void Update()
    {
        base.Update();

        currenBarrelSpeed = Mathf.MoveTowards(currenBarrelSpeed, targetBarrelSpeed, Time.deltaTime * 100);
        tfBarrel.Rotate(Vector3.left * currenBarrelSpeed);

        if(isAttack && bulletCheck.timeup)
        {
            audioSource.PlayOneShot(attackAudioClip, 0.5f);
            Vector3 bulletDirection = targetCharacter.transform.forward;
            Vector3 bulletStartPoint = GetStartBulletPoint(bulletDirection);
            float distance = 0;
            if (raycastHit != null)
            {
                distance = raycastHit.Shoot(bulletStartPoint, bulletDirection, bulletSpeed, bulletPointLength);
            }

            if (bulletPrefab != null && distance > 0)
            {
                GameObject go = Instantiate(bulletPrefab, 
					bulletStartPoint + (bulletDirection * (bulletPointLength + startOffset)), 
					targetCharacter.transform.rotation * 
					Quaternion.Euler(UnityEngine.Random.Range(-coneAngle, coneAngle), UnityEngine.Random.Range(-coneAngle, coneAngle), 0)) as GameObject;
                BulletController bullerController = go.GetComponent<BulletController>();
                bullerController.speed = bulletSpeed;
                bullerController.dist = distance;
            }

            if (gunFlash != null)
            {
                gunFlash.ShowFlash();
            }
        }
    }

    public override void Attack()
    {
        isAttack = true;
        targetBarrelSpeed = 50;
    }

    public override void Stop()
    {
        targetBarrelSpeed = 0f;
        isAttack = false;
    }
}
