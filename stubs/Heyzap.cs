// Stand-in for the Heyzap ads SDK: a fetched ad is ready until shown; showing it plays out as listener calls.
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public delegate void NetworkCallbackListener(string network, string callback);

		/// <summary>
		/// The listener is dropped, so no network callback ever arrives, unlike the SDK.
		/// </summary>
		public static void SetNetworkCallbackListener(NetworkCallbackListener listener)
		{
		}

		public static void Start(string publisherId, int options) { Debug.Log("Heyzap: start " + publisherId); }
		public static void SetGdprConsent(bool consent) { Debug.Log("Heyzap: GDPR consent " + consent); }
	}

	public class HZBannerShowOptions
	{
		public const string POSITION_BOTTOM = "bottom";
		public string Position;
	}

	public static class HZBannerAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);
		static AdDisplayListener listener;

		public static void SetDisplayListener(AdDisplayListener l) { listener = l; }
		/// <summary>
		/// This always gives a 320 by 50 rect at the origin, whatever the device.
		/// </summary>
		public static void GetCurrentBannerDimensions(ref Rect rect) { rect = new Rect(0, 0, 320, 50); }
		public static void Destroy() { Debug.Log("Heyzap: banner destroyed"); }

		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			Debug.Log("Heyzap: banner at " + options.Position);
			listener?.Invoke("loaded", "default");
		}
	}

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);
		static AdDisplayListener listener;
		static bool available;

		public static void SetDisplayListener(AdDisplayListener l) { listener = l; }
		public static bool IsAvailable() { return available; }

		/// <summary>
		/// The ad is ready at once and the fetch never fails, while the SDK loads it over the
		/// network.
		/// </summary>
		public static void Fetch()
		{
			Debug.Log("Heyzap: interstitial fetched");
			available = true;
		}

		public static void Show()
		{
			Debug.Log(available ? "Heyzap: interstitial shown" : "Heyzap: no interstitial to show");
			if (!available)
				return;
			available = false;
			listener?.Invoke("show", "default");
			LeanTween.delayedCall(1f, () => listener?.Invoke("hide", "default")).setUseEstimatedTime(true);
		}
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);
		static AdDisplayListener listener;
		static bool available;
		public static bool skipNextVideo;

		public static void SetDisplayListener(AdDisplayListener l) { listener = l; }
		public static bool IsAvailable() { return available; }

		public static void Fetch()
		{
			Debug.Log("Heyzap: rewarded video fetched");
			available = true;
		}

		public static void Show()
		{
			Debug.Log(available ? "Heyzap: rewarded video shown" : "Heyzap: no rewarded video to show");
			if (!available)
				return;
			string result = skipNextVideo ? "incentivized_result_incomplete" : "incentivized_result_complete";
			available = skipNextVideo = false;
			listener?.Invoke("show", "default");
			LeanTween.delayedCall(1f, () =>
			{
				listener?.Invoke(result, "default");
				listener?.Invoke("hide", "default");
			}).setUseEstimatedTime(true);
		}
	}
}
