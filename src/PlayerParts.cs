/*
 * Finds a character's upper-body, clavicle and hand bones by name and manages the weapons held in
 * each hand. Start and Reset run the bone search. The WeaponInfo overloads spawn weapon models
 * under the hand bones it finds, so they do nothing until the search has run. Level queries,
 * level-ups, stopping and release act on whichever hand weapons are set.
 */
using UnityEngine;

public class PlayerParts : CharacterParts {
	private Transform tfHandRight, tfHandLeft;

	private string strUpperBodyBone = "Body_int";
	private string strHandRight = "Hand_Right";
	private string strHandLeft = "Hand_Left";

	public Transform rootBone	 	{ get; private set; }
	public Transform upperBodyBone 	{ get; private set; }
	public Transform clavicle_Left 	{ get; private set; }
	public Transform clavicle_Right	{ get; private set; }

	public Weapon WeaponRight   { get; private set; }
	public Weapon WeaponLeft    { get; private set; }

	public enum WeaponType { Gun, Squirt };
	public WeaponType weaponType { get; private set; }

	protected override void Awake()	{
		base.Awake();

		WeaponRight = null;
		WeaponLeft  = null;
	}

	protected override void Start()	{
		base.Start();

		SearchParts();

		OffShadowReceive.Off(transform);
	}

	void SearchParts()	{
		// rootBone is the transform of the first Animator found on this object or its descendants.
		rootBone = GetComponentInChildren<Animator>().transform;
	
		Transform[] child = GetComponentsInChildren<Transform>();
		// A name that matches no child leaves its field untouched, so after Reset a bone missing
		// from the hierarchy keeps its old value. With duplicate names, the last one in traversal
		// order wins.
		for(int i=0; i<child.Length; i++ )	{
			if(child[i].name == strUpperBodyBone) {
				upperBodyBone = child[i];
			}
			else if(child[i].name == strHandRight) {
				tfHandRight = child[i];
			}
			else if(child[i].name == strHandLeft) {
				tfHandLeft = child[i];
			}
			else if(child[i].name == "Clavicle_Left_int")	{
				clavicle_Left = child[i];
			}
			else if(child[i].name == "Clavicle_Right_int")	{
				clavicle_Right = child[i];
			}
		}
	}

	public override void Reset()	{
		base.Reset();
		SearchParts();
	}

	public int GetEquipLevel(int abilityType, int index) {
		// With both hands armed, the left weapon's level overwrites the right's; with neither, the
		// result is 0.
		int eqLevel = 0;
		if(WeaponRight != null)	eqLevel = WeaponRight.GetLevel(abilityType, index);
		if(WeaponLeft != null)	eqLevel = WeaponLeft.GetLevel(abilityType, index);

		return eqLevel;
	}

	public void EquipLevelUp(int abilityType, int index, int level)	{
		if(WeaponRight != null)	WeaponRight.SetLevelUp(abilityType, index, level);
		if(WeaponLeft != null)	WeaponLeft.SetLevelUp(abilityType, index, level);
	}

	/// <summary>
	/// Unlike the WeaponInfo overload, this neither parents the weapon to the hand nor updates
	/// weaponType.
	/// </summary>
	public void EquipWeaponRight(Weapon weapon) {
		WeaponRight = weapon;
		WeaponRight.SetCharacter(GetComponent<Character>());
	}

	public void EquipWeaponRight(WeaponInfo Info) {
		if(tfHandRight == null || Info == null) {
			return;
		}
		
		Transform newWeapon = CustomMathf.Instantiate<Transform>(ResourceMgr.GetWeapon(Info.modelName), tfHandRight);
		// Flips the model 180 degrees about its local Z axis inside the right hand.
		newWeapon.localRotation = Quaternion.Euler(new Vector3( 0, 0, 180 ));

		WeaponRight = newWeapon.GetComponent<Weapon>();
		WeaponRight.SetProperty(Info, GetComponent<Character>());

		// Any Weapon that is not a Gun counts as Squirt.
		if(WeaponRight is Gun)	weaponType = WeaponType.Gun;
		else					weaponType = WeaponType.Squirt;
	}
	
	public void EquipWeaponLeft(WeaponInfo Info) {
		if(tfHandLeft == null || Info == null) {
			return;
		}
		
		// The left weapon is not rotated and does not affect weaponType.
		Transform newWeapon = CustomMathf.Instantiate<Transform>(ResourceMgr.GetWeapon(Info.modelName), tfHandLeft);
		WeaponLeft = newWeapon.GetComponent<Weapon>();
		WeaponLeft.SetProperty(Info, GetComponent<Character>());
	}
	
	public void ReleaseWeapon()	{
		if(WeaponRight != null) {
			// Unity defers Destroy to the end of the frame, and WeaponRight and WeaponLeft still
			// hold their references afterward.
			GameObject.Destroy(WeaponRight.gameObject);
		}
		if(WeaponLeft != null) {
			GameObject.Destroy(WeaponLeft.gameObject);
		}
	}	

	public void StopAttack()	{
		if(WeaponRight != null)	{
			WeaponRight.Stop();
		}
		if(WeaponLeft != null)	{
			WeaponLeft.Stop();
		}
	}
}
