// Stand-in for Unity's engine (UnityEngine): the engine's own side, which the host program drives.
// It holds the one global scene, runs a frame (Start, Update, coroutines, Invoke, Destroy, game
// time) and delivers the engine's messages to scripts by method name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Game time per frame, in seconds.</summary>
		public const float FrameTime = 0.02f;

		static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)> ();
		static readonly List<(MonoBehaviour behaviour, string method, float at)> invokes = new List<(MonoBehaviour, string, float)> ();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		static int frame;

		/// <summary>Set by Application.Quit: the host then ends its loop.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Starts a fresh, empty scene whose saved data lives in the given folder.</summary>
		public static void NewScene (string persistentDataPath)
		{
			foreach (GameObject o in objects) o.destroyed = true;
			objects.Clear ();
			destroys.Clear ();
			invokes.Clear ();
			frame = 0;
			Time.time = 0f;
			QuitRequested = false;
			Input.Set (new Vector3 (), false, false);
			Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.Load ();
		}

		internal static void Register (GameObject o) => objects.Add (o);

		internal static List<GameObject> ActiveObjects () => objects.Where (o => o.activeInHierarchy).ToList ();

		static List<MonoBehaviour> Behaviours (IEnumerable<GameObject> of) => of.SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();

		static bool Due (float at) => Time.time + 0.0001f >= at;

		/// <summary>Advances the scene by one frame.</summary>
		public static void Frame ()
		{
			List<MonoBehaviour> behaviours = Behaviours (ActiveObjects ());
			foreach (MonoBehaviour b in behaviours.Where (b => !b.started && b.enabled).ToList ()) {
				b.started = true;
				Call (b, "Start", null);
			}
			foreach (MonoBehaviour b in behaviours)
				if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call (b, "Update", null);
			foreach (MonoBehaviour b in behaviours)
				foreach (Coroutine c in b.coroutines.ToList ())
					if (c.frame < frame && Due (c.resumeAt) && b.coroutines.Contains (c) && b.gameObject.activeInHierarchy) Step (b, c);
			foreach (var i in invokes.Where (i => Due (i.at)).ToList ()) {
				invokes.Remove (i);
				if (i.behaviour != null) Call (i.behaviour, i.method, null);
			}
			foreach (var d in destroys.Where (d => Due (d.at)).ToList ()) {
				destroys.Remove (d);
				Remove (d.obj);
			}
			frame++;
			Time.time += FrameTime;
		}

		/// <summary>Sends the engine's message to every script of the scene.</summary>
		public static void SendToAll (string method, object parameter)
		{
			foreach (MonoBehaviour b in Behaviours (ActiveObjects ())) Call (b, method, parameter);
		}

		/// <summary>Sends the engine's message to the scripts of one object.</summary>
		public static void Send (GameObject target, string method, object parameter)
		{
			if (target.activeInHierarchy)
				foreach (MonoBehaviour b in Behaviours (new [] { target })) Call (b, method, parameter);
		}

		internal static void Step (MonoBehaviour b, Coroutine c)
		{
			c.frame = frame;
			if (!c.routine.MoveNext ()) {
				b.coroutines.Remove (c);
				return;
			}
			c.resumeAt = Time.time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0f);
		}

		internal static void ScheduleInvoke (MonoBehaviour b, string method, float time) => invokes.Add ((b, method, Time.time + time));

		internal static void ScheduleDestroy (Object obj, float time) => destroys.Add ((obj, Time.time + time));

		static void Remove (Object obj)
		{
			if (obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove (c);
				return;
			}
			var go = (GameObject)obj;
			go.transform.parent?.children.Remove (go.transform);
			MarkDestroyed (go);
		}

		static void MarkDestroyed (GameObject go)
		{
			go.destroyed = true;
			objects.Remove (go);
			foreach (Transform child in go.transform.children) MarkDestroyed (child.gameObject);
		}

		/// <summary>Calls the method of that name, public or private, with the parameter when it takes one.</summary>
		internal static void Call (MonoBehaviour b, string method, object parameter)
		{
			if (b.IsDestroyed) return;
			Type type = b.GetType ();
			if (!methods.TryGetValue ((type, method), out MethodInfo m)) {
				for (Type t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (x => x.Name == method && x.GetParameters ().Length <= 1);
				methods [(type, method)] = m;
			}
			if (m == null) return;
			try {
				m.Invoke (b, m.GetParameters ().Length == 1 ? new [] { parameter } : null);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
			}
		}
	}

	public static class Time
	{
		public static float deltaTime => EngineHost.FrameTime;
		internal static float time;
	}
}
