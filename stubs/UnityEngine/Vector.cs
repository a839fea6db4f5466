// Stand-in for the engine's Vector2 and Vector3: only the members that src/, the tests and the
// example call. Left-handed conventions: +x right, +y up, +z forward; angles in degrees.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => (float)Math.Sqrt(SqrMagnitude(this));

        /// <summary>Unit vector, or zero for a vector too short to normalize.</summary>
        public Vector3 normalized => Normalize(this);

        public static Vector3 Normalize(Vector3 v)
        {
            float length = v.magnitude;
            return length > 1e-5f ? v / length : zero;
        }

        public static float SqrMagnitude(Vector3 v) => Dot(v, v);

        public static float Dot(Vector3 a, Vector3 b) => System.Numerics.Vector3.Dot(a.ToNumerics(), b.ToNumerics());

        public static Vector3 Cross(Vector3 a, Vector3 b) => From(System.Numerics.Vector3.Cross(a.ToNumerics(), b.ToNumerics()));

        /// <summary>Projection onto normal; a zero normal gives zero.</summary>
        public static Vector3 Project(Vector3 vector, Vector3 normal)
        {
            float sqr = SqrMagnitude(normal);
            return sqr < float.Epsilon ? zero : normal * (Dot(vector, normal) / sqr);
        }

        /// <summary>Unsigned angle in degrees, 0..180; 0 when either vector is zero.</summary>
        internal static float Angle(Vector3 from, Vector3 to)
        {
            // This method is internal here, while Unity's Vector3.Angle is public, so code outside
            // this assembly cannot call it.
            float lengths = (float)Math.Sqrt(SqrMagnitude(from) * SqrMagnitude(to));
            if (lengths < 1e-15f) return 0;
            return (float)(Math.Acos(Math.Clamp(Dot(from, to) / lengths, -1f, 1f)) * Mathf.Rad2Deg);
        }

        /// <summary>Angle in degrees, -180..180, positive where it turns about axis as AngleAxis does.</summary>
        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
        {
            float angle = Angle(from, to);
            return Dot(axis, Cross(from, to)) < 0 ? -angle : angle;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        /// <summary>Exact, component by component.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        /// <summary>
        /// Unity's == and != count two vectors as equal when the squared length of their difference
        /// is below 1e-10. Here the test is exact, so vectors a rounding error apart are unequal
        /// here but equal in Unity.
        /// </summary>
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

        internal System.Numerics.Vector3 ToNumerics() => new System.Numerics.Vector3(x, y, z);
        internal static Vector3 From(System.Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }
}
