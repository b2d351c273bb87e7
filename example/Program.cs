using System;
using UnityEngine;

// Starts the game and plays it from commands typed one a line, until the input ends or the game
// quits; then the app quits as the engine tells it to.
var scene = new GameScene (Environment.CurrentDirectory);
scene.Wait (1f);
Console.WriteLine ("The game is running. Commands: press, slide, drag, enter, hit, wait, background, foreground, show.");
string line;
while (!EngineHost.QuitRequested && (line = Console.ReadLine ()) != null) {
	Console.WriteLine ("> " + line);
	try {
		scene.Run (line);
	} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) {
		Console.WriteLine ("incomplete command: " + line);
	}
}
EngineHost.SendToAll ("OnApplicationQuit", null);
