// Scenes 3 and 4: the stages (one builder for both), as the editor holds them: the cameras, the in-game UI with its
// popups, the joysticks, the player, enemy and game managers and the enemy points around the play area; blank art.
using UnityEngine;
using B = Build;

public static class Stage
{
	public static void Build()
	{
		GameObject cam = B.Root("Main Camera");
		cam.tag = "MainCamera";
		B.Add<Camera>(cam);
		cam.transform.position = new Vector3(0, 15, -10);
		cam.transform.eulerAngles = new Vector3(55, 0, 0);

		// Roots wake in this order: the UI (joysticks) and the player before IngameMgr, whose Awake sets up the player.
		GameObject ui = B.Root("UI Ingame"), player = B.Root("PlayerMgr"), enemies = B.Root("EnemyMgr"), game = B.Root("IngameMgr");
		IngameMgr mgr = B.Add<IngameMgr>(game);
		B.Add<PlayerMgr>(player);

		// NGUI root: 720 UI units are 2 world units, seen by the orthographic UI camera at its centre.
		Transform t = ui.transform;
		t.localScale = Vector3.one * (2f / 720);
		AudioSource bgm = B.Add<AudioSource>(ui);
		Camera uiCam = B.Add<Camera>(t, "UI Camera");
		uiCam.orthographic = true;
		uiCam.orthographicSize = 1;
		B.Add<UICamera>(uiCam.gameObject);

		// The pause menu comes before the HUD: its Start must run before the HUD's Start hides it.
		IngameOption option = B.Add<IngameOption>(t, "IngameOption");
		option.backgroundSound = bgm;
		B.Fill(option);
		B.Button(option.transform, "OptionShadow", option, "ClickShadowEffect");
		B.Button(option.transform, "OptionSound", option, "ClickEffectSound");
		B.Button(option.transform, "OptionMusic", option, "ClickEffectBackground");
		B.Button(option.transform, "OptionExit", option, "ClickExit");

		IngameUIMgr hud = B.Add<IngameUIMgr>(t, "HUD");
		hud.option = option;
		hud.btClose = B.Button(hud.transform, "PauseButton", hud, "ClickOptionShow");
		B.Button(option.transform, "OptionContinue", hud, "ClickOptionHide");
		hud.healthGauge = Gauge(hud.transform, "healthGauge");
		hud.expGauge = Gauge(hud.transform, "expGauge");
		hud.overheatGauge = Gauge(hud.transform, "overheatGauge");
		hud.skillButton = B.Add<UISkillButton>(hud.transform, "SkillButton");
		hud.skillButton.button = B.Add<UIButton>(hud.skillButton.gameObject);
		B.Add<BoxCollider2D>(hud.skillButton.gameObject);
		B.Fill(hud.skillButton);
		B.Fill(hud);

		PlayerAbilityMgr ability = B.Child(hud.transform, "AbilitySelection", typeof(UIPanel), typeof(Animation), typeof(PlayerAbilityMgr)).GetComponent<PlayerAbilityMgr>();
		ability.GetComponent<Animation>().AddClip("AbilitySelection_Show", 0.5f);
		ability.GetComponent<Animation>().AddClip("AbilitySelection_Hide", 0.5f);
		ability.LevelExp.AddRange(new[] { 30, 60, 100, 150, 200, 260, 330, 410, 500, 600 });
		ability.caseAbilitys = new UIAbilityCase[3];
		for (int i = 0; i < 3; i++)
			ability.caseAbilitys[i] = B.Fill(B.Add<UIAbilityCase>(B.Button(ability.transform, "AbilityCase" + (i + 1), ability, "OnClickCase" + (i + 1)).gameObject));
		ability.continueGameCount = B.Add<ContinueGameCount>(hud.transform, "ContinueGameCount");
		ability.continueGameCount.spBack = B.Child(ability.continueGameCount.transform, "spBack", typeof(UISprite), typeof(BoxCollider2D)).GetComponent<UISprite>();
		B.Fill(ability.continueGameCount);

		JoystickController joystick = B.Add<JoystickController>(t, "Joystick");
		joystick.targetTagName = "Enemy";
		joystick.moveJoystick = Stick(joystick.transform, "MoveStick", -450);
		joystick.directionJoystick = Stick(joystick.transform, "AimStick", 450);

		RevivalSelection revival = B.Add<RevivalSelection>(t, "RevivalSelection");
		revival.btFree = B.Button(revival.transform, "RevivalFree", revival, "ClickFree");
		B.Button(revival.transform, "RevivalGold", revival, "ClickGold");
		B.Button(revival.transform, "RevivalCrystal", revival, "ClickCrystal");
		revival.btClose = B.Button(revival.transform, "RevivalJump", revival, "ClickJump");
		CashShop shop = revival.cashShop = B.Add<CashShop>(revival.transform, "CashShop");
		shop.baseItem = B.CashItem();
		shop.lbTitle = B.Group(shop.transform, "Title");
		shop.tfGoldList = List(shop.transform, "GoldList");
		shop.tfCrystalList = List(shop.transform, "CrystalList");
		shop.scrollView = B.Add<UIScrollView>(shop.transform, "scrollView");
		shop.btClose = B.Button(shop.transform, "CashShopClose", shop, "ClickClose");
		shop.btClose.onClick.Add(new EventDelegate(revival, "ClickCashShopClocse"));
		B.Fill(revival);
		revival.gameObject.SetActive(false);
		mgr.revivalSelection = revival;

		IngameResult result = B.Add<IngameResult>(t, "IngameResult");
		result.rankingItem = B.Add<RankingItem>(result.transform, "RankingItem");
		result.rankingItem.spItems = B.Sprites(result.rankingItem.transform, "Item", 3);
		B.Fill(result.rankingItem);
		result.goNew = B.Add<UILabel>(result.transform, "NewRecord").gameObject;
		result.goNew.GetComponent<UILabel>().text = "NEW RECORD";
		result.btAD = B.Button(result.transform, "ResultAD", result, "ClickAD");
		B.Add<TweenAlpha>(result.btAD.transform, "Glow");
		B.Button(result.transform, "ResultLobby", result, "ClickLobby");
		B.Fill(result);
		result.gameObject.SetActive(false);
		mgr.ingameResult = result;

		// Left out of Fill: its lobbyMain stays empty in the stage.
		B.Popup(t).ingameUIMgr = hud;

		// Enemies: arrows at the screen edge for those out of sight, and eight spawn points around the player's start.
		EnemyMgr enemyMgr = B.Add<EnemyMgr>(enemies);
		enemyMgr.positionIconRoot = B.Child(t, "EnemyIcons").transform;
		enemyMgr.positionIconPrefab = B.Asset("EnemyPositionIcon", go =>
		{
			go.AddComponent<UISprite>();
			go.AddComponent<UIEnemyPositionIcon>();
		});
		for (int i = 0; i < 8; i++)
			B.Child(enemies.transform, "EnemyPoint" + (i + 1), typeof(EnemyPoint)).transform.position = Quaternion.Euler(0, i * 45, 0) * Vector3.forward * 16;

		B.Scene();
	}

	static UIProgressBar Gauge(Transform parent, string name)
	{
		return B.Fill(B.Child(parent, name, typeof(UISprite), typeof(UIProgressBar)).GetComponent<UIProgressBar>());
	}

	static UIJoystick Stick(Transform parent, string name, float x)
	{
		UIJoystick stick = B.Child(parent, name, typeof(BoxCollider2D), typeof(UIJoystick)).GetComponent<UIJoystick>();
		stick.transform.localPosition = new Vector3(x, -200, 0);
		return B.Fill(stick);
	}

	static Transform List(Transform parent, string name)
	{
		UITable table = B.Add<UITable>(parent, name);
		table.columns = 0;
		table.cellSize.x = 184;
		return table.transform;
	}
}
