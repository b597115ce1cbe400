/*
 * Manages the player's character, its optional pet and a temporary heavy-armour body, and hands
 * control between them. A character is built from the "Player" controller prefab with a skin
 * child. SetIngameCharacter then sets it up from the equipped data and, on continue, restores what
 * SaveData wrote into GameDataMgr.ingameData.playerInfo. Entering armour form spawns the
 * HeavyGunner prefab, parks the normal character off-map, and points joystick, enemies and pet at
 * the armour; returning reverses each step. A null alternativeCharacter is the shared sign that
 * normal form is active.
 */
using UnityEngine;
using System.Collections;

public class PlayerMgr : SingletonMonoBehaviour<PlayerMgr>
{
	public PlayerCharacter playerCharacter { get; private set; }
	public PetAI pet { get; private set; }
	public AlternativeCharacter alternativeCharacter { get; private set; }

	/// <summary>
	/// Kept apart from pet so CreatePet can destroy the previous pet's whole GameObject.
	/// </summary>
	GameObject goPet = null;
	/// <summary>
	/// True only during ChangeMinigunProcess's 0.8 s delay, while alternativeCharacter is still
	/// null, so ChangeMinigun(bool) can tell a pending switch from none.
	/// </summary>
	bool isChangeMinigun = false;


	void Awake()
	{
		// Awake also runs inside AddComponent when the singleton Instance creates this manager, so
		// game data is loaded even when the manager is made on first access.
		GameDataMgr.LoadData();
	}

	public void SaveData(bool pause)
	{
		if (GameDataMgr.currentLoadLevel != GameDataMgr.Scene.Ingame)
		{
			return;
		}

		GameDataMgr.IngamePlayerInfo ingamePlayerInfo = GameDataMgr.ingameData.playerInfo;
		ingamePlayerInfo.cameraPosition = new GameDataMgr.Vecter(Camera.main.transform.position);

		// Saves whichever body is active, so a save taken in armour form records the armour's
		// pose; overheat is still read from playerCharacter.
		PlayerCharacter character;
		if(alternativeCharacter == null)
		{
			character = playerCharacter;
		}
		else
		{
			character = alternativeCharacter;
		}
		ingamePlayerInfo.characterPosition = new GameDataMgr.Vecter(character.transform.position);
		ingamePlayerInfo.characterRotation = new GameDataMgr.Vecter(character.transform.eulerAngles);

		if (pet != null)
		{ 
			ingamePlayerInfo.petPosition = new GameDataMgr.Vecter(pet.transform.position);
			ingamePlayerInfo.petRotation = new GameDataMgr.Vecter(pet.transform.eulerAngles);
		}

		ingamePlayerInfo.overheat = playerCharacter.Overheat;
	}

	public void CreateCharcter(string skinName, bool isParent = false)
	{
		if (playerCharacter != null)
		{
			Destroy(playerCharacter.gameObject);
		}

		if(!isParent)
		{
			playerCharacter = CustomMathf.Instantiate<PlayerCharacter>(ResourceMgr.GetCharacterController("Player"), this.transform.position, this.transform.rotation);
		}
		else
		{
			playerCharacter = CustomMathf.Instantiate<PlayerCharacter>(ResourceMgr.GetCharacterController("Player"), this.transform);
		}

		CustomMathf.Instantiate<GameObject>(ResourceMgr.GetCharacterSkin(skinName), playerCharacter.transform);
	}

