/*
 * Turns a driver's position into a rotation of a Transform about one of its local axes, limited to
 * a min..max range in degrees. It projects the driver onto the plane through the Transform
 * perpendicular to that axis and builds a world rotation that faces the projection. That rotation
 * is moved into the parent's space and its angle about the axis is read. The angle is clamped by
 * AngleCheck against the previous local angle, turned back into a world rotation and written into
 * a copy of the input.
 */
using VLabBaseInteraction;
using UnityEngine;

namespace VLabInteractModifier {
    public class DragAxisRotateCaculate {
        public static TsfmData CalculateRotateOffset(TsfmData input, Vector3 rotateAxis, float min, float max,
            Transform self) {
            Quaternion preWorldRotation = Quaternion.Inverse(input.DeltaRotation * Quaternion.Inverse(input.CurrentWorldRotation));
            Quaternion preRotation = Quaternion.Inverse(self.parent.rotation) * preWorldRotation;
            Vector3 axis;
            float angle;
            // The angle of the previous local rotation, used as the reference angle for wrap and
            // clamp; it is measured about +rotateAxis in -180..180, as the current angle is below.
            preRotation.ToAngleAxis(out angle, out axis);
            if (InteractHelp.Vector3Equals(axis, -rotateAxis)) {
                angle = -angle + 360;
            }
            angle = InteractHelp.ConvertTo180Range(angle);

            Vector2 range = new Vector2(min, max);

            //egine转换后的节点的轴
            Vector3 worldRotateAxis = self.TransformDirection(rotateAxis);
            //射线与节点的transform组成的平面
            Plane plane = new Plane(worldRotateAxis, self.position);

            Vector3 mainDriverPos = input.DriverTsfm.position;
            Vector3 proj = plane.ClosestPointOnPlane(mainDriverPos) - self.position;
            // The cross product lies in the plane at right angles to the projection and is used as
            // the look direction for up and right.
            Vector3 axisCross = Vector3.Cross(worldRotateAxis, proj);
            Quaternion q = Quaternion.identity;
            // Only up, right and forward get a facing rotation; any other axis leaves q as
            // identity. Unity's == on Vector3 compares approximately.
            if (rotateAxis == Vector3.up) {
                q = Quaternion.LookRotation(axisCross,
                    worldRotateAxis);
            } else if (rotateAxis == Vector3.right) {
                q = Quaternion.LookRotation(
                    axisCross, proj);
            } else if (rotateAxis == Vector3.forward) {
                q = Quaternion.LookRotation(
                    worldRotateAxis, proj);
            }

            Quaternion localR = Quaternion.Inverse(self.parent.rotation) * q;
            Vector3 localAxis;
            float localAngle;
            localR.ToAngleAxis(out localAngle, out localAxis);

            if (InteractHelp.Vector3Equals(localAxis, -rotateAxis)) {
                localAngle = -localAngle + 360;
                localAxis = -localAxis;
            }

            // Both angles are in -180..180, so limits such as -45..45 compare directly; e.g. an
            // angle of 300 from ToAngleAxis becomes -60.
            Quaternion currentQ = Quaternion.AngleAxis(LimitToRange(InteractHelp.ConvertTo180Range(localAngle), angle,
                range), rotateAxis);
            Quaternion finalRot = self.parent.rotation * currentQ;

            TsfmData tsfmData = new TsfmData(input);
            tsfmData.ModifyCurrentRot(finalRot);
            return tsfmData;
        }

        /// <summary>
        /// Uses the same mapping as in AxisRotateCalculatecs: 0 is forward, 1 is up, 2 is right,
        /// and any other value is up.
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

        /// <summary>
        /// Passes range.x as the minimum and range.y as the maximum.
        /// </summary>
        private static float LimitToRange(float angle, float pre, Vector2 range) {
            return InteractHelp.AngleCheck(angle, pre, range.x, range.y);
        }
    }
}
