using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using SimpleJSON;

/// <summary>
/// Save data: the player's profile, options, local ranking and the snapshot of a paused run, kept as
/// one JSON string in PlayerPrefs (the profile part is also the cloud save).
/// </summary>
public static class GameDataMgr {
	public enum Scene {
		Lobby,
		Ingame
	}

	public class Vecter {
		public float x;
		public float y;
		public float z;

		public Vecter() {
		}

		public Vecter(Vector3 v) {
			x = v.x;
			y = v.y;
			z = v.z;
		}

		public Vector3 GetVecter3 {
			get { return new Vector3(x, y, z); }
		}
	}

	public class PlayerData {
		public string uuid;
		public int gold;
		public int crystal;
		public string equipCharacterID;
		public string equipCharacterSkin;
		public string equipWeaponID;
		public string equipPet = string.Empty;
		public List<string> possessCharacterSkin = new List<string>();
		public List<string> possessWeapon = new List<string>();
		public List<string> possessPet = new List<string>();
		public List<string> selectItem = new List<string>();
		public List<string> selectSkills = new List<string>();
		public List<string> couponList = new List<string>();
		public int indemnificationCount;
		public long indemnificationTakeTicks;
		public int reviewState;
	}

	public class OptionData {
		public int languageCode = -1;
		public bool effectSound = true;
		public bool backgroundSound = true;
		public bool shadowEffect = true;
		public string cloudSaveTime = string.Empty;
	}

	public class IngamePlayerInfo {
		public int level;
		public int exp;
		public int health;
		public float overheat;
		public int score;
		public int gold;
		public float playTime;
		public float skillCoolTime;
		public int revaivalCount;
		public float revaivalTime;
		public bool isRevivalMiniGunState;
		public Vecter cameraPosition;
		public Vecter characterPosition;
		public Vecter characterRotation;
		public Vecter petPosition;
		public Vecter petRotation;
		public Dictionary<string, int> abilityInfos = new Dictionary<string, int>();
	}

	public class IngameEnemyInfo {
		public int waveCount;
		public int enemyCount;
	}

	public class IngameData {
		public IngamePlayerInfo playerInfo = new IngamePlayerInfo();
		public IngameEnemyInfo enemyInfo = new IngameEnemyInfo();
		public List<string> abilitySelectionList;
	}

	public class RankingData {
		public int score;
		public int wave;
		public int kills;
		public string skin;
		public string weapon;
		public string pet;
		public string skill;
		public string[] items;
	}

	// What PlayerPrefs holds; ingameData is null unless a paused run is saved.
	public class SaveFile {
		public PlayerData playerData;
		public OptionData optionData;
		public List<RankingData> rankingDatas;
		public IngameData ingameData;
		public int stageID;
	}

	const string saveKey = "GameData";
	const string loginKey = "GoogleLogin";
	const string cloudSaveName = "GameData";
	const int rankingCount = 10;
	const int startGold = 1000;
	static readonly string[] coupons = { "WELCOME", "ZOMBIE", "SURVIVOR" };
	// Minutes between compensation boxes by indemnificationCount. 0 (first lobby visit): no box, LobbyMain only raises the count.
	static readonly int[] indemnificationTimes = { 0, 30, 60, 120, 240, 360 };

	public static PlayerData playerData;
	public static OptionData optionData;
	public static List<RankingData> rankingDatas;
	public static IngameData ingameData;
	public static bool isContinueState { get; private set; }
	public static int stageID;
	public static Scene currentLoadLevel;

	public static bool isGoogleLogin {
		get { return PlayerPrefs.GetInt(loginKey, 0) == 1; }
		set { PlayerPrefs.SetInt(loginKey, value ? 1 : 0); }
	}

	public static int GetIndemnificationTiem {
		get { return indemnificationTimes[Mathf.Min(playerData.indemnificationCount, indemnificationTimes.Length - 1)]; }
	}

	// Reads the save once; a missing save starts a new profile.
	public static void LoadData() {
		if(playerData != null) {
			return;
		}
		if(PlayerPrefs.HasKey(saveKey)) {
			SetSaveFile(JsonUtility.FromJson<SaveFile>(PlayerPrefs.GetString(saveKey)), true);
			return;
		}
		PlayerData data = new PlayerData();
		data.uuid = Guid.NewGuid().ToString();
		data.gold = startGold;
		data.equipCharacterID = TableMgr.isLoad ? TableMgr.GetCharacters()[0] : "C001";
		data.equipCharacterSkin = TableMgr.isLoad ? TableMgr.GetShopBuyInfos(BuyType.Character)[0] : "Soldier";
		data.equipWeaponID = TableMgr.isLoad ? TableMgr.GetWeapons()[0] : "W001";
		data.possessCharacterSkin.Add(data.equipCharacterSkin);
		data.possessWeapon.Add(data.equipWeaponID);
		data.couponList.AddRange(coupons);
		SaveFile file = new SaveFile();
		file.playerData = data;
		file.optionData = new OptionData();
		file.rankingDatas = new List<RankingData>();
		SetSaveFile(file, true);
		SaveData();
	}

