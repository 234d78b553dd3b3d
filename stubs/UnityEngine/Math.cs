// Stand-in for the Unity engine's math types (Vector2, Vector3, Vector4, Quaternion, Matrix4x4, Rect,
// Color, Mathf): all computed for real, with System.Numerics doing the quaternion and matrix work.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		/// <summary>
		/// Prints at most three decimals and drops trailing zeros, whereas Unity prints a fixed
		/// number of decimals for each component.
		/// </summary>
		public override string ToString() { return string.Format("({0:0.###}, {1:0.###})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public void Normalize() { this = normalized; }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0); }

		internal N.Vector3 Num { get { return new N.Vector3(x, y, z); } }
		internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

		/// <summary>
		/// Uses the same format as Vector2, so it also differs from Unity's fixed-decimal output.
		/// </summary>
		public override string ToString() { return string.Format("({0:0.###}, {1:0.###}, {2:0.###})", x, y, z); }
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static float Dot(Vector4 a, Vector4 b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }

		/// <summary>
		/// Also drops trailing zeros, unlike Unity's fixed-decimal Vector4 output.
		/// </summary>
		public override string ToString() { return string.Format("({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", x, y, z, w); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		internal N.Quaternion Num { get { return new N.Quaternion(x, y, z, w); } }
		static Quaternion From(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			return From(N.Quaternion.CreateFromAxisAngle(axis.normalized.Num, angle * Mathf.Deg2Rad));
		}

		// The engine turns about z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public static Quaternion Inverse(Quaternion q) { return From(N.Quaternion.Inverse(q.Num)); }

		// Turns +z to forward and +y as near as it can to up.
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			// A zero forward vector normalizes to NaN components here, whereas Unity logs a
			// message and returns the identity rotation.
			N.Vector3 z = N.Vector3.Normalize(forward.Num);
			N.Vector3 x = N.Vector3.Normalize(N.Vector3.Cross(up.Num, z));
			N.Vector3 y = N.Vector3.Cross(z, x);
			var m = new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1);
			return From(N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(m)));
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		// Within 0..360 each, read back in the same z, x, y order that Euler builds.
		public Vector3 eulerAngles
		{
			get
			{
				Vector3 r = this * new Vector3(1, 0, 0), u = this * Vector3.up, f = this * Vector3.forward;
				float ex = (float)Math.Asin(Mathf.Clamp(-f.y, -1, 1));
				float ey = (float)Math.Atan2(f.x, f.z), ez = (float)Math.Atan2(r.y, u.y);
				if (Math.Abs(f.y) > 0.9999f)
				{
					ey = (float)Math.Atan2(-r.z, r.x);
					ez = 0;
				}
				return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
			}
			set { this = Euler(value); }
		}

		static float Wrap(float radians)
		{
			float d = radians * Mathf.Rad2Deg % 360;
			return (d < 0 ? d + 360 : d) + 0f; // + 0 turns -0 into 0
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) { return From(a.Num * b.Num); }
		public static Vector3 operator *(Quaternion q, Vector3 v) { return Vector3.From(N.Vector3.Transform(v.Num, q.Num)); }
	}

	// Stored as the engine does, column-major: m[row + 4 x column].
	public struct Matrix4x4
	{
		N.Matrix4x4 m; // m[row, column] in the usual sense

		public float this[int index]
		{
			get { return m[index % 4, index / 4]; }
			set { m[index % 4, index / 4] = value; }
		}

		public float this[int row, int column]
		{
			get { return m[row, column]; }
			set { m[row, column] = value; }
		}

		public Matrix4x4 inverse
		{
			get
			{
				N.Matrix4x4 i;
				N.Matrix4x4.Invert(m, out i);
				return new Matrix4x4 { m = i };
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) { return new Matrix4x4 { m = a.m * b.m }; }

		public static Vector4 operator *(Matrix4x4 a, Vector4 v)
		{
			var r = new float[4];
			for (int i = 0; i < 4; i++)
				r[i] = a[i, 0] * v.x + a[i, 1] * v.y + a[i, 2] * v.z + a[i, 3] * v.w;
			return new Vector4(r[0], r[1], r[2], r[3]);
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector4 r = this * new Vector4(p.x, p.y, p.z, 1);
			return new Vector3(r.x / r.w, r.y / r.w, r.z / r.w);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			Vector4 r = this * (Vector4)v;
			return new Vector3(r.x, r.y, r.z);
		}

		// Rotation, then translation; no scale.
		internal static Matrix4x4 Pose(Vector3 position, Quaternion rotation)
		{
			var r = new Matrix4x4 { m = N.Matrix4x4.Transpose(N.Matrix4x4.CreateFromQuaternion(rotation.Num)) };
			r[0, 3] = position.x;
			r[1, 3] = position.y;
			r[2, 3] = position.z;
			return r;
		}

		internal static Matrix4x4 Scale(Vector3 s) { return new Matrix4x4 { m = N.Matrix4x4.CreateScale(s.Num) }; }

		// The engine's perspective projection: the camera looks down -z, clip-space z runs -w..w.
		internal static Matrix4x4 Perspective(float fov, float aspect, float near, float far)
		{
			float f = 1 / (float)Math.Tan(fov * Mathf.Deg2Rad / 2);
			var r = new Matrix4x4();
			r[0, 0] = f / aspect;
			r[1, 1] = f;
			r[2, 2] = -(far + near) / (far - near);
			r[2, 3] = -2 * far * near / (far - near);
			r[3, 2] = -1;
			return r;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public bool Contains(Vector3 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }

		/// <summary>
		/// Prints "(x, y, width x height)" with at most one decimal, whereas Unity prints labelled
		/// fields in the form "(x:…, y:…, width:…, height:…)".
		/// </summary>
		public override string ToString() { return string.Format("({0:0.#}, {1:0.#}, {2:0.#} x {3:0.#})", x, y, width, height); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		/// <summary>
		/// Drops trailing zeros, whereas Unity prints each channel with three fixed decimals.
		/// </summary>
		public override string ToString() { return string.Format("RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180;
		public const float Rad2Deg = 180 / PI;

		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	}
}
