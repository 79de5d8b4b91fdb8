// Stand-in for the Google Play Games plugin: signs in unless a test sets nextSignIn to Failed.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum SignInStatus { Success, Failed }
}

namespace GooglePlayGames
{
	using BasicApi;

	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static bool DebugLogEnabled;
		public static SignInStatus nextSignIn = SignInStatus.Success;
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public bool authenticated { get; private set; }
		public ILocalUser localUser { get { return this; } }

		public static void Activate() { Social.Active = Instance; }

		/// <summary>
		/// This calls back at once with the outcome nextSignIn sets, while the plugin signs in
		/// asynchronously.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = nextSignIn == SignInStatus.Success;
			Debug.Log("PlayGames: sign-in " + nextSignIn);
			callback(authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("PlayGames: score " + score + " for " + board + (authenticated ? " sent" : " not sent"));
			callback?.Invoke(authenticated);
		}

		public void ShowLeaderboardUI(string id) { Debug.Log("PlayGames: leaderboard " + id); }

		public void SignOut()
		{
			authenticated = false;
			Debug.Log("PlayGames: signed out");
		}
	}
}
