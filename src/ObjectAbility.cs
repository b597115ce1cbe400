/*
 * Holds per-level value tables for an object's innate and public abilities, plus a current level
 * for each ability. The tables are loaded from TableMgr when the object is constructed. In every
 * method, a type argument of 1 selects the innate lists and any other value selects the public
 * lists. A level is used directly as an index into its value table, so a level past the end of the
 * table throws on lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ObjectAbility {
	protected List<List<float>> innateAbilitys = new List<List<float>>();
	protected List<List<float>> publicAbilitys = new List<List<float>>();

	protected int [] innateAbilityLevel = null;
	protected int [] publicAbilityLevel = null;

	public ObjectAbility(ObjectInfo info)
	{
		for(int i = 0; i < info.InnateAbility.Length; i++)
		{
			// Each ability's levelValue array is copied into its own list, so list i always
			// matches InnateAbility[i].
			innateAbilitys.Add(new List<float>(TableMgr.GetAbilityValue(info.InnateAbility[i]).levelValue));
		}

		for(int i = 0; i < info.PublicAbility.Length; i++)
		{
			publicAbilitys.Add(new List<float>(TableMgr.GetAbilityValue(info.PublicAbility[i]).levelValue));
		}

		// Every level starts at zero, which is the first entry of each value table.
		innateAbilityLevel = new int[innateAbilitys.Count];

		for(int i = 0; i < innateAbilityLevel.Length; i++)
		{
			innateAbilityLevel[i] = 0;
		}

		publicAbilityLevel = new int[publicAbilitys.Count];

		for(int i = 0; i < publicAbilityLevel.Length; i++)
		{
			publicAbilityLevel[i] = 0;
		}
	}

	public void SetLevelUp(int type, int index, int level)
	{
		if(type == 1)
		{
			innateAbilityLevel[index] = level;
		}
		else
		{
			publicAbilityLevel[index] = level;		
		}
	}

	/// <summary>
	/// Returns the value at the stored level. For example, with table [5,8,12], calling
	/// SetLevelUp(1,0,2) and then GetAbility(1,0) returns 12.
	/// </summary>
	public float GetAbility(int type, int index)
	{
		if(type == 1)
		{
			return innateAbilitys[index][innateAbilityLevel[index]];
		}
		else
		{
			return publicAbilitys[index][publicAbilityLevel[index]];
		}
	}

	public int GetAbilityLevel(int type, int index)
	{
		if(type == 1)
		{
			return innateAbilityLevel[index];
		}
		else
		{
			return publicAbilityLevel[index];
		}
	}

	/// <summary>
	/// Looks up the value at a given level without changing the stored level.
	/// </summary>
	public float GetAbilityLevel(int type, int index, int level)
	{
		if(type == 1)
		{
			return innateAbilitys[index][level];
		}
		else
		{
			return publicAbilitys[index][level];
		}
	}
}
