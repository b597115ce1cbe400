/*
 * Aimed weapon. After Start, a coroutine waits for the UI event handler, creates the aim marker
 * under it and sets the direction joystick to max radius. While attack is held, Update places the
 * aim target ahead of the muzzle at a distance set by joystick deflection. Attack first casts from
 * the camera through that target, striking any NPC found with 999 critical damage, then fires a
 * visual bullet.
 */
using UnityEngine;
using System.Collections;

public class Sniper : Gun 
{
	public GameObject aimPrefab;
	public float aimOffset;
	public float maxAimlengt = 5f;
	
	AimController aimController;
	JoystickController joystickController;

	Vector3 targetPos;
	Transform mainTransform;
	
	IEnumerator IEnumeratorStart()
	{
		mainTransform = Camera.main.transform;

		// Checks again one frame at a time until a UI event handler exists.
		while( UICamera.eventHandler == null )
		{
			yield return 0;
		}
		
		aimController = CustomMathf.Instantiate<AimController>(aimPrefab, UICamera.eventHandler.transform);
		
		joystickController = JoystickController.Instance;
		
		if( joystickController != null )
		{
			joystickController.directionJoystick.isStickMaxRadius = true;
		}
	}
	
	protected override void Start()
	{
		base.Start();
		StartCoroutine( IEnumeratorStart() );
	}
	
	protected override void Update () 
	{
		base.Update();

		// Nothing runs until the coroutine has found the joystick, so aimController is set by
		// then.
		if( joystickController == null ) return;

		bool isAttack = joystickController.isAttack;
		Vector2 directionPos = joystickController.directionJoystick.Position;
		
		// Horizontal deflection is weighted by 1.5: (0.4, 0.3) becomes (0.6, 0.3), length about
		// 0.67, putting the target about 3.35 ahead with maxAimlengt 5.
		directionPos.x *= 1.5f;
		float length = directionPos.magnitude;
		
		aimController.isEnable = isAttack;
		
		if( aimController.isEnable )
		{
			targetPos = bulletPoint.position + targetCharacter.transform.forward * (length * maxAimlengt);
			aimController.TakeAim( targetPos );
		}
	}
	
	public override void Attack ()
	{
		// Damage comes from the camera raycast; the bullet below is spawned without hit callbacks.
		CheckAim();
		audioSource.PlayOneShot( attackAudioClip, 0.5f );

				float dist = 0f;

				Vector3 dir = targetCharacter.transform.forward;
		Vector3 startBulletPoint = GetStartBulletPoint( dir );

		// dist stays 0 without a raycastHit, and then no bullet is spawned.
		if( raycastHit != null )
			dist = raycastHit.ShootPenetration(startBulletPoint, dir, bulletSpeed, 999, bulletPointLength);
				
				// 총알 발사
				if( bulletPrefab != null && dist > 0 ){
			GameObject go = Instantiate( bulletPrefab, startBulletPoint + dir*(bulletPointLength + startOffset), targetCharacter.transform.rotation ) as GameObject;
					BulletController bulletController = go.GetComponent<BulletController>();

					bulletController.speed = bulletSpeed;
					bulletController.dist = dist;
				}

		// 총구 섬광
		if( gunFlash != null )
			gunFlash.ShowFlash();
	}
	
	void CheckAim()
	{
		// The raycast only hits colliders on the Enemy and Ally layers.
		int ignoreLayer = LayerMask.GetMask(new string[]{"Enemy", "Ally"});
		
		RaycastHit hit;
		// Starts 50 units behind the target along the camera's view and casts 100 units, so the
		// ray crosses the target point as seen on screen.
		if (Physics.Raycast(targetPos + mainTransform.forward * -50, mainTransform.forward, out hit, 100, ignoreLayer) ) 
		{
			NpcCharacter npcControl = hit.collider.GetComponent<NpcCharacter>(); 
			if (npcControl != null)
				npcControl.Hit(999, HitType.Normal, true, true);
		}
	}
}
