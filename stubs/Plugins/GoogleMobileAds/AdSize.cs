// Stands in for Google Mobile Ads' AdSize: the two banner sizes the game asks for.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();

		public static readonly AdSize MediumRectangle = new AdSize();

		private AdSize()
		{
		}
	}
}
