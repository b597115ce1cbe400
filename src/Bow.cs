/*
 * Turns this gun into a bow that cycles through four arrow types. Update advances selectTime
 * around the range 0 to 4 and scrubs a selection particle effect to that time, and Attack fires
 * the arrow whose slot is the integer part of selectTime. AttackWait shows the selector and the
 * laser scope. SelectHide runs 0.2 seconds after each Attack, hides the selector and moves on to
 * the next slot. Each shot spawns a bullet prefab whose SingleHitCollider calls back into one of
 * the OnHit methods, which price the hit from the bow damage table for that arrow type and the
 * weapon ability level.
 */
using System;
using UnityEngine;

public class Bow : Gun
{
    public AudioClip[] attackBowSounds;
    public GameObject[] bulletPrefabs;
    public GameObject goSelectEffect;
    public GameObject goExplosionEffect;

    public AudioClip bowExplosion;
    public GameObject goLaserScope;

    /// <summary>
    /// Slots advanced per second while the selector runs; at 2, the chosen arrow changes every 0.5
    /// seconds.
    /// </summary>
    public float selectSpeed = 2f;
    /// <summary>
    /// Total spread in degrees of the multishot fan, split evenly on both sides of the character's
    /// facing.
    /// </summary>
    public float angle = 30;
    public int oneShotCount = 5;

    private Vector3 targetPos;
    private Transform mainTransform;

    private ParticleSystem selectEffect;
    /// <summary>
    /// Cycle position in [0, 4). Its integer part picks the arrow (0 critical, 1 pierce, 2 multi, 3
    /// explosion), and the fraction is only the effect's playback time.
    /// </summary>
    private float selectTime = 0;
    /// <summary>
    /// Freezes selectTime; Update sets it and SelectHide clears it.
    /// </summary>
    private bool isPause;

    /// <summary>
    /// Selects the damage row in GetBowDamage only; Attack uses its own slot order, not these enum
    /// values.
    /// </summary>
    private enum BowType
    {
        Pirece,
        Bomber,
        Multi,
        Critical
    }

    protected override void Start()
    {
        base.Start();

        // The effect is parented under a separate holder object that carries a UITargetPosition
        // pointed at the character, rather than under the bow itself.
        GameObject go = new GameObject("SelectEffect");
        selectEffect = CustomMathf.Instantiate<ParticleSystem>(goSelectEffect);

        // This local hides the targetPos field; it keeps the character's x and z but takes the
        // effect prefab's own height.
        Vector3 targetPos = targetCharacter.transform.position;
        targetPos.y = selectEffect.transform.position.y;
        go.transform.position = targetPos;
        go.AddComponent<UITargetPosition>().target = targetCharacter.transform;
        selectEffect.transform.parent = go.transform;
        selectEffect.transform.localPosition = Vector3.zero;
        // Stays hidden until AttackWait shows it.
        selectEffect.gameObject.SetActive(false);
    }

	protected override void Update()
	{
        base.Update();

        // Once the selector is visible and the joystick is no longer attacking, the cycle stops,
        // so the slot on show is the one Attack reads. Without a joystick instance this pause
        // never triggers.
        if (JoystickController.Instance != null && !JoystickController.Instance.isAttack
            && selectEffect.gameObject.activeSelf)
        {
            isPause = true;
        }

        if (!isPause)
            selectTime = Mathf.Repeat((Time.deltaTime * selectSpeed + selectTime), 4);

        // Simulate scrubs the particle system to selectTime every frame, paused or not, so the
        // effect's look tracks the current slot.
        selectEffect.Simulate(selectTime);
	}

    /// <summary>
    /// Looks up the table value for the arrow type, indexed by the weapon ability level; it returns
    /// 0 only if the type matches no case.
    /// </summary>
    private int GetBowDamage(BowType type)
    {
        int damage = 0;
        int abilityLevel = ability.GetAbilityLevel((int) AbilityType.Weapon, 1);
        BowDamageInfo info = TableMgr.GetBowDamageInfo();

        switch (type)
        {
            case BowType.Bomber:
                damage = info.bomberBow[abilityLevel];
                break;
            case BowType.Pirece:
                damage = info.pierceBow[abilityLevel];
                break;
            case BowType.Multi:
                damage = info.multishotBow[abilityLevel];
                break;
            case BowType.Critical:
                damage = info.criticalBow[abilityLevel];
                break;
        }

        return damage;
    }

