/*
 * Bridges the game to a native Android activity and to Google Mobile Ads, and persists across
 * scene loads as a singleton. init must run first: it fetches the current activity that every
 * _plugin call goes through, creates and preloads the banners and the interstitial, and loads the
 * review counters from PlayerPrefs. Purchase, restoration and review requests pass a method name
 * and arguments to the activity and store a callback. The activity answers later by calling the
 * result methods by name with a string, and each stored callback is invoked once and then cleared.
 */
using UnityEngine;
using System;
using SimpleJSON;
using GoogleMobileAds.Api;

public class CubeZWarNative : SingletonMonoBehaviour<CubeZWarNative>
{
	AndroidJavaObject _plugin;
	bool _isInit;

	public bool isInit
	{
		get { return _isInit; }
	}

    void Awake()
    {        
        DontDestroyOnLoad(gameObject);
    }

    private const string gameId = "1212";

    /// <summary>
    /// Counts UseanAppReview calls since the last prompt; it is saved under REVIEWCOUNT on every
    /// call.
    /// </summary>
    int iReviewCount = 0;
    private static string REVIEWCOUNT = "ReviewCount";
    private static string ISREVIEWFIRST = "isReviewFirst";
    /// <summary>
    /// True until the first prompt, which needs 3 calls; after that, each prompt needs 10 calls.
    /// </summary>
    bool isReviewFirst = true;

    #region AdMob
    const string smart_adUnitId = "YOUR_SMART_BANNER_AD_UNIT_ID";
    const string medium_adUnitId = "YOUR_MEDIUM_BANNER_AD_UNIT_ID";
    const string interstitialAd_adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    BannerView smartBottomBanner;
    BannerView mediumBottomBanner;
    InterstitialAd interstitialAd;

