/*
 * Angle and vector helpers used by the rotation calculators, plus static copies of event
 * constants.
 */
using System;
using VLabBaseInteraction;
using UnityEngine;

namespace VLabInteractModifier {
    public class InteractHelp {
        public static AxisEventDef OnClick = AxisEventDef.OnClick;
        public static AxisEventDef OnClickUp = AxisEventDef.OnClickUp;
        public static AxisEventDef OnClickDown = AxisEventDef.OnClickDown;
        public static MainDriverEventDef OnEnter = MainDriverEventDef.OnEnter;

        /// <summary>
        /// Treats the vectors as equal when each component differs by less than 0.01.
        /// </summary>
        public static bool Vector3Equals(Vector3 lhs, Vector3 rhs) {
            return Math.Abs(lhs.x - rhs.x) < 0.01f && Math.Abs(lhs.y - rhs.y) < 0.01f &&
                   Math.Abs(lhs.z - rhs.z) < 0.01f;
        }

        //角度限制
        public static float AngleCheck(float angle, float preAngle, float min, float max) {
            // First unwraps the angle by ±360 when it has moved further from preAngle than the
            // range is wide. An angle outside min..max then snaps to whichever limit is nearer
            // preAngle. For example, with -45..45 and pre 40, an angle of -300 unwraps to 60 and
            // snaps to 45.
            float targetAngle = min;
            float diffAngle = max - min < 180 ? max - min : 360 - (max - min);
            if (Mathf.Abs(angle - preAngle) > diffAngle && diffAngle != 0) {
                angle = angle > preAngle ? angle - 360 : angle + 360;
            } else if (diffAngle == 0) {
                float tempAngle = angle - preAngle;
                tempAngle = tempAngle < -180 ? 360 + tempAngle : tempAngle;
                tempAngle = tempAngle > 180 ? -360 + tempAngle : tempAngle;
                angle = tempAngle + preAngle;
            }

            if (angle > max || angle < min) {
                float diffEdgeMin = Mathf.Abs(preAngle - min);
                float diffEdgeMax = Mathf.Abs(preAngle - max);
                if (diffEdgeMin <= diffEdgeMax) {
                    targetAngle = min;
                } else {
                    targetAngle = max;
                }
            } else {
                targetAngle = angle;
            }

            return targetAngle;
        }

        /// <summary>
        /// Subtracts 360 at most once, so 0..360 maps to -180..180 and negative inputs are returned
        /// unchanged.
        /// </summary>
        public static float ConvertTo180Range(float angle) {
            if (angle > 180f) {
                angle = angle - 360f;
            }

            return angle;
        }

        /// <summary>
        /// 判断两个向量相等
        /// </summary>
        public static bool Vector3Equals2(Vector3 lhs, Vector3 rhs) {
            // Requires exact equality, with no tolerance.
            return Vector3.SqrMagnitude(lhs - rhs) <= 0;
        }

        public static bool IsInfinityCheck(float value) {
            return value == float.NegativeInfinity || value == float.PositiveInfinity;
        }
    }
}
