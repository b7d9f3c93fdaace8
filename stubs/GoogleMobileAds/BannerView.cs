// Stand-in for Google Mobile Ads' BannerView: remembers whether it is shown and records when it is shown or hidden.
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
			if (!shown) Engine.Record("ads", "banner " + m_adUnitId + " show");
			shown = true;
		}

		public void Hide()
		{
			if (shown) Engine.Record("ads", "banner " + m_adUnitId + " hide");
			shown = false;
		}

		public void Destroy()
		{
			shown = false;
		}
	}
}
