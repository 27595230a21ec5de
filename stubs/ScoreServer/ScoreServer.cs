// Stand-in for the online scores server that ScoreManager.ReportScoreAs posts a finished game to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// A plain scores server on 127.0.0.1 at a free port. It takes form posts with action=create and the fields
/// type_id, name, score, max_combo, avg_combo and level, keeps each accepted score with a new id (1, 2, ...), and
/// answers <c>&lt;response&gt;&lt;score_id&gt;id&lt;/score_id&gt;&lt;/response&gt;</c>; a post it cannot accept
/// gets <c>&lt;response&gt;&lt;error&gt;why&lt;/error&gt;&lt;/response&gt;</c>. Scores are kept in memory.
/// </summary>
public sealed class ScoreServer : IDisposable
{
	static readonly string[] NumberFields = { "type_id", "score", "max_combo", "avg_combo", "level" };

	readonly HttpListener listener = new HttpListener();
	readonly Thread thread;
	readonly List<Dictionary<string, string>> scores = new List<Dictionary<string, string>>();

	/// <summary>
	/// Starts listening; Url is the address to post to.
	/// </summary>
	public ScoreServer()
	{
		for (int attempt = 0; ; attempt++)
		{
			int port = FreePort();
			listener.Prefixes.Clear();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try
			{
				listener.Start();
				Url = "http://127.0.0.1:" + port + "/intake/";
				break;
			}
			catch (HttpListenerException)
			{
				if (attempt == 4) throw;
			}
		}
		thread = new Thread(Serve);
		thread.IsBackground = true;
		thread.Start();
	}

	/// <summary>
	/// The intake address, e.g. http://127.0.0.1:40123/intake/.
	/// </summary>
	public string Url { get; private set; }

	/// <summary>
	/// The accepted scores in the order they came, each with its fields and its "score_id".
	/// </summary>
	public List<Dictionary<string, string>> Scores
	{
		get { lock (scores) return new List<Dictionary<string, string>>(scores); }
	}

	public void Dispose()
	{
		listener.Close();
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Answer(context);
			}
			catch (Exception)
			{
				context.Response.Abort();
			}
		}
	}

	void Answer(HttpListenerContext context)
	{
		string reply;
		int status = 200;
		if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath.TrimEnd('/') != "/intake")
		{
			status = 404;
			reply = Error("no such service");
		}
		else
		{
			string body;
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			reply = Create(ParseForm(body));
		}
		byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + reply + "\n");
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/xml; charset=utf-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	/// <summary>
	/// Checks a create request and keeps the score; the answer's XML.
	/// </summary>
	string Create(Dictionary<string, string> form)
	{
		string value;
		if (!form.TryGetValue("action", out value) || value != "create")
		{
			return Error("unknown action");
		}
		if (!form.TryGetValue("name", out value) || value.Trim().Length == 0)
		{
			return Error("a name is required");
		}
		foreach (string field in NumberFields)
		{
			long number;
			if (!form.TryGetValue(field, out value) || !long.TryParse(value, out number) || number < 0)
			{
				return Error(field + " must be a whole number of 0 or more");
			}
		}
		int id;
		lock (scores)
		{
			id = scores.Count + 1;
			form["score_id"] = id.ToString();
			scores.Add(form);
		}
		return "<response><score_id>" + id + "</score_id></response>";
	}

	static string Error(string message)
	{
		return "<response><error>" + System.Security.SecurityElement.Escape(message) + "</error></response>";
	}

	static Dictionary<string, string> ParseForm(string body)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&'))
		{
			if (pair.Length == 0) continue;
			int equals = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
			string value = equals < 0 ? "" : WebUtility.UrlDecode(pair.Substring(equals + 1));
			form[key] = value;
		}
		return form;
	}
}
