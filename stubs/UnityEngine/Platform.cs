// Stand-in for Unity's engine (UnityEngine): resources, application, saved preferences and input,
// over the files beside the program and what the host feeds in each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>The file under Resources whose name is the path plus any extension, or null.</summary>
		public static Object Load (string path)
		{
			string dir = Path.Combine (AppContext.BaseDirectory, "Resources", Path.GetDirectoryName (path));
			string file = Directory.Exists (dir) ? Directory.GetFiles (dir, Path.GetFileName (path) + ".*").FirstOrDefault () : null;
			if (file == null) return null;
			switch (Path.GetExtension (file)) {
			case ".txt": return new TextAsset { name = path, text = File.ReadAllText (file) };
			case ".png": return new Sprite { name = path };
			case ".mat": return new Material { name = path };
			default: return new AudioClip { name = path };
			}
		}

		public static Object Load (string path, Type type)
		{
			Object o = Load (path);
			return type.IsInstanceOfType (o) ? o : null;
		}

		public static T Load<T> (string path) where T : Object => Load (path) as T;
	}

	public static class Application
	{
		public static string persistentDataPath { get; internal set; } = Environment.CurrentDirectory;
		public static string streamingAssetsPath => Path.Combine (AppContext.BaseDirectory, "StreamingAssets");

		public static void Quit () => EngineHost.QuitRequested = true;
	}

	/// <summary>Kept in a file under persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string> ();

		static string FilePath => Path.Combine (Application.persistentDataPath, "playerprefs.txt");

		internal static void Load ()
		{
			values.Clear ();
			if (File.Exists (FilePath))
				foreach (string line in File.ReadAllLines (FilePath).Where (l => l.Contains ('\t')))
					values [line.Split ('\t') [0]] = line.Split ('\t') [1];
		}

		static void Set (string key, string value)
		{
			values [key] = value;
			File.WriteAllLines (FilePath, values.Select (kv => kv.Key + "\t" + kv.Value));
		}

		public static int GetInt (string key, int defaultValue = 0) => values.TryGetValue (key, out string v) && int.TryParse (v, out int i) ? i : defaultValue;
		public static string GetString (string key, string defaultValue = "") => values.TryGetValue (key, out string v) ? v : defaultValue;
		public static void SetInt (string key, int value) => Set (key, value.ToString ());
		public static void SetString (string key, string value) => Set (key, value);
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>The host sets the mouse each frame; a press or release is seen in that one frame.</summary>
	public static class Input
	{
		static bool down, up;

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches => new Touch[0];

		public static bool GetMouseButtonDown (int button) => button == 0 && down;
		public static bool GetMouseButtonUp (int button) => button == 0 && up;

		/// <summary>The mouse for the next frame.</summary>
		public static void Set (Vector3 position, bool pressed, bool released)
		{
			mousePosition = position;
			down = pressed;
			up = released;
		}
	}
}
