// Stand-in for Google Mobile Ads' AdPosition: where a banner sits on the screen.
namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Only two of the SDK's banner positions.
	/// </summary>
	public enum AdPosition
	{
		TopLeft,
		TopRight
	}
}
