using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the player does: a fresh save folder, a seeded Random, the host's scenes, the lobby loaded.
public abstract class GameTest : IDisposable
{
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", saveDir);
		Engine.log = s => { };
		Application.systemLanguage = SystemLanguage.English;
		AndroidJavaObject.purchaseAnswersPaid = false;
		Restart();
	}

	// A new launch of the program on the same save folder.
	protected void Restart(int seed = 1)
	{
		GameDataMgr.playerData = null;
		typeof(UIFadeInOut).GetField("isTouchLock", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		typeof(TableMgr).GetField("_currentLocalize", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 1);
		UnityEngine.Random.InitState(seed);
		Host.Boot();
		Engine.Run(3);
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(saveDir, true); } catch (IOException) { }
	}

	// Runs host commands and fails on a command error.
	protected string Do(params string[] commands)
	{
		string all = "";
		foreach (string c in commands)
		{
			string r = Host.Run(c);
			Assert.False(r.StartsWith("error") || r.StartsWith("blocked"), c + " -> " + r);
			all += r + "\n";
		}
		return all;
	}

	// The text of the active label at the end of this path (as `show` prints it).
	protected string Label(string path)
	{
		return Host.Find(path).GetComponent<UILabel>().text;
	}

	protected bool Active(string path)
	{
		return Engine.AllGameObjects().Any(g => g.activeInHierarchy && (g.name == path || g.transform.parent != null && (g.transform.parent.name + "/" + g.name) == path));
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	// Equips weapon, pet and skill, saves, and starts a run from the lobby; returns at the end of the fade, before the first wave.
	protected PlayerCharacter StartRun(string weapon = "W001", string pet = "", string skill = null)
	{
		GameDataMgr.playerData.equipWeaponID = weapon;
		GameDataMgr.playerData.equipPet = pet;
		if (skill != null) GameDataMgr.playerData.selectSkills.Add(skill);
		GameDataMgr.SaveData();
		Do("press StartButton", "wait 3");
		return Find<PlayerMgr>().playerCharacter;
	}

	protected void NoErrors()
	{
		Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
	}
}