    public void OnHitPierce(HitCollider hitCollider, Character target, int penetrationCount)
    {
        int totalDamage = GetBowDamage(BowType.Pirece);
        // GetDamage adjusts totalDamage in place and returns whether the hit counts as critical.
        bool isCritical = GetDamage(ref totalDamage);
        target.Hit(totalDamage, HitType.Normal, isCritical, true);
    }

    public void OnHitMulti(HitCollider hitCollider, Character target, int penetrationCount)
    {
        int totalDamage = GetBowDamage(BowType.Multi);
        bool isCritical = GetDamage(ref totalDamage);
        target.Hit(totalDamage, HitType.Normal, isCritical, true);
    }

    public void OnHitCritical(HitCollider hitCollider, Character target, int penetrationCount)
    {
        int totalDamage = GetBowDamage(BowType.Critical);
        bool isCritical = GetDamage(ref totalDamage);
        target.Hit(totalDamage, HitType.Normal, isCritical, true);
    }

    /// <summary>
    /// Explodes when an explosive arrow lands without hitting a character. This one centres on the
    /// arrow's own position, while OnHitExplosion centres on the character hit; both use radius 4
    /// for the enemy explosion call and for the area search.
    /// </summary>
    public void OnNoneTargetHit(HitCollider hitCollider)
    {
        audioSource.PlayOneShot(bowExplosion, 0.5f);
        Instantiate(goExplosionEffect, hitCollider.transform.position, Quaternion.identity);
        EnemyMgr.SetEnemyExplosion(15f, hitCollider.transform.position, 4f);

        NpcCharacter[] targets = EnemyMgr.AreaFindEnemys(hitCollider.transform.position, 4, false);
        for (int i = 0; i < targets.Length; i++)
        {
            // Damage and the critical result are computed anew for each enemy caught, so targets
            // in one blast can take different amounts.
            int totalDamage = GetBowDamage(BowType.Bomber);
            bool isCritical = GetDamage(ref totalDamage);
            targets[i].Hit(totalDamage, HitType.Normal, isCritical, true);
        }
    }

    public void OnHitExplosion(HitCollider hitCollider, Character target, int penetrationCount)
    {
		audioSource.PlayOneShot(bowExplosion, 0.5f);
		Instantiate(goExplosionEffect, target.transform.position, Quaternion.identity);
        EnemyMgr.SetEnemyExplosion(15f, target.transform.position, 4f);

        NpcCharacter[] targets = EnemyMgr.AreaFindEnemys(target.transform.position, 4, false);
        for (int i = 0; i < targets.Length; i++)
        {
            int totalDamage = GetBowDamage(BowType.Bomber);
            bool isCritical = GetDamage(ref totalDamage);
            targets[i].Hit(totalDamage, HitType.Normal, isCritical, true);
        }
    }

	public override void Attack()
	{
        if (bulletPrefabs.Length > 0)
        {
            // Truncation turns selectTime into the slot; with Update keeping it in [0, 4) this is
            // 0 to 3. When bulletPrefabs is non-empty, it and attackBowSounds must each hold four
            // entries in this slot order.
            int index = (int)selectTime;
            goLaserScope.SetActive(false);
            switch (index)
            {
                case 0:
                    CriticalShoot(bulletPrefabs[0]);
                    break;
                case 1:
                    PenetrationShoot(bulletPrefabs[1]);
                    break;
                case 2:
                    MultiShoot(bulletPrefabs[2]);
                    break;
                case 3:
                    ExplosionShoot(bulletPrefabs[3]);
                    break;
            }

            // The chosen arrow's sound replaces attackAudioClip, which the line below plays; with
            // no prefabs the inherited clip plays unchanged.
            attackAudioClip = attackBowSounds[index];
        }

		audioSource.PlayOneShot(attackAudioClip, 0.5f);
        // SelectHide runs 0.2 seconds later and advances to the next slot, so consecutive shots
        // step through the arrow types.
        Invoke("SelectHide", 0.2f);
	}

    public override void AttackWait()
    {
        // Snaps to the start of the current slot, so 2.6 becomes 2 and the selector shows that
        // slot from its beginning.
        selectTime = (int)selectTime;
        selectEffect.gameObject.SetActive(true);
        goLaserScope.SetActive(true);
    }

    void SelectHide()
    {
        // Moves to the next whole slot: 2.6 becomes 3, and 3.4 becomes 4, which Update's wrap
        // turns into 0 now that the pause is cleared.
        selectTime = (int)selectTime + 1f;
        selectEffect.gameObject.SetActive(false);
        isPause = false;
    }

