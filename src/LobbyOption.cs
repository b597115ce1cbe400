using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;

public class LobbyOption : LobbyMono {
	
	public LobbyMain lobbyMain;
	
	public LanguagePopup languagePopup;
	
	public GameObject goCouponButton;
	public GameObject goCouponPopup;
	public GameObject goLogInOut;
	
	public UILabel	lbShadowEffectBt;
	public UILabel	lbEffectSountBt;
	public UILabel	lbEffectBackgroundBt;
	public UILabel	lbLanguageBt;
	public UILabel	lbUUIDBt;
	
	public UILabel	lbDeveloper;
	public UILabel	lbShadowEffect;
	public UILabel	lbEffectSound;
	public UILabel	lbEffectBackground;
	public UILabel	lbLanguage;
	public UILabel	lbRestoration;
	public UILabel	lbUUID;
	public UILabel	lbSignInOut;
	public UILabel	lbCloudTime;
	public UILabel	lbCustomer;
	public UILabel	lbSave;
	public UILabel	lbLoad;
	public UILabel	lbUserId;
	public UILabel	lbVerson_Android;
	public UILabel	lbVerson_iOS;
	
	public AudioSource backgroundSound;

	private UILabel lbVerson;
	
	private Dictionary<int, string> languages = new Dictionary<int, string>();
	private Dictionary<SystemLanguage, int> languageCodes = new Dictionary<SystemLanguage, int>();
	
	void Awake() {
		languages.Add(0, "한국어");
		languages.Add(1, "English");
		languages.Add(2, "日本語");
		languages.Add(3, "简化字");
		languages.Add(4, "正體字");
		languages.Add(5, "Deutsche");
		languages.Add(6, "italiano");
		languages.Add(7, "Español");
		languages.Add(8, "Français");
		languages.Add(9, "Bahasa melayu");
		languages.Add(10, "português");
		languages.Add(11, "tiếng Việt");
		languages.Add(12, "Türkçe");
		languages.Add(13, "ภาษาไทย");
		languages.Add(14, "Русский язык");
		languages.Add(15, "हिन्दी");

		languageCodes.Add(SystemLanguage.Korean, 0);
		languageCodes.Add(SystemLanguage.English, 1);
		languageCodes.Add(SystemLanguage.Japanese, 2);
		languageCodes.Add(SystemLanguage.ChineseSimplified, 3);
		languageCodes.Add(SystemLanguage.Chinese, 3);
		languageCodes.Add(SystemLanguage.ChineseTraditional, 4);
		languageCodes.Add(SystemLanguage.German, 5);
		languageCodes.Add(SystemLanguage.Italian, 6);
		languageCodes.Add(SystemLanguage.Spanish, 7);
		languageCodes.Add(SystemLanguage.French, 8);
		languageCodes.Add(SystemLanguage.Indonesian, 9);
		languageCodes.Add(SystemLanguage.Portuguese, 10);
		languageCodes.Add(SystemLanguage.Vietnamese, 11);
		languageCodes.Add(SystemLanguage.Turkish, 12);
		languageCodes.Add(SystemLanguage.Thai, 13);
		languageCodes.Add(SystemLanguage.Russian, 14);
		languageCodes.Add(SystemLanguage.Unknown, 1);
		
		if(Application.systemLanguage == SystemLanguage.Korean) {
			NGUITools.SetActive(goCouponButton, true);
		}
		
#if UNITY_ANDROID
		lbVerson = lbVerson_Android;
#else
		lbVerson = lbVerson_iOS;
#endif
	}
	
	public void ClickCountryCode(LanguageButton languageButton) {
		languagePopup.Close(lobbyMain.popupMono);
		if(GameDataMgr.optionData.languageCode != languageButton.languageCode) {
			GameDataMgr.optionData.languageCode = languageButton.languageCode;
			ChangeLanguage();
		}
	}
	
