/*
 * Static geometry helpers for the trajectory code. One builds an orthogonal frame from an up and a
 * forward vector, one intersects a line with a circle in the XZ plane, and one draws a closed
 * circle with Debug lines. They share no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VLabInteractModifier.TrajectorySystem
{
    public static class InteractiveMathUtils
    {
        /// <summary>
        /// Right is up × forward and the new forward is right × up, so forward loses its component
        /// along up and nothing is normalized. Example: up (0,1,0) and forward (0,0,1) give right
        /// (1,0,0) and forward (0,0,1). Parallel or zero inputs make right zero (Vector3 == is
        /// approximate), and the method returns false with a zero forward.
        /// </summary>
        public static bool BuildLeftHandedCoordinateSystem(Vector3 up, Vector3 forward,
            out Vector3 newUp, out Vector3 newForward, out Vector3 newRight)
        {
            newUp = up;
            newRight = Vector3.Cross(up, forward);
            if (newRight == Vector3.zero)
            {
                newForward = Vector3.zero;
                return false;
            }
            newForward = Vector3.Cross(newRight, newUp);

            return true;
        }
        /// <summary>
        /// Solves |S + tD|² = radius² using only x and z, a circle around the origin, while y
        /// follows the line. Example: start (-2,0,0), direction (1,0,0), radius 1 give A 1, B -4, C
        /// 3, discriminant 4 and t of 3 and 1, so point1 is (1,0,0) and point2 is (-1,0,0). A miss
        /// returns false with both points zero.
        /// </summary>
        public static bool CircleIntersectsVector(Vector3 startPoint, Vector3 direction, float radius, out Vector3 point1, out Vector3 point2)
        {
            Vector3 lineDirection = direction.normalized;
            point1 = Vector3.zero;
            point2 = Vector3.zero;

            float equationA = lineDirection.x * lineDirection.x + lineDirection.z * lineDirection.z;
            float equationB = 2 * startPoint.x * lineDirection.x + 2 * startPoint.z * lineDirection.z;
            float equationC = startPoint.x * startPoint.x + startPoint.z * startPoint.z - radius * radius;
            float discriminant = equationB * equationB - 4 * equationA * equationC;

            if (discriminant < 0)
                return false;


            float sqrtDiscriminant = Mathf.Sqrt(discriminant);
            float t1 = (-equationB + sqrtDiscriminant) / (2 * equationA);
            float t2 = (-equationB - sqrtDiscriminant) / (2 * equationA);

            point1 = t1 * lineDirection + startPoint;
            point2 = t2 * lineDirection + startPoint;

            return true;

        } // bool CircleIntersectsVector
        #region Draw
        /// <summary>
        /// Samples precision points on a circle in the local XZ plane, then links each point to the
        /// next and the last back to the first, drawn for one frame as Debug lines.
        /// </summary>
        public static void DrawCircle(float radius, Color32 color, Matrix4x4 localToWorldMatrix, float precision = 30f)
        {
            float perSegmentAngle = Mathf.PI * 2f / precision;
            float angle = 0;
            var set = new List<Vector3>();
            for (int i = 0; i < precision; i++)
            {
                set.Add(new Vector3(Mathf.Cos(angle) * radius,
                                       0,
                                       Mathf.Sin(angle) * radius));
                angle += perSegmentAngle;
            }
            for (int i = 0; i < set.Count; i++)
            {
                Vector3 point = localToWorldMatrix.MultiplyPoint3x4(set[i]);
                if (i + 1 >= set.Count)
                {
                    Debug.DrawLine(point, localToWorldMatrix.MultiplyPoint3x4(set[0]), color);

                }
                else
                {
                    Vector3 nextPoint = localToWorldMatrix.MultiplyPoint3x4(set[i + 1]);
                    Debug.DrawLine(point, nextPoint, color);

                }
            }

        } // void DrawCircle
        #endregion
    } // class InteractiveMathUtils

} // namespace VLabInteractModifier.TrajectorySystem
