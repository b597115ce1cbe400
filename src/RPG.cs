/*
 * Rocket launcher weapon. Attack hides the loaded rocket, fires one bullet with random spread and
 * restarts the front and back blast particles at their anchors; ReloadEnd shows the rocket again.
 * Whether the bullet hits an enemy or something else, an explosion effect is spawned and every
 * enemy within radius 4 of the impact takes separately rolled damage.
 */
using UnityEngine;

public class RPG : Gun 
{
	public Transform tBackPoint;
	public GameObject objRocket;

	public GameObject goExplosionEffect;

	public AudioClip explosionSound;

	public GameObject prefabFrontBlast;
	public GameObject prefabBackBlast;

	public Transform tFrontBlast;
	public Transform tBackBlast;

	/// <summary>
	/// Particle systems of the blast instances, cached when the instances are created so each
	/// Attack can restart them.
	/// </summary>
	ParticleSystem[] paFrontBlast;
	ParticleSystem[] paBackBlast;

	GameObject objFrontBlast;
	GameObject objBackBlast;

	public override void Attack()
	{
		objRocket.SetActive( false );
		audioSource.PlayOneShot( attackAudioClip, 0.5f );

		Vector3 dir = targetCharacter.transform.forward;
		Vector3 startBulletPoint = GetStartBulletPoint( dir );

		if( bulletPrefab != null ){
			// 총알 발사
			GameObject go = Instantiate( bulletPrefab, startBulletPoint + dir*(bulletPointLength + startOffset), targetCharacter.transform.rotation * Quaternion.Euler(Random.Range(-coneAngle, coneAngle), Random.Range(-coneAngle, coneAngle), 0) ) as GameObject;
			BulletController bulletController = go.GetComponent<BulletController>();

			bulletController.speed = bulletSpeed;

			SingleHitCollider nonPenetrateCollider = go.GetComponent<SingleHitCollider>();
			nonPenetrateCollider.SetHitProperty(0, new string[]{"Enemy", "EnemyShield"});
			// Both hit callbacks set off an area explosion.
			nonPenetrateCollider.onHit = OnHitExplosion;
			nonPenetrateCollider.onNoneTargetHit = OnNoneTargetHit;
		}

		// 화염 이펙트
		if( objFrontBlast == null || objBackBlast == null )
		{
			// Blast objects are created on the first attack and reused; both are recreated if
			// either has been destroyed.
			objFrontBlast = Instantiate( prefabFrontBlast );
			paFrontBlast = objFrontBlast.GetComponentsInChildren<ParticleSystem>();

			objBackBlast = Instantiate( prefabBackBlast );
			paBackBlast = objBackBlast.GetComponentsInChildren<ParticleSystem>();
		}

		objFrontBlast.transform.position = tFrontBlast.position;
		objFrontBlast.transform.rotation = tFrontBlast.rotation;

		objBackBlast.transform.position = tBackBlast.position;
		objBackBlast.transform.rotation = tBackBlast.rotation;

		foreach( var parts in paFrontBlast ){
			// Clearing before Play restarts the effect from its beginning even if the previous
			// blast is still playing.
			parts.Clear();
			parts.Play();
		}

		foreach( var parts in paBackBlast ){
			parts.Clear();
			parts.Play();
		}
	}

	public void ReloadEnd()
	{
		objRocket.SetActive( true );
	}

	public void OnNoneTargetHit( HitCollider hitCollider )
	{
		audioSource.PlayOneShot( explosionSound, 0.5f );
		Instantiate( goExplosionEffect, hitCollider.transform.position, Quaternion.identity );

		// Uses the same radius 4 as the damage search below.
		EnemyMgr.SetEnemyExplosion( 15f, hitCollider.transform.position, 4f );

		NpcCharacter[] enemys = EnemyMgr.AreaFindEnemys( hitCollider.transform.position, 4f );
			
		for( int i = 0; i < enemys.Length; ++i ){
			// Each enemy gets its own roll from the base damage, so damage and critical differ per
			// enemy.
			int enemyDamage = damage;
			bool isCri = GetDamage( ref enemyDamage );

			enemys[ i ].Hit(enemyDamage, 
							HitType.Normal, 
							isCri,
							true);
		}
	}

	public void OnHitExplosion( HitCollider hitCollider, Character target, int penetrationCount )
	{
		audioSource.PlayOneShot( explosionSound, 0.5f );
		// Centers the explosion on the struck target rather than on the bullet, unlike
		// OnNoneTargetHit.
		Instantiate( goExplosionEffect, target.transform.position, Quaternion.identity );

		EnemyMgr.SetEnemyExplosion( 15f, target.transform.position, 4f );

		NpcCharacter[] enemys = EnemyMgr.AreaFindEnemys( target.transform.position, 4f );

		for( int i = 0; i < enemys.Length; ++i ){
			int enemyDamage = damage;
			bool isCri = GetDamage( ref enemyDamage );

			enemys[ i ].Hit(enemyDamage, 
							HitType.Normal, 
							isCri,
							true);
		}
	}
}
