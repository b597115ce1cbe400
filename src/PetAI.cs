/*
 * Base behaviour for pets. Awake caches the audio, transform and navigation components, and Start
 * finds the child PetAnimator and the player's character. SetAbility builds the ability table and
 * then calls the subclass's Initialize. Subclasses supply Initialize and PetLevelUp, and the base
 * AttackEvent plays a random clip from attackSound.
 */
using UnityEngine;

public abstract class PetAI : MonoBehaviour {
	public string targetTypeId;

	public Ability ability
	{
		get;
		protected set;
	}

	public PlayerCharacter playerCharacter
	{
		get;
		set;
	}

	public string[] attackSound;

	public AudioSource audioSource
	{
		get;
		private set;
	}

	protected float moveSpeed; 
	protected NavMeshAgent nav;
	protected PetAnimator petAnimator;
	/// <summary>
	/// This field hides the inherited transform property with a reference that is cached in Awake.
	/// </summary>
	protected Transform transform;

	protected virtual void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		audioSource.volume = NGUITools.soundVolume;
		transform = GetComponent<Transform>();
		nav = GetComponent<NavMeshAgent>();
	}

	protected virtual void Start()
	{
		petAnimator = GetComponentInChildren<PetAnimator>();
		playerCharacter = SingletonMonoBehaviour<PlayerMgr>.Instance.playerCharacter;
	}

	protected virtual void Update()
	{
		
	}

	public void SetAbility(PetInfo info)
	{
		// Initialize runs only after the ability is assigned, so subclasses can read values from
		// it there.
		ability = new Ability(info);
		Initialize();
	}

	protected abstract void Initialize();

	public virtual void AttackEvent(bool isAttack)
	{
		if(audioSource != null && attackSound != null && attackSound.Length > 0)
			audioSource.PlayOneShot(ResourceMgr.GetSound(attackSound[Random.Range(0, attackSound.Length)]));
	}

	public int GetLevel(int type, int abilityType, int index)
	{
		// Only abilityType and index are passed on; the type argument is not used.
		return ability.GetAbilityLevel(abilityType, index);
	}

	public abstract void PetLevelUp(int type, int abilityType, int index, int level);

	public class Ability : ObjectAbility
	{
		public Ability(PetInfo info): base(info)
		{

		}

		public int GetValue(Value value)
		{
			// Truncates the public ability's current value to an int. The enum position picks the
			// list, so Special reads public list 1.
			return (int)publicAbilitys[(int)value][publicAbilityLevel[(int)value]];
		}

		public enum Value
		{
			Default,
			Special,
		}
	}
}
