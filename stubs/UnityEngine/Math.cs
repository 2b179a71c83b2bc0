// Part of the plain stand-in for the Unity engine (Unity isn't on these machines).
// This file: value types and math — Vector2, Vector3, Quaternion, Color, Rect, Bounds, Ray, RaycastHit, Mathf, Random.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float _x, float _y) { x = _x; y = _y; }

		public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }
		public static Vector2 operator /(Vector2 _a, float _d) { return new Vector2(_a.x / _d, _a.y / _d); }
		/// <summary>
		/// The comparison is exact here, unlike Unity, where Vector2 equality also accepts vectors
		/// that differ by a tiny amount.
		/// </summary>
		public static bool operator ==(Vector2 _a, Vector2 _b) { return _a.x == _b.x && _a.y == _b.y; }
		public static bool operator !=(Vector2 _a, Vector2 _b) { return !(_a == _b); }
		public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
		public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0); }
		public override bool Equals(object _o) { return _o is Vector2 && this == (Vector2)_o; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float _x, float _y) { x = _x; y = _y; z = 0; }
		public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		internal static Vector3 one { get { return new Vector3(1, 1, 1); } }
		internal float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
		public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
		public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
		public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
		public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }
		public static bool operator ==(Vector3 _a, Vector3 _b) { return (_a - _b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 _a, Vector3 _b) { return !(_a == _b); }
		internal static Vector3 Scale(Vector3 _a, Vector3 _b) { return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z); }
		public static float Distance(Vector3 _a, Vector3 _b) { return (_a - _b).magnitude; }
		public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) { _t = Math.Max(0f, Math.Min(1f, _t)); return _a + (_b - _a) * _t; }

		// Unity's critically damped spring (Game Programming Gems 4), per axis
		public static Vector3 SmoothDamp(Vector3 _current, Vector3 _target, ref Vector3 _currentVelocity, float _smoothTime)
		{
			float dt = Time.deltaTime;
			float st = Math.Max(0.0001f, _smoothTime);
			float omega = 2f / st;
			float x = omega * dt;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			Vector3 change = _current - _target;
			Vector3 temp = (_currentVelocity + change * omega) * dt;
			_currentVelocity = (_currentVelocity - temp * omega) * exp;
			Vector3 output = _target + (change + temp) * exp;
			// don't overshoot
			Vector3 toTarget = _target - _current;
			Vector3 toOut = output - _target;
			if (toTarget.x * toOut.x + toTarget.y * toOut.y + toTarget.z * toOut.z > 0)
			{
				output = _target;
				_currentVelocity = (output - _target) / Math.Max(dt, 1e-6f);
			}
			return output;
		}

		public override bool Equals(object _o) { return _o is Vector3 && this == (Vector3)_o; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }

		internal static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Unity order: Z, then X, then Y
		public static Quaternion Euler(float _x, float _y, float _z)
		{
			return Axis(0, 1, 0, _y) * Axis(1, 0, 0, _x) * Axis(0, 0, 1, _z);
		}
		public static Quaternion Euler(Vector3 _euler) { return Euler(_euler.x, _euler.y, _euler.z); }

		static Quaternion Axis(float _ax, float _ay, float _az, float _deg)
		{
			double r = _deg * Math.PI / 360.0;
			float s = (float)Math.Sin(r);
			return new Quaternion(_ax * s, _ay * s, _az * s, (float)Math.Cos(r));
		}

		internal static Quaternion Inverse(Quaternion _q) { return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w); }

		public static Quaternion operator *(Quaternion _a, Quaternion _b)
		{
			return new Quaternion(
				_a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
				_a.w * _b.y + _a.y * _b.w + _a.z * _b.x - _a.x * _b.z,
				_a.w * _b.z + _a.z * _b.w + _a.x * _b.y - _a.y * _b.x,
				_a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
		}
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float _r, float _g, float _b, float _a) { r = _r; g = _g; b = _b; a = _a; }
		public Color(float _r, float _g, float _b) { r = _r; g = _g; b = _b; a = 1; }

		public static Color white { get { return new Color(1, 1, 1, 1); } }

		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }

		internal float xMin { get { return x; } }
		internal float yMin { get { return y; } }
		internal float xMax { get { return x + width; } }
		internal float yMax { get { return y + height; } }

		public bool Contains(Vector2 _point)
		{
			return _point.x >= xMin && _point.x < xMax && _point.y >= yMin && _point.y < yMax;
		}
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Bounds
	{
		Vector3 m_center, m_extents;

		public Bounds(Vector3 _center, Vector3 _size) { m_center = _center; m_extents = _size / 2f; }

		public Vector3 center { get { return m_center; } }
		public Vector3 extents { get { return m_extents; } }
		public Vector3 size { get { return m_extents * 2f; } }
		public Vector3 max { get { return m_center + m_extents; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 _origin, Vector3 _direction) { origin = _origin; direction = _direction; }
	}

	public struct RaycastHit
	{
		/// <summary>
		/// The collider is always null in this stub, unlike Unity, where it gives the collider that
		/// the ray hit.
		/// </summary>
		public Collider collider { get { return null; } }
	}

	public static class Mathf
	{
		public static float Abs(float _f) { return Math.Abs(_f); }
		public static float Floor(float _f) { return (float)Math.Floor(_f); }
		public static int FloorToInt(float _f) { return (int)Math.Floor(_f); }
	}

	public static class Random
	{
		static System.Random s_random = new System.Random();

		// float: inclusive of both ends
		public static float Range(float _min, float _max) { return _min + (float)s_random.NextDouble() * (_max - _min); }
		// int: max exclusive (returns min when max <= min)
		public static int Range(int _min, int _max) { return _max <= _min ? _min : s_random.Next(_min, _max); }
	}
}