	// Use this for initialization
	void Start () {
		SetFont();

		lbVerson.text = string.Format("V. {0}", Application.version);

		lbShadowEffectBt.text = GameDataMgr.optionData.shadowEffect ? "ON" : "OFF";
		lbEffectSountBt.text = GameDataMgr.optionData.effectSound ? "ON" : "OFF";
		lbEffectBackgroundBt.text = GameDataMgr.optionData.backgroundSound ? "ON" : "OFF";
		if(GameDataMgr.optionData.backgroundSound) {
			backgroundSound.Play();
		}
		string uuid = GameDataMgr.playerData.uuid;
		lbUUID.text = uuid.Remove(0, uuid.Length-12);
		
		if(GameDataMgr.optionData.languageCode <= -1) {
			if(Application.systemLanguage != SystemLanguage.Unknown) {
				if(languageCodes.ContainsKey(Application.systemLanguage)) {
					GameDataMgr.optionData.languageCode = languageCodes[Application.systemLanguage];
				}
				else {
					//영어.
					GameDataMgr.optionData.languageCode = 1;
				}
			}
			else {
				//영어.
				GameDataMgr.optionData.languageCode = 1;
			}
		}

		foreach(KeyValuePair<int, string> item in languages) {
			languagePopup.CreateButton(item.Value, item.Key, this, "ClickCountryCode", GameDataMgr.optionData.languageCode == item.Key);
		}

		languagePopup.Realignment();
		ChangeLanguage();
		languagePopup.gameObject.SetActive(false);

		GoogleAnalyticsV3.getInstance().LogEvent("옵션", "언어", languages[GameDataMgr.optionData.languageCode], 0);
	}
	
	void OnEnable() {
		if(Social.localUser.authenticated) {
			lbSignInOut.text = "Sign Out";
		}
		else {
			lbSignInOut.text = "Sign In";
		}
		lbCloudTime.text = string.Format("{0} : {1}", TableMgr.LocalizeString("tvyq"), GameDataMgr.optionData.cloudSaveTime);
	}
	
	private void SetFont() {
		lbShadowEffect.text = TableMgr.LocalizeString("RtCC");
		lbEffectSound.text = TableMgr.LocalizeString("TNpg");
		lbEffectBackground.text = TableMgr.LocalizeString("LjTH");
		lbLanguage.text = TableMgr.LocalizeString("bshn");
		lbUserId.text = TableMgr.LocalizeString("uL4y");
		lbDeveloper.text = TableMgr.LocalizeString("Hdbr");
		lbCloudTime.text = string.Format("{0} : {1}", TableMgr.LocalizeString("tvyq"), GameDataMgr.optionData.cloudSaveTime);
		lbCustomer.text = TableMgr.LocalizeString("PKHK");
		lbSave.text = TableMgr.LocalizeString("R30q");
		lbLoad.text = TableMgr.LocalizeString("BgMG");
		lbRestoration.text = TableMgr.LocalizeString("iIcv");
	}
	
	private void ChangeLanguage() {
		int code = GameDataMgr.optionData.languageCode;
		TableMgr.CurrentLocalize = code;
		lbLanguageBt.text = languages[code];
		SetFont();
	}
	
	///////////////// GPGS //////////////////////	
	private void RestorationResult(string strResult) {
		if(strResult == string.Empty || strResult == "0") {
			LobbyPopup.SetAcceptPopup(TableMgr.LocalizeString("myBV"), () => {
				LobbyPopup.Hide();
			});
		}
		else {
			LobbyPopup.SetAcceptPopup(string.Format(TableMgr.LocalizeString("YsiN"), strResult), () => {
				lobbyMain.Crystal += int.Parse(strResult);
				LobbyPopup.Hide();
			});
		}
	}
	
	
	
	private void CloudSave() {
		GameDataMgr.CloudeSaveGame((isSuccess) => {
			UILoading.Hide();
			//로컬 데이터를 저장하고 결과를 출력
			if(isSuccess) {
				lbCloudTime.text = string.Format("{0} : {1}", TableMgr.LocalizeString("tvyq"), GameDataMgr.optionData.cloudSaveTime);
			}
			
			LobbyPopup.SetAcceptPopup(string.Format("{0} {1}", TableMgr.LocalizeString("R30q"), TableMgr.LocalizeString(isSuccess ? "dhOj" : "mcqy")), () => {
				LobbyPopup.Hide();
			});
		});
	}
	
