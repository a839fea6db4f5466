// Stand-in for the engine's Matrix4x4: only the members that src/, the tests and the example call.
// Column vectors as in the engine (a * b applies b first); System.Numerics, which keeps row
// vectors, holds the transposed matrix and does the work.
using System.Numerics;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        private System.Numerics.Matrix4x4 _rows;

        private Matrix4x4(System.Numerics.Matrix4x4 rows)
        {
            _rows = rows;
        }

        /// <summary>Scales, then rotates, then translates.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) =>
            new Matrix4x4(System.Numerics.Matrix4x4.CreateScale(s.ToNumerics())
                          * System.Numerics.Matrix4x4.CreateFromQuaternion(q.ToNumerics())
                          * System.Numerics.Matrix4x4.CreateTranslation(pos.ToNumerics()));

        /// <summary>The inverse, or the zero matrix when there is none.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                System.Numerics.Matrix4x4.Invert(_rows, out var result);
                return new Matrix4x4(result);
            }
        }

        /// <summary>The rotation part, with the scale taken out.</summary>
        public Quaternion rotation
        {
            get
            {
                System.Numerics.Matrix4x4.Decompose(_rows, out _, out var q, out _);
                return Quaternion.From(q);
            }
        }

        public Vector3 MultiplyPoint(Vector3 point)
        {
            var v = Vector4.Transform(new Vector4(point.ToNumerics(), 1), _rows);
            return new Vector3(v.X / v.W, v.Y / v.W, v.Z / v.W);
        }

        public Vector3 MultiplyPoint3x4(Vector3 point) =>
            Vector3.From(System.Numerics.Vector3.Transform(point.ToNumerics(), _rows));

        public Vector3 MultiplyVector(Vector3 vector) =>
            Vector3.From(System.Numerics.Vector3.TransformNormal(vector.ToNumerics(), _rows));

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs) => new Matrix4x4(rhs._rows * lhs._rows);
    }
}
