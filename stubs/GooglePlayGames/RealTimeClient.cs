// Stand-in for Google Play Games' real-time multiplayer client: no opponent here, so a room reports its setup and then waits.
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class RealTimeClient
	{
		RealTimeMultiplayerListener m_listener;

		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			Engine.Record("social", "quick game");
			createRoom(listener);
		}

		public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			Engine.Record("social", "show invitation");
			createRoom(listener);
		}

		void createRoom(RealTimeMultiplayerListener listener)
		{
			m_listener = listener;
			Engine.NextFrame(() =>
			{
				if (m_listener == listener)
				{
					listener.OnRoomSetupProgress(0f);
				}
			});
		}

		public void ShowWaitingRoomUI()
		{
			Engine.Record("social", "show waiting room");
		}

		public void LeaveRoom()
		{
			RealTimeMultiplayerListener listener = m_listener;
			m_listener = null;
			if (listener != null)
			{
				Engine.Record("social", "leave room");
				Engine.NextFrame(() => listener.OnLeftRoom());
			}
		}

		public List<Participant> GetConnectedParticipants()
		{
			return new List<Participant>();
		}

		public Participant GetParticipant(string participantId)
		{
			return null;
		}

		public void SendMessageToAll(bool reliable, byte[] data)
		{
		}
	}
}
