// Stands in for Unity's math types: a plain replacement with only the members that the scripts
// call. Left-handed, Y up, +Z forward; the quaternion algebra hands on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public static readonly Vector3 up = new Vector3(0, 1, 0);
		
		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) {}
		
		internal N.Vector3 n { get { return new N.Vector3(x, y, z); } }
		
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.n + b.n); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.n - b.n); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.n * d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).n.LengthSquared() < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return n.GetHashCode(); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
		
		public static float Distance(Vector3 a, Vector3 b) { return N.Vector3.Distance(a.n, b.n); }
		
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(N.Vector3.Lerp(a.n, b.n, Math.Clamp(t, 0f, 1f)));
		}
		
		/// <summary>
		/// Turns the direction by the angle between the two and blends the magnitude linearly.
		/// </summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			float lengthA = a.n.Length(), lengthB = b.n.Length();
			if(lengthA == 0 || lengthB == 0)
				return Lerp(a, b, t);
			N.Vector3 from = a.n / lengthA, to = b.n / lengthB;
			float cos = Math.Clamp(N.Vector3.Dot(from, to), -1f, 1f);
			N.Vector3 axis = N.Vector3.Cross(from, to);
			if(axis.LengthSquared() < 1e-12f)
			{
				if(cos > 0)
					return Lerp(a, b, t);
				axis = N.Vector3.Cross(from, Math.Abs(from.X) < 0.9f ? N.Vector3.UnitX : N.Vector3.UnitY);
			}
			N.Quaternion turn = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), MathF.Acos(cos) * t);
			return new Vector3(N.Vector3.Transform(from, turn) * (lengthA + (lengthB - lengthA) * t));
		}
	}
	
	public struct Quaternion
	{
		internal N.Quaternion q;
		internal static readonly Quaternion identity = new Quaternion(N.Quaternion.Identity);
		
		internal Quaternion(N.Quaternion q)
		{
			this.q = q;
		}
		
		/// <summary>
		/// Turns about Z, then X, then Y, by angles in degrees.
		/// </summary>
		public static Quaternion Euler(Vector3 e)
		{
			const float rad = MathF.PI / 180;
			return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(e.y * rad, e.x * rad, e.z * rad));
		}
		
		internal Vector3 Rotate(Vector3 v)
		{
			return new Vector3(N.Vector3.Transform(v.n, q));
		}
		
		/// <summary>
		/// Angles in degrees in [0, 360); straight up or down the roll is folded into the yaw.
		/// </summary>
		internal Vector3 eulerAngles
		{
			get
			{
				Vector3 f = Rotate(new Vector3(0, 0, 1)), r = Rotate(new Vector3(1, 0, 0)), u = Rotate(Vector3.up);
				Vector3 angles = Heading(f);
				if(f.x * f.x + f.z * f.z < 1e-12)
					angles.y = Degrees(-r.z, r.x);
				else
					angles.z = Degrees(r.y, u.y);
				return angles;
			}
		}
		
		/// <summary>
		/// The pitch and yaw that turn +Z toward the direction, with no roll.
		/// </summary>
		static Vector3 Heading(Vector3 f)
		{
			return new Vector3(Degrees(-f.y, Math.Sqrt(f.x * f.x + f.z * f.z)), Degrees(f.x, f.z), 0);
		}
		
		static float Degrees(double y, double x)
		{
			double a = Math.Round(Math.Atan2(y, x) * 180 / Math.PI, 4);
			return (float)((a + 360) % 360);
		}
		
		public static Quaternion LookRotation(Vector3 forward)
		{
			if(forward == Vector3.zero)
				return identity;
			return Euler(Heading(forward));
		}
		
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return new Quaternion(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0f, 1f)));
		}
	}
	
	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
		public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
	}
	
	public struct Rect
	{
		public float x, y, width, height;
		
		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
	
	public struct Color
	{
		public float r, g, b, a;
		public static readonly Color blue = new Color(0, 0, 1, 1);
		
		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}
}
