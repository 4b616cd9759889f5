// Stand-in for UnityEngine.Vector2, Vector3, Vector4, Quaternion (Euler angles only), Matrix4x4 (a value, no math),
// Rect, Bounds, Ray, RaycastHit and Physics.RaycastAll (2D hit test of colliders' bounds).
using System;
using System.Collections.Generic;
using UnityEngine.Host;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static Vector2 Lerp(Vector2 from, Vector2 to, float t) {
			t = Mathf.Clamp01(t);
			return new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 lhs, Vector2 rhs) { var d = lhs - rhs; return d.x * d.x + d.y * d.y < 9.99999944E-11f; }
		public static bool operator !=(Vector2 lhs, Vector2 rhs) { return !(lhs == rhs); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

		public override bool Equals(object other) { return other is Vector2 v && x == v.x && y == v.y; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")"; }
	}

	/// <summary>
	/// Unlike Unity's Vector3, this one has no == or != operators, so comparing two of them with ==
	/// does not compile here, and its magnitude is internal instead of public.
	/// </summary>
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		internal float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public void Normalize() {
			var m = magnitude;
			this = m > 1E-05f ? this * (1f / m) : zero;
		}
		public static Vector3 Cross(Vector3 lhs, Vector3 rhs) {
			return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		}
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 from, Vector3 to, float t) {
			t = Mathf.Clamp01(t);
			return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
		}
		// Spherical interpolation: the direction turns at a steady rate, the length goes linearly.
		public static Vector3 Slerp(Vector3 from, Vector3 to, float t) {
			t = Mathf.Clamp01(t);
			float la = from.magnitude, lb = to.magnitude;
			if (la < 1E-05f || lb < 1E-05f) return Lerp(from, to, t);
			var a = from * (1f / la); var b = to * (1f / lb);
			double dot = Math.Max(-1.0, Math.Min(1.0, a.x * b.x + a.y * b.y + a.z * b.z));
			double omega = Math.Acos(dot);
			if (omega < 1E-05) return Lerp(from, to, t);
			double s = Math.Sin(omega);
			var dir = a * (float)(Math.Sin((1 - t) * omega) / s) + b * (float)(Math.Sin(t * omega) / s);
			return dir * (la + (lb - la) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
	}

	public struct Vector4 {
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	// Rotations are kept as Euler angles (degrees); nothing composes them.
	public struct Quaternion {
		internal Vector3 euler;
		public Vector3 eulerAngles { get { return Normalize(euler); } set { euler = value; } }
		internal static Vector3 Normalize(Vector3 e) { return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)); }
		static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
	}

	public struct Matrix4x4 { }

	public struct Rect {
		float left_, top_, width_, height_;
		public Rect(float left, float top, float width, float height) { left_ = left; top_ = top; width_ = width; height_ = height; }
		public float x { get { return left_; } set { left_ = value; } }
		public float y { get { return top_; } set { top_ = value; } }
		public float width { get { return width_; } set { width_ = value; } }
		public float height { get { return height_; } set { height_ = value; } }
		public float left { get { return left_; } }
		public float xMin { get { return left_; } set { width_ += left_ - value; left_ = value; } }
		public float yMin { get { return top_; } set { height_ += top_ - value; top_ = value; } }
		public bool Contains(Vector3 point) {
			return point.x >= left_ && point.x < left_ + width_ && point.y >= top_ && point.y < top_ + height_;
		}
	}

	public struct Bounds {
		Vector3 center_, extents_;
		/// <summary>
		/// This constructor is internal in this stub, while Unity's Bounds(center, size)
		/// constructor is public.
		/// </summary>
		internal Bounds(Vector3 center, Vector3 size) { center_ = center; extents_ = size * 0.5f; }
		public Vector3 center { get { return center_; } set { center_ = value; } }
		public Vector3 extents { get { return extents_; } set { extents_ = value; } }
		public Vector3 min { get { return center_ - extents_; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center_ + extents_; } set { SetMinMax(min, value); } }
		void SetMinMax(Vector3 min, Vector3 max) { extents_ = (max - min) * 0.5f; center_ = min + extents_; }
	}

	public struct Ray {
		internal Vector3 origin, direction;
		/// <summary>
		/// Unity's Ray constructor normalizes the direction; this one stores it as given, and it
		/// keeps origin and direction as internal fields instead of public properties.
		/// </summary>
		internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		internal Collider hitCollider;
		/// <summary>
		/// This field is internal in this stub, while Unity's RaycastHit.distance is public.
		/// </summary>
		internal float distance;
		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
	}

	public sealed class Physics {
		// Cameras map 1:1, so a ray from the screen is a point in the xy plane: every enabled collider of an active object
		// whose bounds hold that point is hit, nearest (smallest z) first.
		public static RaycastHit[] RaycastAll(Ray ray) {
			var hits = new List<RaycastHit>();
			foreach (var go in Engine.objects) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.components) {
					if (!(c is Collider col) || c.destroyed || !col.enabled) continue;
					var b = col.bounds;
					if (Math.Abs(ray.origin.x - b.center.x) <= b.extents.x && Math.Abs(ray.origin.y - b.center.y) <= b.extents.y)
						hits.Add(new RaycastHit { hitCollider = col, distance = b.center.z - b.extents.z - ray.origin.z });
				}
			}
			// Unity does not promise any order for RaycastAll results, but this stub sorts them by
			// distance, nearest first.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}
}
