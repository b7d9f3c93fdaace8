// Stand-in for Google Mobile Ads' BannerView: remembers whether it is shown and records each show and hide.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		string m_adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			m_adUnitId = adUnitId;
		}

		public BannerView(string adUnitId, AdSize adSize, int x, int y)
		{
			m_adUnitId = adUnitId;
		}

		public bool shown { get; private set; }

		public void LoadAd(AdRequest request)
		{
		}

		public void Show()
		{
			shown = true;
			Engine.Record("ads", "banner " + m_adUnitId + " show");
		}

		public void Hide()
		{
			shown = false;
			Engine.Record("ads", "banner " + m_adUnitId + " hide");
		}

		public void Destroy()
		{
			shown = false;
		}
	}
}
