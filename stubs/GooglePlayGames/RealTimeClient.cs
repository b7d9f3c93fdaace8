// Stand-in for Google Play Games' real-time multiplayer client: a room is a place at the relay of the local servers (setting GAME_SERVER),
// which pairs two quick games; the room's news is polled once a frame and told to the listener as Play Games does.
// The back key while the waiting room is shown leaves it, as on a device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class RealTimeClient
	{
		static readonly HttpClient s_http = new HttpClient();

		RealTimeMultiplayerListener m_listener;
		Participant m_self;
		Participant m_other;
		bool m_waitingRoom;

		/// <summary>
		/// minOpponents, maxOpponents and variant are ignored; the relay always pairs two games.
		/// </summary>
		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			Engine.Record("social", "quick game");
			createRoom(listener);
		}

		// one setup progress on the next frame, then the room connects when the relay has paired this game with another
		void createRoom(RealTimeMultiplayerListener listener)
		{
			string name = Social.localUser.userName;
			Participant self = new Participant(relay("join", "name", name), name);
			m_listener = listener;
			m_self = self;
			m_other = null;
			m_waitingRoom = false;
			Engine.NextFrame(() =>
			{
				if (m_self == self)
				{
					listener.OnRoomSetupProgress(20f);
					poll(self);
				}
			});
		}

		void poll(Participant self)
		{
			// the back key leaves the waiting room: the relay forgets this game and the room setup fails
			if (m_waitingRoom && m_self == self && Input.GetKeyDown(KeyCode.Escape))
			{
				RealTimeMultiplayerListener listener = m_listener;
				relay("leave", "id", self.ParticipantId);
				m_listener = null;
				m_self = null;
				m_waitingRoom = false;
				Engine.Record("social", "left waiting room");
				Engine.NextFrame(() => listener.OnRoomConnected(false));
				return;
			}
			foreach (string line in relay("poll?id=" + self.ParticipantId).Split('\n'))
			{
				if (m_self != self)
				{
					return;
				}
				string[] words = line.Split(new char[] { ' ' }, 3);
				if (words[0] == "peer")
				{
					m_other = new Participant(words[1], words[2]);
					m_waitingRoom = false;
					Engine.Record("social", "room connected with " + words[2]);
					m_listener.OnRoomConnected(true);
					m_listener.OnPeersConnected(new string[] { words[1] });
				}
				else if (words[0] == "data")
				{
					m_listener.OnRealTimeMessageReceived(true, m_other.ParticipantId, Convert.FromBase64String(words[1]));
				}
				else if (words[0] == "left")
				{
					string id = m_other.ParticipantId;
					m_other = null;
					Engine.Record("social", "peer left");
					m_listener.OnPeersDisconnected(new string[] { id });
				}
			}
			if (m_self == self)
			{
				Engine.NextFrame(() => poll(self));
			}
		}

		/// <summary>
		/// Shows nothing, unlike Play Games; it only lets the back key leave.
		/// </summary>
		public void ShowWaitingRoomUI()
		{
			Engine.Record("social", "show waiting room");
			m_waitingRoom = true;
		}

		public void LeaveRoom()
		{
			RealTimeMultiplayerListener listener = m_listener;
			if (m_self != null)
			{
				relay("leave", "id", m_self.ParticipantId);
			}
			m_listener = null;
			m_self = null;
			m_other = null;
			if (listener != null)
			{
				Engine.Record("social", "leave room");
				Engine.NextFrame(() => listener.OnLeftRoom());
			}
		}

		public List<Participant> GetConnectedParticipants()
		{
			List<Participant> list = new List<Participant>();
			if (m_other != null)
			{
				list.Add(m_self);
				list.Add(m_other);
			}
			return list;
		}

		public Participant GetParticipant(string participantId)
		{
			return GetConnectedParticipants().Find(p => p.ParticipantId == participantId);
		}

		/// <summary>
		/// reliable is ignored; every message goes through the relay alike.
		/// </summary>
		public void SendMessageToAll(bool reliable, byte[] data)
		{
			if (m_other != null)
			{
				relay("send", "id", m_self.ParticipantId, "data", Convert.ToBase64String(data));
			}
		}

		// a GET of the relay, or a POST of the given field names and values
		static string relay(string path, params string[] fields)
		{
			string url = Engine.Setting("GAME_SERVER", "http://127.0.0.1:8765") + "/relay/" + path;
			HttpRequestMessage request = new HttpRequestMessage(fields.Length == 0 ? HttpMethod.Get : HttpMethod.Post, url);
			if (fields.Length > 0)
			{
				Dictionary<string, string> form = new Dictionary<string, string>();
				for (int i = 0; i < fields.Length; i += 2)
				{
					form[fields[i]] = fields[i + 1];
				}
				request.Content = new FormUrlEncodedContent(form);
			}
			using (HttpResponseMessage response = s_http.Send(request))
			{
				return new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
			}
		}
	}
}
