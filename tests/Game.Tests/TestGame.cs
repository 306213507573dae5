using System;
using System.Collections.Generic;
using System.IO;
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
	readonly string m_Dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));

	public TestGame(params string[] replies) : this(replies, null)
	{
	}

	/// <summary>A server key other than the settings' makes every reply unreadable to the client.</summary>
	public TestGame(string[] replies, string serverKey)
	{
		PlayerLoop.Reset();
		Directory.CreateDirectory(m_Dir);
		Application.dataPath = Path.Combine(m_Dir, "Data");
		string own = Path.Combine(m_Dir, "replies.txt");
		File.WriteAllLines(own, replies);
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string dir = AppContext.BaseDirectory;
		Server = new GameServer(port, serverKey ?? GameServer.ReadKey(Path.Combine(dir, "Settings.txt")), own, Path.Combine(dir, "replies.txt"));
		Server.Start();
		Player = new Player(TextWriter.Null);
		Player.Boot("http://127.0.0.1:" + port + "/");
	}

	/// <summary>Logs in as a guest on server 1 (the lobby, with the daily reward window closed).</summary>
	public void LogIn()
	{
		Do("click 1042", "click 1021");
		if (Main.m_DayRawardWindow.m_isVisible)
			Do("click 4101");
	}

	/// <summary>The text of the message box showing, or null when none is.</summary>
	public string Message()
	{
		UnityEngine.GameObject box = NGUI_IDManager.FindObject(97000);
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
		Server.Stop();
		PlayerLoop.Reset();
		Directory.Delete(m_Dir, true);
	}
}
