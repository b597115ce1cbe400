using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Ad lifecycle events: load, failure, open, closing then closed, and leaving the app.
    /// </summary>
    internal interface IAdListener
    {
        // Called when an ad is successfully received and fetched completely.
        void FireAdLoaded();

        // Called when an ad has failed to be fetched.
        void FireAdFailedToLoad(string message);

        // Called when a user has clicked an ad, and is returning to the app.
        void FireAdOpened();

        // Called when an ad's modal has closed and the user returned to the app.
        void FireAdClosing();

        // Called when the modal is closed.
        void FireAdClosed();

        // Called before the user leave the application. (For example: starting another application)
        void FireAdLeftApplication();
    }

    /// <summary>
    /// Banner and interstitial clients share LoadAd(AdRequest), so one request can serve either.
    /// </summary>
    internal interface IGoogleMobileAdsBannerClient
    {
        // Creates a BannerView object.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Calls the equivalent LoadAd method of calling class.
        void LoadAd(AdRequest request);

        // Calls the equivalent ShowBannerView method of calling class.
        void ShowBannerView();

        // Calls the equivalent HideBannerView method of calling class.
        void HideBannerView();

        // Calls the equivalent DestroyBannerView method of calling class.
        void DestroyBannerView();
    }

    /// <summary>
    /// Unlike the banner client, this one exposes IsLoaded for a check before ShowInterstitial.
    /// </summary>
    internal interface IGoogleMobileAdsInterstitialClient
    {
        // Creates an InterstitialAd object.
        void CreateInterstitialAd(string adUnitId);

        // Calls the equivalent LoadAd method of calling class.
        void LoadAd(AdRequest request);

        // Calls the equivalent IsLoaded method of calling class.
        bool IsLoaded();

        // Calls the equivalent ShowInterstitial method of calling class.
        void ShowInterstitial();

        // Calls the equivalent DestroyInterstitial method of calling class.
        void DestroyInterstitial();

        // Calls the equivalent SetInAppPurchaseParams method of calling class.
        void SetInAppPurchaseParams(IInAppPurchaseListener listener, string androidPublicKey);
    }

    /// <summary>
    /// Each Fire method mirrors one IInAppPurchaseHandler member. The public key travels through
    /// SetInAppPurchaseParams instead.
    /// </summary>
    internal interface IInAppPurchaseListener
    {
        // Fires the OnInAppPurchaseFinished method of calling class.
        void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);

        // Calls the IsValidPurchase method of calling class.
        bool FireIsValidPurchase(string sku);
    }
}