	private void CloudeLoad() {
		UILoading.Hide();
		LobbyPopup.SetChoosePopup(TableMgr.LocalizeString("EPjS"), () => {
			LobbyPopup.Hide();
			
			UILoading.Show();
			GameDataMgr.CloudeLoadGame((isSuccess) => {
				UILoading.Hide();
				//로컬 데이터를 저장하고 결과를 출력
				if(isSuccess) {
					lbCloudTime.text = string.Format("{0} : {1}", TableMgr.LocalizeString("tvyq"), GameDataMgr.optionData.cloudSaveTime);
					LobbyPopup.SetAcceptPopup(TableMgr.LocalizeString("ljWq"), () => {
						//리로드
						SingletonMonoBehaviour<CubeZWarNative>.Instance.HideBanner();
						Application.LoadLevel(0);
					});
				}
				else {
					LobbyPopup.SetAcceptPopup(string.Format("{0} {1}", TableMgr.LocalizeString("BgMG"), TableMgr.LocalizeString("mcqy")), () => {
						LobbyPopup.Hide();
					});
				}
			});
		},() => {
			LobbyPopup.Hide();
		});
	}
	
	public void ClickShadowEffect() {
		GameDataMgr.optionData.shadowEffect = !GameDataMgr.optionData.shadowEffect;
		if(GameDataMgr.optionData.shadowEffect) {
			lbShadowEffectBt.text = "ON";
			QualitySettings.SetQualityLevel(7);
		}
		else {
			lbShadowEffectBt.text = "OFF";
			QualitySettings.SetQualityLevel(6);
		}
	}
	
	public void ClickEffectSound() {
		GameDataMgr.optionData.effectSound = !GameDataMgr.optionData.effectSound;
		if(GameDataMgr.optionData.effectSound) {
			lbEffectSountBt.text = "ON";
			NGUITools.soundVolume = 1;
		}
		else {
			lbEffectSountBt.text = "OFF";
			NGUITools.soundVolume = 0;
		}
	}
	
	public void ClickEffectBackground() {
		GameDataMgr.optionData.backgroundSound = !GameDataMgr.optionData.backgroundSound;
		lbEffectBackgroundBt.text = GameDataMgr.optionData.backgroundSound ? "ON" : "OFF";
		if(GameDataMgr.optionData.backgroundSound) {
			backgroundSound.Play();
		}
		else {
			backgroundSound.Pause();
		}
	}
	
	public void ClickLanguage() {
		languagePopup.gameObject.SetActive(true);
		lobbyMain.popupMono.Push(languagePopup);
	}
	
	public void ClickRestoration() {
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			SingletonMonoBehaviour<CubeZWarNative>.Instance.CashRestoration(RestorationResult);
		}
		else {
			LobbyPopup.SetAcceptPopup(TableMgr.LocalizeString("OUXL"), () => {
				LobbyPopup.Hide();
			});
		}
	}
	
	public void ClickFacebookLink() {
		Application.OpenURL("https://www.facebook.com/examplestudio");
	}
	
	public void ClickSignInOut() {
		if(!Social.localUser.authenticated) {
			UILoading.Show();
			
			Social.localUser.Authenticate((bool success) => {
				UILoading.Hide();
				if (success) {
					lbSignInOut.text = "Sign Out";
					//성공시 클라우드에서 데이터를 가져온다.
					GameDataMgr.FirstLoadCloudeLoadData(null);
				}
				GameDataMgr.isGoogleLogin = success;
			});
		}
		else {
			((PlayGamesPlatform)Social.Active).SignOut();
			lbSignInOut.text = "Sign In";
			GameDataMgr.isGoogleLogin = false;
		}
	}
	
	public void ClickDeveloper() {
	}
	
	public void ClickCloudSave() {
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			UILoading.Show();
			if(!Social.localUser.authenticated) {
				Social.localUser.Authenticate((bool success) => {
					if(success) {
						CloudSave();
					}
					else {
						UILoading.Hide();
					}
				});
			}
			else {
				CloudSave();
			}
		}
		else {
			LobbyPopup.SetAcceptPopup(TableMgr.LocalizeString("OUXL"), () => {
				LobbyPopup.Hide();
			});
		}
	}
	
	public void ClickCloudLoad() {
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			UILoading.Show();
			if(!Social.localUser.authenticated) {
				Social.localUser.Authenticate((bool success) => {
					if(success) {
						CloudeLoad();
					}
					else {
						UILoading.Hide();
					}
				});
			}
			else {
				CloudeLoad();
			}
		}
		else {
			LobbyPopup.SetAcceptPopup(TableMgr.LocalizeString("OUXL"), () => {
				LobbyPopup.Hide();
			});
		}
	}
}
