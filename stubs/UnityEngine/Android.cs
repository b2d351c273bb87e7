// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy) and for
// the few Android classes that the game reaches through it: the activity's assets, SoundPool and
// MediaPlayer. Nothing is heard: each play, stop, start, pause and release prints one line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly JavaObject java;

		internal AndroidJavaObject (JavaObject java)
		{
			this.java = java;
			java.self = this;
		}

		public AndroidJavaObject (string className, params object[] args) : this (JavaObject.Create (className, args)) { }

		public void Call (string methodName, params object[] args) => java.Call (methodName, args);

		public T Call<T> (string methodName, params object[] args) => (T)Wrap (java.Call (methodName, args));

		internal static object Wrap (object value) => value is JavaObject j ? j.self ?? new AndroidJavaObject (j) : value;

		/// <summary>
		/// Releases nothing in this stub; Unity's Dispose frees the Java reference the object
		/// holds.
		/// </summary>
		public void Dispose () { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaClass (string className) : base (new JavaObject ()) { this.className = className; }

		public T GetStatic<T> (string fieldName)
		{
			// This stub knows only two static fields and throws for any other, while Unity reads
			// any static field through JNI.
			switch (className + "." + fieldName) {
			case "android.media.AudioManager.STREAM_MUSIC": return (T)(object)3;
			case "com.unity3d.player.UnityPlayer.currentActivity": return (T)Wrap (new Activity ());
			default: throw new MissingFieldException (className, fieldName);
			}
		}
	}

	/// <summary>A C# object standing for a Java interface: Java's calls reach its methods by name.</summary>
	public class AndroidJavaProxy
	{
		/// <summary>
		/// This stub ignores the interface name, which Unity uses to make the Java proxy.
		/// </summary>
		public AndroidJavaProxy (string javaInterface) { }

		public virtual AndroidJavaObject Invoke (string methodName, object[] args)
		{
			MethodInfo m = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				m.Invoke (this, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
			}
			return null;
		}
	}

	/// <summary>A Java object of the stand-in Android.</summary>
	internal class JavaObject
	{
		internal AndroidJavaObject self;

		internal static JavaObject Create (string className, object[] args)
		{
			switch (className) {
			case "android.media.SoundPool": return new SoundPool ();
			case "android.media.MediaPlayer": return new MediaPlayer ();
			default: throw new TypeLoadException ("no Java class " + className);
			}
		}

		internal virtual object Call (string method, object[] a) => throw new MissingMethodException (GetType ().Name, method);

		protected static string Source (object src) => src is AndroidJavaObject o ? ((AssetFileDescriptor)o.java).file : (string)src;
	}

	class Activity : JavaObject
	{
		internal override object Call (string method, object[] a) => method == "getAssets" ? new AssetManager () : base.Call (method, a);
	}

	class AssetManager : JavaObject
	{
		/// <summary>Opens a file of the app's assets; a missing one throws.</summary>
		internal override object Call (string method, object[] a)
		{
			if (method != "openFd") return base.Call (method, a);
			string name = (string)a [0];
			if (!File.Exists (Path.Combine (Application.streamingAssetsPath, name))) throw new FileNotFoundException (name);
			return new AssetFileDescriptor { file = name };
		}
	}

	class AssetFileDescriptor : JavaObject
	{
		internal string file;
	}

	class SoundPool : JavaObject
	{
		readonly List<string> samples = new List<string> ();
		AndroidJavaProxy listener;
		int streams;

		internal override object Call (string method, object[] a)
		{
			switch (method) {
			case "setOnLoadCompleteListener":
				listener = (AndroidJavaProxy)a [0];
				return null;
			case "load":
				samples.Add (Path.GetFileName (Source (a [0])));
				// This stub runs the listener at once, inside load, whereas Android's SoundPool
				// reports completion later, after load has returned.
				listener?.Invoke ("onLoadComplete", new object[] { self, samples.Count, 0 });
				return samples.Count;
			case "play":
				int id = (int)a [0];
				if (id < 1 || id > samples.Count) return 0;
				Console.WriteLine ($"native sound {samples [id - 1]} stream {++streams}");
				return streams;
			case "stop":
				if ((int)a [0] >= 1 && (int)a [0] <= streams) Console.WriteLine ($"native stop stream {a [0]}");
				return null;
			case "release":
				Console.WriteLine ("native pool released");
				return null;
			default:
				return base.Call (method, a);
			}
		}
	}

	class MediaPlayer : JavaObject
	{
		static int sessions;
		readonly int session = ++sessions;
		string source;
		bool playing;
		AndroidJavaProxy prepared;

		internal override object Call (string method, object[] a)
		{
			switch (method) {
			case "setDataSource": source = Path.GetFileName (Source (a [0])); return null;
			case "setOnPreparedListener": prepared = (AndroidJavaProxy)a [0]; return null;
			case "setOnCompletionListener": return null;
			case "prepare": prepared?.Invoke ("onPrepared", new object[] { self }); return null;
			case "getAudioSessionId": return session;
			case "isPlaying": return playing;
			case "start":
			case "pause":
				playing = method == "start";
				Console.WriteLine ($"native music {source} {method}");
				return null;
			default: return base.Call (method, a);
			}
		}
	}
}