	public void SetIngameCharacter(Character.deadCallback callback)
	{
		// SetWeapon creates the character with the equipped skin when none exists, so this one
		// call both builds and arms it.
		if (playerCharacter == null)
		{
			SetWeapon(GameDataMgr.playerData.equipWeaponID);
		}

		if (pet == null)
		{
			CreatePet(GameDataMgr.playerData.equipPet);
		}

		CCharacterInfo info = TableMgr.GetCharacterInfo(GameDataMgr.playerData.equipCharacterID);

		playerCharacter.SetAbility(info);

		playerCharacter.DeadCallback = callback;
		JoystickController.Instance.SetPlayer(playerCharacter);

		// Preloaded because ChangeMinigun reads it through GetIngameSkill, which looks only in the
		// dictionary once it holds any entry, so skills used later must be loaded before then.
		ResourceMgr.LoadIngameSkill("HeavyGunner");

		if (GameDataMgr.playerData.selectSkills.Count > 0)
		{
			SkillInfo skillInfo = TableMgr.GetSkillInfo(GameDataMgr.playerData.selectSkills[0]);
			ResourceMgr.LoadIngameSkill(skillInfo.modelName);
		}

		// ChangeMinigun spawns the armour at playerCharacter's pose, so restoring the saved pose
		// there puts a rebuilt armour body where it was saved.
		if (GameDataMgr.isContinueState)
		{
			GameDataMgr.IngamePlayerInfo ingamePlayerInfo = GameDataMgr.ingameData.playerInfo;

			Camera.main.transform.position = ingamePlayerInfo.cameraPosition.GetVecter3;
			playerCharacter.transform.position = ingamePlayerInfo.characterPosition.GetVecter3;
			playerCharacter.transform.eulerAngles = ingamePlayerInfo.characterRotation.GetVecter3;

			if (pet != null)
			{
				pet.transform.position = ingamePlayerInfo.petPosition.GetVecter3;
				pet.transform.eulerAngles = ingamePlayerInfo.petRotation.GetVecter3;
			}

			playerCharacter.SetOverheat(ingamePlayerInfo.overheat);

			if(ingamePlayerInfo.revaivalTime != 0)
			{
				StartCoroutine(RevivalProcess(ingamePlayerInfo.revaivalTime, ingamePlayerInfo.isRevivalMiniGunState));
			}

			GoogleAnalyticsV3.getInstance().LogEvent("이어하기", "정보", "플레이 타임", (long)GameDataMgr.ingameData.playerInfo.playTime);
			GoogleAnalyticsV3.getInstance().LogEvent("이어하기", "정보", "웨이브", GameDataMgr.ingameData.enemyInfo.waveCount);
		}
	}

	/// <summary>
	/// Resumes a saved revival: optionally re-enters armour form at once, shows the revive effect
	/// following the target, and keeps it invincible for delayTime seconds. It then requests the
	/// animated return, which does nothing in normal form.
	/// </summary>
	IEnumerator RevivalProcess(float delayTime, bool isRevivalMiniGunState)
	{
		PlayerCharacter target;
		if(!isRevivalMiniGunState)
		{
			target = playerCharacter;
		}
		else
		{
			ChangeMinigun();
			target = alternativeCharacter;
		}

		Transform tf = CustomMathf.Instantiate<Transform>(ResourceMgr.GetEffect("FX_Item_Revive_Immortal"), target.transform.position);
		tf.gameObject.AddComponent<UITargetPosition>().target = target.transform;

		target.isInvincible = true;
		yield return new WaitForSeconds(delayTime);
		Destroy(tf.gameObject);
		target.isInvincible = false;
		target.StateColorCheck();

		Instance.ChangeReturn(true);
	}

	void ChangeMinigun()
	{
		alternativeCharacter = CustomMathf.Instantiate<AlternativeCharacter>(ResourceMgr.GetIngameSkill("HeavyGunner"), playerCharacter.transform.position, playerCharacter.transform.rotation);
		alternativeCharacter.SetTargetPlayerCharacter(playerCharacter);
		JoystickController.Instance.SetPlayer(alternativeCharacter);
		// The normal character is moved far outside play rather than destroyed, so its state
		// survives and ChangeReturn can put it back at the armour's last pose.
		playerCharacter.transform.position = new Vector3(-999, 0, 999);
		EnemyMgr.SetEnemyTarget(alternativeCharacter);

		if (pet != null)
		{
			pet.playerCharacter = alternativeCharacter;
		}
	}

	void ChangeReturn()
	{
		playerCharacter.transform.position = alternativeCharacter.transform.position;
		playerCharacter.transform.rotation = alternativeCharacter.transform.rotation;
		JoystickController.Instance.SetPlayer(playerCharacter);
		Destroy(alternativeCharacter.gameObject);
		// Clearing the field marks normal form as active again for SaveData and both public switch
		// methods.
		alternativeCharacter = null;
		EnemyMgr.SetEnemyTarget(playerCharacter);

		if (pet != null)
		{
			pet.playerCharacter = playerCharacter;
		}
	}

