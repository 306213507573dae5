// Stand-in for Unity's Application, Screen, QualitySettings, SleepTimeout, Input, LayerMask and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		LinuxPlayer,
		IPhonePlayer,
		Android
	}

	public static class Application
	{
		/// <summary>The folder the game's files live beside; the player and the tests set it.</summary>
		public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Save", "Data");

		public static string persistentDataPath
		{
			get { return dataPath; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static int targetFrameRate;

		/// <summary>Set when the game asks to quit; the player stops.</summary>
		public static bool isQuitting;

		public static void Quit()
		{
			isQuitting = true;
			Console.Out.WriteLine("[Application.Quit]");
		}

		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("[Application.OpenURL] " + url);
		}

		public static void LoadLevel(string name)
		{
			Console.Out.WriteLine("[Application.LoadLevel] " + name);
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public enum KeyCode
	{
		F = 102
	}

	public static class Input
	{
		static int s_TouchFrame = -1;

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && Time.frameCount == s_TouchFrame;
		}

		/// <summary>The host's part: the screen is touched in the next frame.</summary>
		public static void Touch()
		{
			s_TouchFrame = Time.frameCount + 1;
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>();

		public static int NameToLayer(string layerName)
		{
			if (!s_Layers.TryGetValue(layerName, out int layer))
			{
				layer = 8 + s_Layers.Count;
				s_Layers[layerName] = layer;
			}
			return layer;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		internal static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}
}
