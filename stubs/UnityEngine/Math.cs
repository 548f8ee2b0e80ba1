// Stand-in of the Unity engine API: math value types (Vector2/3, Quaternion, Mathf, Color, Color32, Rect, Random).
using System;
namespace UnityEngine {
public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	/// <summary>
	/// Vector2 has no magnitude, normalized or Dot here, though Unity's Vector2 has them.
	/// </summary>
	public float sqrMagnitude => x * x + y * y;
	public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	public static Vector2 operator *(float d, Vector2 a) => a * d;
	public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
	public override int GetHashCode() => HashCode.Combine(x, y);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	public override string ToString() => $"({x:F1}, {y:F1})";
}
public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public static Vector3 back => new Vector3(0, 0, -1);
	public float this[int i] { get => i == 0 ? x : i == 1 ? y : z; set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; } }
	public float sqrMagnitude => x * x + y * y + z * z;
	public float magnitude => (float)Math.Sqrt(sqrMagnitude);
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
	public override int GetHashCode() => HashCode.Combine(x, y, z);
	public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}
public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	/// <summary>
	/// Unity's Quaternion also offers Angle, RotateTowards and FromToRotation, which are absent
	/// here.
	/// </summary>
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		var u = new Vector3(q.x, q.y, q.z);
		var t = 2f * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}
	public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
	public override bool Equals(object o) => o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
	public override int GetHashCode() => HashCode.Combine(x, y, z, w);
	public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	internal Quaternion Norm() {
		float m = (float)Math.Sqrt(Dot(this, this));
		return m < 1e-6f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
	}
	public static Quaternion Inverse(Quaternion q) { float n = Dot(q, q); return n < 1e-12f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n); }
	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		axis = axis.normalized; float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
	}
	// Unity order: rotate about Z, then X, then Y.
	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	public Vector3 eulerAngles {
		get {
			var q = Norm();
			float m12 = 2 * (q.y * q.z - q.w * q.x), sx = Mathf.Clamp(-m12, -1, 1), ex, ey, ez;
			ex = (float)Math.Asin(sx);
			if (Math.Abs(sx) < 0.99999f) {
				ey = (float)Math.Atan2(2 * (q.x * q.z + q.w * q.y), 1 - 2 * (q.x * q.x + q.y * q.y));
				ez = (float)Math.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z));
			} else {
				ey = (float)Math.Atan2(-2 * (q.x * q.z - q.w * q.y), 1 - 2 * (q.y * q.y + q.z * q.z));
				ez = 0;
			}
			return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
		}
		set { this = Euler(value); }
	}
	static float Wrap(float a) { a %= 360; if (a <= 0) a += 360; return a >= 359.9999f ? 0 : a; }
	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
		var f = forward.normalized;
		// A zero forward silently gives identity; Unity also returns identity but logs a message
		// about the zero viewing vector.
		if (f.sqrMagnitude < 1e-10f) return identity;
		var r = Vector3.Cross(up, f);
		if (r.sqrMagnitude < 1e-10f) r = Vector3.Cross(Math.Abs(f.y) < 0.9f ? Vector3.up : Vector3.forward, f);
		r = r.normalized; var u = Vector3.Cross(f, r);
		float m00 = r.x, m11 = u.y, m22 = f.z, t = m00 + m11 + m22, s;
		if (t > 0) { s = (float)Math.Sqrt(t + 1) * 2; return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s); }
		if (m00 > m11 && m00 > m22) { s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2; return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
		if (m11 > m22) { s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2; return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s); }
		s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2; return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
	}
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t); if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
		return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).Norm();
	}
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t); a = a.Norm(); b = b.Norm(); float d = Dot(a, b);
		if (d < 0) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
		if (d > 0.9995f) return Lerp(a, b, t);
		double th = Math.Acos(d), s = Math.Sin(th); float wa = (float)(Math.Sin((1 - t) * th) / s), wb = (float)(Math.Sin(t * th) / s);
		return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
	}
	public override string ToString() => $"({x:F5}, {y:F5}, {z:F5}, {w:F5})";
}
public static class Mathf {
	/// <summary>
	/// Unity's Mathf also has Sqrt, MoveTowards, Approximately and SmoothDamp, which this one
	/// lacks.
	/// </summary>
	public const float PI = (float)Math.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI, Infinity = float.PositiveInfinity;
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Abs(float v) => Math.Abs(v);
	public static int Abs(int v) => Math.Abs(v);
	public static float Sin(float v) => (float)Math.Sin(v);
	public static float Cos(float v) => (float)Math.Cos(v);
	public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
	public static float Pow(float v, float p) => (float)Math.Pow(v, p);
	public static float Min(float a, float b) => a < b ? a : b;
	public static float Max(float a, float b) => a > b ? a : b;
	public static int Min(int a, int b) => a < b ? a : b;
	public static int Max(int a, int b) => a > b ? a : b;
	public static float Round(float v) => (float)Math.Round(v);
	public static int RoundToInt(float v) => (int)Math.Round(v);
	public static float Repeat(float t, float len) => Clamp(t - (float)Math.Floor(t / len) * len, 0, len);
	public static float DeltaAngle(float a, float b) { float d = Repeat(b - a, 360); return d > 180 ? d - 360 : d; }
	static readonly int[] perm = MakePerm();
	static int[] MakePerm() {
		var r = new System.Random(1234); var p = new int[512];
		for (int i = 0; i < 256; i++) p[i] = i;
		for (int i = 255; i > 0; i--) { int j = r.Next(i + 1); (p[i], p[j]) = (p[j], p[i]); }
		for (int i = 0; i < 256; i++) p[256 + i] = p[i];
		return p;
	}
	static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
	static float Grad(int h, float x, float y) { h &= 7; float u = h < 4 ? x : y, v = h < 4 ? y : x; return ((h & 1) != 0 ? -u : u) + ((h & 2) != 0 ? -2f * v : 2f * v); }
	// 2D gradient noise in about 0..1.
	public static float PerlinNoise(float x, float y) {
		float fx = (float)Math.Floor(x), fy = (float)Math.Floor(y);
		int X = (int)fx & 255, Y = (int)fy & 255; x -= fx; y -= fy;
		float u = Fade(x), v = Fade(y);
		int a = perm[X] + Y, b = perm[X + 1] + Y;
		float n = Lerp(Lerp(Grad(perm[a], x, y), Grad(perm[b], x - 1, y), u),
			Lerp(Grad(perm[a + 1], x, y - 1), Grad(perm[b + 1], x - 1, y - 1), u), v);
		// The result is clamped to 0..1, though Unity's noise may stray slightly outside that
		// range. Because this uses its own permutation, values need not equal Unity's, and every
		// integer point gives exactly 0.5.
		return Clamp01(0.5f + n * 0.5f);
	}
}
public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color white => new Color(1, 1, 1);
	public static Color black => new Color(0, 0, 0);
	public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t); }
	public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);
	/// <summary>
	/// Sums the absolute channel differences and tests them against 1e-5, which is stricter than
	/// Unity, where the length of the difference is compared.
	/// </summary>
	public static bool operator ==(Color c, Color d) => Math.Abs(c.r - d.r) + Math.Abs(c.g - d.g) + Math.Abs(c.b - d.b) + Math.Abs(c.a - d.a) < 1e-5f;
	public static bool operator !=(Color c, Color d) => !(c == d);
	/// <summary>
	/// Equals uses the same tolerance, whereas Unity's Equals compares channels exactly.
	/// </summary>
	public override bool Equals(object o) => o is Color c && this == c;
	public override int GetHashCode() => HashCode.Combine(r, g, b, a);
	public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
}
public struct Color32 {
	public byte r, g, b, a;
	public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
}
public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
}
public static class Random {
	static System.Random rng = new System.Random();
	/// <summary>
	/// Built on System.Random, so a given seed yields a different sequence from Unity's for the
	/// same seed.
	/// </summary>
	public static void InitState(int seed) { rng = new System.Random(seed); }
	/// <summary>
	/// Never returns 1 here, whereas Unity's value and float Range include their upper end.
	/// </summary>
	public static float value => (float)rng.NextDouble();
	public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	public static Vector3 onUnitSphere {
		get {
			// Uniform point on the sphere: z uniform in [-1,1], angle uniform.
			float z = Range(-1f, 1f), t = Range(0f, 2 * Mathf.PI), r = (float)Math.Sqrt(1 - z * z);
			return new Vector3(r * (float)Math.Cos(t), r * (float)Math.Sin(t), z);
		}
	}
}
}
