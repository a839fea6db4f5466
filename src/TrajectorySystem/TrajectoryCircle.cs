/*
 * Models a circular track on which a block moves by an angle in radians about a local axis,
 * starting from an initial direction, at a fixed radius. Slide and SlideTo clamp the angle into
 * the track range through CheckBorder, which records the applied change and the border state and
 * then raises OnSlide. The local frame is built once from the track's axis and initial direction,
 * while world-space results read the local-to-world delegate on each call. The getters expose
 * position, axes, rotations and range by key, and DrawTrack renders the circle with Debug lines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

namespace VLabInteractModifier.TrajectorySystem
{
    public class TrajectoryCircle : ITrajectory
    {
        #region public

        public TrajectoryCircle(CircleTrack info, Func<Matrix4x4> local2World, Func<Matrix4x4> world2Local)
        {
            Local2World = local2World;
            World2Local = world2Local;
            CircleTrackInfo = info;
            // Clamps the starting angle 0 into Range; OnSlide has not been assigned yet, so no
            // listener is called.
            CheckBorder(_slidingBlockPosition);

            // The return value is ignored: a parallel axis and initial direction leave _forward
            // and _right zero, which makes every block position zero.
            InteractiveMathUtils.BuildLeftHandedCoordinateSystem(info.Axis, info.InitDirection,
                out _localAxis, out _forward, out _right);
            // World rotation whose forward is the world initial direction and whose up is the
            // world axis; it and the offset below are fixed at construction and do not follow
            // later matrix changes.
            _rotarySystem = Quaternion.LookRotation(Local2World().MultiplyVector(_forward), Local2World().MultiplyVector(_localAxis));
            // The same rotary frame expressed relative to the world rotation of the local frame.
            _offset = Quaternion.Inverse(local2World().rotation) * _rotarySystem;
        } // Constructor
        /// <summary>
        /// Angle is in radians: rotates the initial direction about the axis, normalizes it and
        /// scales it by Radius. Example: axis (0,1,0), direction (0,0,1), angle π/2 and radius 2
        /// give (2,0,0).
        /// </summary>
        public Vector3 GetBlockPosition()
        {
            return (Quaternion.AngleAxis(_slidingBlockPosition * Mathf.Rad2Deg, LocalAxis) * LocalInitDirection).normalized * CircleTrackInfo.Radius;
        } // Vector3 GetBlockPosition()
        public TrackInfo TrackInfo => CircleTrackInfo;
        /// <summary>
        /// Only increment.x is used, as an angle change in radians; the sum is clamped, so the
        /// applied change can be smaller, as LastIncrement shows.
        /// </summary>
        public void Slide(Vector3 increment)
        {
            var target = _slidingBlockPosition + increment.x;
            CheckBorder(target);
        } // void Slide(Vector3 increment)
        #region property
        /// <summary>
        /// Has no default value, so CheckBorder notifies nobody until a UnityEvent is assigned.
        /// </summary>
        public UnityEvent OnSlide { get; set; }
        public BorderState BorderSate => _borderState;
        /// <summary>
        /// Change actually applied by the last clamp, not the requested one.
        /// </summary>
        public float LastIncrement => _lastIncrement;

        #endregion


        #endregion

        #region protected

        private Func<Matrix4x4> Local2World { get; }
        private Func<Matrix4x4> World2Local { get; }


        /// <summary>
        /// Draws for one frame with Debug lines: the axis in green, the initial direction in blue
        /// and right in red, each scaled by 5, then the circle, a white line to the block, black
        /// half-radius lines at both range bounds, and the wheel ticks.
        /// </summary>
        public void DrawTrack(Matrix4x4 localToWorldMatrix)
        {
            const int precision = 30;

            Vector3 localZero = localToWorldMatrix.MultiplyPoint3x4(Vector3.zero);
            Debug.DrawLine(localZero, localToWorldMatrix.MultiplyPoint3x4(LocalAxis * 5f), Color.green);
            Debug.DrawLine(localZero, localToWorldMatrix.MultiplyPoint3x4(LocalInitDirection * 5f), Color.blue);
            Debug.DrawLine(localZero, localToWorldMatrix.MultiplyPoint3x4(LocalRight * 5f), Color.red);

            // Turns local up onto LocalAxis, so the XZ circle drawn by the helpers lies in the
            // plane perpendicular to the axis.
            Matrix4x4 localMatrix =
                Matrix4x4.TRS(Vector3.zero,
                              Quaternion.FromToRotation(Vector3.up, LocalAxis),
                              Vector3.one);
            InteractiveMathUtils.DrawCircle(CircleTrackInfo.Radius,
                                            Color.yellow,
                                            localToWorldMatrix * localMatrix,
                                            precision);
            Debug.DrawLine(localZero, localToWorldMatrix.MultiplyPoint3x4(GetBlockPosition()), Color.white);

            Vector3 leftPos = (Quaternion.AngleAxis(CircleTrackInfo.Range.x * Mathf.Rad2Deg, LocalAxis)
                               * LocalInitDirection)
                               .normalized * CircleTrackInfo.Radius / 2f;
            Vector3 rightPos = (Quaternion.AngleAxis(CircleTrackInfo.Range.y * Mathf.Rad2Deg, LocalAxis)
                                * LocalInitDirection)
                                .normalized * CircleTrackInfo.Radius / 2f;
            Debug.DrawLine(localZero, localToWorldMatrix.MultiplyPoint3x4(leftPos), Color.black);
            Debug.DrawLine(localZero, localToWorldMatrix.MultiplyPoint3x4(rightPos), Color.black);

            DrawWheel(localToWorldMatrix * localMatrix);

        } // void DrawTrack(Matrix4x4 localToWorldMatrix)
        /// <summary>
        /// Draws a vertical tick of length Thickness, centered on the circle, at each of 30 points
        /// 12 degrees apart; the matrix passed in maps vertical onto the axis.
        /// </summary>
        private void DrawWheel(Matrix4x4 localToWorldMatrix)
        {
            const int precision = 30;

            float perSegmentAngle = Mathf.PI * 2f / precision;
            float angle = 0;
            var set = new List<Vector3>();
            for (int i = 0; i < precision; i++)
            {
                set.Add(new Vector3(Mathf.Cos(angle) * CircleTrackInfo.Radius,
                                       0,
                                       Mathf.Sin(angle) * CircleTrackInfo.Radius));
                angle += perSegmentAngle;
            }
            for (int i = 0; i < set.Count; i++)
            {
                Vector3 tickBottom = localToWorldMatrix.MultiplyPoint3x4(set[i] + Vector3.down * CircleTrackInfo.Thickness / 2f);
                Vector3 tickTop = localToWorldMatrix.MultiplyPoint3x4(set[i] + Vector3.up * CircleTrackInfo.Thickness / 2f);
                Debug.DrawLine(tickBottom, tickTop, Color.yellow);
            }


        } // void DrawWheel(Matrix4x4 localToWorldMatrix)

        private float _slidingBlockPosition = 0;
        private BorderState _borderState = BorderState.None;
        private float _lastIncrement = 0;
        /// <summary>
        /// The normalized form maps Range onto 0..1: Range (0, π) at angle π/2 gives 0.5.
        /// </summary>
        public float GetSlidingBlockPosition(bool isNormalized)
        {
            if (isNormalized)
                return (_slidingBlockPosition - CircleTrackInfo.Range.x) / (CircleTrackInfo.Range.y - CircleTrackInfo.Range.x);

            return _slidingBlockPosition;
        }

        #endregion

        #region private
        /// <summary>
        /// Only target.x is read, as an absolute angle in radians.
        /// </summary>
        public void SlideTo(Vector3 target)
        {
            CheckBorder(target.x);
        } // void SlideTo(Vector3 target)
        /// <summary>
        /// Clamps with inclusive bounds, so landing exactly on a bound reports Floor or Ceiling.
        /// Example: angle 1.0, Range (0, 1.5) and target 1.8 set the angle to 1.5, the increment to
        /// 0.5 and the state to Ceiling. OnSlide fires on every call, even when the angle does not
        /// change.
        /// </summary>
        public void CheckBorder(float target)
        {
            if (target <= CircleTrackInfo.Range.x)
            {
                _lastIncrement = CircleTrackInfo.Range.x - _slidingBlockPosition;
                _slidingBlockPosition = CircleTrackInfo.Range.x;
                _borderState = BorderState.Floor;
            }
            else if (target >= CircleTrackInfo.Range.y)
            {
                _lastIncrement = CircleTrackInfo.Range.y - _slidingBlockPosition;
                _slidingBlockPosition = CircleTrackInfo.Range.y;
                _borderState = BorderState.Ceiling;
            }
            else
            {
                _lastIncrement = target - _slidingBlockPosition;
                _slidingBlockPosition = target;
                _borderState = BorderState.None;
            }

            OnSlide?.Invoke();
        } // void CheckBorder(float target)

        private Quaternion _rotarySystem;
        private Quaternion _offset;
        /// <summary>
        /// Local-space frame from BuildLeftHandedCoordinateSystem; it is not normalized, so its
        /// lengths follow the track's Axis and InitDirection.
        /// </summary>
        public Vector3 LocalAxis => _localAxis;
        Vector3 _localAxis;
        public Vector3 LocalInitDirection => _forward;
        Vector3 _forward;
        public Vector3 LocalRight => _right;
        Vector3 _right;
        public readonly CircleTrack CircleTrackInfo;

        #endregion

        #region interface
        /// <summary>
        /// Axis and InitialDirection go through the current local-to-world matrix with
        /// MultiplyVector, which ignores translation but keeps scale; LocalPosition is the block
        /// position in local space.
        /// </summary>
        public bool GetVector3(TrajectoryInfoType type, out Vector3 vector3)
        {
            vector3 = default;
            switch (type)
            {
                default: return false;
                case TrajectoryInfoType.LocalPosition:
                    vector3 = GetBlockPosition();
                    break;
                case TrajectoryInfoType.Axis:
                    vector3 = Local2World().MultiplyVector(_localAxis);
                    break;
                case TrajectoryInfoType.LocalAxis:
                    vector3 = _localAxis;
                    break;
                case TrajectoryInfoType.InitialLocalDirection:
                    vector3 = _forward;
                    break;
                case TrajectoryInfoType.InitialDirection:
                    vector3 = Local2World().MultiplyVector(_forward);
                    break;
            }

            return true;
        }
        public bool GetVector2(TrajectoryInfoType type, out Vector2 vector2)
        {
            vector2 = default;
            switch (type)
            {
                default: return false;
                case TrajectoryInfoType.Range:
                    vector2 = CircleTrackInfo.Range;
                    break;
            }
            return true;
        }
        /// <summary>
        /// Increment is the last applied angle change in radians.
        /// </summary>
        public bool GetFloat(TrajectoryInfoType type, out float f)
        {
            f = 0;
            switch (type)
            {
                default: return false;
                case TrajectoryInfoType.Increment:
                    f = LastIncrement;
                    break;
                case TrajectoryInfoType.Radius:
                    f = CircleTrackInfo.Radius;
                    break;
            }
            return true;
        }
        public bool GetQuaternion(TrajectoryInfoType type, out Quaternion quaternion)
        {
            quaternion = default;
            switch (type)
            {
                default: return false;
                case TrajectoryInfoType.Rotation:
                    // World rotation of the local frame, followed by the block's rotation about
                    // the local axis by the current angle.
                    quaternion = Local2World().rotation * Quaternion.AngleAxis(_slidingBlockPosition * Mathf.Rad2Deg, _localAxis);
                    break;
                case TrajectoryInfoType.LocalRotation:
                    quaternion = (Quaternion.AngleAxis(_slidingBlockPosition * Mathf.Rad2Deg, _localAxis));
                    break;
                case TrajectoryInfoType.RotaryCoordinateSystemRotation:
                    quaternion = _rotarySystem;
                    break;
                case TrajectoryInfoType.RotaryCoordinateSystemOffset:
                    quaternion = _offset;
                    break;
            }
            return true;
        }
        public bool GetString(TrajectoryInfoType type, out string s)
        {
            s = null;
            switch (type)
            {
                default: return false;
                case TrajectoryInfoType.BorderState:
                    s = _borderState.ToString();
                    break;
                case TrajectoryInfoType.TrackType:
                    s = TrackInfo.TrackType;
                    break;
            }
            return true;
        }
        /// <summary>
        /// No matrix key is supported; every type returns false with a default matrix.
        /// </summary>
        public bool GetMatrix4x4(TrajectoryInfoType type, out Matrix4x4 mat)
        {
            mat = default;
            switch (type)
            {
                default: return false;
            }
        }
        #endregion

    } // class TrajectoryCircle : ITrajectory

} // namespace VLabInteractModifier.TrajectorySystem
