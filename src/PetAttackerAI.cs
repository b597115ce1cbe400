/*
 * Pet that follows the player and attacks enemies near the player, steering with a NavMeshAgent.
 * Each frame while the player is alive, it chases when it is farther than recognitionLength from
 * the player. Otherwise it locks onto the nearest enemy, closes to attackLength, turns toward it
 * and triggers the attack animation every attackTime seconds. With no enemy, it idles near the
 * player. Animation events come back through AttackEvent, which applies damage read from the
 * Default public ability, and when the player dies navigation is switched off.
 */
using UnityEngine;

public class PetAttackerAI : PetAI {
	/// <summary>
	/// These distances are in world units, and the code compares squared lengths against their
	/// squares.
	/// </summary>
	private float recognitionLength = 13;
	private float idleMinLength = 3;
	private float idleMaxLength = 6;
	private float attackLength = 4;
	private float attackSpeed = 7;
	private float attackTime = 1.5f;

	private NpcCharacter targetEnemy = null;
	private float attackTimeCheck = 0;
	private int damage = 0;
	private bool isIdle = true;


	protected override void Update()
	{
		base.Update();

		if(!playerCharacter.isDead)
		{
			nav.enabled = true;
			// While an attack-tagged animation plays, the pet neither moves nor retargets.
			if(!petAnimator.MoveState) return;

			Vector3 position = transform.position;
			Vector3 playerTargetPosition = playerCharacter.transform.position;
			Vector3 targetLength = position - playerTargetPosition;
			// The default destination is idleMinLength from the player on the pet's side. For
			// example, a pet 10 units east of the player gets a point 3 units east.
			Vector3 targetPosition = playerTargetPosition + targetLength.normalized * idleMinLength;

			// 범위 밖이면 플레이어 추적
			if(targetLength.sqrMagnitude > Mathf.Pow(recognitionLength, 2))
			{
				// The pet catches up at 1.2 times the player's speed and drops any target.
				MoveSpeed(playerCharacter.moveSpeed * 1.2f);
				petAnimator.Move(true);
				targetEnemy = null;
				petAnimator.AttackState(false);
			}
			else
			{
				// 타겟이 없으면
				if(targetEnemy == null)
				{
					// 가장 가까이 있는 
					NpcCharacter[] enemys = EnemyMgr.AreaFindEnemys(playerTargetPosition, recognitionLength, true, new NpcCharacter[0]);
					// Enemies are searched around the player, but the nearest one is measured from
					// the pet.
					float minDistance = float.MaxValue;

					for(int i = 0; i < enemys.Length; ++i)
					{
						NpcCharacter enemy = enemys[i];
						float distance = (position - enemy.transform.position).sqrMagnitude;

						if(minDistance > distance)
						{
							targetEnemy = enemy;
							minDistance = distance;
						}
					}
				}

				if(targetEnemy != null)
				{
					// Resumes the agent in case IdleState stopped it.
					if(isIdle) nav.Resume();
					nav.stoppingDistance = attackLength;
					MoveSpeed(attackSpeed);

					targetPosition = targetEnemy.transform.position;
					Vector3 length = targetPosition - position;
					// For example, with attackLength 4, an enemy 3.5 units away gives 12.25 < 16,
					// so the pet attacks.
					bool attack = (length.sqrMagnitude < Mathf.Pow(attackLength, 2));

					// The timer also runs while the pet approaches, so the first swing can fire as
					// soon as it reaches range.
					attackTimeCheck += Time.deltaTime;

					if(attack)
					{
						float angle = Mathf.Atan2(length.x, length.z) * Mathf.Rad2Deg;
						Vector3 transformAngle = transform.eulerAngles;
						// Turns at up to 200 degrees per second toward the enemy.
						transformAngle.y = Mathf.MoveTowardsAngle(transformAngle.y, angle, Time.deltaTime * 200);
						transform.rotation = Quaternion.Euler(transformAngle);

						if(attackTimeCheck >= attackTime)
						{
							petAnimator.Attack();
							attackTimeCheck = 0;
						}
					}

					petAnimator.AttackState(attack);
					petAnimator.Move(!attack);

					// A dead target is cleared; the next frame searches again, and isIdle is set
					// for IdleState in case no enemy is found.
					if(targetEnemy.isDead)
					{
						targetEnemy = null;
						petAnimator.AttackState(false);
						isIdle = true;
					}
				}
				else
				{
					IdleState(targetLength);
				}
			}

			// The destination is set every frame: the point near the player when chasing or
			// idling, or the enemy when one is targeted.
			nav.SetDestination(targetPosition);
		}
		else
		{
			// Runs once per death because nav becomes disabled, and the next frame with a living
			// player enables it again.
			if(nav.enabled)
			{
				nav.enabled = false;
				petAnimator.AttackState(false);
				petAnimator.Move(false);
				StopAllCoroutines();
			}
		}
	}

	private void MoveSpeed(float speed)
	{
		// The animator speed is 30% of the agent speed, so a speed of 7 gives 2.1.
		nav.speed = speed;
		petAnimator.MoveSpeed(speed * 0.3f);
	}

	/// <summary>
	/// Works as hysteresis: the pet starts following once the player is beyond 6 units and settles
	/// again once within 3.
	/// </summary>
	private void IdleState(Vector3 length)
	{
		nav.stoppingDistance = 0;
		MoveSpeed(playerCharacter.moveSpeed);

		if(isIdle)
		{
			nav.Stop();
			petAnimator.Move(false);
			if(length.sqrMagnitude > Mathf.Pow(idleMaxLength, 2))
			{
				nav.Resume();
				petAnimator.Move(true);
				isIdle = false;
			}
		}
		else
		{
			if(length.sqrMagnitude < Mathf.Pow(idleMinLength, 2)) isIdle = true;
		}
	}

	protected override void Initialize()
	{
		damage = ability.GetValue(Ability.Value.Default);
	}

	public override void AttackEvent(bool isAttack)
	{
		// With no target, neither the sound nor the damage happens.
		if(targetEnemy != null)
		{
			base.AttackEvent(isAttack);
			targetEnemy.Hit(damage, HitType.Normal, false, true);
		}
	}

	public override void PetLevelUp(int type, int abilityType, int index, int level)
	{
		ability.SetLevelUp(abilityType, index, level);

		// Only the Default entry refreshes the damage; Special changes nothing here, and type is
		// not used.
		switch((Ability.Value)index)
		{
			case Ability.Value.Default:
				damage = ability.GetValue(Ability.Value.Default);
				break;
			case Ability.Value.Special:
				break;
		}
	}
}
