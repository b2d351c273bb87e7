/*
 * Builds a whole game scene by hand around a MainEngine component, then drives it from typed
 * commands in place of a real device. The constructor resets EngineHost and then makes every
 * object, canvas, template and UI part that MainEngine's fields expect. It also gives the scripts
 * that call back into the engine the MainEngine object. Run parses one command line and passes it
 * to a method that feeds input or a physics message, and that method then advances the scene with
 * Frame. Each command therefore leaves the game one or more frames further on. Show prints the
 * visible texts, sliders and field objects.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part, as the engine plays it for the game: builds the scene on a screen of 1280×720
/// pixels and feeds it frames, mouse input, button presses and physics events.
/// </summary>
public class GameScene
{
	public readonly MainEngine Engine;
	/// <summary>
	/// The GameObject that carries MainEngine; scripts that call back into the engine get it as
	/// their MainScript.
	/// </summary>
	readonly GameObject main;

	public GameScene (string persistentDataPath)
	{
		// NewScene has to come first: it marks existing objects destroyed and clears the list that
		// frames run over, so anything made before it would drop out.
		EngineHost.NewScene (persistentDataPath);
		main = new GameObject ("MainEngine");
		Engine = main.AddComponent<MainEngine> ();
		main.AddComponent<Localizer> ();
		MainEngine e = Engine;

		// An orthographic camera of size 6 (half the view height in world units) at z = -10,
		// looking at the z = 0 plane where SpawnTrashItem puts items.
		e.MainCamera = Make ("MainCamera", null, typeof (Camera)).GetComponent<Camera> ();
		e.MainCamera.orthographicSize = 6f;
		e.MainCamera.transform.position = new Vector3 (0f, 0f, -10f);
		e.MainObjectContainer = new GameObject ("MainObjectContainer");
		e.TempCatContainer = new GameObject ("TempCatContainer");
		// Templates are inactive, so EngineHost.Frame never starts their scripts, because it only
		// runs scripts of active objects; copies are activated when spawned, as SpawnTrashItem
		// does for items.
		e.MeowerTemplate = Make ("CatTemplate", null, typeof (Rigidbody), typeof (SphereCollider), typeof (MeshRenderer), typeof (AudioSource), typeof (Mewer), typeof (CollisionScript), typeof (Pausable));
		e.MeowerTemplate.SetActive (false);
		// Three item templates with masses 0.5, 1 and 2; SpawnTrashItem picks one of them at
		// random.
		e.ItemTemplates = new [] { Item ("Can", 0.5f), Item ("Bottle", 1f), Item ("Brick", 2f) };

		e.CoinPurchaseCanvas = Canvas ("CoinPurchaseCanvas");
		e.MainMenuCanvas = Canvas ("MainMenuCanvas");
		e.BackgroundCanvas = Canvas ("BackgroundCanvas");
		e.BoosterActivationCanvas = Canvas ("BoosterActivationCanvas");
		e.TransitionCanvas = Canvas ("TransitionCanvas");
		e.ControlCanvas = Canvas ("ControlCanvas");
		e.BordersImageCanvas = Canvas ("BordersImageCanvas");
		e.GameOverCanvas = Canvas ("GameOverCanvas");
		e.InterLevelCanvas = Canvas ("InterLevelCanvas");
		e.PauseCanvas = Canvas ("PauseCanvas");
		e.LeaveGameCanvas = Canvas ("LeaveGameCanvas");

		e.Background3DPlane = Make ("Background3DPlane", null, typeof (MeshRenderer));
		Transform bg = e.BackgroundCanvas.transform;
		e.MenuBackPanel = Make ("MenuBackPanel", bg, typeof (Image)).GetComponent<Image> ();
		e.GameBackPanel = Make ("GameBackPanel", bg, typeof (Image)).GetComponent<Image> ();
		e.BackgroundLevelText = Make ("BackgroundLevelText", bg, typeof (Text)).GetComponent<Text> ();
		e.PlayFieldBordersContainer = new GameObject ("PlayFieldBorders");
		foreach (string side in new [] { "Left", "Right", "Top", "Bottom" })
			Make ("PB:" + side, e.PlayFieldBordersContainer.transform, typeof (MeshRenderer));

		// The in-game controls, by the child indexes that MainEngine uses.
		Transform control = e.ControlCanvas.transform;
		e.ScoreboardPointsText = Make ("Score", Make ("ScorePanel", control, typeof (Image)).transform, typeof (Text)).GetComponent<Text> ();
		e.ComboTimerSlider = Make ("Combo", Make ("ComboPanel", control, typeof (Image)).transform, typeof (Slider), typeof (ComboTimer)).GetComponent<Slider> ();
		e.PauseButton = Make ("PauseButton", control, typeof (Button), typeof (Image)).GetComponent<Button> ();
		e.ActiveBoostersPanel = Make ("ActiveBoosters", control, typeof (Image)).GetComponent<Image> ();
		e.LaserPointer = Make ("LaserPointer", control, typeof (Image)).GetComponent<Image> ();
		e.InGameBoosterButton = Make ("BoosterButton", control, typeof (Button), typeof (Image)).GetComponent<Button> ();
		Transform timePanel = Make ("TimePanel", control, typeof (Image)).transform;
		Make ("TimeLabel", timePanel, typeof (Text));
		e.GameTimerSlider = Make ("Time", timePanel, typeof (Slider), typeof (GameTimer)).GetComponent<Slider> ();
		e.AnnounceText = Make ("Announce", control, typeof (Text), typeof (AlphaFadeText)).GetComponent<AlphaFadeText> ();
		e.TapTimeoutImage = Make ("TapTimeout", control, typeof (Image), typeof (TapResetTimer)).GetComponent<Image> ();

		Transform menu = e.MainMenuCanvas.transform;
		Make ("NewGameButton", menu, typeof (Button));
		e.SoundToggleBtnText = Make ("SoundLabel", Make ("SoundButton", menu, typeof (Button)).transform, typeof (Text)).GetComponent<Text> ();
		e.MusicToggleBtnText = Make ("MusicLabel", Make ("MusicButton", menu, typeof (Button)).transform, typeof (Text)).GetComponent<Text> ();
		Make ("ExitButton", menu, typeof (Button));
		e.MainHighscoreText = Make ("Highscore", menu, typeof (Text)).GetComponent<Text> ();
		e.MainBillingButton = Make ("ShopButton", menu, typeof (Button)).GetComponent<Button> ();
		e.MainscreenPurchaseParticles = Make ("PurchaseParticles", null, typeof (ParticleSystem)).GetComponent<ParticleSystem> ();
		e.LevelRestartButton = e.GameOverCanvas.transform.GetChild (11).GetComponent<Button> ();

		e.ColorFill = Make ("ColorFill", e.TransitionCanvas.transform, typeof (Image), typeof (ColorFill)).GetComponent<ColorFill> ();
		e.TransitionLoadingSlider = Make ("Loading", e.TransitionCanvas.transform, typeof (Slider)).GetComponent<Slider> ();
		Make ("Stamp", e.InterLevelCanvas.transform, typeof (Image), typeof (Stamper));
		Make ("Results", e.InterLevelCanvas.transform, typeof (LeftRightShake));

		e.MusicSource = Make ("Music", null, typeof (AudioSource)).GetComponent<AudioSource> ();
		e.MusicSource.clip = Resources.Load ("Music/mus_menu") as AudioClip;
		e.MusicSource.loop = true;
		e.BonusCounterAudio = Make ("BonusCounter", null, typeof (AudioSource)).GetComponent<AudioSource> ();

		// The box gets mass 3.5 and a 2×2×2 collider. After that its children are reached only by
		// index, so these indexes must match the ones Enter uses.
		GameObject box = Make ("Box", null, typeof (CatBox), typeof (Rigidbody), typeof (Pausable), typeof (BoxCollider), typeof (CollisionScript));
		box.GetComponent<Rigidbody> ().mass = 3.5f;
		box.GetComponent<BoxCollider> ().size = new Vector3 (2f, 2f, 2f);
		Transform t = box.transform;
		t.GetChild (11);
		t.GetChild (3).name = "InTrigger";
		// Child 3 becomes the goal trigger; Enter looks up this BoxCollider and checks whether it
		// is enabled.
		t.GetChild (3).gameObject.AddComponent<BoxCollider> ();
		t.GetChild (4).gameObject.AddComponent<MeshRenderer> ();
		t.GetChild (5).position = new Vector3 (0f, 2f, 0f);
		t.GetChild (7).position = new Vector3 (0f, 1f, 0f);
		t.GetChild (7).gameObject.AddComponent<BoxCollider> ();
		foreach (int i in new [] { 8, 10, 11 }) t.GetChild (i).gameObject.AddComponent<ParticleSystem> ();
		t.GetChild (9).gameObject.AddComponent<MeshRenderer> ();
		e.CatBox = box.GetComponent<CatBox> ();
		e.CatBox.TempCatContainer = e.TempCatContainer;
		e.CatBox.MainContainer = e.MainObjectContainer;

		// One chained assignment gives the CatBox, the ColorFill and the box's CollisionScript the
		// MainEngine object as MainScript; the next line does the same for the two timers.
		e.CatBox.MainScript = e.ColorFill.MainScript = box.GetComponent<CollisionScript> ().MainScript = main;
		e.GameTimerSlider.GetComponent<GameTimer> ().MainScript = e.TapTimeoutImage.GetComponent<TapResetTimer> ().MainScript = main;
	}

	/// <summary>
	/// Makes a named object under parent (null for the scene root) and adds each listed component
	/// type in order.
	/// </summary>
	static GameObject Make (string name, Transform parent, params Type[] components)
	{
		var o = new GameObject (name);
		o.transform.SetParent (parent);
		foreach (Type c in components) o.AddComponent (c);
		return o;
	}

	/// <summary>
	/// An inactive physics template of the given mass, built like the cat template but with a box
	/// collider.
	/// </summary>
	static GameObject Item (string name, float mass)
	{
		GameObject o = Make (name, null, typeof (Rigidbody), typeof (BoxCollider), typeof (MeshRenderer), typeof (CollisionScript), typeof (Pausable));
		o.GetComponent<Rigidbody> ().mass = mass;
		o.SetActive (false);
		return o;
	}

	/// <summary>A screen-space overlay: centred at half the screen size, scale 1, the screen's size.</summary>
	static Canvas Canvas (string name)
	{
		GameObject o = Make (name, null, typeof (Canvas));
		o.transform.position = new Vector3 (640f, 360f, 0f);
		var rect = (RectTransform)o.transform;
		rect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, 1280f);
		rect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, 720f);
		return o.GetComponent<Canvas> ();
	}

	/// <summary>Runs one typed command.</summary>
	public void Run (string line)
	{
		// Extra spaces are harmless because empty entries are dropped. A missing argument throws
		// IndexOutOfRangeException and a bad number throws FormatException, and Program.cs reports
		// both as an incomplete command.
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w [0]) {
		case "press": Press (w [1], w.Length > 2 ? w [2] : string.Empty); break;
		case "slide": Slide (w [1], F (w [2])); break;
		// Example: drag 0 0 100 50 0.5 presses at (0, 0), holds for 0.5 s, moves to (100, 50) and
		// releases; without the sixth word the hold is 0.
		case "drag": Drag (new Vector3 (F (w [1]), F (w [2])), new Vector3 (F (w [3]), F (w [4])), w.Length > 5 ? F (w [5]) : 0f); break;
		case "enter": Enter (w [1]); break;
		case "hit": Hit (w [1], w [2], F (w [3])); break;
		case "wait": Wait (F (w [1])); break;
		// Sends the pause message to every script on an active object, as the engine does when the
		// app is paused or resumed, then runs one frame.
		case "background": EngineHost.SendToAll ("OnApplicationPause", true); Frame (); break;
		case "foreground": EngineHost.SendToAll ("OnApplicationPause", false); Frame (); break;
		case "show": Show (); break;
		default: Console.WriteLine ("commands: press METHOD [WORD], slide PATH VALUE, drag X1 Y1 X2 Y2 [SECONDS], enter NAME, hit NAME OTHER SPEED, wait SECONDS, background, foreground, show"); break;
		}
	}

	/// <summary>
	/// Uses the invariant culture, so 0.5 parses the same whatever the machine's locale.
	/// </summary>
	static float F (string s) => float.Parse (s, CultureInfo.InvariantCulture);

	public void Frame ()
	{
		// Once quit has been requested, frames stop, so the rest of a command that asked to quit
		// does not advance the scene.
		if (!EngineHost.QuitRequested) EngineHost.Frame ();
	}

	public void Wait (float seconds)
	{
		// Runs round(seconds / 0.02) frames: 1 s is 50 frames, and a time under half a frame gives
		// none.
		for (int i = 0; i < Math.Round (seconds / EngineHost.FrameTime); i++) Frame ();
	}

	/// <summary>A button of the scene calls this public MainEngine method.</summary>
	public void Press (string method, string word)
	{
		// Only public methods are found by name. CoinPurchasing and any method with a non-string
		// parameter are refused. A one-parameter method gets the word, which is empty when none
		// was typed.
		MethodInfo m = typeof (MainEngine).GetMethod (method);
		if (m == null || method == nameof (MainEngine.CoinPurchasing) || m.GetParameters ().Any (p => p.ParameterType != typeof (string))) {
			Console.WriteLine ("no button for " + method);
			return;
		}
		m.Invoke (Engine, m.GetParameters ().Length == 1 ? new object[] { word } : null);
		Frame ();
	}

	/// <summary>Sets a slider by its path from a MainEngine field, as a booster slider's change does.</summary>
	public void Slide (string path, float value)
	{
		// The path is a MainEngine field name followed by child indexes; for example,
		// ActiveBoostersPanel/0/2 goes from that Image's transform to its child 0, then to that
		// child's child 2.
		string[] p = path.Split ('/');
		// A field that is missing and a field that does not hold a Component are reported the same
		// way.
		if (!(typeof (MainEngine).GetField (p [0])?.GetValue (Engine) is Component root)) {
			Console.WriteLine ("no " + p [0]);
			return;
		}
		Transform t = root.transform;
		foreach (string i in p.Skip (1)) t = t.GetChild (int.Parse (i));
		// The slider clamps the value to its range before RefreshBoosterScoreMultAndButton
		// recomputes from the sliders.
		t.GetComponent<Slider> ().value = value;
		Engine.RefreshBoosterScoreMultAndButton ();
		Frame ();
	}

	/// <summary>The mouse pressed at from, held that long, moved to to and released, a frame each.</summary>
	public void Drag (Vector3 from, Vector3 to, float seconds)
	{
		Input.Set (from, true, false);
		Frame ();
		// The frames spent at from total round(seconds / 0.02), with at least one: 0.1 s gives the
		// press frame and four more. Then come one frame at to and one with the third flag set. A
		// last Set clears that flag without a frame, so it does not carry into the next command.
		for (int i = 1; i < Math.Round (seconds / EngineHost.FrameTime); i++) {
			Input.Set (from, false, false);
			Frame ();
		}
		Input.Set (to, false, false);
		Frame ();
		Input.Set (to, false, true);
		Frame ();
		Input.Set (to, false, false);
	}

	/// <summary>
	/// Searches every Transform in the scene and returns the first object with exactly that name,
	/// or null; SpawnTrashItem names spawned items Item:N.
	/// </summary>
	public static GameObject Find (string name) => UnityEngine.Object.FindObjectsOfType<Transform> ().Select (t => t.gameObject).FirstOrDefault (o => o.name == name);

	/// <summary>The physics engine reports that the object entered the box's goal trigger.</summary>
	public void Enter (string name)
	{
		GameObject o = Find (name);
		// The goal is the BoxCollider on the box's child 3, set up in the constructor. When it is
		// disabled nothing is sent, but a frame still runs.
		Collider goal = Engine.CatBox.transform.GetChild (3).GetComponent<BoxCollider> ();
		if (o == null) Console.WriteLine ("no " + name);
		else if (goal.enabled) EngineHost.Send (o, "OnTriggerEnter", goal);
		Frame ();
	}

	/// <summary>The physics engine reports that two objects collide at that relative speed.</summary>
	public void Hit (string name, string other, float speed)
	{
		GameObject a = Find (name), b = Find (other);
		if (a == null || b == null) {
			Console.WriteLine ("no " + (a == null ? name : other));
			return;
		}
		// Each side gets OnCollisionEnter with a Collision built from the other's transform and an
		// x-only velocity of opposite sign. For example, speed 4 gives (4, 0, 0) to name and (-4,
		// 0, 0) to other.
		EngineHost.Send (a, "OnCollisionEnter", new Collision (b.transform, new Vector3 (speed, 0f, 0f)));
		EngineHost.Send (b, "OnCollisionEnter", new Collision (a.transform, new Vector3 (-speed, 0f, 0f)));
		Frame ();
	}

	/// <summary>Prints what the screen shows.</summary>
	public void Show ()
	{
		// Prints enabled canvases first, each followed by its visible parts, then field objects
		// with screen coordinates rounded to whole pixels.
		foreach (Canvas c in UnityEngine.Object.FindObjectsOfType<Canvas> ().Where (c => c.enabled)) {
			Console.WriteLine ("[" + c.name + "]");
			ShowParts (c.transform);
		}
		Camera cam = Engine.MainCamera;
		// The box is appended because nothing here tags it game_field_object.
		foreach (GameObject o in GameObject.FindGameObjectsWithTag ("game_field_object").Append (Engine.CatBox.gameObject)) {
			Vector3 s = cam.WorldToScreenPoint (o.transform.position);
			Console.WriteLine (FormattableString.Invariant ($"{o.name} at {s.x:0} {s.y:0}"));
		}
	}

	static void ShowParts (Transform t)
	{
		// A text shows only when it is enabled, non-empty and not fully transparent; line breaks
		// print as spaces so each text stays on one line.
		foreach (Text text in t.GetComponents<Text> ().Where (x => x.enabled && x.text != string.Empty && x.color.a > 0))
			Console.WriteLine ("  " + text.text.Replace ('\n', ' '));
		foreach (Slider s in t.GetComponents<Slider> ())
			Console.WriteLine (FormattableString.Invariant ($"  {s.name}: {s.value:0.##} of {s.maxValue:0.##}"));
		for (int i = 0; i < t.childCount; i++) {
			Transform child = t.GetChild (i);
			// Inactive children, and children scaled to zero on x or y, count as hidden together
			// with everything under them.
			if (child.gameObject.activeSelf && child.localScale.x != 0 && child.localScale.y != 0) ShowParts (child);
		}
	}
}