	IEnumerator ChangeMinigunProcess()
	{
		isChangeMinigun = true;
		// The earlier invincibility is saved and restored, so a character already invincible, for
		// example during RevivalProcess, stays so after the switch.
		bool endInvincible = playerCharacter.isInvincible;
		playerCharacter.isInvincible = true;

		Transform tf = CustomMathf.Instantiate<Transform>(ResourceMgr.GetEffect("FX_Player_HeavyArmor_Change"));
		Vector3 pos = playerCharacter.transform.position;
		pos.y = tf.position.y;
		tf.position = pos;

		UITargetPosition targetPosition = tf.gameObject.AddComponent<UITargetPosition>();
		targetPosition.target = playerCharacter.transform;
		yield return new WaitForSeconds(0.8f);

		ChangeMinigun();
		isChangeMinigun = false;
		playerCharacter.isInvincible = endInvincible;
		// The effect was following the normal character, which has just been parked off-map, so it
		// is moved to the armour body.
		targetPosition.target = alternativeCharacter.transform;

		EnemyMgr.SetEnemyExplosion(30, alternativeCharacter.transform.position, 10f);
	}

	IEnumerator ChangeReturnProcess()
	{
		// Cleared up front so a save taken during the 0.36 s delay no longer asks a continue to
		// rebuild armour form.
		GameDataMgr.ingameData.playerInfo.isRevivalMiniGunState = false;
		bool endInvincible = playerCharacter.isInvincible;
		playerCharacter.isInvincible = true;

		Transform tf = CustomMathf.Instantiate<Transform>(ResourceMgr.GetEffect("FX_Player_HeavyArmor_Crash"));
		Vector3 pos = alternativeCharacter.transform.position;
		pos.y = tf.position.y;
		tf.position = pos;

		UITargetPosition targetPosition = tf.gameObject.AddComponent<UITargetPosition>();
		targetPosition.target = alternativeCharacter.transform;
		yield return new WaitForSeconds(0.36f);

		ChangeReturn();
		playerCharacter.isInvincible = endInvincible;
		targetPosition.target = playerCharacter.transform;

		NGUITools.PlaySound(ResourceMgr.GetSound("Ingame_burst"));
		EnemyMgr.SetEnemyExplosion(60, playerCharacter.transform.position, 10f);
	}

	/// <summary>
	/// Ignored when the heavy-armour form is already active or on its way, so repeated calls create
	/// only one instance.
	/// </summary>
	public void ChangeMinigun(bool isEffect)
	{
		if(alternativeCharacter == null && !isChangeMinigun)
		{
			if(isEffect)
			{
				StartCoroutine(ChangeMinigunProcess());
			}
			else
			{
				ChangeMinigun();
			}
		}
	}

	public void ChangeReturn(bool isEffect)
	{
		if(alternativeCharacter != null)
		{
			if(isEffect)
			{
				StartCoroutine(ChangeReturnProcess());
			}
			else
			{
				ChangeReturn();
			}
		}
	}



	public void CreatePet(string modelName, bool isLobby = false)
	{
		if (goPet != null)
		{ 
			Destroy(goPet);
		}

		// An empty name only clears the pet: the old one is already destroyed and no new one is
		// made.
		if(modelName == string.Empty)
		{
			return;
		}

		// The pet appears 2.5 units along the right axis of this transform, or of its parent in
		// the lobby, with that transform's rotation; an unrotated transform at (0,0,0) gives
		// (2.5,0,0).
		Transform rotation = isLobby ? this.transform.parent : this.transform;
		pet = CustomMathf.Instantiate<PetAI>(ResourceMgr.GetPet(modelName), this.transform.position + rotation.right * 2.5f, rotation.rotation);
		goPet = pet.gameObject;

		if (isLobby)
		{
			// Lobby pets are for display, so every Behaviour on them, scripts included, is
			// destroyed.
			Behaviour[] components = pet.GetComponents<Behaviour>();

			foreach(Behaviour info in components)
			{
				Destroy(info);
			}
		}
		else
		{
			PetInfo info = TableMgr.GetPetInfo(pet.targetTypeId);
			pet.SetAbility(info);
		}
	}



	public void SetWeapon(string id)
	{
		if (playerCharacter == null)
		{
			CreateCharcter(GameDataMgr.playerData.equipCharacterSkin);
		}

		playerCharacter.SetWeapon(id);
	}



	void PlayerDead(Character charcter)
	{
		Invoke("ResetScenec", 2f);
	}

	public void GameEnd()
	{
		if(pet != null)
		{
			pet.gameObject.SetActive(false);
		}
	}
}
