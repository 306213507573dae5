// Stand-in for Unity's Resources: a data file under Resources/ in the output folder loads as a
// TextAsset; any other asset (prefab, model, sprite, sound) is a blank placeholder, as the art is not here.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;

		internal TextAsset(string name, string text)
		{
			this.name = name;
			m_Text = text;
		}

		public string text
		{
			get { return m_Text; }
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
		static readonly string[] s_TextEndings = { ".txt", ".xml", ".json", ".bytes", ".csv" };

		public static Object Load(string path)
		{
			if (s_Loaded.TryGetValue(path, out Object loaded) && loaded)
				return loaded;
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string ending in s_TextEndings)
			{
				string file = Path.Combine(root, path + ending);
				if (File.Exists(file))
				{
					loaded = new TextAsset(Path.GetFileName(path), File.ReadAllText(file));
					s_Loaded[path] = loaded;
					return loaded;
				}
			}
			// Nothing found gives a blank GameObject here, while Unity's Resources.Load returns
			// null.
			loaded = new GameObject(Path.GetFileName(path ?? string.Empty), true);
			s_Loaded[path] = loaded;
			return loaded;
		}

		public static T Load<T>(string path) where T : Object, new()
		{
			return Load(path) as T ?? new T();
		}

		public static void UnloadUnusedAssets()
		{
		}
	}
}
