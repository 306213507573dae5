using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// The game booted as the player boots it, against the game server stand-in on a free loopback port.
/// Replies given here are answered before those of stubs/GameServer/replies.txt.
/// </summary>
public sealed class TestGame : IDisposable
{
	public readonly GameServer Server;
	public readonly Player Player;
	readonly StringWriter m_Out = new StringWriter();
	readonly string m_Dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));

	public TestGame(params string[] replies) : this(replies, null)
	{
	}

	/// <summary>A server key other than the settings' makes every reply unreadable to the client.</summary>
	public TestGame(string[] replies, string serverKey)
	{
		// Game state is reached through statics such as Main, so each game starts from a reset
		// loop.
		PlayerLoop.Reset();
		Directory.CreateDirectory(m_Dir);
		// A unique temporary data path keeps saved files like UDID from carrying over between
		// games.
		Application.dataPath = Path.Combine(m_Dir, "Data");
		string own = Path.Combine(m_Dir, "replies.txt");
		// The file is written even with no replies, so the server always has both files.
		File.WriteAllLines(own, replies);
		// Binding port 0 lets the system pick a free port. The probe is then stopped so the server
		// can take that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string dir = AppContext.BaseDirectory;
		// A null key means the settings' key, which leaves replies readable.
		Server = new GameServer(port, serverKey ?? GameServer.ReadKey(Path.Combine(dir, "Settings.txt")), own, Path.Combine(dir, "replies.txt"));
		Server.Start();
		Player = new Player(m_Out);
		Player.Boot("http://127.0.0.1:" + port + "/");
	}

	/// <summary>Logs in as a guest on server 1 (the lobby, with the daily reward window closed).</summary>
	public void LogIn()
	{
		Do("click 1042", "click 1021");
		// The daily reward window can open after login. Closing it lets the next clicks reach the
		// lobby.
		if (Main.m_DayRawardWindow.m_isVisible)
			Do("click 4101");
	}

	/// <summary>Logs in with the typed account id veteran (Vera, the longer-played account) on server 1, as LogIn does.</summary>
	public void LogInVeteran()
	{
		Do("click 1043", "type 8261 veteran", "click 8262", "click 1021");
		if (Main.m_DayRawardWindow.m_isVisible)
			Do("click 4101");
	}

	/// <summary>The text of the message box showing, or null when none is.</summary>
	public string Message()
	{
		UnityEngine.GameObject box = NGUI_IDManager.FindObject(97000);
		// A closed box gives null even if its label still holds text.
		return box.activeInHierarchy ? Text("97001") : null;
	}

	public void Do(params string[] commands)
	{
		foreach (string command in commands)
			Player.Execute(command);
	}

	public string Text(string address)
	{
		return Player.Find(address).GetComponent<UILabel>().text;
	}

	/// <summary>What `show` prints: the open windows, the visible texts and the buttons.</summary>
	public string Show()
	{
		// The writer is cleared first so only this show's output is returned.
		m_Out.GetStringBuilder().Clear();
		Do("show");
		return m_Out.ToString();
	}

	/// <summary>Whether the widget at an address is visible with some text.</summary>
	public bool Shows(string address)
	{
		// An address that can't be found throws ArgumentException, which counts as not shown.
		try
		{
			return Text(address) != string.Empty;
		}
		catch (ArgumentException)
		{
			return false;
		}
	}

	/// <summary>The line of stubs/GameServer/replies.txt that answers a select with result 1.</summary>
	public static string Reply(string _Select)
	{
		// The "\t1\t" match picks only the result-1 line. First throws when no such line exists.
		return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "replies.txt")).First(l => l.StartsWith(_Select + "\t1\t"));
	}

	/// <summary>The login line of replies.txt with a part of it changed.</summary>
	public static string Login(string _From, string _To)
	{
		string line = Reply("login");
		// Throwing stops a test from quietly running against an unchanged line after replies.txt
		// changes.
		if (!line.Contains(_From))
			throw new ArgumentException(_From + " is not in the login line");
		return line.Replace(_From, _To);
	}

	/// <summary>The requests of a select the server received, in order.</summary>
	public List<Dictionary<string, string>> Sent(string _Select)
	{
		// The server adds requests while the game runs, so the list is read under its lock.
		lock (Server.Requests)
			return Server.Requests.Where(r => r["select"] == _Select).ToList();
	}

	/// <summary>The last request of a select the server received.</summary>
	public Dictionary<string, string> Request(string _Select)
	{
		// Last throws when no request of that select was sent.
		return Sent(_Select).Last();
	}

	/// <summary>The selects the server received, in order.</summary>
	public List<string> Selects()
	{
		List<string> selects = new List<string>();
		lock (Server.Requests)
		{
			foreach (Dictionary<string, string> request in Server.Requests)
				selects.Add(request["select"]);
		}
		return selects;
	}

	public void Dispose()
	{
		// The server is stopped before the directory it reads replies from is deleted.
		Server.Stop();
		PlayerLoop.Reset();
		Directory.Delete(m_Dir, true);
	}
}
