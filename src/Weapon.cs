/*
 * Base for all weapons. SetProperty builds the ability table from WeaponInfo, derives the combat
 * stats and binds the weapon to a character and its audio source; SetLevelUp changes a level and
 * derives the stats again. GetDamage turns the base damage into a rolled amount and reports
 * whether it became critical.
 */
using UnityEngine;
using System;

public abstract class Weapon : Item 
{
	protected AudioSource audioSource;
	public Character targetCharacter { get; private set; }

	public Ability ability { get; private set; }

	// 공격력
	public int damage { get; set; }

	// 관통력
	public int penetration { get; set; }

	// 치명타 확률
	public float criProbability { get; set; }

	// 치명타 피해량
	public float criDamage { get; set; }

	// 정확도
	public float accuracy { get; set; }

	// 스테이터스 값을 셋팅힌다.
	void SetValue()
	{
		damage = (int)ability.GetValue( Ability.GunValue.Damage );
		// Table values are percentages, scaled to fractions.
		criProbability = ability.GetValue( Ability.GunValue.CriProbability ) * 0.01f;
		criDamage = ability.GetValue( Ability.GunValue.CriDamage ) * 0.01f;
		// One is added, so a table value of 0 gives a penetration of 1.
		penetration = (int)ability.GetValue( Ability.GunValue.Penetration ) + 1;
		// Truncated before scaling, so 85.7 becomes 0.85.
		accuracy = (int)ability.GetValue( Ability.GunValue.Accuracy ) * 0.01f;
	}

	// 무기 정보와 캐릭터 정보를 셋팅한다.
	public void SetProperty(WeaponInfo info, Character _character)
	{
		ability = new Ability( info );
		SetValue();

		// Stats are set before the character; the character must be non-null since its audio
		// source is read.
		SetCharacter( _character );
	}

	// 무기를 장착할 캐릭터를 셋팅한다.
	public void SetCharacter(Character _character)
	{
		targetCharacter = _character;
		audioSource = _character.audioSource;
	}

	public abstract void OnHit(HitCollider hitCollider, Character target, int penetrationCount);

	// 발사시 작동
	public abstract void Attack();

	public virtual void OnCollision( RaycastHit hit ) {}

	public virtual void AttackWait() {}

	public virtual void Stop() {}

	public virtual void Reload() {}

	public int GetLevel( int abilityType, int index )
	{
		return ability.GetAbilityLevel( abilityType, index );
	}

	public void SetLevelUp( int abilityType, int index, int level )
	{
		ability.SetLevelUp( abilityType, index, level );
		SetValue();
	}

	public bool GetDamage( ref int _damage )
	{
		// Integer Range excludes the upper bound: damage 100 with accuracy 0.85 rolls 85 to 100.
		_damage = UnityEngine.Random.Range(Mathf.RoundToInt(_damage * accuracy), _damage + 1);

		return CustomMathf.CriticalDamage( ref _damage, criProbability, criDamage );
	}

	// 무기 스테이터스 정보
	public class Ability : ObjectAbility
	{
		public Ability(WeaponInfo info) : base(info){}

		public float GetValue( GunValue value )
		{
			// Row is the stat's enum number, column is that stat's current level.
			return publicAbilitys[ (int)value ][ publicAbilityLevel[ (int)value ] ];
		}

		// 스테이터스 타입 순서는 건드리지 말것! 금지!
		public enum GunValue
		{
			/// <summary>
			/// Each member's integer is the row index GetValue reads.
			/// </summary>
			Overheat,
			Damage,
			CriProbability,
			CriDamage,
			Penetration,
			AttackSpeed,
			Cooling,
			Accuracy,
		}
	}
}
