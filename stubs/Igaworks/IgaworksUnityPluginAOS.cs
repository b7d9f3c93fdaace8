// Stand-in for the IGAWorks (Adbrix) Android plug-in: records sessions and events, and keeps whether a session is open.
using System;
using UnityEngine;

namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		public static Action<string> OnReceiveDeferredLink;

		public static void InitPlugin()
		{
		}

		public static class Common
		{
			public static bool isSessionOpen;
			public static int sessionCount;

			public static void startApplication()
			{
				Engine.Record("analytics", "startApplication");
			}

			public static void startSession()
			{
				if (isSessionOpen)
				{
					return;
				}
				isSessionOpen = true;
				sessionCount++;
				Engine.Record("analytics", "startSession " + sessionCount);
			}

			public static void endSession()
			{
				if (!isSessionOpen)
				{
					return;
				}
				isSessionOpen = false;
				Engine.Record("analytics", "endSession " + sessionCount);
			}

			/// <summary>
			/// Registers nothing, so OnReceiveDeferredLink is never called.
			/// </summary>
			public static void setDeferredLinkListener()
			{
			}

			public static void setUserId(string userId)
			{
				Engine.Record("analytics", "setUserId " + userId);
			}
		}

		public static class Adbrix
		{
			public static void firstTimeExperience(string name)
			{
				Engine.Record("analytics", "firstTimeExperience " + name);
			}

			public static void retention(string name)
			{
				Engine.Record("analytics", "retention " + name);
			}

			public static void retention(string name, string param)
			{
				Engine.Record("analytics", "retention " + name + " " + param);
			}

			public static void buy(string productId)
			{
				Engine.Record("analytics", "buy " + productId);
			}
		}
	}
}