	// The profile always; the run snapshot only with isIngame.
	static void SetSaveFile(SaveFile file, bool isIngame) {
		playerData = file.playerData;
		optionData = file.optionData;
		rankingDatas = file.rankingDatas;
		if(isIngame) {
			isContinueState = file.ingameData != null;
			ingameData = isContinueState ? file.ingameData : new IngameData();
			stageID = file.stageID;
		}
	}

	static SaveFile GetSaveFile(bool isIngame) {
		SaveFile file = new SaveFile();
		file.playerData = playerData;
		file.optionData = optionData;
		file.rankingDatas = rankingDatas;
		file.ingameData = isIngame && isContinueState ? ingameData : null;
		file.stageID = stageID;
		return file;
	}

	public static void SaveData() {
		PlayerPrefs.SetString(saveKey, JsonUtility.ToJson(GetSaveFile(true)));
		PlayerPrefs.Save();
	}

	// A new run: drops any snapshot (IngameMgr calls this when it does not continue).
	public static void NewIngameData() {
		ingameData = new IngameData();
		isContinueState = false;
	}

	// Pause: call after PlayerMgr/PlayerAbilityMgr.SaveData have filled ingameData.
	public static void SaveIngameData() {
		isContinueState = true;
		SaveData();
	}

	public static void CancelIngameData() {
		NewIngameData();
		SaveData();
	}

	public static void AddItem(ShopModel type, string id) {
		List<string> list = type == ShopModel.Weapon ? playerData.possessWeapon : type == ShopModel.Character ? playerData.possessCharacterSkin : playerData.possessPet;
		if(!list.Contains(id)) {
			list.Add(id);
		}
		SaveData();
	}

	// Records the finished run, best score first (a tie goes after the older runs), and ends the run.
	public static void SetRanking() {
		RankingData data = new RankingData();
		data.score = ingameData.playerInfo.score;
		data.wave = ingameData.enemyInfo.waveCount;
		data.kills = ingameData.enemyInfo.enemyCount;
		data.skin = playerData.equipCharacterSkin;
		data.weapon = playerData.equipWeaponID;
		data.pet = playerData.equipPet;
		data.skill = playerData.selectSkills.Count > 0 ? playerData.selectSkills[0] : string.Empty;
		data.items = new string[3] { string.Empty, string.Empty, string.Empty };
		for(int i = 0; i < playerData.selectItem.Count && i < 3; i++) {
			data.items[i] = playerData.selectItem[i];
		}
		int index = rankingDatas.FindIndex(r => r.score < data.score);
		rankingDatas.Insert(index < 0 ? rankingDatas.Count : index, data);
		if(rankingDatas.Count > rankingCount) {
			rankingDatas.RemoveRange(rankingCount, rankingDatas.Count - rankingCount);
		}
		isContinueState = false;
		SaveData();
	}

	public static void UnlockingAchievement(string id) {
		Social.ReportProgress(id, 100, (bool success) => {
			Debug.Log(string.Format("UnlockingAchievement {0} : {1}", id, success));
		});
	}

	// Writes the profile locally and to the cloud; cloudSaveTime keeps its old value if the cloud fails.
	public static void CloudeSaveGame(Action<bool> callback = null) {
		string lastTime = optionData.cloudSaveTime;
		optionData.cloudSaveTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
		PlayGamesPlatform.Instance.SaveGame(cloudSaveName, JsonUtility.ToJson(GetSaveFile(false)), (bool isSuccess) => {
			if(!isSuccess) {
				optionData.cloudSaveTime = lastTime;
			}
			SaveData();
			if(callback != null) {
				callback(isSuccess);
			}
		});
	}

	// Replaces the profile with the cloud one and saves it locally; a paused run stays.
	public static void CloudeLoadGame(Action<bool> callback) {
		PlayGamesPlatform.Instance.LoadGame(cloudSaveName, (bool isSuccess, string data) => {
			if(isSuccess) {
				SetSaveFile(JsonUtility.FromJson<SaveFile>(data), false);
				SaveData();
			}
			if(callback != null) {
				callback(isSuccess);
			}
		});
	}

	// Only a device that never used the cloud loads from it on sign-in. False: the callback is not called.
	public static bool FirstLoadCloudeLoadData(Action<bool> callback) {
		if(optionData.cloudSaveTime != string.Empty) {
			return false;
		}
		CloudeLoadGame(callback);
		return true;
	}

	// The InAppInit answer: items maps each store id to { "Title", "Type", "Price" }; fills the crystal prices.
	public static void InAppInitResult(bool isSuccess, string items) {
		if(!isSuccess) {
			return;
		}
		JSONNode json = JSONNode.Parse(items);
		foreach(string id in TableMgr.GetCashInfos(GoodsType.Crystal)) {
			CashItem.priceInfos[id] = new CashItem.PriceInfo(json[id]["Price"].Value);
		}
	}
}
