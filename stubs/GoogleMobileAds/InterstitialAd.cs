// Stand-in for Google Mobile Ads' InterstitialAd: loaded as soon as it is asked; once shown it closes on the next frame.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		string m_adUnitId;
		bool m_loaded;

		public InterstitialAd(string adUnitId)
		{
			m_adUnitId = adUnitId;
		}

		public event EventHandler<EventArgs> OnAdClosed;

		public void LoadAd(AdRequest request)
		{
			m_loaded = true;
		}

		public bool IsLoaded()
		{
			return m_loaded;
		}

		public void Show()
		{
			if (!m_loaded)
			{
				return;
			}
			m_loaded = false;
			Engine.Record("ads", "interstitial " + m_adUnitId + " show");
			Engine.NextFrame(() =>
			{
				if (OnAdClosed != null)
				{
					OnAdClosed(this, EventArgs.Empty);
				}
			});
		}

		public void Destroy()
		{
			m_loaded = false;
		}
	}
}
