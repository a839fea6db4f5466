/*
 * Keeps a rotation turning about one axis only and within two angle limits. CalculateRotateOffset
 * rebuilds the previous world rotation from the input's delta and keeps only the part of the delta
 * that twists about the axis. It then moves both rotations into the parent's space, lets
 * AngleLimit clamp the new angle against the previous one, and converts the result back to world
 * space. AngleLimit also stores how far the angle sits between the limits in the static Process,
 * which every call overwrites.
 */
using UnityEngine;
using VLabBaseInteraction;

namespace VLabInteractModifier {
    public class AxisRotateCalculatecs {
        /// <summary>
        /// Maps 0 to forward, 1 to up and 2 to right; any other value keeps the up default.
        /// </summary>
        public static Vector3 ParseRotateAxis(int rotateType) {
            Vector3 v = Vector3.up;
            switch (rotateType) {
                case 0:
                    v = Vector3.forward;
                    break;
                case 1:
                    v = Vector3.up;
                    break;
                case 2:
                    v = Vector3.right;
                    break;
            }

            return v;
        }

        public static TsfmData CalculateRotateOffset(TsfmData input, Vector3 rotateAxis, float min, float max,
            Transform parent) {
            Quaternion preWorldRotation = Quaternion.Inverse(input.DeltaRotation * Quaternion.Inverse(input.CurrentWorldRotation)); //mainD的转动增量，世界空间绕自身轴旋转的坐标系,deltaRotation是相对mainD的世界空间旋转的

            // Keeps only the twist of the delta about rotateAxis and drops any turn about other
            // axes.
            Quaternion projRotV = FindHelp.GetRotationComponentAboutAxis(input.DeltaRotation, rotateAxis);

            Quaternion deltaRot = preWorldRotation * projRotV;

            // Both rotations are made relative to the parent, so the limit angles are measured in
            // the parent's frame.
            Quaternion candidateRotation = Quaternion.Inverse(parent.rotation) * deltaRot;
            Quaternion preRotation = Quaternion.Inverse(parent.rotation) * preWorldRotation;

            deltaRot = AngleLimit(candidateRotation, preRotation, rotateAxis, min, max);
            // The clamped local rotation is turned back into world space before it is written into
            // the copy.
            deltaRot = parent.rotation * deltaRot;

            TsfmData tsfmData = new TsfmData(input);
            tsfmData.ModifyCurrentRot(deltaRot);
            return tsfmData;
        }

        private static Quaternion AngleLimit(Quaternion localQ, Quaternion preQ, Vector3 rotateAxis,
            float min,
            float max) {
            Vector3 preAxis;
            float preAngle;
            preQ.ToAngleAxis(out preAngle, out preAxis);
            // The previous angle is measured about +rotateAxis, as the current angle is below.
            if (InteractHelp.Vector3Equals(preAxis, -rotateAxis)) {
                preAngle = -preAngle + 360;
            }

            // Negative limits are shifted by 360 so they compare against the 0..360 angles from
            // ToAngleAxis, e.g. -30..30 becomes 330..390; a previous angle below both limits
            // moves with them, e.g. 10 becomes 370.
            if (min < 0 || max < 0) {
                min += 360;
                max += 360;
                if (preAngle < min && preAngle < max) {
                    preAngle += 360;
                }
            }

            // Swaps reversed limits so that min <= max, e.g. 60..10 becomes 10..60.
            if (min > max) {
                float t = max;
                max = min;
                min = t;
            }

            Vector3 axis;
            float angle;
            localQ.ToAngleAxis(out angle, out axis);

            // A result of 30 degrees about -rotateAxis becomes 330 degrees about +rotateAxis, so
            // the returned quaternion always turns about +rotateAxis.
            if (InteractHelp.Vector3Equals(axis, -rotateAxis)) {
                angle = -angle + 360;
                axis = -axis;
            }

            // If either limit is infinite, the clamp is skipped and the angle is left free.
            if (!InteractHelp.IsInfinityCheck(min) && !InteractHelp.IsInfinityCheck(max)) {
                angle = InteractHelp.AngleCheck(angle, preAngle, min, max);
            }
            
            // Gives the fraction of the way from min to max; for example, min 0, max 90 and angle
            // 45 give 0.5.
            Process = (angle - min) / (max - min);
            return Quaternion.AngleAxis(angle, rotateAxis);
        }

        //开始进度
        private static float process;

        /// <summary>
        /// The value is static, so it holds the result of the last AngleLimit call made by any
        /// caller.
        /// </summary>
        public static float Process {
            set { process = value; }
            get { return process; }
        }
    }
}
