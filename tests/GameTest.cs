using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game from a fresh scene and empty prefs, as the start does, and reads what
/// it prints.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory ().FullName;
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter ();
	protected GameScene Scene;

	protected MainEngine E => Scene.Engine;

	protected GameTest ()
	{
		Console.SetOut (output);
		Restart ();
	}

	public void Dispose ()
	{
		Console.SetOut (console);
		Directory.Delete (dir, true);
	}

	/// <summary>Starts the game on the saved data of the earlier run.</summary>
	protected void Restart ()
	{
		Scene = new GameScene (dir);
		Scene.Wait (1f);
	}

	/// <summary>What the game printed since the last call.</summary>
	protected string Said ()
	{
		string s = output.ToString ();
		output.GetStringBuilder ().Clear ();
		return s;
	}

	protected void Press (string method, string word = "") => Scene.Press (method, word);

	/// <summary>A new game, waited for until its cats are out and the timer runs.</summary>
	protected void Level ()
	{
		Press ("NewGame");
		Scene.Wait (12f);
	}

	/// <summary>Level 1 with one cat landed after that many throws, timed out, its music faded over.</summary>
	protected void GameOver (int throws = 0)
	{
		Level ();
		Throw (throws);
		Scene.Enter ("Cat:1");
		Scene.Wait (152f);
	}

	protected static GameObject Cat (int n) => GameScene.Find ("Cat:" + n);

	/// <summary>Puts the cat where a tap at (640, 180) finds it.</summary>
	protected static Rigidbody Placed (int n)
	{
		Cat (n).transform.position = new Vector3 (0f, -3f, 0f);
		foreach (GameObject o in GameObject.FindGameObjectsWithTag ("game_field_object").Where (o => o.name.StartsWith ("Item:")))
			o.transform.position = new Vector3 (0f, 50f, 0f);
		return Cat (n).GetComponent<Rigidbody> ();
	}

	/// <summary>Grabs cat 1 and lets go on the spot that many times: each grab counts a throw.</summary>
	protected void Throw (int times)
	{
		Placed (1);
		for (int i = 0; i < times; i++) Scene.Drag (new Vector3 (640, 180), new Vector3 (640, 180), 0f);
	}

	protected void Mouse (float x, float y, bool down = false, bool up = false)
	{
		Input.Set (new Vector3 (x, y), down, up);
		Scene.Frame ();
	}

	protected static string Label (Component root, params int[] path)
	{
		Transform t = root.transform;
		foreach (int i in path) t = t.GetChild (i);
		return t.GetComponentInChildren<Text> ().text;
	}

	protected static int Count (string prefix) => GameObject.FindGameObjectsWithTag ("game_field_object").Count (o => o.name.StartsWith (prefix));

	protected object Field (string name) => typeof (MainEngine).GetField (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (E);

	protected PlayerStats Stats => (PlayerStats)Field ("gdata").GetType ().GetField ("stats").GetValue (Field ("gdata"));

	protected void SetLevel (int level)
	{
		object g = Field ("gdata");
		g.GetType ().GetField ("level").SetValue (g, level);
		typeof (MainEngine).GetField ("gdata", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (E, g);
	}
}
