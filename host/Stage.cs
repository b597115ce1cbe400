// Scenes 3 and 4: the stages (one builder for both), as the editor holds them: the cameras, the in-game UI with its
// popups, the joysticks, the player, enemy and game managers and the enemy points around the play area; blank art.
using System.Reflection;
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
		Fill(option);
		Button(option.transform, "OptionShadow", option, "ClickShadowEffect");
		Button(option.transform, "OptionSound", option, "ClickEffectSound");
		Button(option.transform, "OptionMusic", option, "ClickEffectBackground");
		Button(option.transform, "OptionExit", option, "ClickExit");

		IngameUIMgr hud = B.Add<IngameUIMgr>(t, "HUD");
		hud.option = option;
		hud.btClose = Button(hud.transform, "PauseButton", hud, "ClickOptionShow");
		Button(option.transform, "OptionContinue", hud, "ClickOptionHide");
		hud.healthGauge = Gauge(hud.transform, "healthGauge");
		hud.expGauge = Gauge(hud.transform, "expGauge");
		hud.overheatGauge = Gauge(hud.transform, "overheatGauge");
		hud.skillButton = B.Add<UISkillButton>(hud.transform, "SkillButton");
		hud.skillButton.button = B.Add<UIButton>(hud.skillButton.gameObject);
		B.Add<BoxCollider2D>(hud.skillButton.gameObject);
		Fill(hud.skillButton);
		Fill(hud);

		PlayerAbilityMgr ability = B.Child(hud.transform, "AbilitySelection", typeof(UIPanel), typeof(Animation), typeof(PlayerAbilityMgr)).GetComponent<PlayerAbilityMgr>();
		ability.GetComponent<Animation>().AddClip("AbilitySelection_Show", 0.5f);
		ability.GetComponent<Animation>().AddClip("AbilitySelection_Hide", 0.5f);
		ability.LevelExp.AddRange(new[] { 30, 60, 100, 150, 200, 260, 330, 410, 500, 600 });
		ability.caseAbilitys = new UIAbilityCase[3];
		for (int i = 0; i < 3; i++)
			ability.caseAbilitys[i] = Fill(B.Add<UIAbilityCase>(Button(ability.transform, "AbilityCase" + (i + 1), ability, "OnClickCase" + (i + 1)).gameObject));
		ability.continueGameCount = B.Add<ContinueGameCount>(hud.transform, "ContinueGameCount");
		ability.continueGameCount.spBack = B.Child(ability.continueGameCount.transform, "spBack", typeof(UISprite), typeof(BoxCollider2D)).GetComponent<UISprite>();
		Fill(ability.continueGameCount);

		JoystickController joystick = B.Add<JoystickController>(t, "Joystick");
		joystick.targetTagName = "Enemy";
		joystick.moveJoystick = Stick(joystick.transform, "MoveStick", -450);
		joystick.directionJoystick = Stick(joystick.transform, "AimStick", 450);

		RevivalSelection revival = B.Add<RevivalSelection>(t, "RevivalSelection");
		revival.btFree = Button(revival.transform, "RevivalFree", revival, "ClickFree");
		Button(revival.transform, "RevivalGold", revival, "ClickGold");
		Button(revival.transform, "RevivalCrystal", revival, "ClickCrystal");
		revival.btClose = Button(revival.transform, "RevivalJump", revival, "ClickJump");
		CashShop shop = revival.cashShop = B.Add<CashShop>(revival.transform, "CashShop");
		shop.baseItem = CashItemPrefab();
		shop.tfGoldList = List(shop.transform, "GoldList");
		shop.tfCrystalList = List(shop.transform, "CrystalList");
		shop.scrollView = B.Add<UIScrollView>(shop.transform, "scrollView");
		shop.btClose = Button(shop.transform, "CashShopClose", shop, "ClickClose");
		shop.btClose.onClick.Add(new EventDelegate(revival, "ClickCashShopClocse"));
		Fill(shop, false);
		Fill(revival);
		revival.gameObject.SetActive(false);
		mgr.revivalSelection = revival;

		IngameResult result = B.Add<IngameResult>(t, "IngameResult");
		result.rankingItem = B.Add<RankingItem>(result.transform, "RankingItem");
		result.rankingItem.spItems = new[] { B.Add<UISprite>(result.rankingItem.transform, "Item1"), B.Add<UISprite>(result.rankingItem.transform, "Item2"), B.Add<UISprite>(result.rankingItem.transform, "Item3") };
		Fill(result.rankingItem);
		result.goNew = B.Add<UILabel>(result.transform, "NewRecord").gameObject;
		result.goNew.GetComponent<UILabel>().text = "NEW RECORD";
		result.btAD = Button(result.transform, "ResultAD", result, "ClickAD");
		B.Add<TweenAlpha>(result.btAD.transform, "Glow");
		Button(result.transform, "ResultLobby", result, "ClickLobby");
		Fill(result);
		result.gameObject.SetActive(false);
		mgr.ingameResult = result;

		// Left out of Fill: its lobbyMain stays empty in the stage.
		LobbyPopup popup = B.Add<LobbyPopup>(t, "LobbyPopup");
		popup.ingameUIMgr = hud;
		popup.goPopup = B.Child(popup.transform, "Popup");
		popup.lbContent = B.Add<UILabel>(popup.goPopup.transform, "lbContent");
		popup.goChoose = B.Child(popup.goPopup.transform, "Choose");
		popup.goAccept = B.Child(popup.goPopup.transform, "Accept");
		popup.btChooseAccept = Button(popup.goChoose.transform, "PopupYes", null, null);
		popup.btChooseCancel = Button(popup.goChoose.transform, "PopupNo", null, null);
		popup.btAccept = Button(popup.goAccept.transform, "PopupOk", null, null);

		// Enemies: arrows at the screen edge for those out of sight, and eight spawn points around the player's start.
		EnemyMgr enemyMgr = B.Add<EnemyMgr>(enemies);
		enemyMgr.positionIconRoot = B.Child(t, "EnemyIcons").transform;
		enemyMgr.positionIconPrefab = Engine.NewPrefab("EnemyPositionIcon");
		enemyMgr.positionIconPrefab.AddComponent<UISprite>();
		enemyMgr.positionIconPrefab.AddComponent<UIEnemyPositionIcon>();
		for (int i = 0; i < 8; i++)
			B.Child(enemies.transform, "EnemyPoint" + (i + 1), typeof(EnemyPoint)).transform.position = Quaternion.Euler(0, i * 45, 0) * Vector3.forward * 16;

		B.Scene();
	}

	// A touch target with its handler wired by name, as the editor's onClick list holds it.
	static UIButton Button(Transform parent, string name, MonoBehaviour target, string method)
	{
		UIButton b = B.Child(parent, name, typeof(UISprite), typeof(BoxCollider2D), typeof(UIButton)).GetComponent<UIButton>();
		if (target != null) b.onClick.Add(new EventDelegate(target, method));
		return b;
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

	// Each label group gets its own object with a label (Fill would hand one group to every such field), then Fill.
	static T Fill<T>(T c, bool fill = true) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields())
			if (f.FieldType == typeof(UILabelGroupControl) && (UILabelGroupControl)f.GetValue(c) == null)
			{
				GameObject go = B.Child(c.transform, f.Name, typeof(UILabelGroupControl));
				B.Add<UILabel>(go.transform, "Label");
				f.SetValue(c, go.GetComponent<UILabelGroupControl>());
			}
		return fill ? B.Fill(c) : c;
	}

	// The cash shop's row, a prefab held by the scene.
	static GameObject CashItemPrefab()
	{
		Engine.prefabMode = true;
		GameObject go = new GameObject("CashItem");
		B.Add<BoxCollider2D>(go);
		CashItem item = B.Add<CashItem>(go);
		item.button = B.Add<UIButton>(go);
		Fill(item);
		Engine.prefabMode = false;
		return go;
	}
}
