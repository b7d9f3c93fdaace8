// Stand-in for the game's servers (user-map sharing, reward, cross-promotion) and the Play Games relay:
// one small HTTP server on 127.0.0.1. The WWW stand-in sends every request here (setting GAME_SERVER).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
	public class ServerRequest
	{
		public string Method;
		public string Path;
		// query string and form fields
		public Dictionary<string, string> Fields = new Dictionary<string, string>();

		public string Field(string name)
		{
			string v;
			return Fields.TryGetValue(name, out v) ? v : null;
		}
	}

	public class ServerResponse
	{
		public int Status = 200;
		public string ContentType = "text/plain; charset=utf-8";
		public byte[] Body = new byte[0];

		public void Text(string text) { Body = Encoding.UTF8.GetBytes(text); }
		public void Json(string json) { ContentType = "application/json; charset=utf-8"; Text(json); }
	}

	// one server of the game's: answers the requests whose path it knows
	public interface IServerPart
	{
		bool Handle(ServerRequest request, ServerResponse response);
	}

	public class LocalServers : IDisposable
	{
		readonly HttpListener m_Listener = new HttpListener();
		readonly List<IServerPart> m_Parts = new List<IServerPart>();
		readonly object m_Lock = new object();

		public string Url { get; private set; }

		// every server part of this assembly, each with its own records
		public LocalServers(int port)
		{
			Url = "http://127.0.0.1:" + port;
			foreach (Type t in typeof(LocalServers).Assembly.GetTypes())
				if (typeof(IServerPart).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract)
					m_Parts.Add((IServerPart)Activator.CreateInstance(t));
			m_Listener.Prefixes.Add(Url + "/");
			m_Listener.Start();
			new Thread(Listen) { IsBackground = true }.Start();
		}

		public T Part<T>() where T : IServerPart
		{
			foreach (IServerPart p in m_Parts)
				if (p is T) return (T)p;
			return default(T);
		}

		// a free port of this machine
		public static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public static bool IsListening(string url)
		{
			Uri u = new Uri(url);
			try
			{
				using (TcpClient c = new TcpClient())
				{
					c.Connect(u.Host, u.Port);
					return true;
				}
			}
			catch (SocketException) { return false; }
		}

		void Listen()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try { context = m_Listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			ServerRequest request = new ServerRequest();
			request.Method = context.Request.HttpMethod;
			request.Path = context.Request.Url.AbsolutePath;
			foreach (string key in context.Request.QueryString.AllKeys)
				if (key != null) request.Fields[key] = context.Request.QueryString[key];
			if (context.Request.HasEntityBody)
			{
				string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				foreach (string pair in body.Split('&'))
				{
					if (pair.Length == 0) continue;
					string[] kv = pair.Split(new char[] { '=' }, 2);
					request.Fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
				}
			}
			ServerResponse response = new ServerResponse();
			bool handled = false;
			lock (m_Lock)
			{
				foreach (IServerPart part in m_Parts)
					if (part.Handle(request, response)) { handled = true; break; }
			}
			if (!handled)
			{
				response.Status = 404;
				response.Text("not found");
			}
			context.Response.StatusCode = response.Status;
			context.Response.ContentType = response.ContentType;
			context.Response.ContentLength64 = response.Body.Length;
			context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			m_Listener.Stop();
			m_Listener.Close();
		}
	}
}
