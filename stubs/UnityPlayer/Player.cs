// Stand-in for the Unity player, the host's part only: makes the scene's one object (with Main), runs
// frames at a fixed simulated step, and takes typed commands in place of touches:
//   click ADDRESS[.Method]  touch the button at ADDRESS (or a slot whose own touch calls that click method)
//   tap                     touch the screen where no button is
//   type ADDRESS TEXT       set an input's text and submit it
//   slide ADDRESS VALUE     move a slider
//   toggle ADDRESS          press a toggle
//   show                    print the open windows and every active widget that holds text
//   wait SECONDS            let simulated time pass
//   quit
// ADDRESS is a widget id (the numbers in the code), or for objects without one the path `show` prints
// (objects of one name under one parent told apart by #n).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Player
{
	readonly TextWriter m_Out;

	public Player(TextWriter output)
	{
		m_Out = output;
	}

	/// <summary>Loads the scene: its one object holds Main. Runs frames until the game waits for input.
	/// A server address given here takes the place of the settings' (the game servers at one address, the battle servers at their paths under it).</summary>
	public void Boot(string serverUrl = null)
	{
		new GameObject("Main").AddComponent<global::Main>();
		if (serverUrl != null)
		{
			global::Main.m_PHPServerLayer.Server1 = global::Main.m_PHPServerLayer.Server2 = global::Main.m_PHPServerLayer.Server3 = serverUrl;
			global::Main.m_PHPServerLayer.Server4 = global::Main.m_PHPServerLayer.Server5 = global::Main.m_PHPServerLayer.url = serverUrl;
			global::Main.m_PHPServerBattle.Server1 = serverUrl.TrimEnd('/') + new Uri(global::Main.m_PHPServerBattle.Server1).AbsolutePath;
			global::Main.m_PHPServer5WinBattle.Server1 = serverUrl.TrimEnd('/') + new Uri(global::Main.m_PHPServer5WinBattle.Server1).AbsolutePath;
		}
		PlayerLoop.RunUntilIdle();
	}

	/// <summary>Runs one command; false once the game or the command quits.</summary>
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		switch (words[0])
		{
			case "click":
				// The finger comes down a frame before the button's OnClick (NGUI presses on release).
				Input.Touch();
				PlayerLoop.Step();
				Press(words[1]);
				break;
			case "tap":
				Input.Touch();
				break;
			case "type":
				UIInput input = Find(words[1]).GetComponent<UIInput>();
				input.value = words.Length > 2 ? words[2] : string.Empty;
				input.Submit();
				break;
			case "slide":
				Find(words[1]).GetComponent<UISlider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
				break;
			case "toggle":
				Find(words[1]).SendMessage("OnClick");
				break;
			case "show":
				Show();
				return !Application.isQuitting;
			case "wait":
				PlayerLoop.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "quit":
				return false;
			default:
				m_Out.WriteLine("unknown command: " + words[0]);
				return true;
		}
		PlayerLoop.RunUntilIdle();
		return !Application.isQuitting;
	}

	void Press(string address)
	{
		int dot = address.LastIndexOf('.');
		if (dot < 0)
		{
			Find(address).SendMessage("OnClick");
			return;
		}
		GameObject slot = Find(address.Substring(0, dot));
		string method = address.Substring(dot + 1);
		if (!TouchMethods(slot, Joined()).Contains(method))
			throw new ArgumentException("no " + method + " at " + address.Substring(0, dot));
		slot.SendMessage(method);
	}

	/// <summary>The active object at an address.</summary>
	public GameObject Find(string address)
	{
		foreach (GameObject go in PlayerLoop.AllObjects())
		{
			if (Live(go) && Address(go) == address)
				return go;
		}
		throw new ArgumentException("nothing active at " + address);
	}

	// Active, and neither a leftover of the prefab rule (a field's child the code pointed elsewhere) nor inside one.
	static bool Live(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.gameObject.isLeftover)
				return false;
		}
		return go.activeInHierarchy;
	}

	// The methods the buttons call, by their targets.
	static HashSet<(MonoBehaviour, string)> Joined()
	{
		HashSet<(MonoBehaviour, string)> joined = new HashSet<(MonoBehaviour, string)>();
		foreach (GameObject go in PlayerLoop.AllObjects())
		{
			foreach (UIButton button in go.GetComponents<UIButton>())
			{
				foreach (EventDelegate press in button.onClick)
					joined.Add((press.target, press.methodName));
			}
		}
		return joined;
	}

	// The click methods of a slot that its own touch calls: one a button calls is pressed through that button,
	// and the message box's OK calls the ...OKMessageBtn ones.
	static List<string> TouchMethods(GameObject go, HashSet<(MonoBehaviour, string)> joined)
	{
		List<string> methods = new List<string>();
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			if (mb.GetType().Assembly != typeof(global::Main).Assembly)
				continue;
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name.StartsWith("Click") && !m.Name.EndsWith("OKMessageBtn") && m.GetParameters().Length == 0 && !joined.Contains((mb, m.Name)))
					methods.Add(m.Name);
			}
		}
		return methods;
	}

	static bool IsId(string name)
	{
		return name.Length > 0 && name.All(char.IsDigit);
	}

	/// <summary>A widget's id, or the path to it from the nearest object with an id (siblings of one name told apart by #n).</summary>
	public static string Address(GameObject go)
	{
		Transform parent = go.transform.parent;
		string name = go.name;
		if (parent != null)
		{
			int same = 0, index = 0;
			for (int i = 0; i < parent.childCount; i++)
			{
				GameObject sibling = parent.GetChild(i).gameObject;
				if (sibling.name != go.name)
					continue;
				same++;
				if (sibling == go)
					index = same;
			}
			if (same > 1)
				name += "#" + index;
		}
		return IsId(go.name) || parent == null ? name : Address(parent.gameObject) + "/" + name;
	}

	void Show()
	{
		// Main's windows and their main panels.
		Dictionary<GameObject, string> panels = new Dictionary<GameObject, string>();
		foreach (GameObject go in PlayerLoop.AllObjects())
		{
			if (go.transform.parent != null)
				continue;
			foreach (MonoBehaviour window in go.GetComponents<MonoBehaviour>())
			{
				GameObject panel = MainPanel(window);
				if (panel != null)
					panels[panel] = panels.ContainsKey(panel) ? string.Join("/", new SortedSet<string> { panels[panel], window.GetType().Name }) : window.GetType().Name;
			}
		}
		// Widgets asked for after the windows were built stand beside the nearest lower id of a window.
		SortedDictionary<long, GameObject> owners = new SortedDictionary<long, GameObject>();
		foreach (GameObject go in PlayerLoop.AllObjects())
		{
			GameObject panel = PanelOf(go, panels);
			if (panel != null && IsId(go.name) && go.name.Length < 12)
				owners[long.Parse(go.name)] = panel;
		}

		List<string> windows = new List<string>();
		List<string> lines = new List<string>();
		List<string> buttons = new List<string>();
		HashSet<(MonoBehaviour, string)> joined = Joined();
		foreach (GameObject go in PlayerLoop.AllObjects())
		{
			if (!Live(go))
				continue;
			if (panels.ContainsKey(go))
				windows.Add(panels[go]);
			if (!Visible(go, panels, owners))
				continue;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if (mb is UILabel label && label.text.Length > 0)
					lines.Add(Address(go) + ": " + label.text.Replace("\n", " | "));
				else if (mb is UIInput input)
					lines.Add(Address(go) + ": [input] " + input.value);
				else if (mb is UIToggle toggle)
					lines.Add(Address(go) + ": [toggle] " + (toggle.value ? "on" : "off"));
				else if (mb is UISlider slider)
					lines.Add(Address(go) + ": [slider] " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
				else if (mb is UIButton button && button.onClick.Count > 0)
				{
					EventDelegate press = button.onClick[0];
					string action = press.target != null ? press.target.GetType().Name + "." + press.methodName : press.methodName;
					buttons.Add(Address(go) + "=" + action + (button.isEnabled ? string.Empty : "(off)"));
				}
			}
			foreach (string method in TouchMethods(go, joined))
				buttons.Add(Address(go) + "." + method);
		}
		windows.Sort();
		lines.Sort(CompareAddress);
		buttons.Sort(CompareAddress);
		m_Out.WriteLine("== open: " + string.Join(", ", windows));
		foreach (string line in lines)
			m_Out.WriteLine(line);
		m_Out.WriteLine("== buttons:");
		foreach (string button in buttons)
			m_Out.WriteLine("  " + button);
	}

	static GameObject MainPanel(MonoBehaviour window)
	{
		FieldInfo field = window.GetType().GetField("m_MainPanel", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			?? window.GetType().GetField("m_MainPanelObj", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		object panel = field == null ? null : field.GetValue(window);
		return panel is Component c ? c.gameObject : panel as GameObject;
	}

	static GameObject PanelOf(GameObject go, Dictionary<GameObject, string> panels)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (panels.ContainsKey(t.gameObject))
				return t.gameObject;
		}
		return null;
	}

	// Inside an open window; or, for a widget outside every window, beside the nearest lower id of an open one.
	static bool Visible(GameObject go, Dictionary<GameObject, string> panels, SortedDictionary<long, GameObject> owners)
	{
		if (PanelOf(go, panels) != null)
			return true;
		Transform root = go.transform;
		while (root.parent != null)
			root = root.parent;
		if (!IsId(root.name) || root.name.Length >= 12)
			return false;
		long id = long.Parse(root.name);
		GameObject owner = null;
		foreach (KeyValuePair<long, GameObject> pair in owners)
		{
			if (pair.Key > id)
				break;
			owner = pair.Value;
		}
		return owner != null && owner.activeInHierarchy;
	}

	static int CompareAddress(string a, string b)
	{
		string ka = a.Split(':', '/', '.')[0], kb = b.Split(':', '/', '.')[0];
		if (IsId(ka) && IsId(kb) && ka != kb)
			return long.Parse(ka).CompareTo(long.Parse(kb));
		return string.CompareOrdinal(a, b);
	}

	public static void Main(string[] args)
	{
		string serverUrl = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data")
				Application.dataPath = Path.Combine(Path.GetFullPath(args[i + 1]), "Data");
			else if (args[i] == "--server")
				serverUrl = args[i + 1];
		}
		Directory.CreateDirectory(Path.GetDirectoryName(Application.dataPath));
		Player player = new Player(Console.Out);
		player.Boot(serverUrl);
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			Console.Out.WriteLine("> " + line);
			try
			{
				if (!player.Execute(line))
					break;
			}
			catch (ArgumentException e)
			{
				Console.Out.WriteLine(e.Message);
			}
		}
	}
}
