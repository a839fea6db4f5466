// Stand-in for the engine's Quaternion: only the members that src/, the tests and the example call.
// Left-handed conventions; AngleAxis and ToAngleAxis take degrees. System.Numerics does the algebra.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static float Dot(Quaternion a, Quaternion b) => System.Numerics.Quaternion.Dot(a.ToNumerics(), b.ToNumerics());

        public static Quaternion Inverse(Quaternion q) => From(System.Numerics.Quaternion.Inverse(q.ToNumerics()));

        /// <summary>Turn of angle degrees about axis; a zero axis gives identity.</summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            if (axis == Vector3.zero) return identity;
            return From(System.Numerics.Quaternion.CreateFromAxisAngle(axis.normalized.ToNumerics(), angle * Mathf.Deg2Rad));
        }

        /// <summary>
        /// angle = 2·acos(w) in degrees, 0..360, and axis = (x, y, z) / sin(angle / 2), so q and -q
        /// give the same turn about opposite axes; without a turn the axis is +x.
        /// </summary>
        public void ToAngleAxis(out float angle, out Vector3 axis)
        {
            var q = System.Numerics.Quaternion.Normalize(ToNumerics());
            angle = (float)(2 * Math.Acos(Math.Clamp(q.W, -1f, 1f)) * Mathf.Rad2Deg);
            float sin = (float)Math.Sqrt(1 - Math.Min(1f, q.W * q.W));
            axis = sin < 1e-6f ? Vector3.right : new Vector3(q.X, q.Y, q.Z) / sin;
        }

        /// <summary>Shortest turn from one direction to another; opposite ones turn 180° about a perpendicular.</summary>
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 axis = Vector3.Cross(fromDirection, toDirection);
            if (axis.normalized == Vector3.zero)
            {
                axis = Vector3.Cross(fromDirection, Math.Abs(fromDirection.x) < 0.9f ? Vector3.right : Vector3.up);
            }
            return AngleAxis(Vector3.Angle(fromDirection, toDirection), axis);
        }

        /// <summary>
        /// Rotation that turns +z onto forward and +y as near to upwards as it can; a zero forward
        /// gives identity.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            Vector3 r = Vector3.Cross(upwards, f).normalized;
            if (f == Vector3.zero) return identity;
            if (r == Vector3.zero) return FromToRotation(Vector3.forward, f);
            Vector3 u = Vector3.Cross(f, r);
            // System.Numerics keeps the images of the basis vectors in rows.
            var m = new System.Numerics.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1);
            return From(System.Numerics.Quaternion.CreateFromRotationMatrix(m));
        }

        /// <summary>lhs after rhs.</summary>
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs) => From(lhs.ToNumerics() * rhs.ToNumerics());

        public static Vector3 operator *(Quaternion rotation, Vector3 point) =>
            Vector3.From(System.Numerics.Vector3.Transform(point.ToNumerics(), rotation.ToNumerics()));

        internal System.Numerics.Quaternion ToNumerics() => new System.Numerics.Quaternion(x, y, z, w);
        internal static Quaternion From(System.Numerics.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
    }
}
