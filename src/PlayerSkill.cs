/*
 * Base for player skills. Awake loads the SkillInfo for skillID and builds its ability table, so
 * skillID must be set before Awake runs.
 */
using UnityEngine;

public class PlayerSkill : MonoBehaviour {
	public class Ability : ObjectAbility
	{
		public Ability(SkillInfo info) : base(info)
		{

		}

		public int GetValue(int key, int level)
		{
			// Reads an innate value at an explicit level and ignores the stored levels.
			return (int)innateAbilitys[key][level];
		}
	}

	public string skillID;

	public Ability ability {
		get;
		protected set;
	}

	protected virtual void Awake()
	{
		SkillInfo sInfo = TableMgr.GetSkillInfo(skillID);
		ability = new Ability(sInfo);
	}

	protected virtual void Start () {
	
	}
	
	protected virtual void Update () {
	
	}
}
