/*
 * Drives rewarded, interstitial and banner ads through static methods and SDK callbacks. StartAds
 * registers the callback delegates and starts the ad SDK, and the SDK then reports ad states as
 * strings to the handlers. ShowRewardedAd records the requested reward kind in a shared static
 * field, and HandleRewardedAdResult reads that field when the ad hides. Interstitials are gated by
 * a counter in Var: TryInterstitial raises it after each game over, and a completed rewarded ad
 * lowers it. Showing an ad pauses time and mutes audio until a later state restores them.
 */
using System;
using GameAnalyticsSDK;
using Heyzap;
using UnityEngine;
using UnityEngine.Analytics;

public class Ads : MonoBehaviour
{
    /// <summary>
    /// Kind of reward asked for by the last ShowRewardedAd call, read when the rewarded ad hides to
    /// decide what to grant or cancel.
    /// </summary>
    private static adType adType;
    /// <summary>
    /// Set by a complete result and cleared after each hide, so a hide with no complete result
    /// before it counts as a skip.
    /// </summary>
    public static bool adCompleted = false;
    private static HeyzapAds.NetworkCallbackListener networkCallbackListener;
    private static HZBannerAd.AdDisplayListener bannerAdDisplayListener;
    private static HZInterstitialAd.AdDisplayListener interstitialAdDisplayListener;
    private static HZIncentivizedAd.AdDisplayListener rewardedAdDisplayListener;
    public static string TenjinApiKey = "YOUR_TENJIN_API_KEY";
    /// <summary>
    /// Set when the banner reports loaded; this class never sets it back to false.
    /// </summary>
    public static bool bannerLoaded = false;