    #region 화살종류
    void CriticalShoot(UnityEngine.Object bullet)
    {
		Vector3 bulletDirection = targetCharacter.transform.forward;
		Vector3 bulletStartPoint = GetStartBulletPoint(bulletDirection);

        // The arrow starts past the muzzle by bulletPointLength plus startOffset and faces the
        // character's rotation. Its dist is fixed at 999 rather than taken from a raycast as in
        // Gun.Attack.
        GameObject go = Instantiate(bullet, 
			bulletStartPoint + (bulletDirection * (bulletPointLength + startOffset)), 
			targetCharacter.transform.rotation) as GameObject;  
        BulletController bullerController = go.GetComponent<BulletController>();
        bullerController.speed = bulletSpeed;
        bullerController.dist = 999;
        SingleHitCollider singleHitCollider = go.GetComponent<SingleHitCollider>();
        singleHitCollider.SetHitProperty(0, new string[] { "Enemy", "EnemyShield" });
        singleHitCollider.onHit = OnHitCritical;
    }

    void PenetrationShoot(UnityEngine.Object bullet)
    {
        Vector3 bulletDirection = targetCharacter.transform.forward;
        Vector3 bulletStartPoint = GetStartBulletPoint(bulletDirection);

        GameObject go = Instantiate(bullet, 
			bulletStartPoint + (bulletDirection * (bulletPointLength + startOffset)),
			targetCharacter.transform.rotation) as GameObject;
        BulletController bullerController = go.GetComponent<BulletController>();
        bullerController.speed = bulletSpeed;
        bullerController.dist = 999;
        SingleHitCollider singleHitCollider = go.GetComponent<SingleHitCollider>();
        // Unlike the other arrows, this one passes an extra argument of 3 to SetHitProperty.
        singleHitCollider.SetHitProperty(0, 3, new string[] { "Enemy", "EnemyShield" });
        singleHitCollider.onHit = OnHitPierce;
    }

    void MultiShoot(UnityEngine.Object bullet)
    {
        // For a single arrow the fan collapses to straight ahead; otherwise it starts half the
        // spread to the left of the facing.
        float tempAngle = (oneShotCount == 1) ? 0f : -angle / 2;
        // With angle 30 and oneShotCount 5 the step is 7.5, giving arrows at -15, -7.5, 0, 7.5 and
        // 15 degrees; with one arrow the loop ends before the step is used.
        float stepAngle = angle / (oneShotCount - 1);

        for (int j = 0; j < oneShotCount; ++j)
        {
            // The direction combines the character's rotation with the fan offset about the
            // vertical axis. The spawn rotation below applies the same yaw, so each arrow faces
            // along its own path.
            Vector3 bulletDirection = targetCharacter.transform.rotation * Quaternion.AngleAxis(tempAngle, Vector3.up) * Vector3.forward;
            Vector3 bulletStartPoint = GetStartBulletPoint(bulletDirection);

            GameObject go = Instantiate(bullet, 
				bulletStartPoint + (bulletDirection * (bulletPointLength + startOffset)),
				targetCharacter.transform.rotation * Quaternion.Euler(0, tempAngle, 0)) as GameObject;
            BulletController bullerController = go.GetComponent<BulletController>();
            bullerController.speed = bulletSpeed;
            bullerController.dist = 999;
            SingleHitCollider singleHitCollider = go.GetComponent<SingleHitCollider>();
            singleHitCollider.SetHitProperty(0, new string[] { "Enemy", "EnemyShield" });
            singleHitCollider.onHit = OnHitMulti;
            tempAngle += stepAngle;
        }
    }

    void ExplosionShoot(UnityEngine.Object bullet)
    {
        Vector3 bulletDirection = targetCharacter.transform.forward;
        Vector3 bulletStartPoint = GetStartBulletPoint(bulletDirection);

        GameObject go = Instantiate(bullet, 
			bulletStartPoint + (bulletDirection * (bulletPointLength + startOffset)), 
			targetCharacter.transform.rotation) as GameObject;
        BulletController bullerController = go.GetComponent<BulletController>();
        bullerController.speed = bulletSpeed;
        bullerController.dist = 999;
        SingleHitCollider singleHitCollider = go.GetComponent<SingleHitCollider>();
        singleHitCollider.SetHitProperty(0, new string[] { "Enemy", "EnemyShield" });
        singleHitCollider.onHit = OnHitExplosion;
		// Only the explosive arrow also handles hits with no character target, so it still
		// explodes where it lands.
		singleHitCollider.onNoneTargetHit = OnNoneTargetHit;
    }
    #endregion
}
