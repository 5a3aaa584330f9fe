// Stand-in for the game's score and challenge server (the service behind FacebookHelper's URL fields
// and WebDB.sendScoreURL), which can't be had: a plain HTTP server on 127.0.0.1 (a free port) that
// keeps each player's best distance, the challenges sent and their answers, forfeits and clears, and
// answers in the rows FacebookHelper parses (tab-separated fields, one row a line). Tests and the
// example start it in-process (ScoreServer.Local) and point the URL fields at Url(script).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class ScoreServer
{
	public class Player { public string Id, Name, Email, Country; public int BestDistance = -1, Runs; }

	public class Challenge
	{
		public int Id;
		public string Challenger, Against;
		public int Distance, Votes, AgainstDistance = -1, AgainstVotes = -1;
		public bool Answered, Forfeited, Cleared;
	}

	static ScoreServer s_Local;
	/// <summary>The server of this process, started on first use.</summary>
	public static ScoreServer Local { get { return s_Local ?? (s_Local = new ScoreServer()); } }
	/// <summary>Empties the process's server, if one was started.</summary>
	public static void ResetLocal() { if (s_Local != null) s_Local.Clear(); }

	readonly TcpListener m_Listener;
	readonly object m_Lock = new object();
	readonly Dictionary<string, Player> m_Players = new Dictionary<string, Player>();
	readonly List<Challenge> m_Challenges = new List<Challenge>();
	readonly List<string> m_Requests = new List<string>();
	int m_NextId = 1;

	public int Port { get; private set; }

	public ScoreServer()
	{
		m_Listener = new TcpListener(IPAddress.Loopback, 0);
		m_Listener.Start();
		Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
		Task.Run(AcceptLoop);
	}

	/// <summary>The address of a script (fb_connect, friend_scores, send_score, ...), ready for its parameters.</summary>
	public string Url(string script) { return "http://127.0.0.1:" + Port + "/pr/" + script + ".php?"; }

	public void Clear()
	{
		lock (m_Lock) { m_Players.Clear(); m_Challenges.Clear(); m_Requests.Clear(); m_NextId = 1; }
	}

	// ---- host side: what the server holds ----

	public Player GetPlayer(string id) { lock (m_Lock) { Player p; return m_Players.TryGetValue(id, out p) ? p : null; } }
	public Challenge[] Challenges { get { lock (m_Lock) return m_Challenges.ToArray(); } }
	/// <summary>The requests answered so far: script name and query.</summary>
	public string[] Requests { get { lock (m_Lock) return m_Requests.ToArray(); } }

	// ---- the server's work, for requests and for a host that sets up other players ----

	public void Connect(string id, string name, string email, string country)
	{
		lock (m_Lock)
		{
			Player p = Find(id, true);
			p.Name = name; p.Email = email; p.Country = country;
		}
	}

	/// <summary>Records a finished run: the player's best distance, a new challenge when challengee is
	/// set, and the answer to a received challenge when challengeResponse is set. Gives the challenge
	/// made or answered, or null; an answer to no open challenge against this player is refused.</summary>
	public Challenge RecordRun(string id, int distance, int votes, string challengee, string challengeResponse)
	{
		lock (m_Lock)
		{
			Player p = Find(id, true);
			p.Runs++;
			p.BestDistance = Math.Max(p.BestDistance, distance);
			Challenge made = null;
			if (!string.IsNullOrEmpty(challengee))
			{
				made = new Challenge { Id = m_NextId++, Challenger = id, Against = challengee, Distance = distance, Votes = votes };
				m_Challenges.Add(made);
			}
			if (!string.IsNullOrEmpty(challengeResponse))
			{
				Challenge c = Open(challengeResponse, id);
				if (c == null) throw new InvalidOperationException("no open challenge " + challengeResponse + " against " + id);
				c.Answered = true; c.AgainstDistance = distance; c.AgainstVotes = votes;
				made = made ?? c;
			}
			return made;
		}
	}

	public void Forfeit(string id, string challengeId)
	{
		lock (m_Lock)
		{
			Challenge c = Open(challengeId, id);
			if (c == null) throw new InvalidOperationException("no open challenge " + challengeId + " against " + id);
			c.Answered = c.Forfeited = true; c.AgainstDistance = c.AgainstVotes = -1;
		}
	}

	public void ClearFinished(string id, string challengeId)
	{
		lock (m_Lock)
		{
			Challenge c = m_Challenges.FirstOrDefault(x => x.Id.ToString() == challengeId && x.Challenger == id && x.Answered && !x.Cleared);
			if (c == null) throw new InvalidOperationException("no finished challenge " + challengeId + " of " + id);
			c.Cleared = true;
		}
	}

	Player Find(string id, bool create)
	{
		Player p;
		if (!m_Players.TryGetValue(id, out p) && create) m_Players[id] = p = new Player { Id = id };
		return p;
	}

	Challenge Open(string challengeId, string against)
	{
		return m_Challenges.FirstOrDefault(x => x.Id.ToString() == challengeId && x.Against == against && !x.Answered);
	}

	static string Row(params object[] fields) { return string.Join("\t", fields) + "\n"; }

	/// <summary>The body for a script and its query; null for an unknown script.</summary>
	public string Answer(string script, Dictionary<string, string> q)
	{
		Func<string, string> get = k => q.TryGetValue(k, out string v) ? v : "";
		string f = get("f");
		Func<string, int> num = k => int.TryParse(get(k), out int n) ? n : 0;
		lock (m_Lock)
		{
			m_Requests.Add(script + "?" + string.Join("&", q.Select(kv => kv.Key + "=" + kv.Value)));
			StringBuilder b = new StringBuilder();
			switch (script)
			{
				case "fb_connect":
					Connect(get("fb"), get("name"), get("email"), get("country"));
					return "OK";
				case "send_score":
					RecordRun(f, num("distance"), num("votes"), get("challengee"), get("challengeResponse"));
					return "OK";
				case "friend_scores":
					foreach (string id in f.Split(',').Distinct())
					{
						Player p = Find(id, false);
						if (p != null && p.BestDistance >= 0) b.Append(Row(p.Id, p.BestDistance));
					}
					return b.ToString();
				case "challenges_sent":
				case "challenges_received":
					bool sent = script == "challenges_sent";
					foreach (Challenge c in m_Challenges.Where(c => !c.Answered && (sent ? c.Challenger : c.Against) == f))
						b.Append(Row(c.Id, c.Challenger, c.Against, c.Distance, c.Votes));
					return b.ToString();
				case "challenges_responded":
					foreach (Challenge c in m_Challenges.Where(c => c.Answered && !c.Cleared && c.Challenger == f))
						b.Append(Row(c.Id, c.Challenger, c.Against, c.Distance, c.Votes, c.AgainstDistance, c.AgainstVotes));
					return b.ToString();
				case "forfeit_challenge":
					Forfeit(f, get("c"));
					return "OK";
				case "clear_finished_challenge":
					ClearFinished(f, get("c"));
					return "OK";
			}
			return null;
		}
	}

	// ---- HTTP: one GET a connection ----

	async Task AcceptLoop()
	{
		while (true)
		{
			TcpClient client;
			try { client = await m_Listener.AcceptTcpClientAsync().ConfigureAwait(false); }
			catch (ObjectDisposedException) { return; }
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream s = client.GetStream())
		{
			StringBuilder head = new StringBuilder();
			byte[] buf = new byte[4096];
			while (!head.ToString().Contains("\r\n\r\n"))
			{
				int n = s.Read(buf, 0, buf.Length);
				if (n <= 0) return;
				head.Append(Encoding.ASCII.GetString(buf, 0, n));
			}
			string[] line = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None)[0].Split(' ');
			int status = 200;
			string body;
			try
			{
				string target = line.Length > 1 ? line[1] : "/";
				int qm = target.IndexOf('?');
				string path = qm < 0 ? target : target.Substring(0, qm);
				string script = path.Substring(path.LastIndexOf('/') + 1);
				if (script.EndsWith(".php")) script = script.Substring(0, script.Length - 4);
				Dictionary<string, string> q = new Dictionary<string, string>();
				if (qm >= 0)
					foreach (string pair in target.Substring(qm + 1).Split('&'))
					{
						if (pair.Length == 0) continue;
						int eq = pair.IndexOf('=');
						q[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
					}
				body = line[0] != "GET" ? null : Answer(script, q);
				if (body == null) { status = 404; body = "no such script"; }
			}
			catch (InvalidOperationException e) { status = 409; body = e.Message; }
			byte[] content = Encoding.UTF8.GetBytes(body);
			string reply = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Conflict")
				+ "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
			byte[] r = Encoding.ASCII.GetBytes(reply);
			s.Write(r, 0, r.Length);
			s.Write(content, 0, content.Length);
		}
	}
}
