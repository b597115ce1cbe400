// Stands in for Google Mobile Ads' InterstitialAd: a loaded ad shows and is closed at once (AdClosed).
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdClosed;

		private bool loaded;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
		}

		public void Show()
		{
			if (!loaded)
			{
				return;
			}
			loaded = false;
			if (AdClosed != null)
			{
				AdClosed(this, EventArgs.Empty);
			}
		}
	}
}
