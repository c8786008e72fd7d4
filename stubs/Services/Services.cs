// Stand-in for the store, ads and analytics plug-ins. Purchases always answer unpaid (nothing here
// ever answers paid); a test alone may subclass StoreService and set Instance to answer paid.
// The banner never has an ad; the review page and screen names are only recorded and printed.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Plugins
{
	public class StoreService
	{
		public static StoreService Instance { get; set; } = new StoreService();

		public int ReviewPageOpened { get; private set; }

		public virtual bool IsPurchased(string productId) { return false; }

		// Answers unpaid after 1 s of engine time.
		public virtual void Purchase(string productId, Action<bool> done)
		{
			DOTween.Sequence().AppendInterval(1f).AppendCallback(() => { if (done != null) done(false); });
		}

		public virtual void OpenReviewPage()
		{
			ReviewPageOpened++;
			EngineLoop.Emit("store: review page");
		}
	}

	public static class AdsService
	{
		public static bool BannerRequested { get; private set; }

		public static void ShowBanner()
		{
			BannerRequested = true;
			EngineLoop.Emit("ads: no banner to show");
		}

		public static void HideBanner() { BannerRequested = false; }
	}

	public static class AnalyticsService
	{
		// The last screens logged, oldest first (at most 20).
		public static readonly List<string> Screens = new List<string>();

		public static void LogScreen(string name)
		{
			Screens.Add(name);
			if (Screens.Count > 20) Screens.RemoveAt(0);
			EngineLoop.Emit("screen: " + name);
		}
	}
}
