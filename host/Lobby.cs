// Scene 0: the lobby as the editor holds it (blank art): the main screen, the item shop, the cash shop, the gacha, the
// compensation box, options with the language and coupon popups, the ranking, the quit prompt and the shared popup.
using UnityEngine;
using static Build;

public static class Lobby
{
	public static void Build()
	{
		Add<Camera>(Root("Main Camera")).tag = "MainCamera";
		GameObject shopList = Root("ShopList");
		Transform lists = Child(shopList.transform, "Lists").transform;
		UIDraggableCamera listCamera = Add<UIDraggableCamera>(shopList.transform, "ListCamera");
		listCamera.rootForBounds = lists;
		GameObject ui = Root("UI Root");
		Add<Camera>(ui);
		Add<UICamera>(ui);
		LobbyMain main = Add<LobbyMain>(ui.transform, "LobbyMain");
		Transform mt = main.transform;
		main.mainUI = Child(mt, "MainUI");
		Transform ut = main.mainUI.transform;
		main.mainHide = Child(ut, "MainHide");
		Button(main.mainHide.transform, "StartButton", main, "ClickGameStart");
		Button(ut, "GoldButton", main, "ClickCashGold");
		Button(ut, "CrystalButton", main, "ClickCashCrystal");
		Button(ut, "OptionButton", main, "ClickOption");
		Button(ut, "RankingButton", main, "ClickRanking");
		Button(ut, "AchievementButton", main, "ClickAchievement");
		Button(ut, "MoreGamesButton", main, "ClickVelrovo");
		main.btRandomMachine = EventButton(ut, "GachaButton", main, "ClickRandomMachine");
		main.btAdvertisement = EventButton(ut, "AdButton", main, "ClickAdvertisement");
		main.lbgGold = Group(ut, "GoldLabel");
		main.lbgCystal = Group(ut, "CrystalLabel");
		Add<UIGameLevel>(ut, "GameLevel");

		// The item shop: five tabs over five lists of entries cloned from baseItem, dragged by the list camera.
		ItemShop shop = main.itemShop = Add<ItemShop>(ut, "ItemShop");
		shop.lobbyMian = main;
		shop.shopList = shopList;
		shop.tfDragCamera = listCamera.transform;
		shop.dragCamera = Child(shop.transform, "ListDragArea", typeof(BoxCollider2D), typeof(UIDragCamera)).GetComponent<UIDragCamera>();
		shop.dragCamera.draggableCamera = listCamera;
		Button(ut, "ShopButton", shop, "ClickShop");
		shop.btClose = Button(shop.transform, "ShopClose", shop, "ClickShop");
		Tween(shop.gameObject, shop, "ShowMoveFinish");
		shop.characterDefaultAnim = new RuntimeAnimatorController { name = "Lobby_Idle" };
		shop.characterDefaultAnim.AddState("Idle", 0, 1f, true);
		shop.tfItemListTap = Child(shop.transform, "ListTabs").transform;
		string[] tabs = { "Gun", "Character", "Pet", "Item", "Skill" };
		shop.tfLists = new Transform[tabs.Length];
		for (int i = 0; i < tabs.Length; i++)
		{
			UIToggle tab = Child(shop.tfItemListTap, tabs[i], typeof(BoxCollider2D), typeof(UIToggle), typeof(UIButton)).GetComponent<UIToggle>();
			tab.group = 2;
			tab.value = i == 0;
			Wire(tab.GetComponent<UIButton>(), shop, "ClickListTap", tab);
			UITable list = Add<UITable>(lists, tabs[i] + "List");
			list.columns = 0;
			list.cellSize.x = 184f;
			shop.tfLists[i] = list.transform;
		}
		ShopTopGroup top = shop.shopTopGroup = Add<ShopTopGroup>(shop.transform, "ShopTopGroup");
		top.goBuy = Button(top.transform, "BuyButton", shop, "ClickItemBuy").gameObject;
		top.goCancel = Button(top.transform, "BuyCancel", shop, "ClickBuyCancel").gameObject;
		top.spGoodsIcon = Add<UISprite>(top.goBuy.transform, "spGoodsIcon");
		top.lbGoodsValue = Add<UILabel>(top.goBuy.transform, "lbGoodsValue");
		top.goExplanation = Child(top.transform, "Explanation");
		top.lbExplanation = Add<UILabel>(top.goExplanation.transform, "lbExplanation");
		shop.selectionItem = Add<SelectionItem>(shop.transform, "SelectionItem");
		shop.selectionItem.spItems = Sprites(shop.selectionItem.transform, "spItem", 3);
		shop.baseItem = Asset("ShopItem", go =>
		{
			ShopItem item = Add<ShopItem>(go);
			Add<BoxCollider2D>(go);
			item.toggle = Add<UIToggle>(go);
			item.toggle.group = 1;
			item.button = Add<UIButton>(go);
			Fill(item);
			Add<UILabel>(item.spLock.transform, "Lock").text = "LOCKED";
		});

		// The cash shop: gold packs (paid in crystals) and crystal packs (store purchases).
		CashShop cash = Add<CashShop>(mt, "CashShop");
		main.cashShopUI = cash.gameObject;
		cash.lobbyMian = main;
		cash.btClose = Button(cash.transform, "CashShopClose", cash, "ClickClose");
		cash.btClose.onClick.Add(new EventDelegate(main, "ClickCashShopClose"));
		cash.lbTitle = Group(cash.transform, "Title");
		cash.scrollView = Add<UIScrollView>(cash.transform, "ScrollView");
		cash.tfGoldList = Add<UITable>(cash.scrollView.transform, "GoldList").transform;
		cash.tfCrystalList = Add<UITable>(cash.scrollView.transform, "CrystalList").transform;
		cash.baseItem = CashItem();

		// The ranking: rankingItem is the template row in rankingRoot's table (its Escape goes through the cash shop).
		main.rankingUI = Child(mt, "Ranking");
		Button(main.rankingUI.transform, "RankingClose", main, "ClickCashShopClose");
		main.rankingRoot = Child(mt, "RankingRoot");
		main.rankingItem = Fill(Add<RankingItem>(Add<UITable>(main.rankingRoot.transform, "RankingTable").transform, "RankingRow"));
		main.rankingItem.spItems = Sprites(main.rankingItem.transform, "spItem", 3);

		// Options, with the language popup and the coupon button (shown for Korean only) and popup.
		LobbyOption option = Add<LobbyOption>(mt, "Option");
		Transform ot = option.transform;
		main.option = option.gameObject;
		option.lobbyMain = main;
		option.btClose = Button(ot, "OptionClose", main, "ClickOptionClose");
		Button(ot, "ShadowButton", option, "ClickShadowEffect");
		Button(ot, "SoundButton", option, "ClickEffectSound");
		Button(ot, "MusicButton", option, "ClickEffectBackground");
		Button(ot, "LanguageSelect", option, "ClickLanguage");
		Button(ot, "RestoreButton", option, "ClickRestoration");
		Button(ot, "FacebookButton", option, "ClickFacebookLink");
		Button(ot, "DeveloperButton", option, "ClickDeveloper");
		Button(ot, "CloudSave", option, "ClickCloudSave");
		Button(ot, "CloudLoad", option, "ClickCloudLoad");
		option.goLogInOut = Button(ot, "SignInOut", option, "ClickSignInOut").gameObject;
		option.goCouponButton = main.couponPopupButton = Button(ot, "CouponButton", main, "ClickCouponPopup").gameObject;
		option.goCouponButton.SetActive(false);
		LanguagePopup language = option.languagePopup = Add<LanguagePopup>(ot, "LanguagePopup");
		language.title = Group(language.transform, "Title");
		language.tfList = Add<UITable>(language.transform, "LanguageList").transform;
		language.tfList.GetComponent<UITable>().columns = 4;
		language.languageButton = Asset("LanguageButton", go =>
		{
			LanguageButton button = Add<LanguageButton>(go);
			Add<BoxCollider2D>(go);
			button.toggle = Add<UIToggle>(go);
			button.toggle.group = 3;
			button.button = Add<UIButton>(go);
			Fill(button);
		});
		CouponPopup coupon = Add<CouponPopup>(mt, "CouponPopup");
		main.couponPopup = option.goCouponPopup = coupon.gameObject;
		coupon.btClose = Button(coupon.transform, "CouponClose", coupon, "OnClicClose");
		Button(coupon.transform, "CouponSubmit", coupon, "ClickCouponSubmit");
		Fill(coupon).gameObject.SetActive(false);
		Fill(option);

		// The compensation box: tap the box, then claim the gold.
		Indemnification box = Add<Indemnification>(mt, "Indemnification");
		main.indemnification = box.gameObject;
		box.goBox = Child(box.transform, "Box");
		box.goButton = Button(box.goBox.transform, "BoxOpen", box, "ClickBox").gameObject;
		box.goResult = Child(box.transform, "BoxResult");
		box.lbIndemnificationTime = Add<UILabel>(box.goResult.transform, "lbIndemnificationTime");
		box.lbValue = Group(box.goResult.transform, "lbValue");
		box.btClose = Button(box.goResult.transform, "BoxClaim", box, "ClickClose");
		box.anim = Add<Animation>(box.gameObject);
		box.anim.AddClip("IndemnificationFadeIn", 0.5f);
		box.anim.AddClip("IndemnificationFadeOut", 0.5f);
		Add<NGUIAnimation>(Fill(box).spOpenBox.gameObject);

		// The gacha: the closed box with its price, then the character drawn.
		RandomMachine gacha = Add<RandomMachine>(mt, "RandomMachine");
		main.randomMachine = gacha.gameObject;
		gacha.lobbyMain = main;
		gacha.btClose = Button(gacha.transform, "GachaClose", main, "ClickRandomMachineClose");
		gacha.goBox = Child(gacha.transform, "GachaBox");
		gacha.lbBoxGachaGold = Add<UILabel>(Button(gacha.goBox.transform, "GachaOpen", gacha, "ClickOpen").transform, "Price");
		gacha.goResult = Child(gacha.transform, "GachaResult");
		gacha.lbResultGachaGold = Add<UILabel>(Button(gacha.goResult.transform, "GachaAgain", gacha, "ClickOpen").transform, "Price");
		gacha.spCharacter = Add<UISprite>(gacha.goResult.transform, "spCharacter");
		gacha.goNew = Child(gacha.goResult.transform, "New");
		Add<UILabel>(gacha.goNew.transform, "Mark").text = "NEW";

		// The quit prompt (the back key at the lobby root) and the shared accept/choose popup.
		GameQuit quit = Add<GameQuit>(mt, "Quit");
		main.quit = quit.gameObject;
		quit.callshop = Add<UISpriteAnimation>(Button(quit.transform, "QuitCallShop", quit, "ClickCallshop").gameObject);
		Button(quit.transform, "QuitAccept", quit, "ClickQuitAccept");
		Button(quit.transform, "QuitCancel", main, "ClickQuitClose");
		Fill(quit);
		Popup(mt).lobbyMain = main;

		// The character preview: PlayerMgr builds the equipped character and pet under this stage.
		Add<PlayerMgr>(Root("CharacterStage").transform, "PlayerMgr");
		Scene();
	}

	// A handler taking one argument, e.g. ItemShop.ClickListTap(UIToggle).
	static void Wire(UIButton button, MonoBehaviour target, string method, UnityEngine.Object arg)
	{
		EventDelegate call = new EventDelegate(target, method);
		call.parameters[0].obj = arg;
		button.onClick.Add(call);
	}

	// A tween the code starts with TweenPosition.Begin; added disabled so that it waits for that.
	static void Tween(GameObject go, MonoBehaviour target, string method)
	{
		TweenPosition tween = Add<TweenPosition>(go);
		tween.enabled = false;
		tween.onFinished.Add(new EventDelegate(target, method));
	}

	// A button that slides in from the right (the gacha and ad buttons).
	static LobbyEventButton EventButton(Transform parent, string name, MonoBehaviour target, string method)
	{
		GameObject go = Button(parent, name, target, method).gameObject;
		Add<UISprite>(go);
		LobbyEventButton button = Add<LobbyEventButton>(go);
		Tween(go, button, "MoveFinish");
		return button;
	}
}
