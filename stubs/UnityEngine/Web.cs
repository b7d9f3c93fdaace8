// Stand-in for Unity's WWW and WWWForm. Every request goes to the local servers stand-in: the setting GAME_SERVER
// replaces the scheme and host of the game's URLs (their paths are kept), so nothing leaves this machine.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(0, 0);
				t.LoadImage(bytes);
				return t;
			}
		}

		public WWW(string url) : this(url, (WWWForm)null) { }

		// answered at once: the servers stand-in is on this machine
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				HttpResponseMessage response = form == null
					? s_Client.GetAsync(Local(url)).Result
					: s_Client.PostAsync(Local(url), new FormUrlEncodedContent(form.m_Fields)).Result;
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = (e.InnerException ?? e).Message;
			}
		}

		internal static string Local(string url)
		{
			Uri u = new Uri(url);
			return Engine.Setting("GAME_SERVER", "http://127.0.0.1:8765").TrimEnd('/') + u.PathAndQuery;
		}

		public void Dispose() { }
	}
}
