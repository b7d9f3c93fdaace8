// Stand-in for Google Play Games' PlayGamesPlatform: the social platform once activated, with the stand-in sign-in and a real-time client.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		static PlayGamesPlatform s_instance;

		RealTimeClient m_realTime = new RealTimeClient();

		PlayGamesPlatform()
		{
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new PlayGamesPlatform();
				}
				return s_instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public RealTimeClient RealTime { get { return m_realTime; } }

		public string GetUserDisplayName()
		{
			return localUser.userName;
		}

		public void SignOut()
		{
			signOutUser();
		}
	}
}
