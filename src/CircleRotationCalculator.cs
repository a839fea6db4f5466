/*
 * Makes a track follow the twist of the input's world rotation about the track axis and returns
 * the track's resulting rotation. Each call measures that twist angle, subtracts the track's own
 * progress, and slides the track by how far this difference has moved from a stored offset. The
 * first call after ParameterInitialization only records the offset. All angles are in radians and
 * are kept within -π..π by Normalize.
 */
using System;
using VLabBaseInteraction;
using UnityEngine;
using VLabInteractModifier.TrajectorySystem;

namespace VLabInteractModifier {
    public class CircleRotationCalculator : BaseCalculator {
        /// <summary>
        /// Null means no offset has been recorded yet; ParameterInitialization clears it so that
        /// each new interaction starts from zero movement.
        /// </summary>
        private float? _offset;

        public CircleRotationCalculator(Transform referenceCoordinateSystem, TrackInfo trackInfo)
            : base(referenceCoordinateSystem, trackInfo) {
        }

        public CircleRotationCalculator(System.Func<Vector3> position, System.Func<Quaternion> rotation,
            System.Func<Vector3> scale, TrackInfo trackInfo)
            : base(position, rotation, scale, trackInfo) {
        }

        public override TsfmData Calculator(TsfmData input) {
            if (!isActive) {
                return new TsfmData(input);
            }

            trajectorySystem.GetQuaternion(TrajectoryInfoType.Rotation, out var referenceRotation);
            trajectorySystem.GetVector3(TrajectoryInfoType.Axis, out var axis);
            var twist = FindHelp.GetRotationComponentAboutAxis(input.CurrentWorldRotation, axis);

            float curValue, progress, slideValue;
            // The out parameter overwrites axis. ToAngleAxis gives 0..360 degrees, and Normalize
            // maps this to -π..π, e.g. 270 degrees is 4.71 rad and becomes -1.57.
            twist.ToAngleAxis(out curValue, out axis);

            curValue = Normalize(curValue * Mathf.Deg2Rad);

            trajectorySystem.GetFloat(TrajectoryInfoType.Progress, out progress);
            // Progress can span several turns, so it is reduced modulo 2π before it is compared
            // with the twist angle.
            slideValue = Normalize(progress % (2 * Mathf.PI));
            slideValue = Normalize(curValue - slideValue);

            if (_offset == null) {
                _offset = slideValue;
                // The first call records the offset and slides by zero, so the track does not jump
                // to the input's current twist.
                trajectorySystem.Slide(Vector3.zero);
            } else {
                var finalDistance = Normalize(slideValue - _offset.Value);
                trajectorySystem.Slide(new Vector3(finalDistance, 0, 0));

                trajectorySystem.GetString(TrajectoryInfoType.BorderState, out var border);
                // At a border, the offset is set again from the increment the track reports
                // instead of staying fixed.
                if (!border.Equals(BorderState.None.ToString())) {
                    trajectorySystem.GetFloat(TrajectoryInfoType.Increment, out var increment);
                    _offset = slideValue - increment;
                }
            }

            Quaternion resultRotation;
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

            return new TsfmData(resultRotation, Quaternion.Inverse(referenceRotation) * resultRotation);
        }

        /// <summary>
        /// Makes only one 2π shift, so the result is inside -π..π only for inputs within -3π..3π;
        /// e.g. 4 becomes about -2.28.
        /// </summary>
        public float Normalize(float value) {
            if (value > Mathf.PI) {
                value -= 2 * Mathf.PI;
            }

            if (value < -Mathf.PI) {
                value += 2 * Mathf.PI;
            }

            return value;
        }

        public override void ParameterInitialization() {
            ITransformAdjust adjust = triggerObj ?? manipulatedObj;

            if (adjust != null) {
                adjust.SetAdjustActive(true);
            }

            _offset = null;
        }

        public override void ParameterReset() {
            ITransformAdjust adjust = triggerObj ?? manipulatedObj;

            if (adjust != null) {
                adjust.SetAdjustActive(false);
            }
        }
    }
}
