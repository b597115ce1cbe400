/*
 * Pairs an ability's description with its per-level value table and a settable level that starts
 * at zero.
 */
using UnityEngine;

public class AbilityBind
{	
	public AbilityBind(AbilityInfo _info, AbilityValue _value)
	{
		aInfo = _info;
		aValue = _value;
		level = 0;
	}
	
	public AbilityInfo aInfo
	{
		get;
		private set;
	}
	
	public AbilityValue aValue
	{
		get;
		private set;
	}
	
	public int level
	{
		get;
		set;
	}
}
