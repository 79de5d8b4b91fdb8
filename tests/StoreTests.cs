/*
 * Tests the store and leaderboard flows through Unity Purchasing and Google Play Games test hooks.
 * It covers removing ads offline, after an unpaid purchase and after a paid one, restoring
 * purchases, and signing in for the leaderboard. Outcomes are read from UI texts, Var flags,
 * PlayerPrefs and the captured log. NewProcess separates the runs that expect a different store or
 * sign-in outcome.
 */
using System.Text.RegularExpressions;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Game;

public class StoreTests
{
	[Fact]
	public void RemoveAdsOfflineSaysNoConnection()
	{
		Start(1);
		Tap("offline");
		Tap("removeads");
		Assert.True(Open("IntegrationLoading"));
		Assert.Equal("No internet connection", The.gameUI.integrationText.text);
	}

	[Fact]
	public void RemoveAdsOnlyWhenPaid()
	{
		Start(1);
		// Without PayNextPurchaseForTest the purchase fails and ads stay on. After it, the next
		// purchase clears adsEnabled, saves 0 and hides the options button.
		Tap("removeads");
		Assert.True(Open("ErrorPopup") && Var.adsEnabled);
		Assert.Equal("Purchase not completed", The.gameUI.errorText.text);
		Tap("closeerror");
		UnityPurchasing.PayNextPurchaseForTest();
		Tap("removeads");
		Assert.False(Var.adsEnabled || Open("IntegrationLoading") || Open("ErrorPopup"));
		Assert.Equal(0, PlayerPrefs.GetInt("adsEnabled"));
		Assert.False(The.optionsMenu.removeAdsButton.activeSelf);
		Assert.Contains("Popup: Ads removed", log.ToString());
	}

	[Fact]
	public void RestoreSaysRestoredOrThatTheStoreIsUnreachable()
	{
		Start(1);
		// Restore succeeds in the first process but reports the store unreachable after
		// NewProcess.
		Tap("restore");
		Assert.Equal("Purchases restored", The.gameUI.errorText.text);
		Tap("closeerror");
		NewProcess();
		Tap("restore");
		Assert.Equal("Could not contact store", The.gameUI.errorText.text);
	}

	[Fact]
	public void LeaderboardSignsInFirstAndAFailedSignInStaysOut()
	{
		Start(1);
		// The leaderboard tap signs in before opening the board. After a sign-out, score 8 is not
		// sent, and the next tap signs in again, making two successful sign-ins.
		Tap("leaderboard");
		Assert.True(Var.loggedIn);
		Assert.Equal(1, PlayerPrefs.GetInt("hadSuccessfulLogin"));
		Assert.Contains("leaderboard CgkIlevelsReached", log.ToString());
		SocialSystem.OnAddScoreToLeaderborad(7);
		Assert.Contains("score 7 for CgkIlevelsReached sent", log.ToString());
		Tap("signout");
		SocialSystem.OnAddScoreToLeaderborad(8);
		Assert.False(Social.localUser.authenticated);
		Assert.DoesNotContain("score 8", log.ToString());
		Tap("leaderboard");
		Assert.Equal(2, Regex.Matches(log.ToString(), "sign-in Success").Count);
		NewProcess();
		// With nextSignIn set to Failed before the reload, the tap leaves the player logged out.
		// The log then holds two failed sign-ins and still only the two earlier leaderboard
		// openings.
		PlayGamesPlatform.nextSignIn = SignInStatus.Failed;
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
		Run(4);
		Tap("leaderboard");
		Assert.False(Var.loggedIn);
		Assert.Equal(2, Regex.Matches(log.ToString(), "sign-in Failed").Count);
		Assert.Equal(2, Regex.Matches(log.ToString(), "PlayGames: leaderboard").Count);
	}
}
