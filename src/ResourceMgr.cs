/*
 * Caches prefabs, clips and animator controllers loaded from Resources folders, one dictionary per
 * folder keyed by asset name, behind a ScriptableObject singleton found or created on first use.
 * Each Load method fills its dictionary once and returns early while it is non-empty. Some getters
 * fill their whole category first and index it. Others use the dictionary only if it already has
 * entries and otherwise load a single asset by path. LoadLobbyData and LoadInGameData fill the
 * categories each scene needs in one go.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceMgr : ScriptableObject 
{
	public enum Character
	{
		Player,
		EnemyZombie
	}

	public enum CharacterBody
	{
		Human,
		Zombie_Default,
		Zombie_FastRunner
	}

	static ResourceMgr _instance = null;

	/// <summary>
	/// An instance already loaded is reused; otherwise a new one is created in memory and kept in
	/// _instance.
	/// </summary>
	static ResourceMgr Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<ResourceMgr>();

				if(_instance == null)
				{
					_instance = CreateInstance<ResourceMgr>();
				}
			}

			return _instance;
		}
	}

	/// <summary>
	/// Every dictionary is keyed by asset name, so names inside one folder must be unique:
	/// Dictionary.Add throws on a repeated key.
	/// </summary>
	Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
	Dictionary<string, RuntimeAnimatorController> animationControllers = new Dictionary<string, RuntimeAnimatorController>();
	Dictionary<string, GameObject> characterSkins = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> weapons = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> pets = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> skillModel = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> playerSkills = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> hits = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> characterControllers = new Dictionary<string, GameObject>();
	Dictionary<string, List<GameObject>> enemySkins = new Dictionary<string, List<GameObject>>();
	Dictionary<string, GameObject> enemySpecialSkins = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> effects = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> shopItems = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> dropItems = new Dictionary<string, GameObject>();

	/// <summary>
	/// Frees assets no longer referenced when the cache object goes away.
	/// </summary>
	void OnDestroy()
	{
		UnloadAsset();
	}

	void LoadSound()
	{
		// As in every Load method here, a non-empty dictionary counts as loaded, so repeat calls
		// are cheap; an empty folder leaves it empty and is read again next call.
		if(sounds.Count != 0)
		{
			return;
		}

		AudioClip[] soundList = Resources.LoadAll<AudioClip>("Sound");

		foreach (AudioClip info in soundList)
		{
			sounds.Add(info.name, info);
		}
	}

	void LoadAnimationControllers()
	{
		if(animationControllers.Count != 0)
		{
			return;
		}

		RuntimeAnimatorController[] controllers = Resources.LoadAll<RuntimeAnimatorController>("Animator Controller/Player");

		foreach (RuntimeAnimatorController info in controllers)
		{
			animationControllers.Add(info.name, info);
		}
	}

	void LoadCharacterSkins()
	{
		if (characterSkins.Count != 0)
		{
			return;
		}

		GameObject[] skins = Resources.LoadAll<GameObject>("Model/Character/Skin/Player");

		foreach (GameObject info in skins)
		{
			characterSkins.Add(info.name, info);
		}
	}

	void LoadWeapons()
	{
		if (weapons.Count != 0)
		{
			return;
		}

		GameObject[] weaponList = Resources.LoadAll<GameObject>("Model/Weapon");

		foreach (GameObject info in weaponList)
		{
			weapons.Add(info.name, info);
		}
	}

	void LoadPets()
	{
		if (pets.Count != 0)
		{
			return;
		}

		GameObject[] petList = Resources.LoadAll<GameObject>("Model/Pet");

		foreach (GameObject info in petList)
		{
			pets.Add(info.name, info);
		}
	}

	void LoadSkillModel()
	{
		if (skillModel.Count != 0)
		{
			return;
		}

		GameObject[] skillModels = Resources.LoadAll<GameObject>("Model/Skill/Shop");

		foreach (GameObject info in skillModels)
		{
			skillModel.Add(info.name, info);
		}
	}

	void LoadHits()
	{
		if (hits.Count != 0)
		{
			return;
		}

		GameObject[] hitsMsg = Resources.LoadAll<GameObject>("Message");

		foreach (GameObject info in hitsMsg)
		{
			hits.Add(info.name, info);
		}
	}

	void LoadCharacterControllers()
	{
		if (characterControllers.Count != 0)
		{
			return;
		}

		GameObject[] characters = Resources.LoadAll<GameObject>("Model/Character/Controller");

		foreach (GameObject info in characters)
		{
			characterControllers.Add(info.name, info);
		}
	}

	void LoadEnemySkins()
	{
		if (enemySkins.Count != 0)
		{
			return;
		}

		GameObject[] skins = Resources.LoadAll<GameObject>("Model/Character/Skin/Enemy");

		foreach (GameObject info in skins)
		{
			string text = info.name;
			// Skins are grouped by the name up to the last underscore, so "Zombie_Default_01" and
			// "Zombie_Default_02" both go under "Zombie_Default". A name with no underscore gives
			// -1, and Remove throws.
			text = text.Remove(text.LastIndexOf("_"));

			if(!enemySkins.ContainsKey(text))
			{
				enemySkins.Add(text, new List<GameObject>());
			}

			enemySkins[text].Add(info);
		}
	}

	void LoadEnemySpecialSkins()
	{
		if (enemySpecialSkins.Count != 0)
		{
			return;
		}

		GameObject[] skins = Resources.LoadAll<GameObject>("Model/Character/Skin/EnemySpecial");

		foreach (GameObject info in skins)
		{
			enemySpecialSkins.Add(info.name, info);
		}
	}

	void LoadEffects()
	{
		if(effects.Count != 0)
		{
			return;
		}

		GameObject[] effectList = Resources.LoadAll<GameObject>("Effect");

		foreach(GameObject info in effectList)
		{
			effects.Add(info.name, info);
		}
	}

	void LoadShopItems()
	{
		if(shopItems.Count != 0)
		{
			return;
		}

		GameObject[] items = Resources.LoadAll<GameObject>("Model/Item/Shop");

		foreach(GameObject info in items)
		{
			shopItems.Add(info.name, info);
		}
	}

	void LoadDropItems()
	{
		if(dropItems.Count != 0)
		{
			return;
		}

		GameObject[] items = Resources.LoadAll<GameObject>("Model/Item/Drop");

		foreach(GameObject info in items)
		{
			dropItems.Add(info.name, info);
		}
	}

	/// <summary>
	/// Getters that use a dictionary only when it is non-empty find these categories cached after
	/// this call; before it, they load each asset by path.
	/// </summary>
	public static void LoadLobbyData()
	{
		Instance.LoadSound();
		Instance.LoadCharacterSkins();
		Instance.LoadAnimationControllers();
		Instance.LoadWeapons();
		Instance.LoadPets();
		Instance.LoadShopItems();
		Instance.LoadSkillModel();
	}

	public static void LoadInGameData()
	{
		Instance.LoadSound();
		Instance.LoadHits();
		Instance.LoadEnemySkins();
		Instance.LoadEnemySpecialSkins();
		Instance.LoadEffects();
		Instance.LoadDropItems();
	}

	/// <summary>
	/// Named skills are loaded one by one by path and added even when Resources.Load finds nothing,
	/// which adds null. With no names, the whole Ingame skill folder is loaded. Existing keys are
	/// kept either way.
	/// </summary>
	public static void LoadIngameSkill(params string[] skills)
	{
		if(skills.Length > 0)
		{ 
			foreach(string info in skills)
			{
				if(!Instance.playerSkills.ContainsKey(info))
				{ 
					Instance.playerSkills.Add(info, Resources.Load<GameObject>("Model/Skill/Ingame/" + info));
				}
			}
		}
		else
		{
			GameObject[] skillList = Resources.LoadAll<GameObject>("Model/Skill/Ingame");

			foreach(GameObject info in skillList)
			{
				if(!Instance.playerSkills.ContainsKey(info.name))
				{ 
					Instance.playerSkills.Add(info.name, info);
				}
			}
		}
	}

	public static void UnloadAsset(Object asset)
	{
		Resources.UnloadAsset(asset);
	}

	public static void UnloadAsset()
	{
		Resources.UnloadUnusedAssets();
	}
	 
	/// <summary>
	/// Images and tables are never cached; each call goes to Resources.Load.
	/// </summary>
	public static Sprite GetImage(string name)
	{
		string path = "Image/" + name;
		return Resources.Load<Sprite>(path);
	}

	public static TextAsset GetTable(string name)
	{
		string path = "Table/" + name;
		return Resources.Load<TextAsset>(path);
	}

	public static AudioClip GetSound(string name)
	{
		// Once LoadSound has run, lookups use the cache and a missing name throws
		// KeyNotFoundException; before that, each call loads the clip by path, returning null if
		// it is absent.
		if(Instance.sounds.Count != 0)
		{
			return Instance.sounds[name];
		}

		return Resources.Load<AudioClip>("Sound/" + name);
	}

	public static GameObject GetHitLabel(string name)
	{
		// Loads the whole Message folder on first use, then indexes it; the effect, controller,
		// skill-model, shop and drop getters follow the same pattern.
		Instance.LoadHits();

		return Instance.hits[name];
	}

	public static GameObject GetEffect(string name)
	{
		Instance.LoadEffects();

		return Instance.effects[name];
	}


	public static GameObject GetWeapon(string name)
	{
		if (Instance.weapons.Count != 0)
		{
			return Instance.weapons[name];
		}

		return Resources.Load<GameObject>("Model/Weapon/" + name);
	}

	public static GameObject GetCharacterController(string name)
	{
		Instance.LoadCharacterControllers();

		return Instance.characterControllers[name];
	}

	public static GameObject GetCharacterSkin(string name)
	{
		if(Instance.characterSkins.Count != 0)
		{
			return Instance.characterSkins[name];
		}

		// Same cached-or-path pattern as GetSound, with the path built from the player skin folder
		// plus the name.
		return Resources.Load<GameObject>("Model/Character/Skin/Player/" + name);
	}

	public static GameObject GetEnemySpecialSkin(string name)
	{
		if (Instance.enemySpecialSkins.Count != 0)
		{
			return Instance.enemySpecialSkins[name];
		}

		return Resources.Load<GameObject>("Model/Character/Skin/EnemySpecial/" + name);
	}

	public static GameObject GetRandomCharacterSkin(string name)
	{
		Instance.LoadEnemySkins();
		List<GameObject> skins = Instance.enemySkins[name];

		// Random.Range with int bounds excludes the maximum, so any index from 0 to Count - 1 can
		// be picked.
		return skins[Random.Range(0, skins.Count)];
	}

	public static GameObject GetIngameSkill(string name)
	{
		// A single loaded skill switches this getter to dictionary lookups, so every skill
		// requested later must first go through LoadIngameSkill.
		if(Instance.playerSkills.Count != 0)
		{
			return Instance.playerSkills[name];
		}

		return Resources.Load<GameObject>("Model/Skill/Ingame/" + name);
	}

	public static RuntimeAnimatorController GetAnimatorController(string name)
	{
		if (Instance.animationControllers.Count != 0)
		{ 
			return Instance.animationControllers[name];
		}

		return Resources.Load<RuntimeAnimatorController>("Animator Controller/Player/" + name);
	}

	public static GameObject GetPet(string name)
	{
		if (Instance.pets.Count != 0)
		{
			return Instance.pets[name];
		}

		return Resources.Load<GameObject>("Model/Pet/" + name);
	}
	 
	public static GameObject GetSkillShopModel(string name)
	{
		Instance.LoadSkillModel();

		return Instance.skillModel[name];
	}

	public static GameObject GetShopItem(string name)
	{
		Instance.LoadShopItems();
		return Instance.shopItems[name];
	}

	public static GameObject GetDropItem(string name)
	{
		Instance.LoadDropItems();
		return Instance.dropItems[name];
	}
}
