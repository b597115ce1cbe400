/*
 * Spread weapon: Attack fires oneShotCount pellets fanned evenly across angle degrees around the
 * character's facing. Hits are not applied when reported; OnHit rolls the damage and queues it,
 * and Update applies queued hits one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Shotgun : Gun
{
	public float angle = 30;
	public int oneShotCount = 5;

	Timer hitShowTime = new Timer(0.1f);

	struct HitInfo
	{
		public Character target;
		public Vector3 dir;
		public int damage;
		public bool isCritical;
	}

	Queue<HitInfo> hits = new Queue<HitInfo>();

	protected override void Update()
	{
		base.Update();

		// At most one queued hit is applied per frame, and only while hitShowTime reports timeup.
		if( 0 != hits.Count && hitShowTime.timeup )
		{
			HitInfo hitInfo = hits.Dequeue();

			// Targets destroyed after being queued are skipped.
			if( hitInfo.target != null )
			{
				hitInfo.target.Hit(hitInfo.damage, 
				                   HitType.Normal, 
				                   hitInfo.isCritical,
				                   true );
			}
		}
	}

	public override void OnHit(HitCollider hitCollider, Character _target, int penetrationCount)
	{
		// Damage and critical are decided when the hit is queued, not when it is applied.
		int enemyDamage = damage;
		bool isCri = GetDamage( ref enemyDamage );

		hits.Enqueue( new HitInfo(){ target = _target,
			dir = hitCollider.currentDir,
			damage = enemyDamage,
			isCritical = isCri } );
	}

	public override void Attack()
	{
		audioSource.PlayOneShot( attackAudioClip, 0.5f );

		// With angle 30 and 5 pellets the start is -15 and the step 7.5, giving -15, -7.5, 0, 7.5
		// and 15; a single pellet starts at 0.
		float startAngle = oneShotCount == 1 ? 0f : -(angle/2f);
		float highAngle = angle / (oneShotCount - 1);

		for(int i = 0; i < oneShotCount; ++i)
		{
			Vector3 dir = targetCharacter.transform.rotation * Quaternion.AngleAxis(startAngle, Vector3.up) * Vector3.forward;
			Vector3 startBulletPoint = GetStartBulletPoint( dir );

			float dist = 0f;
			// Without a raycastHit dist stays 0, and no pellet object is spawned for that
			// direction.
			if( raycastHit != null )
				dist = raycastHit.Shoot(startBulletPoint, dir, bulletSpeed, bulletPointLength);

			// 총알 발사
			if( bulletPrefab != null && dist > 0 ){
				// The fan angle is added to the random yaw so each pellet follows its own
				// direction.
				GameObject go = Instantiate( bulletPrefab, startBulletPoint + dir*(bulletPointLength + startOffset), targetCharacter.transform.rotation * Quaternion.Euler(UnityEngine.Random.Range(-coneAngle, coneAngle), UnityEngine.Random.Range(-coneAngle, coneAngle) + startAngle, 0) ) as GameObject;
				BulletController bulletController = go.GetComponent<BulletController>();

				bulletController.speed = bulletSpeed;
				bulletController.dist = dist;
			}

			startAngle += highAngle;
		}

		// 총구 섬광
		if( gunFlash != null )
			gunFlash.ShowFlash();
	}
}
