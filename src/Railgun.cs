/*
 * Piercing weapon: each Attack fires one straight bullet with no random spread and a travel
 * distance of 999, registered for Enemy and EnemyShield hits. Every enemy it touches takes its own
 * rolled damage and gets an explosion effect; hitting anything else spawns the effect only.
 */
using UnityEngine;

public class Railgun : Gun
{
	ParticleSystem paFrontBlast;

	public GameObject goExplosionEffect;

	public override void Attack()
	{
		audioSource.PlayOneShot( attackAudioClip, 0.5f );

		Vector3 dir = targetCharacter.transform.forward;
		Vector3 startBulletPoint = GetStartBulletPoint( dir );

		GameObject go = Instantiate( bulletPrefab, startBulletPoint + dir*(bulletPointLength + startOffset), targetCharacter.transform.rotation ) as GameObject;
			BulletController bulletController = go.GetComponent<BulletController>();

		bulletController.speed = bulletSpeed;
		bulletController.dist = 999;

		SingleHitCollider m_bulletCollider = go.GetComponent<SingleHitCollider>();
		// The 7 passed here differs from the single-target weapons, which use the two-argument
		// overload.
		m_bulletCollider.SetHitProperty( 0, 7, new string[]{"Enemy", "EnemyShield"} );
		m_bulletCollider.onHit = OnHitPierce;
		m_bulletCollider.onNoneTargetHit = OnNoneTargetHitPierce;

		if( gunFlash != null )
		{
			gunFlash.ShowFlash();

			if( paFrontBlast == null )
				paFrontBlast = gunFlash.GetComponent<ParticleSystem>();

			// The flash's particle system is fetched on first use and reused after that.
			paFrontBlast.Clear();
			paFrontBlast.Play();
		}
	}

	public void OnNoneTargetHitPierce( HitCollider hitCollider )
	{
		Instantiate( goExplosionEffect, hitCollider.transform.position, Quaternion.identity );
	}

	public void OnHitPierce( HitCollider hitCollider, Character target, int penetrationCount )
	{
		// 적 데미지
		int enemyDamage = damage;
		// Damage is rolled per target, so each pierced enemy can get a different amount and
		// critical.
		bool isCri = GetDamage( ref enemyDamage );

		target.Hit(enemyDamage, HitType.Normal, isCri, true );
		Instantiate( goExplosionEffect, target.transform.position, Quaternion.identity );
	}
}
