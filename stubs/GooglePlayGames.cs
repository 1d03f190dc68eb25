// Stand-in for Google Play Games sign-in, as no Play Games server can be reached here: signing in
// always succeeds, and leaderboards are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		public static PlayGamesPlatform Instance;
		readonly LocalUser user = new LocalUser ();
		readonly Dictionary<string, long> best = new Dictionary<string, long> ();

		public ILocalUser localUser => user;

		/// <summary>Makes a new, signed-out platform the Instance and Social.Active.</summary>
		public static void Activate () {
			Instance = new PlayGamesPlatform ();
			Social.Active = Instance;
		}

		/// <summary>Keeps the best score of each leaderboard; answers false unless signed in.</summary>
		public void ReportScore (long score, string board, Action<bool> callback) {
			if (user.authenticated) best[board] = Math.Max (score, best.GetValueOrDefault (board));
			callback (user.authenticated);
		}

		public void ShowLeaderboardUI (string board) => Console.WriteLine ("leaderboard " + board + ": " + best.GetValueOrDefault (board));

		class LocalUser : ILocalUser {
			public bool authenticated { get; private set; }

			public void Authenticate (Action<bool> callback) {
				authenticated = true;
				Console.WriteLine ("signed in");
				callback (true);
			}
		}
	}
}
