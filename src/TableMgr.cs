/*
 * Loads the game's CSV data tables from resources into in-memory dictionaries once and serves
 * static lookups over them. LoadTable runs LoadingTable, which creates every dictionary, loads the
 * current language's strings, then hands each table to ParsingTable. ParsingTable splits the table
 * into lines of cells and passes each line, with its row index, to a per-table lambda. The static
 * getters all reach the single instance and report a missing key through TableErrorLog before
 * returning null or an empty string. Lookups and language switching need LoadTable to have run
 * first, because the dictionaries are only created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class TableMgr : SingletonMonoBehaviour<TableMgr>
{

	public static float progress { get; private set; }

	Dictionary<string, string> dicLocalizes { get; set; }
	Dictionary<string, AbilityValue> dicAbilityValues { get; set; }
	Dictionary<string, AbilityInfo> dicAbilityInfos { get; set; }
	Dictionary<string, WeaponInfo> dicWeaponInfos { get; set; }
	Dictionary<string, CCharacterInfo> dicCharacterInfos { get; set; }
	Dictionary<string, PetInfo> dicPetInfos { get; set; }
	Dictionary<string, SkillInfo> dicSkillInfos { get; set; }
	Dictionary<string, NpcAbility> dicEnemyInfos { get; set; }
	Dictionary<string, StageInfo> dicStatgeInfos { get; set; }
	/// <summary>
	/// The shop dictionaries are grouped by a type derived from each row's ID, and an inner
	/// dictionary exists only once a row of that type has been parsed.
	/// </summary>
	Dictionary<GoodsType, Dictionary<string, CashInfo>> dicCashInfos { get; set; }
	Dictionary<EItemType, Dictionary<string, ShopItemInfo>> dicShopItemInfos { get; set; }
	Dictionary<BuyType, Dictionary<string, ShopBuyInfo>> dicShopBuyInfos { get; set; }

	/// <summary>
	/// This field is static and filled by the bow damage table. It stays null if that table yields
	/// no data rows, which GetBowDamageInfo then reports.
	/// </summary>
	static BowDamageInfo bowDamageInfo;

	/// <summary>
	/// isLoading is set when LoadTable begins and, together with isLoad, turns any later LoadTable
	/// call into a no-op.
	/// </summary>
	bool isLoading;
	public static bool isLoad { get; private set; }

	public const string localizeTableName = "Localize/LocalizeTable_";
	public const string abilityTableName = "TableAbility";
	public const string abilityInfoTableName = "TableAbilityInfo";
	public const string weaponTableName = "WeaponTable";
	public const string characterTableName = "CharacterTable";
	public const string petTableName = "PetTable";
	public const string skillTableName = "SkillTable";
	public const string weaponCombineTableName = "weaponCombineTable";
	public const string enemyTableName = "EnemyTable";
	public const string stageTableName = "StageTable";
	public const string cashShopTableName = "CashShopTable";
	public const string itemTableName = "ItemTable";
	public const string shopBuyTableName = "ShopBuyTable";
	public const string bowDamageTableName = "BowDamageTable";

	/// <summary>
	/// These suffixes are appended to localizeTableName to pick a language table. CurrentLocalize
	/// indexes this array, so its default of 1 selects "EN".
	/// </summary>
	public static string[] localizeCode = { "KR", "EN", "JP", "ZH-HANS", "ZH-HANT", "GE", "IT", "ES", "FR", "IN", "PT-BR", "VI", "TR", "TH", "RU", "HI" };
	static int _currentLocalize = 1;
	public static int CurrentLocalize
	{
		get { return _currentLocalize; }
		// The setter reloads strings only on an actual change, so assigning the same index does
		// nothing. It needs the tables already created, since LoadLocalize clears dicLocalizes.
		set
		{
			if (_currentLocalize != value)
			{
				_currentLocalize = value;
				SingletonMonoBehaviour<TableMgr>.Instance.LoadLocalize();
			}
		}
	}

	void Awake()
	{
		progress = 0;
		isLoad = false;
	}

	void Start()
	{
		// Keeps the loaded tables alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Every getter calls this with its table name and the requested key before returning its
	/// fallback value.
	/// </summary>
	static void TableErrorLog(string tableName, string key)
	{
		Debug.LogError(string.Format("\"{0}\" 테이블에에 해당 \"{1}\" 키가 존재하지 않습니다.", tableName, key));
	}

	/// <summary>
	/// A missing key returns string.Empty rather than null, so callers get blank text. The logged
	/// table name carries the current language suffix.
	/// </summary>
	public static string LocalizeString(string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicLocalizes.ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicLocalizes[key];
		}
		else
		{
			TableErrorLog(localizeTableName + localizeCode[CurrentLocalize], key);
			return string.Empty;
		}
	}

	/// <summary>
	/// This table has no key per entry, so a missing table is logged with an empty key.
	/// </summary>
	public static BowDamageInfo GetBowDamageInfo()
	{
		if (bowDamageInfo != null)
			return bowDamageInfo;
		else
		{
			TableErrorLog(bowDamageTableName, string.Empty);
			return null;
		}
	}

	public static AbilityValue GetAbilityValue(string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicAbilityValues.ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicAbilityValues[key];
		}
		else
		{
			TableErrorLog(abilityTableName, key);
			return null;
		}
	}

	public static AbilityInfo GetAbilityInfo(string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicAbilityInfos.ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicAbilityInfos[key];
		}
		else
		{
			TableErrorLog(abilityInfoTableName, key);
			return null;
		}
	}

	public static WeaponInfo GetWeaponInfo(string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicWeaponInfos.ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicWeaponInfos[key];
		}
		else
		{
			TableErrorLog(weaponTableName, key);
			return null;
		}
	}

	public static CCharacterInfo GetCharacterInfo(string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicCharacterInfos.ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicCharacterInfos[key];
		}
		else
		{
			TableErrorLog(characterTableName, key);
			return null;
		}
	}

	public static PetInfo GetPetInfo(string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicPetInfos.ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicPetInfos[key];
		}
		else
		{
			TableErrorLog(petTableName, key);
			return null;
		}
	}

	public static SkillInfo GetSkillInfo(string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicSkillInfos.ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicSkillInfos[key];
		}
		else
		{
			TableErrorLog(skillTableName, key);
			return null;
		}
	}

	public static NpcAbility GetEnemyInfo(string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicEnemyInfos.ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicEnemyInfos[key];
		}
		else
		{
			TableErrorLog(enemyTableName, key);
			return null;
		}
	}

	public static StageInfo GetStageInfo(string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicStatgeInfos.ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicStatgeInfos[key];
		}
		else
		{
			TableErrorLog(stageTableName, key);
			return null;
		}
	}

	/// <summary>
	/// The typed getters index the outer dictionary directly. If no row of the given type was
	/// loaded, this throws KeyNotFoundException instead of logging.
	/// </summary>
	public static CashInfo GetCashInfo(GoodsType type, string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicCashInfos[type].ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicCashInfos[type][key];
		}
		else
		{
			TableErrorLog(cashShopTableName, key);
			return null;
		}
	}

	public static ShopItemInfo GetItemInfo(EItemType type, string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicShopItemInfos[type].ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicShopItemInfos[type][key];
		}
		else
		{
			TableErrorLog(itemTableName, key);
			return null;
		}
	}

	/// <summary>
	/// Shop buy entries are stored under their targetId (column 1), not their own Id, so the key
	/// passed here must be the target.
	/// </summary>
	public static ShopBuyInfo GetShopBuyInfo(BuyType type, string key)
	{
		if (SingletonMonoBehaviour<TableMgr>.Instance.dicShopBuyInfos[type].ContainsKey(key))
		{
			return SingletonMonoBehaviour<TableMgr>.Instance.dicShopBuyInfos[type][key];
		}
		else
		{
			TableErrorLog(shopBuyTableName, key);
			return null;
		}
	}

	/// <summary>
	/// Entries are keyed by targetId, so at most one can match. This returns that entry, or null
	/// without logging when none matches.
	/// </summary>
	public static ShopBuyInfo GetShopBuyInfoForName(BuyType type, string name)
	{
		ShopBuyInfo result = null;
		foreach (var info in SingletonMonoBehaviour<TableMgr>.Instance.dicShopBuyInfos[type])
		{
			if (info.Value.targetId == name)
			{
				result = info.Value;
			}
		}
		return result;
	}

	/// <summary>
	/// Each of these returns a new array of the keys, in dictionary enumeration order.
	/// </summary>
	public static string[] GetWeapons()
	{
		return SingletonMonoBehaviour<TableMgr>.Instance.dicWeaponInfos.Keys.ToArray();
	}

	public static string[] GetCharacters()
	{
		return SingletonMonoBehaviour<TableMgr>.Instance.dicCharacterInfos.Keys.ToArray();
	}

	public static string[] GetEnemys()
	{
		return SingletonMonoBehaviour<TableMgr>.Instance.dicEnemyInfos.Keys.ToArray();
	}

	public static string[] GetSkills()
	{
		return SingletonMonoBehaviour<TableMgr>.Instance.dicSkillInfos.Keys.ToArray();
	}

	public static string[] GetCashInfos(GoodsType type)
	{
		return SingletonMonoBehaviour<TableMgr>.Instance.dicCashInfos[type].Keys.ToArray();
	}

	public static string[] GetItemInfos(EItemType type)
	{
		return SingletonMonoBehaviour<TableMgr>.Instance.dicShopItemInfos[type].Keys.ToArray();
	}

	public static string[] GetShopBuyInfos(BuyType type)
	{
		return SingletonMonoBehaviour<TableMgr>.Instance.dicShopBuyInfos[type].Keys.ToArray();
	}

	/// <summary>
	/// The callback receives a row's cells and that row's zero-based line index. Tables that start
	/// with a header row skip index 0.
	/// </summary>
	delegate void Parsing(string[] node, int index);

	/// <summary>
	/// Reads the whole text asset line by line and splits each line into cells with
	/// CustomMathf.SplitCsvLine before calling the table's lambda.
	/// </summary>
	void ParsingTable(string tableName, Parsing parsing)
	{
		try
		{
			TextAsset asset = ResourceMgr.GetTable(tableName);

			using (StringReader reader = new StringReader(asset.text))
			{
				int index = 0;

				while (reader.Peek() > -1)
				{
					string value = reader.ReadLine();
					string[] node = CustomMathf.SplitCsvLine<string>(value, true);
					parsing(node, index++);
				}
			}

			ResourceMgr.UnloadAsset(asset);
		}
		catch
		{
			GoogleAnalyticsV3.getInstance().LogException(string.Format("ParsingTable - 테이블 이름 : {0}", tableName), true);
		}
	}

	/// <summary>
	/// Clears the string table and refills it from the current language's table. Bodies pass
	/// through Regex.Unescape, so escape sequences such as \n in the CSV become real characters.
	/// </summary>
	void LoadLocalize()
	{
		dicLocalizes.Clear();

		string tablename = localizeTableName + localizeCode[CurrentLocalize];
		ParsingTable(tablename, (node, index) =>
		{
			dicLocalizes.Add(node[(int)LocalizeColum.ID], Regex.Unescape(node[(int)LocalizeColum.Body]));
		});
	}

	public enum LocalizeColum
	{
		ID = 0,
		Body,
		Identification
	}

	void LoadingTable()
	{
		// The dictionaries are only created here. Any getter or language change called earlier
		// dereferences a null dictionary and throws NullReferenceException.
		dicLocalizes = new Dictionary<string, string>();
		dicAbilityValues = new Dictionary<string, AbilityValue>();
		dicAbilityInfos = new Dictionary<string, AbilityInfo>();
		dicWeaponInfos = new Dictionary<string, WeaponInfo>();
		dicCharacterInfos = new Dictionary<string, CCharacterInfo>();
		dicPetInfos = new Dictionary<string, PetInfo>();
		dicSkillInfos = new Dictionary<string, SkillInfo>();
		dicEnemyInfos = new Dictionary<string, NpcAbility>();
		dicStatgeInfos = new Dictionary<string, StageInfo>();
		dicCashInfos = new Dictionary<GoodsType, Dictionary<string, CashInfo>>();
		dicShopItemInfos = new Dictionary<EItemType, Dictionary<string, ShopItemInfo>>();
		dicShopBuyInfos = new Dictionary<BuyType, Dictionary<string, ShopBuyInfo>>();

		LoadLocalize();

		// Tables parsed without an index check treat their first line as data.
		ParsingTable(abilityTableName, (node, index) =>
		{
			AbilityValue data = new AbilityValue();
			data.Id = node[(int)AbilityColum.ID];
			data.infoId = node[(int)AbilityColum.InfoID];
			// The LevelVaule cell holds its own list and is split again into a float array.
			data.levelValue = CustomMathf.SplitCsvLine<float>(node[(int)AbilityColum.LevelVaule]);

			dicAbilityValues.Add(data.Id, data);
		});

		ParsingTable(abilityInfoTableName, (node, index) =>
		{
			// Every cell is unescaped before any field is read, so IDs and names are affected too.
			for (int i = 0; i < node.Length; i++)
			{
				node[i] = Regex.Unescape(node[i]);
			}

			AbilityInfo data = new AbilityInfo();
			data.Id = node[(int)AbilityInfoColum.ID];
			data.nameId = node[(int)AbilityInfoColum.Name_LocalID];
			data.code = Convert.ToInt32(node[(int)AbilityInfoColum.Code]);
			data.groupId = Convert.ToInt32(node[(int)AbilityInfoColum.GroupID]);
			string temp = node[(int)AbilityInfoColum.Probability];
			// A blank probability cell becomes 0 instead of failing Convert.ToInt32.
			data.probability = temp != string.Empty ? Convert.ToInt32(temp) : 0;
			data.iconName = node[(int)AbilityInfoColum.IconName];
			data.expId = node[(int)AbilityInfoColum.Exp_LocalID];
			data.valueExpId = node[(int)AbilityInfoColum.ValueExp_LocalID];

			dicAbilityInfos.Add(data.Id, data);
		});

		ParsingTable(weaponTableName, (node, index) =>
		{
			WeaponInfo data = new WeaponInfo();
			data.Id = node[(int)WeaponColum.ID];
			data.nameId = node[(int)WeaponColum.Name_LocalID];
			data.modelName = node[(int)WeaponColum.ModelName];
			data.group = Convert.ToInt32(node[(int)WeaponColum.Group]);
			data.aniControllerName = node[(int)WeaponColum.AniControllerName];
			data.InnateAbility = CustomMathf.SplitCsvLine<string>(node[(int)WeaponColum.InnateAbility]);
			data.PublicAbility = CustomMathf.SplitCsvLine<string>(node[(int)WeaponColum.PublicAbility]);

			dicWeaponInfos.Add(data.Id, data);
		});

		ParsingTable(characterTableName, (node, index) =>
		{
			CCharacterInfo data = new CCharacterInfo();
			data.Id = node[(int)CharacterColum.ID];
			data.nameId = node[(int)CharacterColum.Name_LocalID];
			data.modelName = node[(int)CharacterColum.ModelName];
			data.group = Convert.ToInt32(node[(int)CharacterColum.Group]);
			data.InnateAbility = CustomMathf.SplitCsvLine<string>(node[(int)CharacterColum.InnateAbility]);
			data.PublicAbility = CustomMathf.SplitCsvLine<string>(node[(int)CharacterColum.PublicAbility]);

			dicCharacterInfos.Add(data.Id, data);
		});

		ParsingTable(petTableName, (node, index) =>
		{
			PetInfo data = new PetInfo();
			data.Id = node[(int)PetColum.ID];
			data.nameId = node[(int)PetColum.Name_LocalID];
			data.group = Convert.ToInt32(node[(int)PetColum.Group]);
			data.InnateAbility = CustomMathf.SplitCsvLine<string>(node[(int)PetColum.InnateAbility]);
			data.PublicAbility = CustomMathf.SplitCsvLine<string>(node[(int)PetColum.PublicAbility]);

			dicPetInfos.Add(data.Id, data);
		});

		ParsingTable(skillTableName, (node, index) =>
		{
			SkillInfo data = new SkillInfo();
			data.Id = node[(int)SkillColum.ID];
			data.nameId = node[(int)SkillColum.Name_LocalID];
			data.group = Convert.ToInt32(node[(int)SkillColum.Group]);
			data.InnateAbility = CustomMathf.SplitCsvLine<string>(node[(int)SkillColum.InnateAbility]);
			data.PublicAbility = CustomMathf.SplitCsvLine<string>(node[(int)SkillColum.PublicAbility]);
			data.modelName = node[(int)SkillColum.ShopModelName];
			data.coolTime = Convert.ToSingle(node[(int)SkillColum.CoolTime]);

			dicSkillInfos.Add(data.Id, data);
		});

		ParsingTable(enemyTableName, (node, index) =>
		{
			// Row 0 is a header and is skipped.
			if (index == 0)
			{
				return;
			}

			NpcAbility data = new NpcAbility();
			data.Id = node[(int)NpcAbilityColum.ID];
			data.nameId = node[(int)NpcAbilityColum.Name_LocalID];
			data.modalName = node[(int)NpcAbilityColum.ModelName];
			data.npcClass = Convert.ToInt32(node[(int)NpcAbilityColum.NpcClass]);
			data.petOrder = Convert.ToInt32(node[(int)NpcAbilityColum.PetOrder]);

			// The AbilityLevel cell is a flat list of floats read in pairs.
			float[] temp = CustomMathf.SplitCsvLine<float>(node[(int)NpcAbilityColum.AbilityLevel]);
			List<NpcAbility.AbilityLevel> abilityLevels = new List<NpcAbility.AbilityLevel>();
			// Even positions start a new entry as defaultValue and odd positions fill that entry's
			// levelValue. For [10, 2, 5, 1] the result is {10, 2} and {5, 1}. With an odd count,
			// the last entry keeps its default levelValue.
			for (int i = 0, j = -1; i < temp.Length; i++)
			{
				if (i % 2 == 0)
				{
					abilityLevels.Add(new NpcAbility.AbilityLevel());
					abilityLevels[++j].defaultValue = temp[i];
				}
				else
					abilityLevels[j].levelValue = temp[i];
			}
			data.abilityLevel = abilityLevels.ToArray();
			data.abilityOther = CustomMathf.SplitCsvLine<float>(node[(int)NpcAbilityColum.AbilityOther], false, "0");

			dicEnemyInfos.Add(data.Id, data);
		});
		// nodeid counts rows across lambda calls because it lives outside the callback. All rows
		// of "StageTable_new" build one StageInfo, and stageTableName is only used for error
		// logging.
		int nodeid = 0;
		StageInfo dataStageTable = new StageInfo();
		dataStageTable.waveInfos = new List<StageInfo.WaveInfo>();
		ParsingTable("StageTable_new", (node, index) =>
		{
			// The first three rows supply the Id, name and scene from their first cell. Every
			// later row describes one wave.
			switch (nodeid)
			{
				case 0:
					dataStageTable.Id = node[0];
					break;
				case 1:
					dataStageTable.nameId = node[0];
					break;
				case 2:
					dataStageTable.sceneName = node[0];
					break;
				default:
					// A wave row's first cell is split into enemy entries. Each entry is split
					// again, and its fields are read by StageWaveColum position.
					string[] totalEnemyArray = CustomMathf.SplitCsvLine<string>(node[0], true);

					StageInfo.WaveInfo waveInfo = new StageInfo.WaveInfo();
					waveInfo.enemyInfos = new List<StageInfo.EnemyInfo>();
					int nextKillCount = 0;
					for (int i = 0; i < totalEnemyArray.Length; i++)
					{
						string[] datas = CustomMathf.SplitCsvLine<string>(totalEnemyArray[i], true);

						StageInfo.EnemyInfo enemyInfo = new StageInfo.EnemyInfo();
						enemyInfo.enemyId = datas[(int)StageWaveColum.EnemyID];

						string temp = datas[(int)StageWaveColum.Level];
						// Blank numeric fields become "0" before conversion, so an empty level,
						// total or max count parses as 0.
						enemyInfo.level = Convert.ToInt32(temp != string.Empty ? temp : "0");

						temp = datas[(int)StageWaveColum.TotalCount];
						enemyInfo.totalCount = Convert.ToInt32(temp != string.Empty ? temp : "0");

						temp = datas[(int)StageWaveColum.MaxCount];
						enemyInfo.maxCount = Convert.ToInt32(temp != string.Empty ? temp : "0");

						enemyInfo.tag = datas[(int)StageWaveColum.Tag];

						waveInfo.enemyInfos.Add(enemyInfo);

						// nextKillCount is the sum of the wave's total counts. For enemies with
						// totalCount 5 and 3 it is 8.
						nextKillCount += enemyInfo.totalCount;
					}
					waveInfo.nextKillCount = nextKillCount;

					dataStageTable.waveInfos.Add(waveInfo);
					break;
			}

			nodeid++;
		});
		// Only this single stage is registered, under the Id taken from the table's first row.
		dicStatgeInfos.Add(dataStageTable.Id, dataStageTable);

		ParsingTable(cashShopTableName, (node, index) =>
		{
			if (index == 0)
			{
				return;
			}

			CashInfo data = new CashInfo();

			// Dropping the last three characters of the ID yields its prefix. "cash001" becomes
			// "cash" and maps to Gold, and any other prefix maps to Crystal. An ID shorter than
			// three characters throws and ends this table.
			GoodsType type = node[0].Remove(node[0].Length - 3) == "cash" ? GoodsType.Gold : GoodsType.Crystal;
			if (!dicCashInfos.ContainsKey(type))
			{
				dicCashInfos.Add(type, new Dictionary<string, CashInfo>());
			}

			data.Id = node[0];
			data.iconName = node[1];
			data.value = Convert.ToInt32(node[2]);
			// A blank buy value becomes 0.
			data.buyValue = node[3] != string.Empty ? Convert.ToInt32(node[3]) : 0;

			dicCashInfos[type].Add(node[0], data);
		});

		ParsingTable(itemTableName, (node, index) =>
		{
			if (index == 0)
			{
				return;
			}

			ShopItemInfo data = new ShopItemInfo();
			data.Id = node[0];
			data.modelName = node[1];

			List<float> values = new List<float>();
			// Columns from index 2 onward are values, and blanks are skipped, so the array holds
			// only filled cells. Cells "a", "b", "1.5", "", "2" give [1.5, 2].
			for (int i = 2; i < node.Length; i++)
			{
				if (node[i] == string.Empty)
					continue;

				values.Add(Convert.ToSingle(node[i]));
			}
			data.value = values.ToArray();

			// Same prefix rule as the cash table: an "item" prefix maps to Shop, and anything else
			// maps to Drop.
			EItemType type = node[0].Remove(node[0].Length - 3) == "item" ? EItemType.Shop : EItemType.Drop;
			if (!dicShopItemInfos.ContainsKey(type))
			{
				dicShopItemInfos.Add(type, new Dictionary<string, ShopItemInfo>());
			}
			dicShopItemInfos[type].Add(node[0], data);
		});

		ParsingTable(bowDamageTableName, (node, index) =>
		{
			if (index == 0)
				return;

			if (bowDamageInfo == null)
				bowDamageInfo = new BowDamageInfo();

			// The first cell names the bow kind and the remaining cells become that kind's int
			// array. Unrecognised labels are ignored, and a repeated label replaces the earlier
			// array.
			switch (node[0])
			{
				case "critcal":
					bowDamageInfo.criticalBow = new int[node.Length - 1];
					for (int i = 1; i < node.Length; i++)
					{
						bowDamageInfo.criticalBow[i - 1] = Convert.ToInt32(node[i]);
					}
					break;
				case "pierce":
					bowDamageInfo.pierceBow = new int[node.Length - 1];
					for (int i = 1; i < node.Length; i++)
					{
						bowDamageInfo.pierceBow[i - 1] = Convert.ToInt32(node[i]);
					}
					break;
				case "multi":
					bowDamageInfo.multishotBow = new int[node.Length - 1];
					for (int i = 1; i < node.Length; i++)
					{
						bowDamageInfo.multishotBow[i - 1] = Convert.ToInt32(node[i]);
					}
					break;
				case "bomber":
					bowDamageInfo.bomberBow = new int[node.Length - 1];
					for (int i = 1; i < node.Length; i++)
					{
						bowDamageInfo.bomberBow[i - 1] = Convert.ToInt32(node[i]);
					}
					break;

			}
		});

		ParsingTable(shopBuyTableName, (node, index) =>
		{
			if (index == 0)
			{
				return;
			}

			ShopBuyInfo data = new ShopBuyInfo();

			BuyType type;
			// The fifth character of the ID picks the type: '0' Gacha, '1' Weapon, '2' Character,
			// '3' Pet, '4' Item, and any other character Skill. An ID shorter than five characters
			// throws and ends this table.
			if (node[0][4] == '0')
			{
				type = BuyType.Gacha;
			}
			else if (node[0][4] == '1')
			{
				type = BuyType.Weapon;
			}
			else if (node[0][4] == '2')
			{
				type = BuyType.Character;
			}
			else if (node[0][4] == '3')
			{
				type = BuyType.Pet;
			}
			else if (node[0][4] == '4')
			{
				type = BuyType.Item;
			}
			else
			{
				type = BuyType.Skill;
			}

			if (!dicShopBuyInfos.ContainsKey(type))
			{
				dicShopBuyInfos.Add(type, new Dictionary<string, ShopBuyInfo>());
			}

			data.Id = node[0];
			data.targetId = node[1];
			data.value = Convert.ToSingle(node[2]);
			// Only "1" maps to Gold, and every other value, including blank, maps to Crystal.
			data.goodsType = node[3] == "1" ? GoodsType.Gold : GoodsType.Crystal;
			data.expId = node[4];
			data.skillid = node[5];
			// Entries are keyed by targetId, so a repeated targetId within one type throws and
			// stops the remaining rows of this table.
			dicShopBuyInfos[type].Add(node[1], data);
		});

		// isLoad becomes true even if some tables stopped early, because ParsingTable catches
		// their exceptions.
		isLoad = true;

		Debug.Log("LoadTable Complete!!");
	}

	/// <summary>
	/// Loading runs synchronously inside this call, and later calls return immediately once loading
	/// has begun or finished.
	/// </summary>
	public void LoadTable()
	{
		if (isLoad || isLoading)
			return;

		isLoading = true;
		LoadingTable();
		Debug.Log("LoadTable Start!!");
	}

	/// <summary>
	/// In these column enums, each value is the zero-based cell index that the matching parser
	/// reads, so their order must follow the CSV column order.
	/// </summary>
	public enum WeaponColum
	{
		ID = 0,
		Name_LocalID,
		Group,
		InnateAbility,
		PublicAbility,
		ModelName,
		AniControllerName
	}

	public enum CharacterColum
	{
		ID = 0,
		Name_LocalID,
		Group,
		InnateAbility,
		PublicAbility,
		ModelName
	}

	public enum PetColum
	{
		ID = 0,
		Name_LocalID,
		Group,
		InnateAbility,
		PublicAbility
	}

	public enum SkillColum
	{
		ID = 0,
		Name_LocalID,
		Group,
		InnateAbility,
		PublicAbility,
		ShopModelName,
		CoolTime
	}

	public enum StageColum
	{
		ID = 0,
		Name_LocalID,
		ScenelName,
		RoundInfo
	}

	public enum StageWaveColum
	{
		EnemyID = 0,
		Level,
		TotalCount,
		MaxCount,
		Tag
	}

	public enum NpcAbilityColum
	{
		ID = 0,
		Name_LocalID,
		ModelName,
		NpcClass,
		PetOrder,
		AbilityLevel,
		AbilityOther
	}

	public enum AbilityColum
	{
		ID = 0,
		InfoID,
		LevelVaule
	}

	/// <summary>
	/// Code comes before Name_LocalID here, unlike the other tables, matching this table's column
	/// layout.
	/// </summary>
	public enum AbilityInfoColum
	{
		ID = 0,
		Code,
		Name_LocalID,
		GroupID,
		Probability,
		IconName,
		Exp_LocalID,
		ValueExp_LocalID
	}

	public enum WeaponCombineColum
	{
		ID = 0,
		RightWeaponID,
		LeftWeaponID,
		AnimatorControllerName
	}
}
