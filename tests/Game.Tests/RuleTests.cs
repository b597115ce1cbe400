/*
 * Checks the game's rules through its own classes: the CSV and random helpers in CustomMathf, the
 * tables TableMgr loads, the ability levels of weapons and NPCs, debuffs, hit colliders, ability
 * offers, waves, revival, compensation timing, saving and the cash shop. Pure checks run against
 * the booted lobby inherited from GameTest. Scene checks call StartRun first and then drive time
 * and input through Do, Engine.Step and Restart. Private state of PlayerAbilityMgr is read through
 * Field. Shared static data such as GameDataMgr.playerData is changed in place, so each check sets
 * the values it relies on before acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, each through the game's own classes (tables loaded by the booted lobby; scene rules in a run).
public class RuleTests : GameTest
{
	/// <summary>
	/// Reads a non-public instance field by name through reflection, using only the runtime type of
	/// o. A wrong name makes GetField return null, so GetValue throws. A wrong T throws
	/// InvalidCastException.
	/// </summary>
	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	/// <summary>
	/// A quoted cell keeps its commas, and a doubled quote inside quotes becomes one quote. With
	/// keepEmpty false, empty cells are dropped: "aW11,,aW13," gives two cells. A non-null
	/// defaultValue fills empty cells: "10,,8" gives 10, 0, 8. A trailing comma yields a trailing
	/// empty cell when empties are kept.
	/// </summary>
	[Theory]
	[InlineData("W001,wpn1,1,\"aH01\",\"aW11,aW12,aW13\",Gun,Player_Gun", true, null, "W001|wpn1|1|aH01|aW11,aW12,aW13|Gun|Player_Gun")]
	[InlineData("crystal001,,50,", true, null, "crystal001||50|")]
	[InlineData("aW11,,aW13,", false, null, "aW11|aW13")]
	[InlineData("\"\"\"E001,1,10,4,Enemy\"\",\"\"E002,1,4,2,Enemy\"\"\"", true, null, "\"E001,1,10,4,Enemy\",\"E002,1,4,2,Enemy\"")]
	[InlineData("\"E001,1,10,4,Enemy\",\"E002,1,4,2,Enemy\"", true, null, "E001,1,10,4,Enemy|E002,1,4,2,Enemy")]
	[InlineData("10,,8", false, "0", "10|0|8")]
	public void SplitCsvLine_QuotesEmptiesAndDefaults(string line, bool keepEmpty, string defaultValue, string cells)
	{
		// Joining the cells with "|" makes every boundary visible, so an extra or missing empty
		// cell changes the string.
		Assert.Equal(cells, string.Join("|", CustomMathf.SplitCsvLine<string>(line, keepEmpty, defaultValue)));
		// Only the "10,,8" row has a default. Parsing it as float must convert the filled cell
		// too, giving 10, 0 and 8.
		if (defaultValue != null) Assert.Equal(new[] { 10f, 0f, 8f }, CustomMathf.SplitCsvLine<float>(line, keepEmpty, defaultValue));
	}

	[Fact]
	public void CriticalDamage_HitsBelowTheProbabilityOnly()
	{
		// Re-seeding with 5 before each call makes CriticalDamage draw the same value that roll
		// recorded. This puts the probability exactly on the boundary.
		UnityEngine.Random.InitState(5);
		float roll = UnityEngine.Random.value;
		int damage = 40;
		UnityEngine.Random.InitState(5);
		// A probability equal to the draw is no crit and leaves damage untouched, so the
		// comparison is strict.
		Assert.False(CustomMathf.CriticalDamage(ref damage, roll, 1.5f));
		Assert.Equal(40, damage);
		UnityEngine.Random.InitState(5);
		// A probability 0.001 above the same draw does crit.
		Assert.True(CustomMathf.CriticalDamage(ref damage, roll + 0.001f, 1.5f));
		// A crit multiplies by the rate: 40 × 1.5 = 60.
		Assert.Equal(60, damage);
	}

	[Fact]
	public void WeightedRandomizer_NeverDrawsZeroAndKeepsProportions()
	{
		// A zero weight must never be drawn, and weights 1 and 3 should come out near 1:3.
		var weights = new Dictionary<string, int> { { "none", 0 }, { "one", 1 }, { "three", 3 } };
		var counts = new Dictionary<string, int> { { "none", 0 }, { "one", 0 }, { "three", 0 } };
		for (int i = 0; i < 4000; i++) counts[CustomMathf.WeightedRandomizer(weights)]++;
		Assert.Equal(0, counts["none"]);
		// No seed is set. Of 4000 draws about 1000 and 3000 are expected, a ratio of 3, and the
		// 2.6–3.4 band allows for random spread.
		Assert.InRange(counts["three"] / (float)counts["one"], 2.6f, 3.4f);
	}

	[Fact]
	public void Tables_IdsHeadersAndTypesFromIds()
	{
		// Id lists come back in table order.
		Assert.Equal(new[] { "E001", "E002", "E003", "E004" }, TableMgr.GetEnemys());
		Assert.Equal(new[] { "cash001", "cash002", "cash003" }, TableMgr.GetCashInfos(GoodsType.Gold));
		Assert.Equal(new[] { "crystal001", "crystal002", "crystal003" }, TableMgr.GetCashInfos(GoodsType.Crystal));
		Assert.Equal(0, TableMgr.GetCashInfo(GoodsType.Crystal, "crystal001").buyValue);
		Assert.Equal(7, TableMgr.GetItemInfos(EItemType.Shop).Length);
		Assert.Equal(new[] { "drop001", "drop002", "drop003" }, TableMgr.GetItemInfos(EItemType.Drop));
		Assert.Equal(new[] { 0f, 10f }, TableMgr.GetItemInfo(EItemType.Drop, "drop002").value);
		Assert.Equal(60, TableMgr.GetBowDamageInfo().criticalBow[0]);
		Assert.Equal(new[] { "Gacha1" }, TableMgr.GetShopBuyInfos(BuyType.Gacha));
		Assert.Equal(9, TableMgr.GetShopBuyInfos(BuyType.Weapon).Length);
		Assert.Equal(new[] { "Soldier", "Ranger", "Medic", "Commando" }, TableMgr.GetShopBuyInfos(BuyType.Character));
		Assert.Equal(new[] { "Dog", "Robot" }, TableMgr.GetShopBuyInfos(BuyType.Pet));
		Assert.Equal(6, TableMgr.GetShopBuyInfos(BuyType.Item).Length);
		Assert.Equal(new[] { "OVP", "nOC" }, TableMgr.GetShopBuyInfos(BuyType.Skill));
		// W002 is priced in gold and W004 in crystal. The lookup is keyed by the weapon id, while
		// the row carries its own id, shop104.
		Assert.Equal(GoodsType.Gold, TableMgr.GetShopBuyInfo(BuyType.Weapon, "W002").goodsType);
		Assert.Equal(GoodsType.Crystal, TableMgr.GetShopBuyInfo(BuyType.Weapon, "W004").goodsType);
		Assert.Equal("shop104", TableMgr.GetShopBuyInfo(BuyType.Weapon, "W004").Id);

		StageInfo stage = TableMgr.GetStageInfo("S001");
		// Stage S001 has five waves. Each nextKillCount is the kill total at which the next wave
		// starts.
		Assert.Equal(new[] { 8, 13, 13, 18, 24 }, stage.waveInfos.Select(w => w.nextKillCount));
		StageInfo.EnemyInfo e = stage.waveInfos[3].enemyInfos[1];
		// The wave at index 3 lists E003 second: level 0, 3 in total, at most 2 alive at once,
		// tagged Enemy.
		Assert.Equal(("E003", 0, 3, 2, "Enemy"), (e.enemyId, e.level, e.totalCount, e.maxCount, e.tag));
		NoErrors();
	}

	// An enemy placed by hand, set up as EnemyMgr does.
	static NpcCharacter Enemy(string model, string id, int level, Vector3 position, float yaw = 0)
	{
		// Loads the model from the enemy skin folder in Resources and turns it about Y by yaw. It
		// then gives it the table row's stats at the given level and the tag "Enemy", the tag that
		// hit colliders filter on.
		NpcCharacter n = CustomMathf.Instantiate<NpcCharacter>(Resources.Load("Model/Character/Skin/Enemy/" + model), position, Quaternion.Euler(0, yaw, 0));
		n.SetAbility(TableMgr.GetEnemyInfo(id), id, level, "Enemy");
		return n;
	}

	static Weapon Gun(PlayerCharacter p)
	{
		// The player's weapon is the right-hand weapon held by its PlayerParts.
		return p.GetComponent<PlayerParts>().WeaponRight;
	}

	// The lobby's preview character holds the equipped Gun (W001).
	[Fact]
	public void ObjectAbility_InnateAndPublicRowsOfTheWeapon()
	{
		Weapon gun = Gun(PlayerMgr.Instance.playerCharacter);
		// The equipped W001 starts at damage 20 and penetration 1.
		Assert.Equal((20, 1), (gun.damage, gun.penetration));
		Assert.Equal((5f, 100f), (gun.ability.GetAbility(1, 0), gun.ability.GetAbility(0, 0)));
		// Setting the level under (2, 1) to 3 and under (0, 2) to 4 raises damage from 20 to 33
		// and crit probability to 0.17.
		gun.SetLevelUp(2, 1, 3);
		gun.SetLevelUp(0, 2, 4);
		Assert.Equal(33, gun.damage);
		Assert.Equal(0.17f, gun.criProbability, 4);
		// The level set under (0, 2) reads back as 4 under (5, 2) and (2, 2) too. The level under
		// (2, 1) reads 3, and the never-set (1, 0) reads 0.
		Assert.Equal((3, 4, 0), (gun.GetLevel(2, 1), gun.GetLevel(5, 2), gun.GetLevel(1, 0)));
		Assert.Equal(20, gun.ability.GetAbilityLevel(2, 2, 5));
		Assert.Equal(4, gun.GetLevel(2, 2));
		NoErrors();
	}

	[Fact]
	public void GetDamage_RollsFromAccuracyToFullAndCritsScaleIt()
	{
		Weapon gun = Gun(PlayerMgr.Instance.playerCharacter);
		// With crit probability 0, GetDamage never crits and returns false, so only the accuracy
		// roll moves the value.
		gun.criProbability = 0;
		List<int> rolls = new List<int>();
		for (int i = 0; i < 300; i++)
		{
			int d = 100;
			Assert.False(gun.GetDamage(ref d));
			rolls.Add(d);
		}
		// Over 300 rolls both ends are expected to appear. 100 falls to between 85 and 100, a 15%
		// spread.
		Assert.Equal((85, 100), (rolls.Min(), rolls.Max()));
		gun.criProbability = 1;
		int c = 100;
		Assert.True(gun.GetDamage(ref c));
		// A certain crit scales the roll by 1.5. The bounds match 85 × 1.5 = 127.5 with the
		// fraction dropped, and 100 × 1.5 = 150.
		Assert.InRange(c, 127, 150);
	}

	[Fact]
	public void NpcAbility_LevelScalesStatsButNotExperience()
	{
		StartRun();
		NpcCharacter n = Enemy("Shielder_01", "E002", 2, new Vector3(30, 0, 30));
		// At level 2, E002 has 280 health and 28 score, but experience stays at the row's 20.
		Assert.Equal((280, 28, 20), (n.Health, n.score, n.experience));
		Assert.Equal(10, n.ability.GetAbilityOther(NpcAbility.OtherValue.DropItem1));
		NoErrors();
	}

	[Fact]
	public void Blaze_TicksItsValueUntilThreeSecondsAfterTheLatestHit()
	{
		StartRun();
		NpcCharacter n = Enemy("Zombie_01", "E001", 0, new Vector3(30, 0, 30));
		// Blaze with value 10. The assertions show 70 health after 1.1 s.
		n.SetDebuff(Debuff.Blaze, 10, 0);
		Do("wait 1.1");
		Assert.Equal(70, n.Health);
		// A repeated Blaze hit deals nothing on the step it lands. It only renews the timer.
		n.SetDebuff(Debuff.Blaze, 10, 0);
		Engine.Step();
		Assert.Equal(70, n.Health);
		Do("wait 3.2");
		// About three seconds after the renewed hit the debuff is cleared, with health at 10.
		Assert.Equal((Debuff.None, 10), (n.currentDebuffs, n.Health));
		NoErrors();
	}

	// A Boomer dies beside the player: its slow zone holds the slow past the debuff's 3 s until the zone ends.
	[Fact]
	public void SlowZone_KeepsTheSlowWhileInside()
	{
		PlayerCharacter p = StartRun();
		// 999 damage kills the Boomer outright, one unit beside the player, so its death zone
		// covers him.
		Enemy("Boomer_01", "E004", 0, p.transform.position + Vector3.right).Hit(999, HitType.Normal, false, false);
		Do("wait 2");
		Assert.Equal(0.5f, p.moveSlow);
		Do("wait 3.5");
		// At 5.5 s the debuff's own 3 s have passed, yet the slow stays at 0.5 because the zone
		// still holds it.
		Assert.Equal(0.5f, p.moveSlow);
		Do("wait 1.5");
		// At 7 s the zone has ended, and speed and debuffs are back to normal.
		Assert.Equal((1f, Debuff.None), (p.moveSlow, p.currentDebuffs));
		NoErrors();
	}

	[Fact]
	public void HitColliders_FilterByTagCapByPenetrationStopAtShields()
	{
		StartRun();
		// Three zombies stand on x = 50 at z 3, 5 and 7, straight along the ray.
		NpcCharacter[] line = { Enemy("Zombie_01", "E001", 0, new Vector3(50, 0, 3)), Enemy("Zombie_01", "E001", 0, new Vector3(50, 0, 5)), Enemy("Zombie_01", "E001", 0, new Vector3(50, 0, 7)) };
		List<Character> hits = new List<Character>();
		RaycastHitCollider ray = new GameObject("Ray").AddComponent<RaycastHitCollider>();
		ray.onHit = (h, t, n) => hits.Add(t);
		ray.SetHitProperty(10, 2, new[] { "Player" });
		// With only "Player" tags accepted nothing is hit, and Shoot returns the full length of
		// 100.
		Assert.Equal(100, ray.Shoot(new Vector3(50, 1, 0), Vector3.forward, 0, 0), 3);
		Assert.Empty(hits);
		ray.SetHitProperty(10, 2, new[] { "Enemy" });
		// With "Enemy" accepted and a cap of 2, the ray hits the first two zombies in order. It
		// returns 4.5, where it stopped on the second.
		Assert.Equal(4.5f, ray.Shoot(new Vector3(50, 1, 0), Vector3.forward, 0, 0), 3);
		Assert.Equal(line.Take(2), hits);

		hits.Clear();
		foreach (string tag in new[] { "Player", "Enemy" })
		{
			GameObject volume = new GameObject("Volume");
			volume.transform.position = new Vector3(50, 1, 7);
			volume.AddComponent<SphereCollider>().isTrigger = true;
			SingleHitCollider single = volume.AddComponent<SingleHitCollider>();
			single.SetHitProperty(10, new[] { tag });
			single.onHit = (h, t, n) => hits.Add(t);
			// Two engine steps let the trigger sphere report overlaps before it is destroyed. The
			// "Player" pass hits nothing, and the "Enemy" pass hits only the zombie it sits on.
			Engine.Step();
			Engine.Step();
			UnityEngine.Object.Destroy(volume);
		}
		Assert.Equal(new[] { line[2] }, hits);
		hits.Clear();

		// A Shielder at z 2 turned 180° faces the ray's origin. The shot stops at 0.6 and no
		// target is reported, so the shield ends it before any enemy is hit.
		Enemy("Shielder_01", "E002", 0, new Vector3(50, 0, 2), 180);
		Assert.Equal(0.6f, ray.Shoot(new Vector3(50, 1, 0), Vector3.forward, 0, 0), 3);
		Assert.Empty(hits);
		NoErrors();
	}

	[Fact]
	public void AbilityCodes_ReachCharacterWeaponSkillAndPet()
	{
		PlayerCharacter p = StartRun(pet: "Dog", skill: "OVP");
		PlayerAbilityMgr mgr = PlayerAbilityMgr.Instance;
		int[] codes = { 2000, 2201, 4100, 3000 };
		// Code i is raised to level i + 2, so the four codes end at 2, 3, 4 and 5.
		for (int i = 0; i < codes.Length; i++) mgr.LevelUp(codes[i], i + 2);
		Assert.Equal(new[] { 2, 3, 4, 5 }, codes.Select(mgr.GetLevel));
		// Current health is raised with max health, to 280/280.
		Assert.Equal((280, 280, 4f), (p.MaxHealth, p.Health, p.moveSpeed));
		Assert.Equal(33, Gun(p).damage);
		Assert.Equal(40, PlayerMgr.Instance.pet.ability.GetValue(PetAI.Ability.Value.Default));
		// A code that was never levelled stays at 0.
		Assert.Equal(0, mgr.GetLevel(2001));
		NoErrors();
	}

	// Offers are picked until one ability reaches its last level (5); it is then never offered again.
	[Fact]
	public void AbilityOffers_DropAnAbilityAtItsLastLevel()
	{
		PlayerCharacter p = StartRun();
		// Invincibility keeps enemies from ending the run over up to 40 panels.
		p.isInvincible = true;
		PlayerAbilityMgr mgr = PlayerAbilityMgr.Instance;
		// The ability pool is read by reflection. Removing "4vZ" from it is what stops the offers.
		Dictionary<string, int> pool = Field<Dictionary<string, int>>(mgr, "abilityRandomList");
		Assert.Contains("4vZ", pool.Keys);
		for (int i = 0; i < 40 && mgr.GetLevel(2000) < 5; i++)
		{
			PlayerAbilityMgr.SelectionAbility(false);
			Do("wait 4.5");
			int pick = Array.FindIndex(mgr.caseAbilitys, c => c.id == "4vZ");
			// pick is -1 when "4vZ" is not offered, and slot 1 is taken instead. Slot names are
			// 1-based, hence pick + 1.
			Do("press AbilityCase" + (pick < 0 ? 1 : pick + 1), "wait 1.5");
		}
		// Code 2000, raised through "4vZ", reaches its last level 5, with max health 400.
		Assert.Equal((5, 400), (mgr.GetLevel(2000), p.MaxHealth));
		Assert.DoesNotContain("4vZ", pool.Keys);
		NoErrors();
	}

	// A second level-up before the panel opens adds no second draw: the panel holds three choices and a slot raises what it shows.
	[Fact]
	public void AbilityOffers_TwoLevelUpsBeforeThePanelOpenShowOneDraw()
	{
		StartRun().isInvincible = true;
		PlayerAbilityMgr mgr = PlayerAbilityMgr.Instance;
		// A second level-up one second later, while the panel is still not shown.
		PlayerAbilityMgr.SelectionAbility(false);
		Do("wait 1");
		PlayerAbilityMgr.SelectionAbility(false);
		Do("wait 4.5");
		// The choices on screen equal the one saved draw, so the second level-up added no second
		// set.
		Assert.Equal(mgr.caseAbilitys.Select(c => c.id), Field<List<string>>(mgr, "listShowCase"));
		int code = TableMgr.GetAbilityInfo(mgr.caseAbilitys[1].id).code, level = mgr.GetLevel(code);
		Do("press AbilityCase2", "wait 2");
		// Slot 2 raises the ability it shows by exactly one level.
		Assert.Equal(level + 1, mgr.GetLevel(code));
		NoErrors();
	}

	// With two abilities left the panel shows two slots; leaving the app saves those two choices only.
	[Fact]
	public void AbilityOffers_AShortPanelIsSavedWithItsShownChoices()
	{
		StartRun().isInvincible = true;
		PlayerAbilityMgr mgr = PlayerAbilityMgr.Instance;
		Dictionary<string, int> pool = Field<Dictionary<string, int>>(mgr, "abilityRandomList");
		// ToArray copies the keys first, because removing from a Dictionary while enumerating its
		// Keys throws. The pool keeps its first two keys.
		foreach (string id in pool.Keys.Skip(2).ToArray()) pool.Remove(id);
		PlayerAbilityMgr.SelectionAbility(false);
		// "pause" leaves the app, which saves the run.
		Do("wait 4.5", "pause");
		// The saved list holds just the two shown ids. It is compared unordered.
		Assert.Equal(pool.Keys.OrderBy(k => k), GameDataMgr.ingameData.abilitySelectionList.OrderBy(k => k));
		NoErrors();
	}

	// An explosive arrow hurts the enemies around it by the bomber table, whether it strikes one or lands beside one.
	[Fact]
	public void Bow_ExplosiveArrowHurtsByTheBomberTableOnATargetOrTheGround()
	{
		// The cast throws if W007 does not give a Bow.
		Bow bow = (Bow)Gun(StartRun("W007"));
		// Zero crit probability keeps each blast inside the non-crit range.
		bow.criProbability = 0;
		Do("wait 2");
		// The two-second wait lets an enemy spawn for the arrow to hit.
		NpcCharacter n = UnityEngine.Object.FindObjectOfType<NpcCharacter>();
		SingleHitCollider arrow = new GameObject("Arrow").AddComponent<SingleHitCollider>();
		arrow.transform.position = n.transform.position;
		int health = n.Health;
		// Explosion with the enemy as the struck target.
		bow.OnHitExplosion(arrow, n, 0);
		Assert.InRange(health - n.Health, 42, 50);
		health = n.Health;
		// The same blast with no target, landing at the enemy's position, hurts it by the same
		// range.
		bow.OnNoneTargetHit(arrow);
		Assert.InRange(health - n.Health, 42, 50);
		NoErrors();
	}

	// Wave 1 is 8 zombies, at most 4 alive; killing the 8th starts wave 2 (level 1 zombies and boomers).
	[Fact]
	public void Waves_CapAliveEnemiesAndAdvanceAtTheKillCount()
	{
		StartRun().isInvincible = true;
		// enemyInfo is held by reference, so its counts update live during the loop.
		GameDataMgr.IngameEnemyInfo info = GameDataMgr.ingameData.enemyInfo;
		Do("wait 8");
		// Wave 1 caps the living enemies at 4 after 8 seconds.
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<NpcCharacter>().Length);
		for (int t = 0; t < 40 && info.enemyCount < 8; t++)
		{
			Do("wait 0.5");
			NpcCharacter[] alive = UnityEngine.Object.FindObjectsOfType<NpcCharacter>().Where(n => !n.isDead).ToArray();
			// A stopped clock means a level-up panel is open. Slot 1 is taken so the run goes on.
			if (Time.timeScale == 0) Do("press AbilityCase1");
			Assert.InRange(alive.Length, 0, 4);
			Assert.InRange(info.waveCount, 0, 1);
			// Enemies are killed only when the cap is full, which checks after each kill that no
			// more than 4 come back.
			if (alive.Length == 4)
				foreach (NpcCharacter n in alive) n.Hit(999, HitType.Normal, false, false);
		}
		Do("wait 1");
		// After the 8th kill the wave count reads 2 and the kill count 8.
		Assert.Equal((2, 8), (info.waveCount, info.enemyCount));
		Do("wait 3");
		NpcCharacter[] wave2 = UnityEngine.Object.FindObjectsOfType<NpcCharacter>().Where(n => !n.isDead).ToArray();
		Assert.Contains(wave2, n => n.id == "E004");
		// Every wave-2 zombie is level 1.
		Assert.All(wave2.Where(n => n.id == "E001"), n => Assert.Equal(1, n.level));
		NoErrors();
	}

	[Theory]
	[InlineData("RevivalGold", false)]
	[InlineData("RevivalCrystal", true)]
	[InlineData("RevivalFree", true)]
	public void Revival_FullHealthInvincibleAndHeavyArmourForCrystalAndAd(string button, bool heavyArmour)
	{
		// 10 crystals let the crystal revival be paid. The free and gold rows do not use them.
		GameDataMgr.playerData.crystal = 10;
		PlayerCharacter p = StartRun();
		// 999 damage kills the player. After 3 s the revival popup is up.
		p.Hit(999, false, false);
		Do("wait 3", "press " + button, "wait 0.5");
		// Revival restores full health (200) and invincibility.
		Assert.Equal((false, 200, true), (p.isDead, p.Health, p.isInvincible));
		// Only the crystal and free revivals add the heavy-armour character and flag it in the run
		// data.
		Assert.Equal(heavyArmour, PlayerMgr.Instance.alternativeCharacter != null);
		Assert.Equal(heavyArmour, GameDataMgr.ingameData.playerInfo.isRevivalMiniGunState);
		Do("wait 5");
		// Invincibility has ended 5 s later.
		Assert.False(p.isInvincible);
		NoErrors();
	}

	[Fact]
	public void CompensationTime_GrowsWithTheClaimCount()
	{
		// The lambda sets the count and then reads the property, so element c is the time for
		// count c: 0, 30, 60, 120, 240, then 360 from count 5 on.
		int[] minutes = Enumerable.Range(0, 8).Select(c => { GameDataMgr.playerData.indemnificationCount = c; return GameDataMgr.GetIndemnificationTiem; }).ToArray();
		Assert.Equal(new[] { 0, 30, 60, 120, 240, 360, 360, 360 }, minutes);
	}

	// minutesAgo < 0: never claimed. The first launch (count 0) shows no box and only raises the count.
	[Theory]
	[InlineData(0, 0, false)]
	[InlineData(1, -1, true)]
	[InlineData(1, 29, false)]
	[InlineData(1, 31, true)]
	public void CompensationBox_ShowsOnlyWhenDue(int count, int minutesAgo, bool shown)
	{
		// The count-0 row checks the fresh launch itself. The other rows save a count and claim
		// time, then restart so the launch reads them.
		if (count > 0)
		{
			GameDataMgr.playerData.indemnificationCount = count;
			// minutesAgo below 0 stores 0 ticks. Otherwise it stores the time that many minutes
			// before now.
			GameDataMgr.playerData.indemnificationTakeTicks = minutesAgo < 0 ? 0 : DateTime.Now.AddMinutes(-minutesAgo).Ticks;
			GameDataMgr.SaveData();
			Restart();
		}
		// At count 1 the wait is 30 minutes: 29 minutes shows nothing, 31 shows the box.
		Assert.Equal(shown, Active("Indemnification"));
		// Every row ends at count 1. The first launch raises 0 to 1, and merely showing the box
		// leaves it there.
		Assert.Equal(1, GameDataMgr.playerData.indemnificationCount);
		NoErrors();
	}

	[Fact]
	public void SaveData_KeepsPossessionsAndOptionsAcrossARestart()
	{
		GameDataMgr.PlayerData d = GameDataMgr.playerData;
		d.crystal = 77;
		d.possessWeapon.Add("W003");
		d.equipWeaponID = "W003";
		d.possessPet.Add("Robot");
		d.equipPet = "Robot";
		d.selectItem.Add("item002");
		d.selectSkills.Add("nOC");
		d.couponList.Remove("ZOMBIE");
		GameDataMgr.optionData.effectSound = false;
		GameDataMgr.optionData.shadowEffect = false;
		GameDataMgr.SaveData();
		Restart();
		// The restart reloads the data, so playerData is read again.
		d = GameDataMgr.playerData;
		Assert.Equal((77, "W003", "Robot"), (d.crystal, d.equipWeaponID, d.equipPet));
		// The newly owned W003 follows the starting W001.
		Assert.Equal(new[] { "W001", "W003" }, d.possessWeapon);
		Assert.Equal(new[] { "Robot" }, d.possessPet);
		Assert.Equal(new[] { "item002", "nOC" }, d.selectItem.Concat(d.selectSkills));
		Assert.DoesNotContain("ZOMBIE", d.couponList);
		// backgroundSound was not changed and stays on.
		Assert.Equal((false, false, true), (GameDataMgr.optionData.effectSound, GameDataMgr.optionData.shadowEffect, GameDataMgr.optionData.backgroundSound));
		NoErrors();
	}

	// The billing stand-in answers paid only when a test sets it (CrystalPackIsAnsweredUnpaid takes the unpaid answer).
	[Fact]
	public void CashShop_APaidCrystalPurchaseAddsCrystalsAndIsSaved()
	{
		// The flag is static. The finally block clears it even when an assertion fails, so later
		// tests get unpaid answers.
		AndroidJavaObject.purchaseAnswersPaid = true;
		try
		{
			Do("press CrystalButton", "wait 0.5");
			// The pack is clicked through UICamera rather than by name, picked by the ID
			// crystal002.
			UICamera.Click(UnityEngine.Object.FindObjectsOfType<CashItem>().First(c => c.ID == "crystal002").gameObject);
			Do("wait 0.5");
			Assert.Equal(TableMgr.LocalizeString("w4ma"), Label("lbContent"));
		}
		finally
		{
			AndroidJavaObject.purchaseAnswersPaid = false;
		}
		Restart();
		// After the restart the crystals read 300, so the purchase was saved.
		Assert.Equal(300, GameDataMgr.playerData.crystal);
		NoErrors();
	}

	// A gold pack (10 crystals) with no crystals and the W002 gun (500 gold) with 100 gold: nothing is charged or given,
	// and the second accept of the warning opens the cash shop of the missing money (TooLittleMoneyLeadsToTheCashShopOnTheSecondAccept takes the item shop's crystal case).
	[Theory]
	[InlineData(1000, "CrystalList", "press GoldButton", "press CashItem(Clone)")]
	[InlineData(100, "GoldList", "press ShopButton", "wait 0.5", "press shop102", "press BuyButton")]
	public void TooLittleMoney_ChargesNothingAndOpensTheMissingMoneysShop(int gold, string shop, params string[] buy)
	{
		// Row 1 has 1000 gold and no crystals and buys a gold pack priced in crystals. Row 2 has
		// 100 gold and buys W002. Each row's buy steps are followed by one accept.
		GameDataMgr.playerData.gold = gold;
		Do(buy.Concat(new[] { "wait 0.5", "press PopupYes" }).ToArray());
		Assert.Equal(TableMgr.LocalizeString("OI2A"), Label("lbContent"));
		// Two more accepts lead to the shop of the missing money.
		Do("press PopupYes", "press PopupYes", "wait 0.5");
		Assert.True(Active(shop));
		Assert.False(Active(shop == "GoldList" ? "CrystalList" : "GoldList"));
		// Neither currency changed, and W002 was not given.
		Assert.Equal((gold, 0), (GameDataMgr.playerData.gold, GameDataMgr.playerData.crystal));
		Assert.DoesNotContain("W002", GameDataMgr.playerData.possessWeapon);
		NoErrors();
	}
}