    public static void StartAds()
    {
        // Setup runs only while Var.firstRunInSession is true, and nothing here clears that flag.
        if (Var.firstRunInSession)
        {
            Fabric.Runtime.Fabric.Initialize();
            // Delegates are cached in static fields so later calls reuse the same instances.
            if (networkCallbackListener == null)
            {
                networkCallbackListener = HandleNetworkCallback;
            }
            // This fetches one wait ahead of CheckTelbetorSquare, which fetches at the wait time
            // minus 2.
            if (Var.telbetorSquareWaits == Var.telbetorSquareWaitTime - 1)
            {
                TelbetorPromo.FetchTelbetorSquare();
            }
            HeyzapAds.SetNetworkCallbackListener(networkCallbackListener);
            HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 1);
            HZIncentivizedAd.Fetch();
            // Banner and interstitial are set up only when ads are enabled, but the rewarded
            // listener below is registered either way.
            if (Var.adsEnabled)
            {
                if (bannerAdDisplayListener == null)
                {
                    bannerAdDisplayListener = BannerAdDisplayListener;
                }
                HZBannerAd.SetDisplayListener(bannerAdDisplayListener);
                HZBannerShowOptions options = new HZBannerShowOptions { Position = HZBannerShowOptions.POSITION_BOTTOM };
                HZBannerAd.ShowWithOptions(options);
                HZInterstitialAd.Fetch();
                if (interstitialAdDisplayListener == null)
                {
                    interstitialAdDisplayListener = HandleInterstitialAdResult;
                }
                HZInterstitialAd.SetDisplayListener(interstitialAdDisplayListener);
            }
            if (rewardedAdDisplayListener == null)
            {
                rewardedAdDisplayListener = HandleRewardedAdResult;
            }
            HZIncentivizedAd.SetDisplayListener(rewardedAdDisplayListener);
        }
    }

    static void HandleNetworkCallback(string network, string callback)
    {
        Debug.Log("[" + network + "]: " + callback);
    }
    
    private static void BannerAdDisplayListener(string adState, string adTag)
    {
        // Only the loaded state marks the banner and logs its size, while every state is logged
        // below.
        if (adState == "loaded")
        {
            Rect rect = new Rect();
            bannerLoaded = true;
            HZBannerAd.GetCurrentBannerDimensions(ref rect);
            Debug.Log(string.Format("    (x,y): ({0},{1}) - WxH: {2}x{3}",
                              rect.x,
                              rect.y,
                              rect.width,
                              rect.height));
        }

        Debug.Log("BANNER: " + adState + " Tag : " + adTag);
    }

    private static void HandleInterstitialAdResult(string adState, string adTag)
    {
        if (adState.Equals("show"))
        {
            LockGame();
        }
        if (adState.Equals("click"))
        {
            AnalyticsEvent.PostAdAction(false);
        }
        // Hiding fetches the next interstitial and restores the time and audio that were paused at
        // show.
        if (adState.Equals("hide"))
        {
            HZInterstitialAd.Fetch();
            UnlockGame();
        }
    }

    private static void HandleRewardedAdResult(string adState, string adTag)
    {
        Debug.Log("ADS_TEST: adstate: " + adState + " adTag: " + adTag);
        if (adState.Equals("show"))
        {
            LockGame();
        }
        if (adState.Equals("click"))
        {
            AnalyticsEvent.PostAdAction(true);
        }
        if (adState.Equals("incentivized_result_complete"))
        {
            UnlockGame();
            adCompleted = true;
            // Completing a rewarded ad lowers the interstitial counter, clamped at zero. For
            // example, a count of 3 with a loss of 5 becomes 0 instead of -2.
            Var.interstitialCount = Mathf.Max(0, Var.interstitialCount - Var.interstitialRewardLose);
        }
        if (adState.Equals("incentivized_result_incomplete"))
        {
            UnlockGame();
            adCompleted = false;
        }
        if (adState.Equals("hide"))
        {
            // Whether the reward is granted or cancelled depends on adCompleted, which an earlier
            // complete or incomplete state sets.
            if (adCompleted)
            {
                switch (adType)
                {
                    case adType.revive:
                        The.gameUI.secondChanceScreen.used = false;
                        The.gameUI.secondChanceScreen.Use();
                        Analytics.CustomEvent("revive");
                        break;
                    case adType.getGems:
                        // Gems go to the shop only when it is open on the main menu, or to the
                        // game-over screen in that mode. Otherwise none are added.
                        if (The.gameLogic.mode == GameMode.MainMenu && The.gameUI.shopOpen)
                        {
                            The.gameUI.shopMenu.AddAdGems();
                        }
                        if (The.gameLogic.mode == GameMode.GameOver)
                        {
                            The.gameUI.gameOverScreen.AddAdGems();
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (adType)
                {
                    case adType.revive:
                        The.gameLogic.CancelRevive();
                        AnalyticsEvent.AdSkip(true);
                        break;
                    case adType.getGems:
                        The.gameUI.blockerRect.gameObject.SetActive(false);
                        AnalyticsEvent.AdSkip(true);
                        break;
                    default:
                        break;
                }
            }
            // Reset after every hide so the next rewarded ad starts as incomplete, then a new one
            // is fetched.
            adCompleted = false;
            HZIncentivizedAd.Fetch();
        }
    }
    public static void ShowRewardedAd(adType type)
    {
        // Stored before Show because the hide handler reads it to know which reward to apply.
        adType = type;
        HZIncentivizedAd.Show();
        AnalyticsEvent.AdStart(true);
    }
    public static void CheckTelbetorSquare()
    {
        // Counts one wait per call and fetches two waits before the wait time. For example, a wait
        // time of 5 fetches once the count reaches 3.
        Var.telbetorSquareWaits++;
        if ((Var.adsEnabled) && (Var.telbetorSquareWaits == (Var.telbetorSquareWaitTime - 2)))
        {
            TelbetorPromo.FetchTelbetorSquare();
        }
    }
    public static void TryInterstitial()
    {
        Var.interstitialTried = true;
        if (Var.adsEnabled)
        {
            // The counter gains after a win on any level but 1, or after any non-win. For example,
            // a frequency of 3 with a win gain of 1 shows an ad on about every third qualifying
            // win.
            if (The.gameLogic.gameOverType == GameOverType.Win && Var.currentLevel != 1)
                Var.interstitialCount += Var.interstitialWinGain;
            if (The.gameLogic.gameOverType != GameOverType.Win)
                Var.interstitialCount += Var.intersititialDeathGain;
            // Availability is read before fetching, so an ad requested here cannot show on this
            // call.
            bool interstitialReady = HZInterstitialAd.IsAvailable();
            if (!interstitialReady)
            {
                HZInterstitialAd.Fetch();
            }

            bool finishLevel = false;
            // A win on level 20 skips the interstitial, and so does level 1.
            if (The.gameLogic.gameOverType == GameOverType.Win && Var.currentLevel == 20)
            {
                finishLevel = true;
            }
            if (interstitialReady && Var.interstitialCount >= Var.interstitialFrequency && Var.currentLevel != 1 && !finishLevel)
            {
                // The counter resets only when an ad is actually shown, so it keeps growing across
                // attempts where none was available.
                Var.interstitialCount = 0;
                Analytics.CustomEvent("interstitial_shown");
                HZInterstitialAd.Show();
            }
        }
    }
    public static bool IsHeyzapAdAvailable()
    {            
            // Requires both a loaded rewarded ad and an internet connection.
            return HZIncentivizedAd.IsAvailable() && GameLogic.IsConnectedToInternet();
    }

    /// <summary>
    /// Sets timeScale to 0 and mutes the listener. UnlockGame restores both to 1, not to whatever
    /// values they held before.
    /// </summary>
    public static void LockGame()
    {
        Time.timeScale = 0f;
        AudioListener.volume = 0f;
    }
    public static void UnlockGame()
    {
        Time.timeScale = 1f;
        AudioListener.volume = 1f;
    }
}
