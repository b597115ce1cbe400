/*
 * Runs the lobby screen: it loads player data, shows gold and crystal counters that count toward
 * their new values, and keeps a stack of open panels that the Escape key closes from the top.
 * Start runs as a coroutine across several frames. It loads data and puts the lobby itself at the
 * bottom of the stack. It may then offer to continue an interrupted game and handle the first
 * Google sign-in with its cloud load. Last, it fades in and decides whether to show the
 * compensation box, the gacha button and the ad button. Button handlers open panels and push them,
 * and the matching close handlers pop them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyMain : LobbyMono {

	public GameObject mainUI;

	public GameObject cashShopUI;
	public GameObject rankingUI;
	public GameObject rankingRoot;
	public RankingItem rankingItem;
	public GameObject option;
	public GameObject indemnification;
	public GameObject randomMachine;
	public GameObject couponPopup;
	public GameObject quit;
	public GameObject mainHide;
	public GameObject couponPopupButton;
	
	public ItemShop itemShop;

	public int IndemnificationMin = 800;
	public int IndemnificationMax = 1200;

	public int advertisementPercent = 30;
	public int advertisementValue = 3;

	public LobbyEventButton	btAdvertisement;
	public LobbyEventButton btRandomMachine;
	
	/// <summary>
	/// This lobby is always the bottom entry, pushed in Start, and Update closes whatever is on
	/// top. Each push in a click handler is paired with a pop in its close handler, so Escape
	/// reaches the right panel.
	/// </summary>
	public Stack<LobbyMono>	popupMono { get; private set; }
	
	public UILabelGroupControl	lbgGold;
	public UILabelGroupControl	lbgCystal;
	
	/// <summary>
	/// Last value the counter animated to, used as the starting point of the next count animation.
	/// </summary>
	private int _gold;
	private int _crystal;
	public int Gold{
		get { return GameDataMgr.playerData.gold; }
		set {
			// Stops any running count so that two coroutines never write the same label. The
			// setter only updates player data; saving is left to callers such as
			// GameDataMgr.SaveData.
			if(goldProcess != null) {
				StopCoroutine(goldProcess);
			}
			goldProcess = StartCoroutine(AnimGoodsProcess(lbgGold, _gold, value));

			_gold = GameDataMgr.playerData.gold = value;
			// When Start first assigns Gold, GachaGold is still 0, so this branch does not hide
			// the button there; ChackRandomMachine shows it later.
			if(value < GachaGold) {
				btRandomMachine.Hide();
			}

			if(_gold >= 5000) {
				const string achievementsJay = "ACHIEVEMENT_ID_PLACEHOLDER";
				GameDataMgr.UnlockingAchievement(achievementsJay);
			}
		}
	}
	Coroutine goldProcess;
	
	public int Crystal {
		get { return GameDataMgr.playerData.crystal; }
		set {
			if(crystalProcess != null) {
				StopCoroutine(crystalProcess);
			}
			crystalProcess = StartCoroutine(AnimGoodsProcess(lbgCystal, _crystal, value));
			
			_crystal = GameDataMgr.playerData.crystal = value;
		}
	}
	Coroutine crystalProcess;

	public int GachaGold {
		get; private set;
	}

	public int stageID;

	private bool isStartbuttonEnable = true;

	void Awake() {
		AdvertisementMgr.Init();
		SingletonMonoBehaviour<CubeZWarNative>.Instance.init();
		GooglePlayGames.PlayGamesPlatform.Activate();
		indemnification.SetActive(false);
		randomMachine.SetActive(false);
		
		GoogleAnalyticsV3.getInstance().LogScreen("로비");
	}

	// Use this for initialization
	IEnumerator Start () {
		UILoading.EndTiming();
		UIFadeInOut.TouchLock(true);
		GameDataMgr.currentLoadLevel = GameDataMgr.Scene.Lobby;
		GameDataMgr.LoadData();
		SingletonMonoBehaviour<CubeZWarNative>.Instance.InAppInit(GameDataMgr.InAppInitResult, TableMgr.GetCashInfos(GoodsType.Crystal));

		popupMono = new Stack<LobbyMono>();
		popupMono.Push(this);
		// Setting _gold first makes the animation start equal to its target, so the label is
		// written once without counting.
		Gold = _gold = GameDataMgr.playerData.gold;
		Crystal = _crystal = GameDataMgr.playerData.crystal;
		// The gacha price comes from the shop table entry "Gacha1", cast to int, and is also
		// copied to both random machine labels.
		GachaGold = (int)TableMgr.GetShopBuyInfo(BuyType.Gacha, "Gacha1").value;
		RandomMachine rm = randomMachine.GetComponent<RandomMachine>();
		rm.lbResultGachaGold.text = rm.lbBoxGachaGold.text = GachaGold.ToString();

		yield return new WaitForEndOfFrame();
		if(UICamera.eventHandler != null) {
			// The drag threshold scales with screen width as width/800*2*10, rounded: 800 px gives
			// 20 and 1600 px gives 40.
			UICamera.eventHandler.touchDragThreshold = Mathf.RoundToInt((float)(Screen.width/800f*2f)*10f);
		}
		
		cashShopUI.SetActive(false);
		rankingUI.SetActive(false);
		rankingRoot.SetActive(false);
		option.SetActive(false);
		quit.SetActive(false);

		yield return new WaitForEndOfFrame();

		if(GameDataMgr.isContinueState) {
			LobbyPopup.SetChoosePopup(TableMgr.LocalizeString("aI6Q"), ClickIngameContinueAccept, ClickIngameContinueCancel);
		}

		yield return new WaitForEndOfFrame();
		// This PlayerPrefs flag makes only the first launch try sign-in plus a cloud load. Later
		// launches re-authenticate only if the previous session was logged in.
		string keyFirst = "CZWAuthenticated";
		if(PlayerPrefs.GetInt(keyFirst, 0) == 0) {
			bool isNext = true;
			if(!Social.localUser.authenticated) {
				isNext = false;
				Social.localUser.Authenticate(success => {
					if (success) {
						GameDataMgr.isGoogleLogin = success;
						// If this call returns false, the wait ends at once; otherwise the wait
						// ends when its callback fires.
						if(!GameDataMgr.FirstLoadCloudeLoadData((isSuccess) => {
							isNext = true;
						})) {
							isNext = true;
						}
					}
					else {
						isNext = true;
					}
				});
			}
			// Waits one frame at a time for sign-in and the cloud load. The flag below is set even
			// when sign-in failed, so the first-run path happens only once.
			while(!isNext) {
				yield return 0;
			}
			PlayerPrefs.SetInt(keyFirst, 1);
		}
		else if(GameDataMgr.isGoogleLogin) {
			Social.localUser.Authenticate(success => {
				GameDataMgr.isGoogleLogin = success;
			});
		}

		yield return new WaitForEndOfFrame();
		UIFadeInOut.FadeOut();
		CheckIndemnification();
		ChackRandomMachine();
		CheckAdvertisement();
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape)) {
			// Closes the top panel. With only the lobby left on the stack, this toggles the quit
			// panel.
			popupMono.Peek().Close(popupMono);
		}
	}

	/// <summary>
	/// Counts the label toward the target one frame at a time. Upward steps grow by 2 (3, 5, 7, …):
	/// 0 to 20 shows 3, 8, 15 and then 20, clamped from 24. Downward steps grow by 1: 10 to 0 shows
	/// 9, 7, 4, 0.
	/// </summary>
	IEnumerator AnimGoodsProcess(UILabelGroupControl lable, int current, int target) {
		if(current == target) {
			lable.text = CustomMathf.StringFormat("{0}", current);
			yield break;
		}
		bool isIncrease = target > current;
		int val = 1;
		while(current != target) {
			if(isIncrease) {
				current += (val += 2);
				if(current > target) {
					current = target;
				}
			}
			else {
				current -= val++;
				if(current < target) {
					current = target;
				}
			}
			lable.text = CustomMathf.StringFormat("{0}", current);
			yield return 0;
		}
	}

	private void CheckIndemnification() {
		//무제한
		if(GameDataMgr.GetIndemnificationTiem == 0) {
			GameDataMgr.playerData.indemnificationCount++;
			return;
		}
		else {
			// The box shows if it was never taken (ticks 0) or once the interval has passed. For
			// example, taken at 12:00 with a 60 minute interval, it shows again from 13:00.
			if(GameDataMgr.playerData.indemnificationTakeTicks != 0) {
				System.DateTime lastTakeTime = new System.DateTime(GameDataMgr.playerData.indemnificationTakeTicks).AddMinutes(GameDataMgr.GetIndemnificationTiem);
				if(System.DateTime.Now.Ticks < lastTakeTime.Ticks) {
					//지급가능 시간이 안됨.
					return;
				}
			}
		}

		indemnification.SetActive(true);
		Indemnification ind = indemnification.GetComponent<Indemnification>();
		// Unity's integer Random.Range excludes its maximum, so the +1 makes the reward 800 to
		// 1200 inclusive.
		ind.ShowBox(UnityEngine.Random.Range(IndemnificationMin, IndemnificationMax+1));
		popupMono.Push(ind);
	}

	private void ChackRandomMachine() {
		if(Gold >= GachaGold) {
			btRandomMachine.Show();
		}
	}

	private void CheckAdvertisement() {
		// Random.Range(0, 100) yields 0 to 99, so a value of 30 shows the button for 30 of the 100
		// outcomes.
		if(AdvertisementMgr.isAvailable && UnityEngine.Random.Range(0, 100) < advertisementPercent) {
			btAdvertisement.Show();
		}
	}

	private void StartButtonShow() {
		isStartbuttonEnable = true;
		NGUITools.SetActive(mainHide, isStartbuttonEnable);
	}

	/// <summary>
	/// Called by name from UIFadeInOut.FadeIn in ClickGameStart, so renaming it breaks scene
	/// loading.
	/// </summary>
	private void GameStart() {
		UILoading.StartTiming("씬로딩", "로비->인게임");
		Application.LoadLevel(stageID);
		GameDataMgr.stageID = stageID;
	}

	private void AdvertisementResult(bool isSuccess) {
		if(isSuccess) {
			Crystal += advertisementValue;
			GameDataMgr.SaveData();

			const string keySave = "AD_Crystal";
			int count = PlayerPrefs.GetInt(keySave, 0) + advertisementValue;
			PlayerPrefs.SetInt(keySave, count);
			PlayerPrefs.Save();
			
			//분석 툴
			GoogleAnalyticsV3.getInstance().LogEvent("광고보상", "크리스탈", "총 획득 갯수", count);
		}
	}

	//외부호출
	public override void Close(Stack<LobbyMono> popupMono) {
		// Does not pop, because the lobby must stay at the bottom of the stack. A first Escape
		// opens the quit panel with a banner, and a second one closes it.
		if(!quit.activeSelf) {
			SingletonMonoBehaviour<CubeZWarNative>.Instance.ShowMediumBanner();
			mainUI.SetActive(false);
			quit.SetActive(true);
		}
		else {
			SingletonMonoBehaviour<CubeZWarNative>.Instance.HideBanner();
			mainUI.SetActive(true);
			quit.SetActive(false);
		}
	}

	public void ClickIngameContinueAccept() {
		LobbyPopup.Hide();
		ClickGameStart();
		// Replaces the random stage chosen by ClickGameStart with the saved one. This depends on
		// GameStart reading stageID only after this method returns.
		stageID = GameDataMgr.stageID;
	}

	public void ClickIngameContinueCancel() {
		GameDataMgr.CancelIngameData();
		LobbyPopup.Hide();
	}
	
	//////버튼
	public void ClickShop(bool isShow) {
		GameDataMgr.SaveData();
		// Hiding takes effect at once. Showing again is delayed 0.3 s through Invoke by method
		// name, and only if the main buttons were hidden.
		if(!isShow) {
			isStartbuttonEnable = false;
			NGUITools.SetActive(mainHide, isStartbuttonEnable);
		}
		else {
			if(!isStartbuttonEnable) {
				Invoke("StartButtonShow", 0.3f);
			}
		}
	}

	public void ClickGameStart() {
		//게임씬 이동
		UIFadeInOut.FadeIn(gameObject, "GameStart", 0.5f, 0.5f, true);
		// Picks scene index 3 or 4, since the upper bound is excluded.
		stageID = 3 + Random.Range(0, 2);
	}

	public void ClickCashGold() {
		// Pushes only when the shop is not already open, so switching between the gold and crystal
		// tabs adds one stack entry.
		if(!cashShopUI.activeSelf) {
			popupMono.Push(cashShopUI.GetComponent<LobbyMono>());
		}

		mainUI.SetActive(false);
		cashShopUI.SetActive(true);
		cashShopUI.GetComponent<CashShop>().SetShop(GoodsType.Gold);
		SingletonMonoBehaviour<CubeZWarNative>.Instance.ShowSmartBanner();
	}

	public void ClickCashCrystal() {
		if(!cashShopUI.activeSelf) {
			popupMono.Push(cashShopUI.GetComponent<LobbyMono>());
		}
		
		mainUI.SetActive(false);
		cashShopUI.SetActive(true);
		cashShopUI.GetComponent<CashShop>().SetShop(GoodsType.Crystal);
		SingletonMonoBehaviour<CubeZWarNative>.Instance.ShowSmartBanner();
	}
	
	public void ClickRandomMachine() {
		if(Gold < GachaGold) return;
		
		randomMachine.SetActive(true);
		RandomMachine rd = randomMachine.GetComponent<RandomMachine>();
		rd.ShowBox();
		popupMono.Push(rd);
	}

	public void ClickAdvertisement() {
		AdvertisementMgr.ShowAD(AdvertisementResult);
		btAdvertisement.Hide();
	}

	public void ClickOption() {
		mainUI.SetActive(false);
		option.SetActive(true);
		popupMono.Push(option.GetComponent<LobbyMono>());
		SingletonMonoBehaviour<CubeZWarNative>.Instance.ShowSmartBanner();
	}

	public void ClickVelrovo() {
		SingletonMonoBehaviour<CubeZWarNative>.Instance.shopDeveloperSiteGoogle();
	}

	public void ClickRanking() {
		mainUI.SetActive(false);
		rankingUI.SetActive(true);
		rankingRoot.SetActive(true);
		rankingItem.ShowRanking();
		popupMono.Push(cashShopUI.GetComponent<LobbyMono>());
		SingletonMonoBehaviour<CubeZWarNative>.Instance.ShowSmartBanner();
	}

	public void ClickCouponPopup() {
		couponPopup.SetActive(true);
		popupMono.Push(couponPopup.GetComponent<LobbyMono>());
	}

	public void ClickAchievement() {
		if(!Social.localUser.authenticated) {
			UILoading.Show();
			
			Social.localUser.Authenticate((bool success) => {
				UILoading.Hide();
				if (success) {
					Social.ShowAchievementsUI();

					//성공시 클라우드에서 데이터를 가져온다.				
					GameDataMgr.FirstLoadCloudeLoadData(null);
				}
				GameDataMgr.isGoogleLogin = success;
			});
		}
		else {
			Social.ShowAchievementsUI();
		}
	}
	
	/// <summary>
	/// Closes both the shop and the ranking view with one pop. It reloads Gold and Crystal from
	/// player data so purchases show as a count, then rechecks the gacha button.
	/// </summary>
	public void ClickCashShopClose() {
		popupMono.Pop();
		SingletonMonoBehaviour<CubeZWarNative>.Instance.HideBanner();
		rankingRoot.SetActive(false);
		rankingUI.SetActive(false);
		cashShopUI.SetActive(false);
		mainUI.SetActive(true);
		Gold = GameDataMgr.playerData.gold;
		Crystal = GameDataMgr.playerData.crystal;
		ChackRandomMachine();
	}

	public void ClickOptionClose() {
		GameDataMgr.SaveData();
		popupMono.Pop();
		SingletonMonoBehaviour<CubeZWarNative>.Instance.HideBanner();
		option.SetActive(false);
		mainUI.SetActive(true);
	}

	public void ClickIndemnificationClose() {
		GameDataMgr.SaveData();
		popupMono.Pop();
		indemnification.SetActive(false);
		ChackRandomMachine();
	}

	public void ClickRandomMachineClose() {
		popupMono.Pop();
		randomMachine.SetActive(false);
	}

	public void ClickQuitClose() {
		SingletonMonoBehaviour<CubeZWarNative>.Instance.HideBanner();
		quit.SetActive(false);
		mainUI.SetActive(true);
	}
}
