/*
 * Helicopter support skill that crosses over the player and fires at nearby enemies. CreateSkill
 * spawns it 20 units from the player in a random direction, heading toward the player. Start reads
 * the damage for the chosen level and starts Move, which flies for supportTime seconds, stops
 * firing, accelerates away for 5 seconds and then destroys the object. Meanwhile, Update keeps at
 * most targetCount Fire coroutines running, each shooting one enemy until it dies or firing ends.
 * Damage lands through RaycastHitCollider hits, and a bullet prefab is spawned with each shot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(RaycastHitCollider))]
public class SupportingFire : PlayerSkill {
	public enum SkillValue
	{
		Deamage,
	}

	public Transform attackPoint;
	public GameObject bulletPrefab;
	public float bulletSpeed = 100;
	public float radius = 15;
	public AudioClip attackSoundClip;

	AudioSource audioSource;
	AudioSource attackSource;
	List<NpcCharacter> targetEnemys = new List<NpcCharacter>();
	Transform myTransform;
	Vector3 direction;
	RaycastHitCollider raycastHit;
	int level = 0;
	int damage = 0;

	int targetCount = 4;
	float fireDelayTime = 0.3f;
	float supportTime = 10;
	bool isFire = true;

	public static void CreateSkill(int level)
	{
		PlayerCharacter target = SingletonMonoBehaviour<PlayerMgr>.Instance.playerCharacter;
		Vector3 targetPosition = target.transform.position;

		// Rotates forward by a random whole-degree yaw and scales it to 20, so 90 degrees puts the
		// spawn 20 units along +x.
		targetPosition += Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up) * Vector3.forward * 20;

		 SupportingFire supportingFire = CustomMathf.Instantiate<SupportingFire>(ResourceMgr.GetIngameSkill("Helicopter"));

		// The flattened direction from the spawn point toward the player makes the flight pass
		// over the player.
		supportingFire.direction = target.transform.position - targetPosition;
		supportingFire.direction.y = 0;
		supportingFire.direction.Normalize();

		// Keeps the prefab's own height and moves it only horizontally.
		targetPosition.y = supportingFire.transform.position.y;
		supportingFire.transform.position = targetPosition;
		supportingFire.transform.rotation = Quaternion.LookRotation(supportingFire.direction);

		// Instantiate has run Awake but not yet Start, so Start reads this level.
		supportingFire.level = level;
	}
	
	protected override void Awake()
	{
		base.Awake();
	
		raycastHit = GetComponent<RaycastHitCollider>();
		raycastHit.SetHitProperty(0, new string [] { "Enemy" });

		// Each raycast hit is routed to OnHit, which applies the damage.
		raycastHit.onHit = OnHit;

		audioSource = GetComponent<AudioSource>();
		audioSource.volume = NGUITools.soundVolume;
		attackSource = attackPoint.GetComponent<AudioSource>();
		attackSource.volume = NGUITools.soundVolume;
	}

	protected override void Start () {
		myTransform = GetComponent<Transform>();
	
		// Uses innate ability 0 at the level from CreateSkill.
		damage = ability.GetValue(0, level);

		StartCoroutine(Move());
	}
	
	protected override void Update () {
		// The engine sound is scaled by timeScale, so it goes silent when the game is paused.
		audioSource.volume = NGUITools.soundVolume * Time.timeScale;
		if(targetEnemys.Count < targetCount && isFire)
		{
			Vector3 position = myTransform.position;
			position.y = 0;
			// Searches at ground height and passes the current targets as the last argument;
			// Contains is checked again below.
			NpcCharacter [] npcs = EnemyMgr.AreaFindEnemys(position, radius, false, targetEnemys.ToArray());
			if(npcs.Length >= 1)
			{
				// The target is a random pick rather than the nearest enemy.
				NpcCharacter target = npcs[Random.Range(0, npcs.Length)];

				if(!targetEnemys.Contains(target))
				{
					StartCoroutine(Fire(target));
				}
			}
		}
	}

	IEnumerator Fire(NpcCharacter enemy)
	{
		// Adding the enemy first reserves a slot, and removing it at the end frees the slot for
		// Update.
		targetEnemys.Add(enemy);
		// The first shot fires at once and then one every 0.3 seconds, about 3.3 shots per second.
		while(!enemy.isDead && isFire)
		{
			attackSource.PlayOneShot(attackSoundClip);
			Attack(enemy.transform);
			yield return new WaitForSeconds(fireDelayTime);
		}
		targetEnemys.Remove(enemy);
	}

	IEnumerator Move()
	{
		float speed = 3;
		float time = 0;

		// Cruises at 3 units per second, which covers 30 units over the default 10 seconds.
		while(time < supportTime)
		{
			myTransform.position += direction * Time.deltaTime * speed;
			time += Time.deltaTime;
			yield return 0;
		}

		// Running Fire loops end at their next check.
		isFire = false;
		time = 0;

		while(time < 5)
		{
			myTransform.position += direction * Time.deltaTime * speed;
			// The speed grows by 5 per second, from 3 to about 28 over these 5 seconds.
			speed += Time.deltaTime * 5;
			time += Time.deltaTime;
			yield return 0;
		}

		Destroy(gameObject);
	}

	void OnHit(HitCollider hitCollider, Character target, int penetrationCount)
	{
	    target.Hit(damage, HitType.Normal, false, true);
	}

	void Attack(Transform target)
	{
		// Aims from the attack point at the enemy's current position.
		Vector3 dir = ((target.transform.position - attackPoint.position).normalized);
		Vector3 tr = attackPoint.position;

		float dist = 0;
		if(raycastHit != null)
		{
			// dist stays 0 when raycastHit is null, and it is passed on to the bullet.
			dist = raycastHit.Shoot(tr, dir, bulletSpeed, 0);	
		}

		if(bulletPrefab != null)
		{
			GameObject g = Instantiate(bulletPrefab, tr, Quaternion.LookRotation(dir)) as GameObject;

		    BulletController bc = g.GetComponent<BulletController>();
		    bc.speed = bulletSpeed;
		    bc.dist = dist;
		}
	}
}
