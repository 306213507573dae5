// Stand-in for the game's PHP server: an HTTP server on 127.0.0.1 that decrypts the request's `data`
// field as the client's AES256 encrypts it, and answers from replies.txt — data, not logic: for each
// select a result and a payload, `{Name}` standing for the request field Name — encrypted the same way.
// The request's address path (as /serverbattle) is to the replies one more field, `path`.
// A select with no reply answers `error?0&` and a text naming it. Each request is logged to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

public class GameServer
{
	class Reply
	{
		public string Select;
		public MatchCollection Conditions;
		public string Result;
		public string Payload;
	}

	readonly HttpListener m_Listener = new HttpListener();
	readonly List<Reply> m_Replies = new List<Reply>();
	readonly byte[] m_Key;
	Thread m_Thread;

	/// <summary>Every request received, its fields by name, in order.</summary>
	public readonly List<Dictionary<string, string>> Requests = new List<Dictionary<string, string>>();

	public GameServer(int port, string key, params string[] replyFiles)
	{
		m_Key = Encoding.UTF8.GetBytes(key);
		foreach (string file in replyFiles)
			LoadReplies(file);
		m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	// One reply a line: select[TAB]result[TAB]payload; `select[Field=value]` answers only when that field has that value
	// (several such conditions all must hold).
	// A result written `word?result` answers under that word instead of the select (error, keyerror, banuser...).
	// Lines read first win; # starts a comment.
	void LoadReplies(string file)
	{
		foreach (string line in File.ReadAllLines(file))
		{
			if (line.Length == 0 || line[0] == '#')
				continue;
			string[] cells = line.Split('\t');
			Match m = Regex.Match(cells[0], @"^(\w+)(.*)$");
			m_Replies.Add(new Reply
			{
				Select = m.Groups[1].Value,
				Conditions = Regex.Matches(m.Groups[2].Value, @"\[(\w+)=([^\]]*)\]"),
				Result = cells[1],
				Payload = cells.Length > 2 ? cells[2] : string.Empty
			});
		}
	}

	public void Start()
	{
		m_Listener.Start();
		m_Thread = new Thread(Serve) { IsBackground = true };
		m_Thread.Start();
	}

	public void Stop()
	{
		m_Listener.Close();
	}

	void Serve()
	{
		while (m_Listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = m_Listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			string answer;
			try
			{
				answer = Answer(context.Request);
			}
			catch (Exception e)
			{
				answer = Encrypt("error?0&" + e.Message);
			}
			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.ContentType = "text/plain";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	string Answer(HttpListenerRequest request)
	{
		string form;
		using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			form = reader.ReadToEnd();
		string data = null;
		foreach (string pair in form.Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0 && WebUtility.UrlDecode(pair.Substring(0, eq)) == "data")
				data = WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		Dictionary<string, string> fields = JsonSerializer.Deserialize<Dictionary<string, string>>(Decrypt(data));
		string select;
		fields.TryGetValue("select", out select);
		lock (Requests)
			Requests.Add(fields);

		StringBuilder log = new StringBuilder("[GameServer] " + select);
		foreach (KeyValuePair<string, string> field in fields)
		{
			if (field.Key != "select")
				log.Append(' ').Append(field.Key).Append('=').Append(field.Value);
		}
		Console.Out.WriteLine(log.ToString());
		fields["path"] = request.Url.AbsolutePath;

		foreach (Reply reply in m_Replies)
		{
			if (reply.Select != select)
				continue;
			bool fits = true;
			foreach (Match condition in reply.Conditions)
				fits &= fields.TryGetValue(condition.Groups[1].Value, out string value) && value == condition.Groups[2].Value;
			if (!fits)
				continue;
			string payload = Regex.Replace(reply.Payload, @"\{(\w+)\}", m => fields.TryGetValue(m.Groups[1].Value, out string v) ? v : m.Value);
			return Encrypt((reply.Result.Contains('?') ? reply.Result : select + "?" + reply.Result) + "&" + payload);
		}
		return Encrypt("error?0&No reply for select '" + select + "'");
	}

	Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Key = m_Key;
		aes.IV = new byte[16];
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		return aes;
	}

	string Decrypt(string input)
	{
		using (Aes aes = CreateAes())
		{
			byte[] src = Convert.FromBase64String(input);
			return Encoding.UTF8.GetString(aes.DecryptCbc(src, aes.IV));
		}
	}

	string Encrypt(string input)
	{
		using (Aes aes = CreateAes())
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(input), aes.IV));
	}

	/// <summary>The key the client's settings give.</summary>
	public static string ReadKey(string settingsFile)
	{
		foreach (string line in File.ReadAllLines(settingsFile))
		{
			if (line.StartsWith("tempkey="))
				return line.Substring("tempkey=".Length).Trim();
		}
		throw new InvalidDataException("no tempkey in " + settingsFile);
	}

	// GameServer PORT [REPLIES...]: serves until the process is stopped.
	public static void Main(string[] args)
	{
		string dir = AppContext.BaseDirectory;
		int port = int.Parse(args[0]);
		string[] files = args.Length > 1 ? args[1..] : new[] { Path.Combine(dir, "replies.txt") };
		GameServer server = new GameServer(port, ReadKey(Path.Combine(dir, "Settings.txt")), files);
		server.Start();
		Console.Out.WriteLine("[GameServer] listening on 127.0.0.1:" + port);
		Thread.Sleep(Timeout.Infinite);
	}
}
