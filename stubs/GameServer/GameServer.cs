// Stands in for the game's web server: player ids (MB_PlayerID), the leaderboard
// (MB_LeaderBoard, send and get) and the news (MB_EtCaetera), over HTTP on a loopback port.
// Everything it is sent is kept in memory; the news are the lines of a news file.
//
//	playerid?action=get&device=D		<code>C</code>, a new code for a new device, the same one after
//	playerid?action=confirm&code=C		200
//	send?code=C&name=N&score=S&cups=K&...	stores that player (the hash is not checked), 200
//	leaderboard?start=N				<pages>P</pages> then up to ten <entry> from entry N, best score first
//	leaderboard?mode=info&code=C		<entry><rank>R</rank></entry>, nothing for an unknown code
//	news?lang=all&alias=A			one <push_request> per line of the news file, nothing without one

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace GameServerStub
{
	public class GameServer
	{
		private const int			m_pageSize = 10;			//	players per leaderboard page

		private class Entry
		{
			public string			m_code;
			public string			m_name;
			public int				m_score;
			public int				m_cups;
		}

		private readonly object						m_lock = new object();
		private readonly Dictionary<string, string>	m_codes = new Dictionary<string, string>();	//	device -> code
		private readonly List<Entry>				m_entries = new List<Entry>();					//	best score first
		private readonly string						m_newsFile;
		private readonly HttpListener				m_listener = new HttpListener();
		private Thread								m_thread;

		public int		Port { get; }
		public string	Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		// The game's URL fields: MB_PlayerID.m_urlGetPlayerId, MB_LeaderBoard.m_urlSendPlayer and
		// m_urlGetLeaderBoard, MB_EtCaetera.m_newsXml (the game appends "&alias=", so it holds a query).
		// The paths, after the server's base URL (the start joins them to the one a setting names).
		public const string	PlayerIdPath = "playerid";
		public const string	SendPlayerPath = "send";
		public const string	LeaderBoardPath = "leaderboard";
		public const string	NewsPath = "news?lang=all";

		public string	PlayerIdUrl { get { return Url + PlayerIdPath; } }
		public string	SendPlayerUrl { get { return Url + SendPlayerPath; } }
		public string	LeaderBoardUrl { get { return Url + LeaderBoardPath; } }
		public string	NewsUrl { get { return Url + NewsPath; } }

		/// <summary>
		/// port 0 picks a free loopback port; newsFile may be null or missing (no news).
		/// </summary>
		public GameServer(int port, string newsFile)
		{
			Port = port == 0 ? FreePort() : port;
			m_newsFile = newsFile;
			m_listener.Prefixes.Add(Url);
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Start()
		{
			m_listener.Start();
			m_thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
			m_thread.Start();
		}

		public void Stop()
		{
			if (m_listener.IsListening)
				m_listener.Stop();
			m_listener.Close();
		}

		private void Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = m_listener.GetContext();
				}
				catch (Exception)		//	stopped
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		private void Serve(HttpListenerContext context)
		{
			int status = 200;
			string body;
			try
			{
				body = Answer(context.Request.Url.AbsolutePath.Trim('/').ToLowerInvariant(), context.Request.QueryString);
				if (body == null)
				{
					status = 404;
					body = "404";
				}
			}
			catch (FormatException)
			{
				status = 400;
				body = "400";
			}

			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.StatusCode = status;
				context.Response.ContentType = body.StartsWith("<") ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception)		//	client gone or server stopped
			{
			}
		}

		/// <summary>
		/// The body for a path and query, null for an unknown one; FormatException for a bad query.
		/// </summary>
		private string Answer(string path, NameValueCollection query)
		{
			lock (m_lock)
			{
				switch (path)
				{
					case "playerid":	return PlayerId(query);
					case "send":		return SendPlayer(query);
					case "leaderboard":	return query["mode"] == "info" ? LeaderBoardInfo(query["code"]) : LeaderBoard(query["start"]);
					case "news":		return News();
				}
			}
			return null;
		}

		private string PlayerId(NameValueCollection query)
		{
			switch (query["action"])
			{
				case "get":
					string device = Required(query, "device");
					string code;
					if (!m_codes.TryGetValue(device, out code))
					{
						code = (m_codes.Count + 1).ToString("d6");
						m_codes[device] = code;
					}
					return "<code>" + code + "</code>";

				case "confirm":
					Required(query, "code");
					return "200";
			}
			throw new FormatException("action");
		}

		private string SendPlayer(NameValueCollection query)
		{
			string code = Required(query, "code");
			int score = int.Parse(Required(query, "score"));
			int cups = int.Parse(Required(query, "cups"));
			Entry entry = m_entries.Find(e => e.m_code == code);

			if (entry == null)
			{
				entry = new Entry { m_code = code };
				m_entries.Add(entry);
			}
			entry.m_name = query["name"] ?? string.Empty;
			entry.m_score = score;
			entry.m_cups = cups;

			// OrderByDescending is stable: equal scores keep the order in which they were first sent.
			List<Entry> sorted = m_entries.OrderByDescending(e => e.m_score).ToList();
			m_entries.Clear();
			m_entries.AddRange(sorted);
			return "200";
		}

		private string LeaderBoard(string start)
		{
			int first = start == null ? 0 : Math.Max(0, int.Parse(start));
			StringBuilder xml = new StringBuilder();

			xml.Append("<pages>").Append((m_entries.Count + m_pageSize - 1) / m_pageSize).Append("</pages>\n");
			for (int i = first; i < m_entries.Count && i < first + m_pageSize; i++)
			{
				Entry e = m_entries[i];
				xml.Append("<entry><name>").Append(SecurityElement.Escape(e.m_name)).Append("</name>")
					.Append("<rank>").Append(i + 1).Append("</rank>")
					.Append("<score>").Append(e.m_score).Append("</score>")
					.Append("<cups>").Append(e.m_cups).Append("</cups></entry>\n");
			}
			return xml.ToString();
		}

		private string LeaderBoardInfo(string code)
		{
			int i = m_entries.FindIndex(e => e.m_code == code);
			return i < 0 ? string.Empty : "<entry><rank>" + (i + 1) + "</rank></entry>\n";
		}

		private string News()
		{
			StringBuilder xml = new StringBuilder();

			if (!string.IsNullOrEmpty(m_newsFile) && File.Exists(m_newsFile))
			{
				string[] lines = File.ReadAllLines(m_newsFile);
				for (int i = 0; i < lines.Length; i++)
				{
					if (lines[i].Trim().Length > 0)
						xml.Append("<push_request><id>").Append(i + 1).Append("</id><content>").Append(SecurityElement.Escape(lines[i].Trim())).Append("</content></push_request>\n");
				}
			}
			return xml.ToString();
		}

		private static string Required(NameValueCollection query, string name)
		{
			string value = query[name];
			if (string.IsNullOrEmpty(value))
				throw new FormatException(name);
			return value;
		}
	}
}
