/*
 * Lobby tests that drive the UI by pressing named objects, waiting, sending keys and restarting,
 * then read labels, active flags and GameDataMgr state to check gold, crystals, owned goods and
 * saved options. Most tests start from the profile checked in the first one: 1000 gold, 0 crystals
 * and a touchable gacha button. Restart is what proves that a change was saved, because values are
 * read again after it. Every test ends with NoErrors so that an error the game logs also fails the
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
	string Gold => Label("GoldLabel/Text");
	string Crystal => Label("CrystalLabel/Text");
	/// <summary>
	/// A button counts as touchable when its BoxCollider2D is enabled; this says nothing about
	/// whether the button is visible.
	/// </summary>
	bool Touchable(string button) => Host.Find(button).GetComponent<BoxCollider2D>().enabled;
	/// <summary>
	/// Reads the name of the first child under the player's character, which shows the skin
	/// instance currently being previewed, for example "Ranger(Clone)".
	/// </summary>
	string Preview() => Find<PlayerMgr>().playerCharacter.transform.GetChild(0).name;

	/// <summary>
	/// The one-second wait comes before the tab press, so the shop has finished opening when the
	/// tab is pressed.
	/// </summary>
	void OpenShop(string tab) => Do("press ShopButton", "wait 1", "press " + tab);

	/// <summary>
	/// Starts a stage, lets it run for eight seconds, pauses it and restarts, so the lobby opens
	/// with an unfinished run to offer.
	/// </summary>
	void LeaveARunPaused()
	{
		Do("press StartButton", "wait 8", "pause");
		Restart();
	}

	/// <summary>
	/// Only score, wave and kills change between records; skin, weapon and the empty pet, skill and
	/// three item slots are the same every time.
	/// </summary>
	static GameDataMgr.RankingData Ranked(int score, int wave, int kills) => new GameDataMgr.RankingData
		{ score = score, wave = wave, kills = kills, skin = "Soldier", weapon = "W001", pet = "", skill = "", items = new[] { "", "", "" } };

	[Fact]
	public void LobbyOpensWithTheSavedProfile()
	{
		Assert.Equal(new[] { "1000", "0" }, new[] { Gold, Crystal });
		Assert.True(Find<UICamera>().enabled);
		Assert.True(Touchable("GachaButton"));
		Assert.False(Active("Indemnification"));
		// 400 gold is less than the 500 a draw costs in GachaPaysThePriceForACharacter; with this
		// profile the gacha button stops being touchable and BoxOpen appears.
		GameDataMgr.playerData.gold = 400;
		GameDataMgr.SaveData();
		Restart();
		Assert.Equal("400", Gold);
		Assert.True(Active("BoxOpen"));
		Assert.False(Touchable("GachaButton"));
		NoErrors();
	}

	[Fact]
	public void TabsSwitchTheShopLists()
	{
		string[] tabs = { "Character", "Pet", "Item", "Skill", "Gun" };
		Do("press ShopButton", "wait 1");
		foreach (string tab in tabs)
		{
			Do("press " + tab);
			// Exactly one list may be active after each tab press, and it must be the list named
			// after that tab.
			Assert.Equal(new[] { tab }, tabs.Where(t => Active(t + "List")));
		}
		NoErrors();
	}

	[Fact]
	public void CharacterBoughtWithGoldIsKeptAndOwnedOnesEquip()
	{
		OpenShop("Character");
		Do("press shop202", "press BuyButton");
		Assert.Equal("Buy this?", Label("lbContent"));
		Do("press PopupYes", "wait 2", "press GachaClose");
		// 1000 falls to 400, so shop202 costs 600 gold; the purchased skin becomes the one
		// previewed.
		Assert.Equal("400", Gold);
		Assert.Equal("Ranger(Clone)", Preview());
		Do("press shop201");
		Assert.Equal("Soldier(Clone)", Preview());
		Do("press ShopClose", "wait 1");
		Restart();
		OpenShop("Character");
		// After the restart the gold and the unlocked shop202 are both still there, so the
		// purchase was saved.
		Assert.Equal("400", Gold);
		Assert.False(Active("shop202/spLock"));
		NoErrors();
	}

	[Fact]
	public void PetBoughtWithCrystals()
	{
		GameDataMgr.playerData.crystal = 40;
		OpenShop("Pet");
		Do("press shop302", "press BuyButton", "press PopupYes", "wait 1");
		// 40 falls to 10, so shop302 costs 30 crystals, and buying it also equips the pet.
		Assert.Equal("10", Crystal);
		Assert.False(Active("shop302/spLock"));
		Assert.Equal("Robot", GameDataMgr.playerData.equipPet);
		NoErrors();
	}

	[Fact]
	public void TooLittleMoneyLeadsToTheCashShopOnTheSecondAccept()
	{
		OpenShop("Character");
		// The first accept confirms the purchase; the second one gets the not-enough-funds prompt,
		// and a third accept opens the crystal cash shop.
		Do("press shop203", "press BuyButton", "press PopupYes", "press PopupYes");
		Assert.Equal("Not enough funds. Go to the shop?", Label("lbContent"));
		Do("press PopupYes");
		Assert.Equal("CRYSTAL", Label("CashShop/Title/Text"));
		Assert.False(Active("Popup"));
		NoErrors();
	}

	[Fact]
	public void AFourthItemDropsTheOldestAndCancelRefunds()
	{
		OpenShop("Item");
		foreach (string id in new[] { "401", "402", "403", "405" })
			Do("press shop" + id, "press BuyButton");
		Do("wait 2");
		// Buying four items takes 1000 down to 630, a net 370, and only the last three bought are
		// kept, so item001 is dropped.
		Assert.Equal("630", Gold);
		Assert.Equal(new[] { "item002", "item003", "item005" }, GameDataMgr.playerData.selectItem);
		Do("press shop402", "press BuyCancel", "wait 2");
		// The cancel takes 630 up to 780, so item002 is refunded 150 gold and leaves the list.
		Assert.Equal("780", Gold);
		Assert.Equal(new[] { "item003", "item005" }, GameDataMgr.playerData.selectItem);
		NoErrors();
	}

	[Fact]
	public void OneSkillIsKeptAndCancelRefunds()
	{
		OpenShop("Skill");
		Do("press shop501", "press BuyButton", "press shop502", "press BuyButton", "wait 2");
		// After both purchases only nOC is kept. Cancelling it later returns all 400 of the
		// 1000-to-600 drop, so only the kept skill is still paid for.
		Assert.Equal("600", Gold);
		Assert.Equal(new[] { "nOC" }, GameDataMgr.playerData.selectSkills);
		Do("press shop502", "press BuyCancel", "wait 2");
		Assert.Equal("1000", Gold);
		Assert.Empty(GameDataMgr.playerData.selectSkills);
		NoErrors();
	}

	[Fact]
	public void GoldPackIsPaidWithCrystals()
	{
		GameDataMgr.playerData.crystal = 12;
		Do("press GoldButton", "press CashItem(Clone)", "press PopupYes");
		Assert.Equal("Purchase complete!", Label("lbContent"));
		Do("press PopupOk", "press CashShopClose", "wait 2");
		// 12 crystals fall to 2 and gold rises by 1000, so the gold pack costs 10 crystals.
		Assert.Equal(new[] { "2000", "2" }, new[] { Gold, Crystal });
		NoErrors();
	}

	[Fact]
	public void CrystalPackIsAnsweredUnpaid()
	{
		Do("press CrystalButton", "press CashItem(Clone)", "wait 1");
		Assert.Equal("Purchase failed.", Label("lbContent"));
		Do("press PopupOk", "press CashShopClose", "wait 1");
		// The failed crystal purchase leaves both balances exactly as they were at the start.
		Assert.Equal(new[] { "1000", "0" }, new[] { Gold, Crystal });
		NoErrors();
	}

	[Fact]
	public void GachaPaysThePriceForACharacter()
	{
		// Restart(2) sets the seed so that the draw gives a skin the player does not own yet. 1000
		// falls to 500, so a draw costs 500.
		Restart(2); // draws a skin not owned yet
		Do("press GachaButton", "press GachaOpen", "wait 2");
		Assert.Equal("500", Gold);
		Assert.Equal("NEW", Label("New/Mark"));
		Assert.Equal(new[] { "Soldier", "Ranger" }, GameDataMgr.playerData.possessCharacterSkin);
		NoErrors();
	}

	[Fact]
	public void CompensationBoxGivesItsGold()
	{
		GameDataMgr.SaveData();
		Restart();
		Do("press BoxOpen", "wait 3");
		Assert.Equal("Next gift in\n[ffff00]30m", Label("lbIndemnificationTime"));
		// The gift label reads like "+950"; stripping the plus sign leaves the number, which must
		// lie between 800 and 1200.
		int gift = int.Parse(Label("lbValue/Text").TrimStart('+'));
		Assert.InRange(gift, 800, 1200);
		Do("press BoxClaim", "wait 2");
		Assert.Equal((1000 + gift).ToString(), Gold);
		Restart();
		// Once the gift has been claimed and the game restarted, the compensation panel no longer
		// appears.
		Assert.False(Active("Indemnification"));
		NoErrors();
	}

	[Fact]
	public void OptionTogglesAreKept()
	{
		Do("press OptionButton", "press ShadowButton", "press SoundButton", "press MusicButton", "press OptionClose");
		Restart();
		Do("press OptionButton");
		Assert.Equal(new[] { "OFF", "OFF", "OFF" }, new[] { "lbShadowEffectBt", "lbEffectSountBt", "lbEffectBackgroundBt" }.Select(Label));
		Assert.Equal("V. 1.0.0", Label("lbVerson_iOS"));
		// The UUID label shows only the last twelve characters of the stored UUID.
		Assert.Equal(GameDataMgr.playerData.uuid.Substring(GameDataMgr.playerData.uuid.Length - 12), Label("lbUUID"));
		NoErrors();
	}

	[Fact]
	public void EachOfTheSixteenLanguagesRelabelsTheOptions()
	{
		string[] labels = { "lbLanguageBt", "lbShadowEffect", "lbEffectSound", "lbEffectBackground", "lbLanguage", "lbRestoration", "lbSave", "lbLoad" };
		HashSet<string> seen = new HashSet<string>();
		Do("press OptionButton");
		for (int i = 1; i <= 16; i++)
		{
			Do("press LanguageSelect", "press LanguageButton(Clone)#" + i);
			seen.Add(string.Join("|", labels.Select(Label)));
		}
		// Sixteen different label sets prove that each language picked gives a different text for
		// at least one of the eight labels.
		Assert.Equal(16, seen.Count);
		NoErrors();
	}

	[Fact]
	public void ACouponGivesTwentyCrystalsOnce()
	{
		Do("call LobbyMain.ClickCouponPopup", "type inputCoupon WELCOME", "press CouponSubmit", "wait 1");
		Assert.Equal("20", Crystal);
		Do("press PopupOk", "call LobbyMain.ClickCouponPopup", "type inputCoupon WELCOME", "press CouponSubmit");
		// The same coupon used a second time is rejected with a message, and the crystal count
		// stays at 20.
		Assert.StartsWith("존재 하지 않는 쿠폰번호", Label("lbContent"));
		Do("press PopupOk", "press CouponClose", "wait 1");
		Assert.Equal("20", Crystal);
		NoErrors();
	}

	[Fact]
	public void SignOutAndInAndRestoreFindsNothing()
	{
		Do("press OptionButton", "press SignInOut");
		Assert.Equal("Sign In", Label("lbSignInOut"));
		Do("press SignInOut");
		Assert.Equal("Sign Out", Label("lbSignInOut"));
		Do("press RestoreButton", "wait 1");
		Assert.Equal("Nothing to restore.", Label("lbContent"));
		NoErrors();
	}

	[Fact]
	public void CloudLoadBringsBackTheCloudSave()
	{
		Do("press OptionButton", "press CloudSave");
		Assert.Equal("Save complete", Label("lbContent"));
		// The ad's three crystals come after the cloud save, so the load takes them back.
		Do("press PopupOk", "call LobbyMain.ClickAdvertisement", "press CloudLoad", "press PopupYes");
		Assert.Equal("Data loaded. The game will restart.", Label("lbContent"));
		Do("press PopupOk", "wait 2");
		Assert.Equal("0", Crystal);
		Assert.False(Active("Option"));
		NoErrors();
	}

	[Fact]
	public void RankingListsTheSavedRuns()
	{
		GameDataMgr.rankingDatas.AddRange(new[] { Ranked(50, 3, 5), Ranked(10, 1, 1) });
		GameDataMgr.SaveData();
		Restart();
		Do("press RankingButton");
		// Row "01" shows rank 1 with wave 3, 5 kills and score 50, and row "02" shows the run with
		// score 10.
		Assert.Equal(new[] { "1", "3", "5", "50" }, new[] { "lbRank", "lbWave", "lbKill", "lbScore" }.Select(l => Label("01/" + l)));
		Assert.Equal("10", Label("02/lbScore"));
		NoErrors();
	}

	[Fact]
	public void BackKeyClosesPopupsThenTogglesTheQuitPrompt()
	{
		Do("press OptionButton", "press LanguageSelect", "key Escape");
		// The first Escape closes only the topmost popup, the language list, and leaves Option
		// open.
		Assert.True(Active("Option") && !Active("LanguagePopup"));
		Do("key Escape", "key Escape");
		Assert.Equal("Quit the game?", Label("lbQuit"));
		Do("key Escape");
		// Escape with the quit prompt open closes the prompt and goes back to the main UI; one
		// more Escape and the accept then request the quit.
		Assert.True(Active("MainUI") && !Active("Quit"));
		Do("key Escape", "press QuitAccept");
		Assert.True(Engine.quitRequested);
		NoErrors();
	}

	[Fact]
	public void RewardedAdGivesCrystals()
	{
		// The base's seed 1 shows the ad button.
		Do("press AdButton", "wait 1");
		Assert.Equal("3", Crystal);
		// The three crystals from the ad survive a restart, and the ad button stops being
		// touchable after one use.
		Assert.False(Touchable("AdButton"));
		Restart();
		Assert.Equal("3", Crystal);
		NoErrors();
	}

	[Fact]
	public void ContinueResumesThePausedRun()
	{
		LeaveARunPaused();
		Assert.Equal("Continue your last game?", Label("lbContent"));
		// Stage and timer text are taken before resuming, so the resumed run has to load the same
		// stage and play time.
		int stage = GameDataMgr.stageID;
		string time = CustomMathf.GetCountString(GameDataMgr.ingameData.playerInfo.playTime);
		Do("press PopupYes", "wait 3");
		Assert.Equal(stage, Engine.loadedLevel);
		Assert.Equal(time, Label("timer"));
		Assert.True(Active("ContinueGameCount"));
		NoErrors();
	}

	[Fact]
	public void DeclinedRunIsDiscarded()
	{
		LeaveARunPaused();
		Do("press PopupNo");
		Restart();
		Assert.False(Active("Popup"));
		NoErrors();
	}

	[Fact]
	public void StartFadesThenLoadsAStage()
	{
		Do("press StartButton");
		// Right after the press the level has not changed yet and the UI camera is already off;
		// only after the wait is stage 3 or 4 loaded.
		Assert.Equal(0, Engine.loadedLevel);
		Assert.False(Find<UICamera>().enabled);
		Do("wait 3");
		Assert.Contains(Engine.loadedLevel, new[] { 3, 4 });
		NoErrors();
	}
}
