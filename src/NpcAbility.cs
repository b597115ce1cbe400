using UnityEngine;

public class NpcAbility {
	public string Id;
	public string nameId;
	public string modalName;
	public int npcClass;				// 직업 0:근거리, 1:원거리
	public int petOrder;				// PetNpc일 경우 순서대로 0 부터의 값, -1 은 기본 펫

	public enum LevelValue
	{
		Health = 0,						// 체력
		Damage,							// 공격력
		MoveSpeed,						// 이동속도
		Defensive,						// 방어력
		Score,							// 떨어뜨리는초코
	}

	public enum OtherValue
	{
		Experience = 0,					// 경험치
		DropItem1,						// 아이템 드롭 count
		DropItem2,
		DropItem3,
		DropItem4,
		DropItem5,
		DropItem6,
		DropItem7,
		DropItem8,
		DropItem9,
	}

	public AbilityLevel[] abilityLevel;
	public float[] abilityOther;

	/// <summary>
	/// Stays 0 until SetLevel is called, so stats are base values only.
	/// </summary>
	private int level = 0;

	public void SetLevel (int _level)
	{
		level = _level;
	}

	/// <summary>
	/// Linear growth: defaultValue 100, levelValue 10, level 3 gives 130. The enum value indexes
	/// abilityLevel, so the array needs one entry per LevelValue in enum order.
	/// </summary>
	public float GetAbilityLevel (LevelValue value)
	{
		AbilityLevel ability = abilityLevel[(int)value];
		return ability.defaultValue + (level * ability.levelValue);
	}

	/// <summary>
	/// Indexed by OtherValue order; abilityOther needs ten entries or the highest values throw.
	/// </summary>
	public float GetAbilityOther (OtherValue value)
	{
		return abilityOther[(int)value];
	}

	public class AbilityLevel
	{
		public float defaultValue;
		public float levelValue;
	}
}
