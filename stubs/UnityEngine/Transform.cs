// Stand-in for Unity's engine (UnityEngine): the transform hierarchy. Children follow their
// parent's position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform> ();
		/// <summary>
		/// These are internal fields here; Unity exposes localPosition and localRotation as public
		/// properties.
		/// </summary>
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1f, 1f, 1f);

		public Transform parent { get; internal set; }

		public int childCount => children.Count;

		internal Vector3 lossyScale => parent is null ? localScale : Mul (parent.lossyScale, localScale);

		static Vector3 Mul (Vector3 a, Vector3 b) => new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);

		static Vector3 Div (Vector3 a, Vector3 b) => new Vector3 (b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public Vector3 position {
			get => parent is null ? localPosition : parent.position + parent.rotation * Mul (parent.lossyScale, localPosition);
			set => localPosition = parent is null ? value : Div (parent.rotation.inverse * (value - parent.position), parent.lossyScale);
		}

		public Quaternion rotation {
			get => parent is null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent is null ? value : parent.rotation.inverse * value;
		}

		public Vector3 up => rotation * Vector3.up;

		public void SetPositionAndRotation (Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}

		/// <summary>With no scene authored, asking past the last child creates the missing ones.</summary>
		public Transform GetChild (int index)
		{
			while (children.Count <= index) new GameObject (name + "/" + children.Count).transform.SetParent (this);
			// Unity throws for an index past the last child rather than creating children.
			return children [index];
		}

		/// <summary>Keeps the world position and rotation.</summary>
		public void SetParent (Transform p)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			parent?.children.Remove (this);
			parent = p;
			p?.children.Add (this);
			SetPositionAndRotation (pos, rot);
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Rect rect;

		public void SetSizeWithCurrentAnchors (Axis axis, float size)
		{
			if (axis == Axis.Horizontal) rect.width = size; else rect.height = size;
		}
	}
}
