// Stand-in for Unity's Social API: by default a local platform whose user never signs in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
	}
}

namespace UnityEngine
{
	using SocialPlatforms;

	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new LocalPlatform();
		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

		class LocalPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public bool authenticated { get { return false; } }

			public void Authenticate(Action<bool> callback) { callback(false); }

			public void ReportScore(long score, string board, Action<bool> callback)
			{
				Debug.Log("Social: not signed in, score " + score + " for " + board + " not sent");
				callback?.Invoke(false);
			}
		}
	}
}
