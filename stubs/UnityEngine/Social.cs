// Stand-in for Unity's Social API: the default platform signs in a stand-in player and keeps the scores, achievements and screens asked for.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform s_active;

		public static ISocialPlatform Active
		{
			get
			{
				if (s_active == null)
				{
					s_active = new Local();
				}
				return s_active;
			}
			set
			{
				s_active = value;
			}
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Unity's ILocalUser also has friends and underage, and it inherits id, image and state from
	/// IUserProfile; this stub keeps only sign-in, its state and the name.
	/// </summary>
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
	}

	/// <summary>
	/// Unity's ISocialPlatform can also load scores, achievements and users and create leaderboards
	/// and achievements; this stub keeps only reporting and the two screens.
	/// </summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// Sign-in succeeds on the next frame as the player named by the setting GAME_PLAYER.
	public class Local : ISocialPlatform
	{
		public readonly List<string> scores = new List<string>();			// "board score"
		public readonly List<string> achievements = new List<string>();	// "id progress"
		public readonly List<string> shownUIs = new List<string>();		// "achievements", "leaderboard"

		User m_user = new User();

		public ILocalUser localUser { get { return m_user; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			scores.Add(board + " " + score);
			Engine.Record("social", "score " + board + " " + score);
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			achievements.Add(achievementID + " " + progress);
			Engine.Record("social", "achievement " + achievementID + " " + progress);
			callback(true);
		}

		public void ShowAchievementsUI()
		{
			shownUIs.Add("achievements");
			Engine.Record("social", "show achievements");
		}

		public void ShowLeaderboardUI()
		{
			shownUIs.Add("leaderboard");
			Engine.Record("social", "show leaderboard");
		}

		protected void signOutUser()
		{
			m_user.authenticated = false;
			m_user.userName = string.Empty;
			Engine.Record("social", "signed out");
		}

		class User : ILocalUser
		{
			public bool authenticated { get; set; }
			public string userName { get; set; }

			public User()
			{
				userName = string.Empty;
			}

			public void Authenticate(Action<bool> callback)
			{
				Engine.NextFrame(() =>
				{
					if (!authenticated)
					{
						authenticated = true;
						userName = Engine.Setting("GAME_PLAYER", "Player");
						Engine.Record("social", "signed in " + userName);
					}
					callback(true);
				});
			}
		}
	}
}