    public void init()
    {
        if (_isInit)
            return;

        // Every native call below goes through this activity object, so calling any of them before
        // init fails.
        _plugin = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        RequestBanner();

        iReviewCount = PlayerPrefs.GetInt(REVIEWCOUNT, 0);
        // A missing key reads as 0, so a fresh install starts in the first-prompt phase.
        if (PlayerPrefs.GetInt(ISREVIEWFIRST, 0) == 0)
        {
            isReviewFirst = true;
        }
        else
        {
            isReviewFirst = false;
        }

        _isInit = true;
    }
    void RequestBanner()
    {
        // 하단 스마트 배너
        this.smartBottomBanner = new BannerView(smart_adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        this.smartBottomBanner.LoadAd(new AdRequest.Builder().Build());

        // 중앙 사각 배너
        this.mediumBottomBanner = new BannerView(medium_adUnitId, AdSize.MediumRectangle, AdPosition.TopRight);
        this.mediumBottomBanner.LoadAd(new AdRequest.Builder().Build());

        // 전면 배너
        this.interstitialAd = new InterstitialAd(interstitialAd_adUnitId);
        this.interstitialAd.LoadAd(new AdRequest.Builder().Build());
        this.interstitialAd.AdClosed += this.AdClosed;

        // Both banners load hidden; nothing shows until ShowSmartBanner or ShowMediumBanner is
        // called.
        HideBanner();
    }

    void AdClosed(object sender, System.EventArgs args)
    {
        // Loads a fresh interstitial after each close so the next Show has a loaded ad.
        this.interstitialAd.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowSmartBanner()
    {
        // The two banners show one at a time: each Show method hides the other banner first.
        this.mediumBottomBanner.Hide();
        this.smartBottomBanner.Show();
        GoogleAnalyticsV3.getInstance().LogEvent("광고", "애드몹", "띠 배너", 0);
    }
    public void ShowMediumBanner()
    {
        this.smartBottomBanner.Hide();
        this.mediumBottomBanner.Show();
        GoogleAnalyticsV3.getInstance().LogEvent("광고", "애드몹", "미들 배너", 0);
    }

    int interstitialAdCount = 0;
    public void ShowInterstitialAd()
    {
        // Shows on the 1st, 6th, 11th call and so on, when the count is 0, 5 or 10. Every call
        // counts, whether or not the ad appears.
        if (interstitialAdCount % 5 == 0)
        {
            interstitialAd.Show();
        }

        interstitialAdCount++;
    }

    public void HideBanner()
    {
        this.smartBottomBanner.Hide();
        this.mediumBottomBanner.Hide();
    }
    #endregion

    #region 플레이스토어 개발자 사이트 방문
    public void shopDeveloperSiteGoogle()
    {
        _plugin.Call("shopDeveloperSiteGoogle");
    }
    #endregion

    #region 플레이스토어 Cube Z War 검색
    public void shopSearchGoogle()
    {
        _plugin.Call("shopSearchGoogle");
    }
    #endregion

    #region 인앱 (결제, 복원)
    Action<bool,string> delegateInAppInitresult;
    Action<bool,string> delegateInAppBuyItemResult;
    Action<string> delegateCashRestorationResult;

    bool isInAppInit = false;
    public void InAppInit(Action<bool,string> result, params string[] items)
    {
        // Runs at most once for this object, even if the first attempt was made offline.
        if (isInAppInit) return;

        // Only an online request keeps the callback for InAppInitResult. Offline, failure is
        // reported at once with an empty string, and isInAppInit is still set.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            _plugin.Call("InAppInit", new object[] { gameId, true, items });
            delegateInAppInitresult = result;
        }
        else if (result != null) result(false, string.Empty);

        isInAppInit = true;
    }

    public void InAppBuyItem(string strItemId, Action<bool,string> result)
    {
        _plugin.Call("InAppBuyItem", new object[] { strItemId });
        // Replaces any callback still waiting, so only the latest purchase gets a result.
        delegateInAppBuyItemResult = result;
    }

    public void CashRestoration(Action<string> result)
    {
        _plugin.Call("CashRestoration", new object[] {gameId, GameDataMgr.playerData.uuid});
        delegateCashRestorationResult = result;
    }
    #endregion

    #region 앱 평가 하기
    public void UseanAppReview()
    {
        // Review states 1 and 2 come from UseanAppReviewResult, and once either is stored no more
        // prompts appear; state 3 does not block.
        if (GameDataMgr.playerData.reviewState == 1 || GameDataMgr.playerData.reviewState == 2)
        {
            return;
        }

        if (isReviewFirst)
        {
            // In the first phase, calls 1 and 2 only add to the count; the 3rd ends the phase and
            // falls through to the prompt.
            PlayerPrefs.SetInt(REVIEWCOUNT, ++iReviewCount);
            if (iReviewCount < 3) return;
            PlayerPrefs.SetInt(ISREVIEWFIRST, 1);
            isReviewFirst = false;
        }
        else
        {
            PlayerPrefs.SetInt(REVIEWCOUNT, ++iReviewCount);
            // In the later phase, the prompt comes on every 10th call after the previous one.
            if (iReviewCount < 10) return;
        }

        // The counter resets before the prompt, so counting restarts whether or not the player
        // reviews.
        iReviewCount = 0;
        PlayerPrefs.SetInt(REVIEWCOUNT, iReviewCount);

        // Passes five localized strings to the native review dialog.
        _plugin.Call("UseanAppReview", TableMgr.LocalizeString("7N6C"), TableMgr.LocalizeString("PKD6"), TableMgr.LocalizeString("nfuU"), TableMgr.LocalizeString("drdV"), TableMgr.LocalizeString("Lfa5"));
    }
    #endregion

    #region callback
    // called from plugin
    void InAppInitResult(string strResult)
    {
        JSONNode json = JSONNode.Parse(strResult);

        // A Result of "0" is success; any other value is failure.
        bool bResult = (json["Result"].Value == "0");

        Debug.Log("InAppInitResult : " + json["Result"].Value);
        Debug.Log("InAppInitResult : " + bResult);
        if (delegateInAppInitresult != null)
        {
            if (bResult)
            {
                // On success the caller receives the items node serialized back to JSON text.
                delegateInAppInitresult(true, json["items"].ToString());
            }
            else
            {
                delegateInAppInitresult(false, string.Empty);
            }
            
            // Cleared so that a repeated callback cannot invoke it twice.
            delegateInAppInitresult = null;
        }
    }

    void InAppBuyItemResult(string strResult)
    {
        int iResult = Convert.ToInt32(strResult);

        // A nonzero code ends the purchase here. Zero means the native side goes on to consume the
        // item, so a loading screen shows until InAppConsumeResult reports the outcome.
        if (iResult != 0)
        {
            if (delegateInAppBuyItemResult != null)
            {
                // The code -1005 gets an empty message; every other failure gets "Failed".
                delegateInAppBuyItemResult(false, (iResult == -1005) ? string.Empty : "Failed");
                delegateInAppBuyItemResult = null;
            }
        }
        else
        {
            UILoading.Show();
        }
    }

    void InAppConsumeResult(string strResult)
    {
        // Hides the loading screen shown in InAppBuyItemResult before the result is checked.
        UILoading.Hide();

        JSONNode json = JSONNode.Parse(strResult);
        int iResult = Convert.ToInt32((string)json["Result"]);

        if (delegateInAppBuyItemResult != null)
        {
            bool bRet = (iResult == 0);
            delegateInAppBuyItemResult(bRet, bRet ? string.Empty : "Failed");
            delegateInAppBuyItemResult = null;
        }
    }

    void InAppItemList(string strResult)
    {
        JSONNode json = JSONNode.Parse(strResult);
        // Only logs each item's title, type and price; nothing is stored.
        string strTitle = (string)json["Title"];
        string strType = (string)json["Type"];
        string strPrice = (string)json["Price"];
        Debug.Log(string.Format("InAppItemList - {0}, {1}, {2}", strTitle, strType, strPrice));
    }

    void CashRestorationResult(string strResult)
    {
        if (delegateCashRestorationResult != null)
        {
            // Hands over the raw native string without parsing it.
            delegateCashRestorationResult(strResult);
            delegateCashRestorationResult = null;
        }
    }

    void UseanAppReviewResult(string strResult)
    {
        int iState;
        // int.Parse throws on a non-numeric result, which leaves reviewState unchanged. Native -1
        // maps to 1 and -2 maps to 2; any other number maps to 3, which UseanAppReview does not
        // treat as final.
        switch (int.Parse(strResult))
        {
            case -1://평가했어
                iState = 1;
                break;
            case -2://평가안했어
                iState = 2;
                break;
            case -3://잘못된 상태
                iState = 3;
                break;
            default://잘못된 상태
                iState = 3;
                break;
        }

        GameDataMgr.playerData.reviewState = iState;
    }
    #endregion

    #region ICloud (맥 전용)
	Action<bool> delegatecheckiCloudAvailabilityResult;
	Action<bool> delegateiCloudUploadingResult;
	Action<string> delegateiCloudRetrieveResult;
	#endregion
}
