/*
 * Continuous-fire base. Attack starts the particle stream and looping sound; while firing, Update
 * raycasts ahead every bulletCheck interval, turns emission off when the way is blocked and
 * otherwise spawns a bullet that reports to OnHit. Stop halts all of it and marks the timer as
 * elapsed so the next Attack fires at once.
 */
using UnityEngine;

public abstract class Squirt : Ranged
{
	public GameObject flash;
	public GameObject particlePrefab;

	public float startOffset;

	/// <summary>
	/// Parented to the character, not the weapon, and moved to the muzzle every frame.
	/// </summary>
	ParticleSystem particle;
	Transform particleTransform;
	bool isAttack;

	protected GunFlash gunFlash;

	public float bulletSpeed = 100f;
	public float dist = 500f;

	Timer bulletCheck = new Timer(0.2f);
	
	string[] hitTags = new string[2]{"Enemy", "EnemyShield"};

	protected override void Start()
	{
		base.Start();

		audioSource = GetComponent<AudioSource>();

		// Volume is taken from the NGUI sound setting once, at start.
		audioSource.volume = NGUITools.soundVolume;

		// 총구 섬광
		if( targetCharacter != null )
		{
			particle = CustomMathf.Instantiate<ParticleSystem>( particlePrefab, targetCharacter.transform );
			particle.Stop();
			
			particleTransform = particle.transform;
		}

		if( flash != null )
			gunFlash = CustomMathf.Instantiate<GunFlash>( flash, bulletPoint );
	}

	protected override void Update()
	{
		base.Update();

		if( particleTransform == null ) return;

		particleTransform.position = bulletPoint.position;

		if( isAttack && bulletCheck.timeup )
		{
			Vector3 dir = targetCharacter.transform.forward;
			Vector3 startPos = bulletPoint.position;

			// Bit 1 is Unity's Default layer, combined with the EnemyShield layer.
			int layer = 1;
			layer |= LayerMask.GetMask( new string[]{"EnemyShield"} );
			
			float dist = 999f;

			RaycastHit hit;
			Vector3 startBulletPoint = GetStartBulletPoint( dir );

			if( Physics.Raycast(startBulletPoint, dir, out hit, 100f, layer) ) 
			{
				// Measured past the muzzle: a hit at 0.8 with an offset of 1.2 gives -0.4, which
				// turns emission off and spawns no bullet.
				dist = hit.distance - bulletPointLength;
			}

			if( dist > 0 )
			{
				particle.enableEmission = true;
			}
			else
			{
				particle.enableEmission = false;
			}

			// 총알 발사
			if( bulletPrefab != null && dist > 0 ){
				// Spawned at the muzzle itself, and its travel distance is the dist field, not the
				// raycast result.
				GameObject go = Instantiate( bulletPrefab, startPos, targetCharacter.transform.rotation ) as GameObject;
				BulletController bulletController = go.GetComponent<BulletController>();
				
				bulletController.speed = bulletSpeed;
				bulletController.dist = this.dist;
				
				SingleHitCollider m_bulletCollider = bulletController.GetComponent<SingleHitCollider>();
				m_bulletCollider.SetHitProperty( 0, 999, hitTags );
				m_bulletCollider.onHit = OnHit;
			}

			// 총구 섬광
			if( gunFlash != null )
				gunFlash.ShowFlash();

			// Restarts the interval so the next shot comes at least 0.2 seconds later.
			bulletCheck.Start();
		}
	}

	void OnDestroy()
	{
		// The particle belongs to the character's hierarchy, so it is destroyed here along with
		// the weapon.
		if( particleTransform != null )
			Destroy( particleTransform.gameObject );
	}

	public override void Attack()
	{
		// Repeated Attack calls while firing do not restart the particle or sound.
		if( isAttack == false )
		{
			particle.Play();
			audioSource.Play();
			isAttack = true;
		}
	}

	public override void Stop()
	{
		audioSource.Stop();
		particle.Stop();
		isAttack = false;

		bulletCheck.SetTimeUp();
	}
}
