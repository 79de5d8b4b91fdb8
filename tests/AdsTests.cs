/*
 * Checks the ad, analytics and sign-in flows through the Game helper. Each test starts a fresh
 * process from a saved level, drives taps and simulated seconds, then reads Var, Ads, The and the
 * console text that Game.log captures. An ad's result and close come one unscaled second after it
 * shows, which sets the Run lengths used here.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Heyzap;
using UnityEngine;
using Xunit;
using static Game;

public class AdsTests
{
	[Fact]
	public void FirstLaunchStartsTheServicesOnce()
	{
		Start(1);
		Assert.False(Var.analyticsInit);
		Assert.True(Ads.bannerLoaded && HZIncentivizedAd.IsAvailable() && HZInterstitialAd.IsAvailable());
		Tap("leaderboard");
		Tap("play");
		Logic.RestartGame();
		Run(4);
		string text = log.ToString();
		// A restart within one process must not start Heyzap, GameAnalytics or the promo service a
		// second time.
		Assert.All(new[] { "Heyzap: start", "GameAnalytics: initialized", "Telbetor: init" }, s => Assert.Single(Regex.Matches(text, s)));
		Assert.DoesNotContain("promo requested", text);
		// This is a second process on the same saved prefs: with adsEnabled at 0 the banner must
		// stay unloaded, while sign-in runs again, so the kept log holds two successes.
		NewProcess();
		PlayerPrefs.SetInt("adsEnabled", 0);
		Ads.bannerLoaded = false;
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
		Run(4);
		Assert.False(Ads.bannerLoaded);
		Assert.Equal(2, Regex.Matches(log.ToString(), "sign-in Success").Count);
	}

	[Fact]
	public void WatchedReviveAdRevivesAfterTheGameIsUnfrozen()
	{
		Start(2);
		DieNear(36);
		Var.interstitialCount = 2;
		// Scenes.Tap lets no time pass, so the check below sees the game still frozen while the
		// video shows.
		Scenes.Tap("watchad");
		Assert.Equal((0f, 0f), (Time.timeScale, AudioListener.volume));
		// Two seconds covers the one-second wait before the video's result and close arrive.
		Run(2);
		Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
		Assert.True(The.player.alive);
		Assert.Equal(GameMode.Gameplay, Logic.mode);
		Assert.Equal(1, Var.interstitialCount);
	}

	[Fact]
	public void SkippedReviveAdCancelsTheRevive()
	{
		Start(2);
		DieNear(36);
		Scenes.Tap("skipad");
		Tap("watchad");
		Assert.True(Open("GameOver") && !Open("Revive"));
		Assert.False(Var.canRevive || The.player.alive);
	}

	[Fact]
	public void WatchedAdForGemsInTheShopPaysAndTheGemsFly()
	{
		Start(1);
		Tap("shop");
		Scenes.Tap("gems");
		Assert.True(The.gameUI.blockerRect.gameObject.activeSelf);
		// 1.1 seconds is just past the one-second wait before the reward arrives.
		Run(1.1f);
		Assert.Equal(Var.adGemReward, Var.score);
		Assert.Equal(5, The.gameUI.GetComponentsInChildren<FlyGem>().Length);
		Assert.False(The.gameUI.blockerRect.gameObject.activeSelf);
		Run(1.5f);
		Assert.Empty(The.gameUI.GetComponentsInChildren<FlyGem>());
	}

	[Fact]
	public void ClosedShopAndSkippedGemAdsPayNothing()
	{
		Start(1);
		Tap("shop");
		Tap("skipad");
		Tap("gems");
		Assert.False(The.gameUI.blockerRect.gameObject.activeSelf);
		Tap("closeshop");
		Assert.False(Open("Shop") || The.gameUI.shopOpen);
		The.gameUI.shopMenu.WatchAd();
		Run(2);
		Assert.Equal(0, Var.score);
	}

	[Fact]
	public void FlyingGemBouncesOffTheSideAndShrinksIntoItsTarget()
	{
		Start(1);
		FlyGem gem = Object.Instantiate(The.prefabs.flyGem, The.gameUI.canvas.transform);
		gem.StartFlying(new Vector3(-90, 0, 0), The.gameUI.gemTarget, new Vector3(-400, 0, 0));
		Run(0.2f);
		// Launched leftward at 400 from x -90, the gem must have turned back off the left side
		// within 0.2 seconds.
		Assert.True(gem.velocity.x > 0 && gem.position.x >= The.gameUI.leftSide.position.x);
		Run(0.4f);
		float size = gem.model.localScale.x;
		Run(0.1f);
		Assert.True(gem.model.localScale.x < size && size < 1);
		Run(1);
		Assert.False(gem);
	}

	[Fact]
	public void InterstitialShowsOnTheFrequencyAndNeverOnLevelOne()
	{
		Start(2);
		Logic.gameOverType = GameOverType.Death;
		// Counts 1 and 2 pass. The third try shows the ad, resets the count to 0 and pauses time
		// until the ad closes.
		Ads.TryInterstitial();
		Ads.TryInterstitial();
		Assert.Equal(2, Var.interstitialCount);
		Ads.TryInterstitial();
		Assert.Equal((0, 0f), (Var.interstitialCount, Time.timeScale));
		Run(2);
		Assert.Equal(1, Time.timeScale);
		Var.currentLevel = 1;
		for (int i = 0; i < 3; i++)
			Ads.TryInterstitial();
		Assert.Equal(3, Var.interstitialCount);
		Assert.Single(Regex.Matches(log.ToString(), "interstitial shown"));
	}

	[Fact]
	public void PromoSquareIsFetchedAtItsWaitPoint()
	{
		Start(2);
		Ads.CheckTelbetorSquare();
		Ads.CheckTelbetorSquare();
		Assert.DoesNotContain("square fetched", log.ToString());
		Ads.CheckTelbetorSquare();
		Assert.Equal(Var.telbetorSquareWaitTime - 2, Var.telbetorSquareWaits);
		Assert.Contains("square fetched", log.ToString());
	}
}
