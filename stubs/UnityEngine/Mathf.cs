// Stand-in for the engine's Mathf and Plane: only the members that src/, the tests and the example
// call.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Epsilon = float.Epsilon;

        public static float Abs(float f) => Math.Abs(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);

        /// <summary>Equal within a millionth of the larger magnitude, and of 1 near zero.</summary>
        public static bool Approximately(float a, float b) =>
            Math.Abs(a - b) <= 1e-6f * Math.Max(1f, Math.Max(Math.Abs(a), Math.Abs(b)));
    }

    public struct Plane
    {
        private readonly Vector3 _normal;
        private readonly float _distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            _normal = inNormal.normalized;
            _distance = -Vector3.Dot(_normal, inPoint);
        }

        public Vector3 ClosestPointOnPlane(Vector3 point) =>
            point - _normal * (Vector3.Dot(_normal, point) + _distance);
    }
}
