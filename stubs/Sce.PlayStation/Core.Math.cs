// Stand-in for the PSM SDK (Sce.PlayStation.Core math), written from the game's calls.
using System;

namespace Sce.PlayStation.Core
{
	public struct Vector2 : IEquatable<Vector2>
	{
		public float X, Y;
		public static readonly Vector2 Zero = new Vector2(0f, 0f);
		public static readonly Vector2 One = new Vector2(1f, 1f);
		public static readonly Vector2 UnitY = new Vector2(0f, 1f);

		public Vector2(float x, float y) { X = x; Y = y; }

		public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
		public float LengthSquared() { return X * X + Y * Y; }
		public Vector2 Normalize() { return this * (1f / Length()); }
		public float Dot(Vector2 v) { return X * v.X + Y * v.Y; }
		public Vector2 Perpendicular() { return new Vector2(-Y, X); }

		public static float Dot(Vector2 a, Vector2 b) { return a.Dot(b); }
		public static Vector2 Subtract(Vector2 a, Vector2 b) { return a - b; }
		public static float Distance(Vector2 a, Vector2 b) { return (b - a).Length(); }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
		public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.X * f, a.Y * f); }
		public static Vector2 operator *(float f, Vector2 a) { return a * f; }
		public static Vector2 operator /(Vector2 a, float f) { return new Vector2(a.X / f, a.Y / f); }
		public static bool operator ==(Vector2 a, Vector2 b) { return a.Equals(b); }
		public static bool operator !=(Vector2 a, Vector2 b) { return !a.Equals(b); }

		public bool Equals(Vector2 v) { return X == v.X && Y == v.Y; }
		public override bool Equals(object o) { return o is Vector2 && Equals((Vector2)o); }
		public override int GetHashCode() { return HashCode.Combine(X, Y); }
	}

	public struct Vector2i
	{
		public int X, Y;
		public Vector2i(int x, int y) { X = x; Y = y; }
	}

	public struct Vector3 : IEquatable<Vector3>
	{
		public float X, Y, Z;
		public static readonly Vector3 Zero = new Vector3(0f, 0f, 0f);

		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
		public Vector3(Vector2 xy, float z) { X = xy.X; Y = xy.Y; Z = z; }

		public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }
		public float LengthSquared() { return X * X + Y * Y + Z * Z; }
		public Vector3 Normalize() { return this * (1f / Length()); }
		public Vector3 Cross(Vector3 v) { return new Vector3(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X); }

		public static Vector3 Add(Vector3 a, Vector3 b) { return a + b; }
		public static Vector3 Subtract(Vector3 a, Vector3 b) { return a - b; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.X * f, a.Y * f, a.Z * f); }
		public static Vector3 operator *(float f, Vector3 a) { return a * f; }
		public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.X / f, a.Y / f, a.Z / f); }

		public bool Equals(Vector3 v) { return X == v.X && Y == v.Y && Z == v.Z; }
		public override bool Equals(object o) { return o is Vector3 && Equals((Vector3)o); }
		public override int GetHashCode() { return HashCode.Combine(X, Y, Z); }
	}

	public struct Vector4 : IEquatable<Vector4>
	{
		public float X, Y, Z, W;
		public static readonly Vector4 Zero = new Vector4(0f, 0f, 0f, 0f);
		public static readonly Vector4 One = new Vector4(1f, 1f, 1f, 1f);

		public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
		public Vector4(Vector3 xyz, float w) { X = xyz.X; Y = xyz.Y; Z = xyz.Z; W = w; }

		public float R { get { return X; } }
		public float G { get { return Y; } }
		public float B { get { return Z; } }
		public float A { get { return W; } }
		public Vector2 Xy { get { return new Vector2(X, Y); } }
		public Vector3 Xyz { get { return new Vector3(X, Y, Z); } }

		public static Vector4 Lerp(Vector4 a, Vector4 b, float t) { return a + (b - a) * t; }

		public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W); }
		public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }
		public static Vector4 operator *(Vector4 a, float f) { return new Vector4(a.X * f, a.Y * f, a.Z * f, a.W * f); }
		public static Vector4 operator *(float f, Vector4 a) { return a * f; }

		public bool Equals(Vector4 v) { return X == v.X && Y == v.Y && Z == v.Z && W == v.W; }
		public override bool Equals(object o) { return o is Vector4 && Equals((Vector4)o); }
		public override int GetHashCode() { return HashCode.Combine(X, Y, Z, W); }
	}

	// Column-major as in PSM: Mcr = column c, row r; vectors are columns, so (A*B)*v == A*(B*v).
	public struct Matrix4
	{
		public Vector4 ColumnX, ColumnY, ColumnZ, ColumnW;
		public static readonly Matrix4 Identity = new Matrix4(new Vector4(1, 0, 0, 0), new Vector4(0, 1, 0, 0), new Vector4(0, 0, 1, 0), new Vector4(0, 0, 0, 1));

		public Matrix4(Vector4 x, Vector4 y, Vector4 z, Vector4 w) { ColumnX = x; ColumnY = y; ColumnZ = z; ColumnW = w; }

		public static Matrix4 Translation(Vector3 t)
		{
			Matrix4 m = Identity;
			m.ColumnW = new Vector4(t, 1f);
			return m;
		}

		public static Matrix4 Scale(Vector3 s) { return Scale(s.X, s.Y, s.Z); }
		public static Matrix4 Scale(float x, float y, float z)
		{
			return new Matrix4(new Vector4(x, 0, 0, 0), new Vector4(0, y, 0, 0), new Vector4(0, 0, z, 0), new Vector4(0, 0, 0, 1));
		}

		public static Matrix4 RotationZ(float radian)
		{
			float c = (float)Math.Cos(radian), s = (float)Math.Sin(radian);
			return new Matrix4(new Vector4(c, s, 0, 0), new Vector4(-s, c, 0, 0), new Vector4(0, 0, 1, 0), new Vector4(0, 0, 0, 1));
		}

		public static Matrix4 Ortho(float left, float right, float bottom, float top, float near, float far)
		{
			return new Matrix4(new Vector4(2f / (right - left), 0, 0, 0), new Vector4(0, 2f / (top - bottom), 0, 0), new Vector4(0, 0, -2f / (far - near), 0),
				new Vector4(-(right + left) / (right - left), -(top + bottom) / (top - bottom), -(far + near) / (far - near), 1));
		}

		public Vector3 TransformPoint(Vector3 p) { return (this * new Vector4(p, 1f)).Xyz; }

		public static Vector4 operator *(Matrix4 m, Vector4 v)
		{
			return m.ColumnX * v.X + m.ColumnY * v.Y + m.ColumnZ * v.Z + m.ColumnW * v.W;
		}

		public static Matrix4 operator *(Matrix4 a, Matrix4 b)
		{
			return new Matrix4(a * b.ColumnX, a * b.ColumnY, a * b.ColumnZ, a * b.ColumnW);
		}
	}

	public static class FMath
	{
		public const float DegToRad = 0.0174532924f;
	}
}
