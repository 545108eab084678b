// Stand-in for the PSM SDK (Sce.PlayStation.Core): the math types the game calls, doing real math.
using System;

namespace Sce.PlayStation.Core
{
	/// <summary>
	/// Holds the math types the game uses: a float Vector2 with length, distance and scaling,
	/// integer and four-float vectors, bounds, an orthographic Matrix4 and float wrappers over
	/// System.Math.
	/// </summary>
	public struct Vector2
	{
		public float X, Y;

		public Vector2(float x, float y) {
			X = x;
			Y = y;
		}

		public float Length() {
			return (float)Math.Sqrt(X * X + Y * Y);
		}

		public Vector2 Normalize() {
			return this * (1f / Length());
		}

		public float Distance(Vector2 v) {
			return (this - v).Length();
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) {
			return new Vector2(a.X + b.X, a.Y + b.Y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) {
			return new Vector2(a.X - b.X, a.Y - b.Y);
		}

		public static Vector2 operator *(Vector2 a, float s) {
			return new Vector2(a.X * s, a.Y * s);
		}
	}

	public struct Vector2i
	{
		public int X, Y;

		public Vector2i(int x, int y) {
			X = x;
			Y = y;
		}
	}

	public struct Vector4
	{
		public float X, Y, Z, W;

		public static readonly Vector4 One = new Vector4(1, 1, 1, 1);

		public Vector4(float x, float y, float z, float w) {
			X = x;
			Y = y;
			Z = z;
			W = w;
		}
	}

	public struct Bounds2
	{
		public Vector2 Min, Max;

		public Bounds2(Vector2 min, Vector2 max) {
			Min = min;
			Max = max;
		}
	}

	/// <summary>
	/// Column-major 4x4 matrix; M[c * 4 + r] is row r of column c.
	/// </summary>
	public struct Matrix4
	{
		public float[] M;

		/// <summary>
		/// Maps the box (left..right, bottom..top, near..far) onto the -1..1 cube.
		/// </summary>
		public static Matrix4 Ortho(float left, float right, float bottom, float top, float near, float far) {
			var m = new Matrix4 { M = new float[16] };
			m.M[0] = 2 / (right - left);
			m.M[5] = 2 / (top - bottom);
			m.M[10] = -2 / (far - near);
			m.M[12] = -(right + left) / (right - left);
			m.M[13] = -(top + bottom) / (top - bottom);
			m.M[14] = -(far + near) / (far - near);
			m.M[15] = 1;
			return m;
		}
	}

	public static class FMath
	{
		public static float Sin(float x) {
			return (float)Math.Sin(x);
		}

		public static float Cos(float x) {
			return (float)Math.Cos(x);
		}

		public static float Abs(float x) {
			return Math.Abs(x);
		}
	}
}
