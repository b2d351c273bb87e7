// Stand-in for Unity's engine (UnityEngine): scene objects, components and behaviours, with the
// engine's name-based messages and its null test for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		internal virtual bool IsDestroyed => destroyed;

		/// <summary>A destroyed object equals null, as in the engine.</summary>
		public static bool operator == (Object a, Object b)
		{
			bool aNull = a is null || a.IsDestroyed, bNull = b is null || b.IsDestroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object other) => ReferenceEquals (this, other);
		public override int GetHashCode () => base.GetHashCode ();

		/// <summary>Destroys the object at the end of the frame, or that many seconds later.</summary>
		public static void Destroy (Object obj, float t = 0f)
		{
			if (!(obj is null)) EngineHost.ScheduleDestroy (obj, t);
		}

		/// <summary>Clones the object with its children and components at the given place.</summary>
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation, Transform parent)
		{
			// The clone keeps the original's name here, while Unity's Instantiate appends
			// "(Clone)" to it.
			GameObject clone = original.CloneTree ();
			clone.transform.SetParent (parent);
			clone.transform.SetPositionAndRotation (position, rotation);
			return clone;
		}

		/// <summary>Components of the type on active objects.</summary>
		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return EngineHost.ActiveObjects ().SelectMany (o => o.components.OfType<T> ()).ToArray ();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		public Transform transform { get; }
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name)
		{
			this.name = name;
			// Every object gets a RectTransform in this stub; Unity gives a plain Transform to an
			// object made with this constructor.
			transform = new RectTransform ();
			transform.Attach (this);
			components.Add (transform);
			EngineHost.Register (this);
		}

		public bool activeInHierarchy => activeSelf && !IsDestroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only the flag changes here; Unity also runs OnEnable or OnDisable on the object's
		/// behaviours.
		/// </summary>
		public void SetActive (bool value) => activeSelf = value;

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

		public Component AddComponent (Type type)
		{
			var c = (Component)Activator.CreateInstance (type, true);
			c.Attach (this);
			components.Add (c);
			return c;
		}

		/// <summary>The first component of the type; with no scene authored, one is added where none is.</summary>
		public T GetComponent<T> () where T : Component => (T)GetComponent (typeof (T));

		/// <summary>
		/// Where nothing matches, this stub adds a component and returns it; Unity returns null.
		/// </summary>
		public Component GetComponent (Type type) => components.FirstOrDefault (type.IsInstanceOfType) ?? AddComponent (type);

		public T[] GetComponents<T> () => components.OfType<T> ().ToArray ();

		public T GetComponentInChildren<T> () where T : Component => GetComponentsInChildren<T> ().FirstOrDefault () ?? AddComponent<T> ();

		public T[] GetComponentsInChildren<T> () => SelfAndChildren ().SelectMany (o => o.components.OfType<T> ()).ToArray ();

		internal IEnumerable<GameObject> SelfAndChildren ()
		{
			if (!activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transform.children.ToArray ())
				foreach (GameObject o in child.gameObject.SelfAndChildren ())
					yield return o;
		}

		/// <summary>Calls the method on every behaviour of the object and its children.</summary>
		public void BroadcastMessage (string methodName, object parameter)
		{
			foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour> ())
				EngineHost.Call (b, methodName, parameter);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) => EngineHost.ActiveObjects ().Where (o => o.tag == tag).ToArray ();

		internal GameObject CloneTree ()
		{
			var clone = new GameObject (name) { tag = tag, activeSelf = activeSelf };
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			foreach (Component c in components)
				if (c != transform) clone.components.Add (c.CloneTo (clone));
			foreach (Transform child in transform.children) {
				GameObject copy = child.gameObject.CloneTree ();
				copy.transform.parent = clone.transform;
				clone.transform.children.Add (copy.transform);
			}
			return clone;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; private set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		internal override bool IsDestroyed => destroyed || gameObject.IsDestroyed;

		internal void Attach (GameObject owner) => gameObject = owner;

		internal virtual Component CloneTo (GameObject owner)
		{
			// This is a shallow copy, so reference fields still point at the original's objects;
			// Unity's Instantiate points references inside the copied hierarchy at their copies.
			var c = (Component)MemberwiseClone ();
			c.gameObject = owner;
			return c;
		}

		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
		public T[] GetComponents<T> () => gameObject.GetComponents<T> ();
		public T GetComponentInChildren<T> () where T : Component => gameObject.GetComponentInChildren<T> ();
		public T[] GetComponentsInChildren<T> () => gameObject.GetComponentsInChildren<T> ();
		public void BroadcastMessage (string methodName, object parameter) => gameObject.BroadcastMessage (methodName, parameter);
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field here, so setting it calls nothing; Unity's enabled property runs
		/// OnEnable or OnDisable.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Coroutine> coroutines = new List<Coroutine> ();

		internal override Component CloneTo (GameObject owner)
		{
			var c = (MonoBehaviour)base.CloneTo (owner);
			c.started = false;
			c.coroutines = new List<Coroutine> ();
			return c;
		}

		/// <summary>Runs the coroutine at once up to its first yield.</summary>
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var c = new Coroutine { routine = routine };
			coroutines.Add (c);
			EngineHost.Step (this, c);
			return c;
		}

		public void StopCoroutine (IEnumerator routine) => coroutines.RemoveAll (c => c.routine == routine);

		public void StopAllCoroutines () => coroutines.Clear ();

		public void Invoke (string methodName, float time) => EngineHost.ScheduleInvoke (this, methodName, time);
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal int frame;
		internal float resumeAt;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}
}
