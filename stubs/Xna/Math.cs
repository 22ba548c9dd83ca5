// Stand-in for XNA Framework 3.1: the maths types that the game calls, computed for real by
// handing on to System.Numerics, whose matrices keep XNA's row-vector, right-handed conventions.
using System;
using Num = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public enum ContainmentType { Disjoint, Contains, Intersects }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(Math.PI * 2);
        public const float PiOver2 = (float)(Math.PI / 2);
        public const float PiOver4 = (float)(Math.PI / 4);
    }

    [Serializable]
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 operator -(Vector2 value1, Vector2 value2) { return new Vector2(value1.X - value2.X, value1.Y - value2.Y); }
        public static Vector2 operator /(Vector2 value, float divider) { return new Vector2(value.X / divider, value.Y / divider); }
    }

    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }

        public float Length()
        {
            return ((Num.Vector3)this).Length();
        }

        /// <summary>
        /// A zero vector becomes NaN, as it does in XNA.
        /// </summary>
        public void Normalize()
        {
            this /= Length();
        }

        public static float Distance(Vector3 value1, Vector3 value2)
        {
            return Num.Vector3.Distance(value1, value2);
        }

        public static float Dot(Vector3 vector1, Vector3 vector2)
        {
            return Num.Vector3.Dot(vector1, vector2);
        }

        public static Vector3 Transform(Vector3 position, Matrix matrix)
        {
            return Num.Vector3.Transform(position, matrix.Value);
        }

        public static Vector3 operator +(Vector3 value1, Vector3 value2) { return new Vector3(value1.X + value2.X, value1.Y + value2.Y, value1.Z + value2.Z); }
        public static Vector3 operator -(Vector3 value1, Vector3 value2) { return new Vector3(value1.X - value2.X, value1.Y - value2.Y, value1.Z - value2.Z); }
        public static Vector3 operator *(Vector3 value, float scaleFactor) { return new Vector3(value.X * scaleFactor, value.Y * scaleFactor, value.Z * scaleFactor); }
        public static Vector3 operator /(Vector3 value, float divider) { return new Vector3(value.X / divider, value.Y / divider, value.Z / divider); }
        public static bool operator ==(Vector3 value1, Vector3 value2) { return value1.Equals(value2); }
        public static bool operator !=(Vector3 value1, Vector3 value2) { return !value1.Equals(value2); }

        public bool Equals(Vector3 other) { return X == other.X && Y == other.Y && Z == other.Z; }
        public override bool Equals(object obj) { return obj is Vector3 && Equals((Vector3)obj); }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Z); }
        public override string ToString() { return string.Format("{{X:{0} Y:{1} Z:{2}}}", X, Y, Z); }

        public static implicit operator Num.Vector3(Vector3 value) { return new Num.Vector3(value.X, value.Y, value.Z); }
        public static implicit operator Vector3(Num.Vector3 value) { return new Vector3(value.X, value.Y, value.Z); }
    }

    /// <summary>
    /// Keeps its sixteen values inside a System.Numerics matrix that only this assembly can read,
    /// whereas XNA's Matrix exposes M11 to M44 as public fields.
    /// </summary>
    public struct Matrix
    {
        private Num.Matrix4x4 _value;

        private Matrix(Num.Matrix4x4 value)
        {
            _value = value;
        }

        internal Num.Matrix4x4 Value { get { return _value; } }

        public static Matrix Identity { get { return new Matrix(Num.Matrix4x4.Identity); } }

        public static Matrix CreateScale(float scale) { return new Matrix(Num.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateRotationX(float radians) { return new Matrix(Num.Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return new Matrix(Num.Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return new Matrix(Num.Matrix4x4.CreateRotationZ(radians)); }
        public static Matrix CreateTranslation(Vector3 position) { return new Matrix(Num.Matrix4x4.CreateTranslation(position)); }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return new Matrix(Num.Matrix4x4.CreateLookAt(cameraPosition, cameraTarget, cameraUpVector));
        }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return new Matrix(Num.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }

        public static Matrix operator *(Matrix matrix1, Matrix matrix2) { return new Matrix(matrix1._value * matrix2._value); }
    }

    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d)
        {
            Normal = normal;
            D = d;
        }
    }

    /// <summary>
    /// The six planes of a view-projection matrix, their normals facing out of the frustum.
    /// </summary>
    public class BoundingFrustum
    {
        private readonly Plane[] _planes;

        public BoundingFrustum(Matrix value)
        {
            Num.Matrix4x4 m = value.Value;
            // A point in view has clip coordinates with -w <= x <= w, -w <= y <= w and 0 <= z <= w;
            // each bound is a column sum that is not negative inside.
            _planes = new Plane[]
            {
                Outward(m.M14 + m.M11, m.M24 + m.M21, m.M34 + m.M31, m.M44 + m.M41),
                Outward(m.M14 - m.M11, m.M24 - m.M21, m.M34 - m.M31, m.M44 - m.M41),
                Outward(m.M14 + m.M12, m.M24 + m.M22, m.M34 + m.M32, m.M44 + m.M42),
                Outward(m.M14 - m.M12, m.M24 - m.M22, m.M34 - m.M32, m.M44 - m.M42),
                Outward(m.M13, m.M23, m.M33, m.M43),
                Outward(m.M14 - m.M13, m.M24 - m.M23, m.M34 - m.M33, m.M44 - m.M43),
            };
        }

        public ContainmentType Contains(Vector3 point)
        {
            foreach (Plane plane in _planes)
            {
                if (Vector3.Dot(plane.Normal, point) + plane.D > 0)
                {
                    return ContainmentType.Disjoint;
                }
            }
            return ContainmentType.Contains;
        }

        private static Plane Outward(float a, float b, float c, float d)
        {
            float length = new Num.Vector3(a, b, c).Length();
            return new Plane(new Vector3(-a / length, -b / length, -c / length), -d / length);
        }
    }
}
