/*
 * Drives a pet's Animator through parameter hashes and relays attack animation events to the
 * parent PetAI. The hashes are built once and kept in a static that all instances share. Each
 * frame, MoveState becomes false while the base layer's current state is tagged Attack, and
 * PetAttackerAI skips its movement logic during that time.
 */
using UnityEngine;

public class PetAnimator : MonoBehaviour {
	public class HashIds
	{
		public int Attack
		{
			get;
			private set;
		}

		public int Move
		{
			get;
			private set;
		}

		public int AttackSpeed
		{
			get;
			private set;
		}

		public int MoveSpeed
		{
			get;
			private set;
		}

		public int AttackState
		{
			get;
			private set;
		}

		public HashIds()
		{
			Attack = Animator.StringToHash("Attack");
			Move = Animator.StringToHash("Move");
			AttackSpeed = Animator.StringToHash("AttackSpeed");
			MoveSpeed = Animator.StringToHash("MoveSpeed");
			AttackState = Animator.StringToHash("AttackState");
		}
	}

	public static HashIds hashIds
	{
		get;
		protected set;
	}

	public bool MoveState
	{
		get;
		protected set;
	}

	protected PetAI petAI;
	protected Animator animator;

	protected virtual void Awake()
	{
		if(hashIds == null)
		{
			// The first instance to wake builds the hashes, and every later instance reuses them.
			hashIds = new HashIds();
		}

		animator = GetComponent<Animator>();
	}

	protected virtual void Start()
	{
		petAI = GetComponentInParent<PetAI>();
	}

	protected virtual void Update()
	{
		MoveState = !animator.GetCurrentAnimatorStateInfo(0).IsTag("Attack");
	}

	public void AttackEventEnter(int type)
	{
		// The attack is forwarded only when the next state's normalizedTime is exactly zero;
		// otherwise the event is dropped.
		if(animator.GetNextAnimatorStateInfo(0).normalizedTime == 0) petAI.AttackEvent(true);
	}

	public void AttackEventExit(int type)
	{
		// The flag is passed through unchanged, and overrides decide what it means.
		petAI.AttackEvent(false);
	}

	public void Attack()
	{
		animator.SetTrigger(hashIds.Attack);
	}

	public void Move(bool b)
	{
		animator.SetBool(hashIds.Move, b);
	}

	public void AttackState(bool b)
	{
		animator.SetBool(hashIds.AttackState, b);
	}

	public void AttackSpeed(float f)
	{
		animator.SetFloat(hashIds.AttackSpeed, f);
	}

	public void MoveSpeed(float f)
	{
		animator.SetFloat(hashIds.MoveSpeed, f);
	}
}
