// Stand-in for Unity's engine (UnityEngine): the vector, rotation, colour and number types that the game uses.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public float magnitude => (float)Math.Sqrt (x * x + y * y);

		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2 (a.x - b.x, a.y - b.y);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0f);

		/// <summary>The angle in degrees from one vector to the other, positive counter-clockwise.</summary>
		public static float SignedAngle (Vector2 from, Vector2 to)
		{
			return (float)(Math.Atan2 (from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180.0 / Math.PI);
		}

	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3 (float x, float y) : this (x, y, 0f) { }

		public static Vector3 up => new Vector3 (0f, 1f, 0f);

		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);

		public void Scale (Vector3 s) { x *= s.x; y *= s.y; z *= s.z; }

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);

	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion (0f, 0f, 0f, 1f);

		static Quaternion Axis (float degrees, float ax, float ay, float az)
		{
			double h = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin (h);
			return new Quaternion (ax * s, ay * s, az * s, (float)Math.Cos (h));
		}

		/// <summary>Rotates about z, then x, then y, as the engine does.</summary>
		public static Quaternion Euler (float x, float y, float z) => Axis (y, 0, 1, 0) * Axis (x, 1, 0, 0) * Axis (z, 0, 0, 1);
		public static Quaternion Euler (Vector3 e) => Euler (e.x, e.y, e.z);

		internal Quaternion inverse => new Quaternion (-x, -y, -z, w);

		public Vector3 eulerAngles {
			get {
				Vector3 r0 = this * new Vector3 (1, 0, 0), r1 = this * new Vector3 (0, 1, 0), r2 = this * new Vector3 (0, 0, 1);
				// Matrix entries m[row][column]; column j is the image of axis j.
				double ax = Math.Asin (Math.Clamp (-r2.y, -1f, 1f));
				double ay = Math.Atan2 (r2.x, r2.z);
				double az = Math.Atan2 (r0.y, r1.y);
				return new Vector3 (Wrap (ax), Wrap (ay), Wrap (az));
			}
		}

		static float Wrap (double radians)
		{
			double d = radians * 180.0 / Math.PI % 360.0;
			return (float)(d < 0 ? d + 360.0 : d);
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion (v.x, v.y, v.z, 0f) * q.inverse;
			return new Vector3 (r.x, r.y, r.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color (float r, float g, float b) : this (r, g, b, 1f) { }

		public static Color white => new Color (1f, 1f, 1f, 1f);

		/// <summary>Hue outside 0..1 wraps round the colour circle.</summary>
		public static Color HSVToRGB (float H, float S, float V)
		{
			float h = (H - (float)Math.Floor (H)) * 6f;
			int sector = (int)h % 6;
			float f = h - (float)Math.Floor (h);
			float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
			switch (sector) {
			case 0: return new Color (V, t, p);
			case 1: return new Color (q, V, p);
			case 2: return new Color (p, V, t);
			case 3: return new Color (p, q, V);
			case 4: return new Color (t, p, V);
			default: return new Color (V, p, q);
			}
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Abs (float f) => Math.Abs (f);
		public static float Pow (float f, float p) => (float)Math.Pow (f, p);
		public static float Sqrt (float f) => (float)Math.Sqrt (f);
		public static int FloorToInt (float f) => (int)Math.Floor (f);
		public static int Max (int a, int b) => Math.Max (a, b);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp (t, 0f, 1f);
	}

	public static class Random
	{
		static System.Random source = new System.Random ();

		/// <summary>The maximum is excluded.</summary>
		public static int Range (int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : source.Next (minInclusive, maxExclusive);

		/// <summary>Both ends are included.</summary>
		public static float Range (float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (float)(source.Next (0, 1 << 24) / (double)((1 << 24) - 1));
	}

	/// <summary>
	/// The header text is discarded in this stub, while Unity keeps it in the attribute's header
	/// field.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header) { }
	}
}
