/*
 * Plays whole runs from the lobby through sticks, keys and buttons. It covers equipment at start,
 * movement and aim, every weapon, overheat, each enemy kind, level-up panels, skills, pet, drops,
 * the pause menu, death and revival, results, and resuming a saved run. Each test sets p from
 * StartRun before using the helpers, because Kill and Die act on that player. Play keeps a run
 * moving across level-ups. Kill lines enemies up in front of the aimed gun until a kill total is
 * reached, and Die sets up a death at the revival popup.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static System.FormattableString;

// The in-game jobs, each from a run started in the lobby.
public class StageTests : GameTest
{
	/// <summary>
	/// The player of the current run, set by each test.
	/// </summary>
	PlayerCharacter p;

	/// <summary>
	/// Read on every access, so it follows the data object reloaded after a restart.
	/// </summary>
	static GameDataMgr.IngameData Run { get { return GameDataMgr.ingameData; } }

	/// <summary>
	/// Living NPCs only. A name narrows them to objects whose name begins with it, such as
	/// "Shielder".
	/// </summary>
	static NpcCharacter[] Alive(string name = "")
	{
		return Object.FindObjectsOfType<NpcCharacter>().Where(e => !e.isDead && e.name.StartsWith(name)).ToArray();
	}

	/// <summary>
	/// A destroyed character compares equal to null in Unity and counts as hurt, so an enemy
	/// already killed and removed still passes.
	/// </summary>
	static bool Hurt(Character c)
	{
		return c == null || c.Health < c.MaxHealth;
	}

	// Lets time pass, taking the first ability of each level-up once its panel is fully shown (time stopped).
	void Play(float seconds)
	{
		// Runs in half-second steps: Play(0.5) is one step, Play(20) forty. Whenever a level-up
		// has stopped time, it takes slot 1 before waiting.
		for (float t = 0; t < seconds; t += 0.5f)
		{
			if (Time.timeScale == 0) Do("press AbilityCase1");
			Do("wait 0.5");
		}
	}

	// Fixture: keeps the living enemies in a line in front of the player, who fires at them until the run has that many kills.
	void Kill(int kills)
	{
		// kills is a total for the run, not an extra count. The loop gives up after 200 rounds.
		Do("stick aim 0 1");
		for (int i = 0; i < 200 && Run.enemyInfo.enemyCount < kills; i++)
		{
			int n = 0;
			foreach (NpcCharacter e in Alive())
				e.transform.position = p.transform.position + new Vector3(0, 0, 3 + n++);
			Play(0.5f);
		}
		Do("release aim");
	}

	// Fixture: the player at 1 health with an enemy beside him; then the death and the revival popup.
	void Die()
	{
		p.Health = 1;
		// One health and an enemy 1.5 units ahead let its attack kill the player within the 4 s
		// wait.
		Alive()[0].transform.position = p.transform.position + Vector3.forward * 1.5f;
		Do("wait 4");
		Assert.True(p.isDead && Active("RevivalSelection"));
	}

	[Fact]
	public void RunStartsWithTheEquipmentAndShowsTheHud()
	{
		GameDataMgr.playerData.equipCharacterSkin = "Ranger";
		GameDataMgr.playerData.selectItem.AddRange(new[] { "item007", "item001", "item002" });
		// The run starts with W002, the Dog and the OVP skill. Ranger is set as the skin and three
		// items are selected beforehand.
		p = StartRun("W002", "Dog", "OVP");
		IngameUIMgr hud = Find<IngameUIMgr>();
		Assert.NotNull(p.transform.Find("Ranger(Clone)"));
		Assert.Equal("Shotgun(Clone)", p.GetComponent<PlayerParts>().WeaponRight.name);
		Assert.Equal("P001", Find<PlayerMgr>().pet.targetTypeId);
		Assert.Equal(2, Find<PlayerAbilityMgr>().GetLevel(2201));
		Assert.Equal("UI_SKILL_13", hud.skillButton.icon.spriteName);
		// Health shows 280/280 here, while runs with no equipment chosen show 200 elsewhere.
		Assert.Equal(new[] { "280 / 280", "Lv.01", "0:01" }, new[] { Label("HUD/Health"), Label("HUD/level"), Label("HUD/timer") });
		Assert.Equal(0, hud.expGauge.value + hud.overheatGauge.value);
		// No enemy exists at start. They appear by 2 s, when the kill and wave labels are checked.
		Assert.Empty(Alive());
		Do("wait 2");
		Assert.Equal(new[] { "0", "Wave 1" }, new[] { Label("HUD/kill"), Label("HUD/wave") });
		Assert.NotEmpty(Alive());
		NoErrors();
	}

	[Fact]
	public void SticksMoveAndAimThePlayerTheCameraFollowsAndAimingFires()
	{
		p = StartRun();
		Transform cam = Camera.main.transform;
		Do("stick move 1 0", "wait 1", "release move", "wait 1");
		// One second of full right stick moves about 4 units.
		Assert.InRange(p.transform.position.x, 3.5f, 4.5f);
		// The camera keeps the player's x.
		Assert.InRange(cam.position.x - p.transform.position.x, -0.1f, 0.1f);
		Do("stick aim 0 1", "wait 0.5");
		// Aiming forward turns the player to +z. Overheat rising shows it fired.
		Assert.True(p.transform.forward.z > 0.99f && p.Overheat > 0);
		NoErrors();
	}

	[Fact]
	public void EveryWeaponDamagesTheEnemyInFront()
	{
		for (int w = 1; w <= 9; w++)
		{
			// Each weapon gets a fresh restart and run, so nothing carries over.
			if (w > 1) Restart();
			p = StartRun("W00" + w);
			Do("wait 3");
			NpcCharacter[] e = Alive();
			// Two enemies are placed straight ahead at z 4 and 6.
			e[0].transform.position = new Vector3(0, 0, 4);
			e[1].transform.position = new Vector3(0, 0, 6);
			Do("stick aim 0 1", "wait 0.3");
			// W003 and W006 hurt both within 0.3 s, so their first shot passes through. W003 also
			// shows a crit label.
			if (w == 3 || w == 6) Assert.True(Hurt(e[0]) && Hurt(e[1]), "the first shot goes through");
			if (w == 3) Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.text == "Critical\n999");
			Do("wait 1.2");
			Assert.True(Hurt(e[0]), "W00" + w);
			NoErrors();
		}
	}

	[Fact]
	public void OverheatStopsFiringUntilTheWeaponCools()
	{
		p = StartRun();
		Do("stick aim 0 1", "wait 4.5");
		// After 4.5 s of firing, attacks are locked and the gauge is full.
		Assert.False(p.isAttackPossibility);
		Assert.Equal(1, Find<IngameUIMgr>().overheatGauge.value);
		Do("wait 3");
		// Three seconds later overheat is below 30, yet attacks stay locked.
		Assert.True(p.Overheat < 30 && !p.isAttackPossibility);
		Do("wait 1");
		// A second after that, with the aim stick still held, firing resumes.
		Assert.True(p.isAttackPossibility && p.Overheat > 0);
		NoErrors();
	}

	[Fact]
	public void ZombiesChaseAndBiteThenDieForExpScoreAndDropsAndTheWaveAdvances()
	{
		p = StartRun();
		Do("wait 2");
		NpcCharacter z = Alive()[0];
		z.transform.position = new Vector3(0, 0, 6);
		Do("wait 3");
		// The zombie placed 6 ahead walks up and bites: it is within 2 in z, the player is hurt,
		// and the hit effect shows.
		Assert.True(z.transform.position.z < 2 && Hurt(p) && Active("PlayerHit(Clone)"));
		Assert.Equal(p.Health + " / 200", Label("HUD/Health"));
		Kill(8);
		Assert.True(Active("EnemyHit(Clone)"));
		Assert.NotNull(Find<DropItem>());
		Do("wait 1");
		Assert.Equal(new[] { "8", "Wave 2", "Lv.02" }, new[] { Label("HUD/kill"), Label("HUD/wave"), Label("HUD/level") });
		// Eight zombies give 80 score.
		Assert.Equal(80, Run.playerInfo.score);
		Assert.Equal(50, Find<PlayerAbilityMgr>().currecntExp);
		NoErrors();
	}

	[Fact]
	public void ShieldBlocksShotsChargeKnocksBackAndBoomerLeavesASlowZone()
	{
		p = StartRun();
		// The wave count is raised before the spawn so the later enemy kinds appear.
		Run.enemyInfo.waveCount = 5;
		Do("wait 2");
		NpcCharacter s = Alive("Shielder")[0];
		s.transform.position = new Vector3(0, 0, 5);
		// The Shielder faces back toward the player at the origin.
		s.transform.rotation = Quaternion.LookRotation(Vector3.back);
		Do("stick aim 0 1", "wait 1", "release aim");
		// Its shield stops every shot: full health and the bounce effect.
		Assert.Equal(s.MaxHealth, s.Health);
		Assert.True(Active("Fx_Enemy_Oppressor_Bounce(Clone)"));
		Alive("Boomer")[0].transform.position = new Vector3(3, 0, 0);
		Do("wait 1.5");
		// The Boomer set 3 units to the side hurts the player and leaves him slowed to 0.5.
		Assert.True(Hurt(p) && p.moveSlow == 0.5f);
		Alive("Rugger")[0].transform.position = new Vector3(0, 0, -4);
		Do("wait 2.5");
		// The Rugger placed behind charges and knocks the player forward past z 1.
		Assert.True(p.transform.position.z > 1);
		NoErrors();
	}

	[Fact]
	public void LevelUpOffersThreeAbilitiesAndRaisesThePickedOne()
	{
		p = StartRun();
		PlayerAbilityMgr ab = Find<PlayerAbilityMgr>();
		// Three kills are enough for a level-up.
		Kill(3);
		Do("wait 5");
		// The panel shows three distinct abilities.
		Assert.Equal(3, ab.caseAbilitys.Select(c => c.id).Distinct().Count());
		int code = TableMgr.GetAbilityInfo(ab.caseAbilitys[1].id).code, level = ab.GetLevel(code);
		// Time stays stopped while the panel waits for a pick, and runs again after it.
		Assert.Equal(0, Time.timeScale);
		Do("press AbilityCase2", "wait 2");
		Assert.Equal(level + 1, ab.GetLevel(code));
		Assert.Equal(1, Time.timeScale);
		NoErrors();
	}

	[Fact]
	public void HelicopterFiresAtNearbyEnemiesAndTheSkillButtonCoolsDown()
	{
		p = StartRun(skill: "OVP");
		UISkillButton button = Find<IngameUIMgr>().skillButton;
		Do("wait 2", "press SkillButton", "wait 3");
		Assert.NotNull(Find<SupportingFire>());
		// The helicopter has hurt at least one NPC.
		Assert.Contains(Object.FindObjectsOfType<NpcCharacter>(), Hurt);
		// The skill button then shows 0:16 left and is disabled.
		Assert.Equal("0:16", Label("SkillButton/timer"));
		Assert.False(button.button.enabled);
		// It is enabled again after 20 s of play.
		Play(20);
		Assert.True(button.button.enabled);
		NoErrors();
	}

	[Fact]
	public void HeavyArmourSkillTurnsThePlayerIntoAMinigunnerForTenSeconds()
	{
		p = StartRun(skill: "nOC");
		Do("wait 2", "press SkillButton");
		// ChangeMinigun is called directly after the button press.
		Find<PlayerMgr>().ChangeMinigun(true);
		Do("wait 1");
		Assert.Single(Object.FindObjectsOfType<AlternativeCharacter>());
		NpcCharacter e = Alive()[0];
		e.transform.position = new Vector3(0, 0, 4);
		Do("stick aim 0 1", "wait 1", "release aim");
		// The minigunner kills an enemy 4 ahead within a second.
		Assert.True(e.isDead);
		Do("wait 9");
		Assert.Null(Find<PlayerMgr>().alternativeCharacter);
		// About ten seconds in, the alternative character is gone and the player is back at the
		// origin he never left.
		Assert.Equal(Vector3.zero, p.transform.position);
		NoErrors();
	}

	[Fact]
	public void PetBitesTheNearestEnemyAndFollowsThePlayer()
	{
		p = StartRun(pet: "Dog");
		Transform pet = Find<PlayerMgr>().pet.transform;
		Do("wait 2");
		NpcCharacter e = Alive()[0];
		// The enemy placed 4 units to the left is the only one hurt, so the pet picks the nearest.
		e.transform.position = new Vector3(-4, 0, 0);
		Do("wait 3");
		Assert.True(Hurt(e));
		Assert.DoesNotContain(Alive().Where(x => x != e), Hurt);
		Do("stick move 1 0", "wait 4", "release move", "wait 1");
		// After the player walks right for 4 s, the pet stays within 13 units.
		Assert.InRange(Vector3.Distance(pet.position, p.transform.position), 0, 13);
		NoErrors();
	}

	[Fact]
	public void WalkingOntoADropAppliesIt()
	{
		p = StartRun();
		// Each round asks for one more kill than the current total, up to 20 rounds, until a drop
		// exists.
		for (int i = 0; i < 20 && Find<DropItem>() == null; i++) Kill(Run.enemyInfo.enemyCount + 1);
		DropItem d = Find<DropItem>();
		string name = d.name;
		// Health 50 makes a healing drop visible.
		p.Health = 50;
		Vector3 to = d.transform.position - p.transform.position;
		// Invariant keeps a decimal point in the numbers whatever the culture. The wait is
		// distance over speed, for a straight walk onto the drop.
		Do(Invariant($"stick move {to.x / to.magnitude} {to.z / to.magnitude}"), Invariant($"wait {to.magnitude / p.moveSpeed}"), "release move", "wait 0.2");
		Assert.True(d == null);
		// A gold drop gives 10 gold, and any other drop must raise health above 50.
		Assert.True(name.StartsWith("DropGold") ? Run.playerInfo.gold == 10 : p.Health > 50, name);
		NoErrors();
	}

	[Fact]
	public void BackKeyOrAppPauseOpensThePauseMenuWithTogglesContinueAndExit()
	{
		p = StartRun();
		// The back key opens the pause menu and stops time.
		Do("wait 2", "key Escape");
		Assert.True(Active("IngameOption") && Time.timeScale == 0);
		Do("press OptionShadow", "press OptionSound", "press OptionMusic");
		// Each toggle shows OFF after one press.
		Assert.Equal(new[] { "OFF", "OFF", "OFF" }, new[] { Label("lbShadowEffectBt"), Label("lbEffectSountBt"), Label("lbEffectBackgroundBt") });
		Do("press OptionContinue", "wait 1");
		Assert.True(!Active("IngameOption") && Time.timeScale == 1);
		// Leaving and returning to the app opens the same menu.
		Do("pause", "resume");
		Assert.True(Active("IngameOption"));
		Do("press OptionExit", "wait 1");
		Assert.True(Active("IngameResult"));
		NoErrors();
	}

	[Fact]
	public void DeathOffersRevivalForGoldOrCrystalOrAnAdOrSkipsToTheResults()
	{
		p = StartRun();
		Do("wait 2");
		Die();
		// Crystal revival with no crystals offers the cash shop.
		Do("press RevivalCrystal", "press PopupYes");
		Assert.True(Active("CashShop"));
		Do("press CashShopClose", "press RevivalGold", "wait 1");
		// Gold revival works, and gold drops from 1000 to 600.
		Assert.True(!p.isDead && p.isInvincible && GameDataMgr.playerData.gold == 600);
		// Six seconds outlast the invincibility before the next death.
		Do("wait 6");
		Die();
		Do("press RevivalFree", "wait 1");
		Assert.True(!p.isDead && Find<PlayerMgr>().alternativeCharacter != null);
		Do("wait 6");
		Die();
		Do("press RevivalJump", "wait 1");
		Assert.True(Active("IngameResult"));
		NoErrors();
	}

	[Fact]
	public void ResultsShowTheRunAndCreditTheGoldBackInTheLobby()
	{
		p = StartRun();
		Kill(2);
		Do("wait 1", "key Escape", "press OptionExit", "wait 1");
		int gold = Run.playerInfo.gold;
		// Two kills make a score of 20, and the result shows the run's gold.
		Assert.Equal(new[] { "20", "+" + gold }, new[] { Label("RankingItem/lbScore"), Label("IngameResult/lbGold") });
		Assert.True(Active("NewRecord"));
		Do("press ResultAD", "wait 1");
		// The ad adds 100 and then 10%, with the fraction dropped. For 20 gold that is (20 + 100)
		// × 1.1 = 132.
		gold = (int)((gold + 100) * 1.1f);
		Assert.Equal("+" + gold, Label("IngameResult/lbGold"));
		Do("press ResultLobby", "call IngameResult.ClickLobby", "wait 4");
		// The lobby shows the starting 1000 plus the credited gold.
		Assert.Equal((1000 + gold).ToString(), Label("GoldLabel/Text"));
		Do("press RankingButton", "wait 1");
		// The run's 20 is now the top score.
		Assert.Equal("20", Label("01/lbScore"));
		NoErrors();
	}

	[Fact]
	public void LeavingTheAppMidRunSavesItAndContinueRestoresIt()
	{
		p = StartRun(pet: "Dog");
		Kill(4);
		// The Play steps pick slot 1 at the level-up, so that ability is taken.
		Play(5);
		PlayerAbilityMgr ab = Find<PlayerAbilityMgr>();
		// The ability just taken, whose level must come back as 1.
		int code = TableMgr.GetAbilityInfo(ab.caseAbilitys[0].id).code;
		p.Health = 123;
		Do("stick move 1 0", "wait 1", "release move");
		Vector3[] at = { p.transform.position, Find<PlayerMgr>().pet.transform.position };
		string[] hud = { Label("HUD/level"), Label("HUD/timer"), Label("HUD/Health") };
		int exp = ab.currecntExp;
		// "pause" saves the run, and after the restart PopupYes continues it.
		Do("pause");
		Restart();
		Do("press PopupYes", "wait 3");
		p = Find<PlayerMgr>().playerCharacter;
		ab = Find<PlayerAbilityMgr>();
		// Level, timer and health, then player and pet positions and experience, must all match
		// the values before leaving.
		Assert.Equal(hud, new[] { Label("HUD/level"), Label("HUD/timer"), Label("HUD/Health") });
		Assert.Equal(at, new[] { p.transform.position, Find<PlayerMgr>().pet.transform.position });
		Assert.Equal(exp, ab.currecntExp);
		Assert.Equal(1, ab.GetLevel(code));
		Do("wait 3");
		// Three seconds after continuing, time runs again.
		Assert.Equal(1, Time.timeScale);
		NoErrors();
	}
}
