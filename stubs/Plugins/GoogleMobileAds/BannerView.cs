// Stands in for Google Mobile Ads' BannerView: no ad is drawn; it tracks whether the banner is shown.
namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		public bool isShown { get; private set; }

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		// A banner appears once loaded, as the real one does.
		public void LoadAd(AdRequest request)
		{
			isShown = true;
		}

		public void Show()
		{
			isShown = true;
		}

		public void Hide()
		{
			isShown = false;
		}
	}
}
