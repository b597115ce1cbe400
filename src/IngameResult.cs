/*
 * Drives the end-of-game result screen. ShowResult fires the review prompt and interstitial ad,
 * marks a new record, fills the ranking row and the earned-gold label, and logs analytics. The
 * field gold holds the amount to credit on leaving. An optional rewarded ad (ClickAD →
 * AdvertisementMgr.ShowAD → ADResult) raises it and counts the label up with ADProcess.
 * ClickLobby, from the button or the Escape key, credits that gold to playerData once, logs the ad
 * outcome, updates the ranking and starts the fade.
 */
using UnityEngine;
using System.Collections;

public class IngameResult : MonoBehaviour
{
    public IngameMgr ingameMgr;
    public GameObject goNew;
    public RankingItem rankingItem;
    public UIButton btAD;
    public UILabel lbGold;
    public UILabel lbAddGold;
    public UILabel lbBack;

    public int additionGold = 100;
    public int additionPercent = 10;

    bool isAdShow = false;
	bool isClickLobby = false;
    int gold;

	void Awake()
	{
        goNew.SetActive(false);

        // With the default fields this reads "+100 + 10%".
        lbAddGold.text = string.Format("+{0} + {1}%", additionGold, additionPercent);
	}

    void Start()
    {
        lbBack.text = TableMgr.LocalizeString("xbjt");
    }

	void Update()
	{
		// Escape goes to ClickLobby, and the isClickLobby flag there makes sure the gold is
		// credited only once.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if(isClickLobby == false)
				ClickLobby ();
		}
	}

    /// <summary>
    /// Turns off the ad button: it hides the child that carries the TweenAlpha and sets isEnabled
    /// to false, so the reward can't be requested again.
    /// </summary>
    void EnableButtonAD()
    {
        TweenAlpha tweenAlpha = btAD.GetComponentInChildren<TweenAlpha>();
        tweenAlpha.gameObject.SetActive(false);

        btAD.isEnabled = false;
    }

    /// <summary>
    /// Counts the label up one step per frame. add grows by 2 before each addition, so the steps
    /// are 3, 5, 7, …; from 500 the label shows 503, 508, 515, 524, …
    /// </summary>
    IEnumerator ADProcess(int current, int target)
    {
        int add = 1;

        while (current < target)
        {
            current += (add += 2);

            lbGold.text = CustomMathf.StringFormat("+{0}", current);

            yield return 0;
        }

        // The last step can jump past target, so the label is snapped to the exact value.
        current = target;
        lbGold.text = CustomMathf.StringFormat("+{0}", current);
    }

    public void ShowResult()
    {
        SingletonMonoBehaviour<CubeZWarNative>.Instance.UseanAppReview();
        SingletonMonoBehaviour<CubeZWarNative>.Instance.ShowInterstitialAd();
        

        // isNew stays true only if every stored ranking score is strictly below this score; an
        // equal score is not new, and an empty ranking list counts as new.
        bool isNew = true;
        for (int i = 0; i < GameDataMgr.rankingDatas.Count; ++i)
        {
            if (GameDataMgr.rankingDatas[i].score >= GameDataMgr.ingameData.playerInfo.score)
            {
                isNew = false;
                break;
            }
        }

        if (isNew)
        {
            goNew.SetActive(true);
        }
        
        // local rankingData.
        if (GameDataMgr.ingameData != null)
        {
            // Uses the first selected skill, or empty if none. Items fill three fixed slots with
            // empty strings for unused ones, so selectItem is expected to hold at most three keys.
            string skillKey = GameDataMgr.playerData.selectSkills.Count > 0 ? GameDataMgr.playerData.selectSkills[0] : string.Empty;
            string[] itemKeys = new string[3]{ string.Empty, string.Empty, string.Empty };
            for (int i = 0; i < GameDataMgr.playerData.selectItem.Count; ++i)
            {
                itemKeys[i] = GameDataMgr.playerData.selectItem[i];
            }

            rankingItem.SetRankingItem( 0,GameDataMgr.ingameData.enemyInfo.waveCount, GameDataMgr.ingameData.enemyInfo.enemyCount, GameDataMgr.ingameData.playerInfo.score,
                                        GameDataMgr.playerData.equipCharacterSkin, GameDataMgr.playerData.equipWeaponID, GameDataMgr.playerData.equipPet, skillKey, itemKeys[0], itemKeys[1], itemKeys[2]);
       }

        // Set Gold Label.
        lbGold.text = CustomMathf.StringFormat("+{0}", GameDataMgr.ingameData.playerInfo.gold);

        // The base amount credited on leaving, unless ADResult replaces it.
        gold = GameDataMgr.ingameData.playerInfo.gold;

        // With no ad available, the button is off from the start.
        if(!AdvertisementMgr.isAvailable)
            EnableButtonAD();

        GoogleAnalyticsV3.getInstance().LogEvent("인게임 결과", "정보", "플레이 시간", (long)GameDataMgr.ingameData.playerInfo.playTime);
        GoogleAnalyticsV3.getInstance().LogEvent("인게임 결과", "정보", "레벨", GameDataMgr.ingameData.playerInfo.level);
        GoogleAnalyticsV3.getInstance().LogEvent("인게임 결과", "정보", "웨이브", GameDataMgr.ingameData.enemyInfo.waveCount);
        GoogleAnalyticsV3.getInstance().LogEvent("인게임 결과", "정보", "점수", GameDataMgr.ingameData.playerInfo.score);
        GoogleAnalyticsV3.getInstance().LogEvent("인게임 결과", "정보", "획득한 돈", GameDataMgr.ingameData.playerInfo.gold);
    }

    void ADResult(bool isPayment)
    {
        if (isPayment)
        {
            // The bonus is added first and then the percent applied, e.g. gold 250 → (250+100)×1.1
            // = 385, floored. When isPayment is false, gold stays at the base amount.
            int upGold = GameDataMgr.ingameData.playerInfo.gold + additionGold;
            upGold = Mathf.FloorToInt(upGold * (1 +  additionPercent * 0.01f));

            gold = upGold;

            StartCoroutine(ADProcess(GameDataMgr.ingameData.playerInfo.gold, upGold));
        }
    }

    public void ClickAD()
    {
        // Set on click, before the ad result is known, so ClickLobby logs 0 ("watched") whenever
        // the button was pressed.
        isAdShow = true;
        EnableButtonAD();

        AdvertisementMgr.ShowAD(ADResult);
    }

    public void ClickLobby()
    {
		// Guards against double crediting from the button and Escape together.
		if (isClickLobby)
			return;
		isClickLobby = true;
        GameDataMgr.playerData.gold += gold;

		// Analytics value: 0 if the ad button was clicked, 1 if not, 2 when ads were unavailable.
		if (AdvertisementMgr.isAvailable) {
			GoogleAnalyticsV3.getInstance().LogEvent ("인게임 결과", "광고 보상", "시청 : 0, 시정하지 않음 : 1, 광고비활성화 2", isAdShow ? 0 : 1);
		} else {
			GoogleAnalyticsV3.getInstance().LogEvent("인게임 결과", "광고 보상", "시청 : 0, 시정하지 않음 : 1, 광고비활성화 2", 2);
		}

        GameDataMgr.SetRanking();
        
        ingameMgr.ResetFadeIn();
    }
}
