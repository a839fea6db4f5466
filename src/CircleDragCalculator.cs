/*
 * Turns a driver moving around a circle into progress along a circular track and returns the
 * track's resulting rotation. Each Calculator call projects the driver into the track's local
 * plane and measures its signed angle from the initial direction. It then slides the trajectory
 * system by the change since the previous call, with each step wrapped into -π..π and limited at
 * the ceiling or floor border. ParameterInitialization sets the starting angle and turns the
 * adjust object on, and ParameterReset turns it off, so the calls should come in that order.
 */
using VLabBaseInteraction;
using UnityEngine;
using VLabInteractModifier.TrajectorySystem;

namespace VLabInteractModifier {
    public class CircleDragCalculator : BaseCalculator {
        /// <summary>
        /// Easily jitter angle
        /// </summary>
        private const float BorderSensitivity = -1f;

        /// <summary>
        /// Signed angle in radians of the driver's last projected position. ParameterInitialization
        /// must set it before the first Calculator call, or the first step is measured from zero.
        /// </summary>
        private float _lastRad;

        public CircleDragCalculator(Transform referenceCoordinateSystem, TrackInfo trackInfo)
            : base(referenceCoordinateSystem, trackInfo) {
        }

        public CircleDragCalculator(System.Func<Vector3> position, System.Func<Quaternion> rotation,
            System.Func<Vector3> scale, TrackInfo trackInfo)
            : base(position, rotation, scale, trackInfo) {
        }

        public override TsfmData Calculator(TsfmData input) {
            if (!isActive) {
                return new TsfmData(input);
            }

            trajectorySystem.GetQuaternion(TrajectoryInfoType.Rotation, out var referenceRotation);
            trajectorySystem.GetMatrix4x4(TrajectoryInfoType.WorldToLocal, out var worldToLocal);
            trajectorySystem.GetVector3(TrajectoryInfoType.LocalAxis, out var localAxis);
            trajectorySystem.GetVector3(TrajectoryInfoType.InitialLocalDirection, out var initialLocalDirection);
            trajectorySystem.GetString(TrajectoryInfoType.BorderState, out var borderName);
            // Enum.Parse throws if the track reports a name that is not a BorderState member.
            BorderState border = (BorderState)System.Enum.Parse(typeof(BorderState), borderName);
            
            var slideDistance = 0f;
            // The driver is moved into the track's local space and flattened onto the plane
            // through the origin perpendicular to the axis, so only its angle around the axis
            // counts.
            Vector3 localDriverPosition = worldToLocal.MultiplyPoint3x4(input.DriverTsfm.position);
            var plane = new Plane(localAxis, Vector3.zero);
            var positionProj = plane.ClosestPointOnPlane(localDriverPosition);

            var currentRad = Vector3.SignedAngle(initialLocalDirection, positionProj, localAxis) * Mathf.Deg2Rad;
            slideDistance = currentRad - _lastRad;
            // Wraps a step across the ±π seam; e.g. last 3.0 and current -3.0 give -6.0, and
            // adding 2π gives about 0.28, a short forward step.
            if (slideDistance < -Mathf.PI) {
                slideDistance += Mathf.PI * 2f;
            }

            if (slideDistance > Mathf.PI) {
                slideDistance -= Mathf.PI * 2f;
            }

            slideDistance = CheckBorder(slideDistance, border, localAxis, positionProj);

            trajectorySystem.Slide(new Vector3(slideDistance, 0, 0));
            // Stored only after the slide, so the next call measures its step from this driver
            // angle and not from the track's clamped position.
            _lastRad = currentRad;

            Quaternion resultRotation;
            // The adjust object may replace the track's rotation; if it returns false, the track's
            // own rotation is used.
            ITransformAdjust adjust = triggerObj ?? manipulatedObj;
            if (adjust != null) {
                // use special rotation
                if (!adjust.AdjustRotation(trajectorySystem, out resultRotation)) {
                    // use default rotation
                    trajectorySystem.GetQuaternion(TrajectoryInfoType.Rotation, out resultRotation);
                }
            } else {
                // use default rotation
                trajectorySystem.GetQuaternion(TrajectoryInfoType.Rotation, out resultRotation);
            }

            // Returns the world rotation and the same rotation made relative to the reference
            // rotation, which was read before the slide.
            return new TsfmData(resultRotation, Quaternion.Inverse(referenceRotation) * resultRotation);
        }

        public override void ParameterInitialization() {
            ITransformAdjust adjust = triggerObj ?? manipulatedObj;

            if (adjust != null) {
                adjust.SetAdjustActive(true);
            }

            trajectorySystem.GetVector3(TrajectoryInfoType.LocalAxis, out var localAxis);
            trajectorySystem.GetVector3(TrajectoryInfoType.InitialLocalDirection, out var initialLocalDirection);
            trajectorySystem.GetVector3(TrajectoryInfoType.LocalPosition, out var localPosition);
            // The starting angle comes from the track's current local position, so the first drag
            // step is measured from where the track already is.
            _lastRad = Vector3.SignedAngle(initialLocalDirection, localPosition, localAxis) *
                       Mathf.Deg2Rad;
        }

        public override void ParameterReset() {
            ITransformAdjust adjust = triggerObj ?? manipulatedObj;

            if (adjust != null) {
                adjust.SetAdjustActive(false);
            }
        }
        
        /// <summary>
        /// At Ceiling every forward step is blocked. A backward step is replaced by the angle from
        /// the track's position to the driver's projection, and only when that angle lies in (-1,
        /// 0) radians. Floor mirrors this for backward steps. With any other state the step passes
        /// through unchanged.
        /// </summary>
        private float CheckBorder(float slideDistance, BorderState state, Vector3 localAxis, Vector3 positionProj) {
            if (state == BorderState.Ceiling) {
                if (slideDistance < 0) {
                    trajectorySystem.GetVector3(TrajectoryInfoType.LocalPosition, out var localPosition);
                    var diffRad = Vector3.SignedAngle(localPosition, positionProj, localAxis) * Mathf.Deg2Rad;
                    if (diffRad < 0 && diffRad > BorderSensitivity) {
                        slideDistance = diffRad;
                    } else {
                        slideDistance = 0;
                    }
                } else {
                    slideDistance = 0;
                }
            } else if (state == BorderState.Floor) {
                if (slideDistance > 0) {
                    trajectorySystem.GetVector3(TrajectoryInfoType.LocalPosition, out var localPosition);
                    var diffRad = Vector3.SignedAngle(positionProj, localPosition, localAxis) * Mathf.Deg2Rad;
                    if (diffRad < 0 && diffRad > BorderSensitivity) {
                        slideDistance = -diffRad;
                    } else {
                        slideDistance = 0;
                    }
                } else {
                    slideDistance = 0;
                }
            }

            return slideDistance;
        }
    }
}
