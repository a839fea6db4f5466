/*
 * Models a straight track on which a block's position is a signed distance along a unit direction,
 * clamped into the track range. Slide and SlideTo both go through CheckBorder, which stores the
 * applied change and the border state and then raises OnSlide, an event created with the object.
 * The getters expose position, direction, range, increment and state by key, and DrawTrack draws
 * the range as a gizmo line.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace VLabInteractModifier.TrajectorySystem
{
    public class TrajectoryStraight : ITrajectory
    {
        #region public
        public TrajectoryStraight(StraightTrack info, Func<Matrix4x4> local2World, Func<Matrix4x4> world2Local)
        {
            Local2World = local2World;
            World2Local = world2Local;
            StraightTrackInfo = info;
            // Snaps the start distance into Range; OnSlide has no listener yet, so this call
            // notifies nobody.
            CheckBorder(_slidingBlockPosition);
        }
        /// <summary>
        /// Only target.x is read, as an absolute distance along Track.
        /// </summary>
        public void SlideTo(Vector3 target)
        {
            CheckBorder(target.x);
        } // void SlideTo(Vector3 target)
        /// <summary>
        /// Track is unit length, so the distance maps directly to local units: Track (0,0,1) at
        /// distance 2.5 gives (0,0,2.5).
        /// </summary>
        public Vector3 GetBlockPosition()
        {
            return StraightTrackInfo.Track * _slidingBlockPosition;
        }
        public TrackInfo TrackInfo => StraightTrackInfo;
        /// <summary>
        /// Created with the trajectory, so listeners can be added and each slide invokes it.
        /// </summary>
        public UnityEvent OnSlide { get; } = new UnityEvent();
        public BorderState BorderSate => _borderState;
        public float LastIncrement => _lastIncrement;

        #endregion
        #region protected

        private Func<Matrix4x4> Local2World { get; }
        private Func<Matrix4x4> World2Local { get; }

        /// <summary>
        /// Adds increment.x only; y and z are ignored, and the sum is clamped before it is stored.
        /// </summary>
        public void Slide(Vector3 increment)
        {
            var target = _slidingBlockPosition + increment.x;
            CheckBorder(target);
        } // void Slide(Vector3 increment)

        /// <summary>
        /// Clamps with inclusive bounds, so a target equal to a bound reports Floor or Ceiling.
        /// Example: distance 4, Range (-5, 5) and target -7 set the distance to -5, the increment
        /// to -9 and the state to Floor; a target inside Range is stored as is, with the target
        /// minus the old distance as the increment. OnSlide fires on every call.
        /// </summary>
        public void CheckBorder(float target)
        {
            if (target <= StraightTrackInfo.Range.x)
            {
                _lastIncrement = StraightTrackInfo.Range.x - _slidingBlockPosition;
                _slidingBlockPosition = StraightTrackInfo.Range.x;
                _borderState = BorderState.Floor;
            }
            else if (target >= StraightTrackInfo.Range.y)
            {
                _lastIncrement = StraightTrackInfo.Range.y - _slidingBlockPosition;
                _slidingBlockPosition = StraightTrackInfo.Range.y;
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

        /// <summary>
        /// The normalized form maps Range onto 0..1: Range (-5, 5) at distance 0 gives 0.5.
        /// </summary>
        public float GetSlidingBlockPosition(bool isNormalized)
        {
            if (isNormalized)
                return (_slidingBlockPosition - StraightTrackInfo.Range.x) / (StraightTrackInfo.Range.y - StraightTrackInfo.Range.x);

            return _slidingBlockPosition;
        }
        /// <summary>
        /// Gizmos draw only from a gizmo callback such as OnDrawGizmos, unlike Debug.DrawLine; the
        /// color set here is not restored afterward.
        /// </summary>
        public void DrawTrack(Matrix4x4 localToWorldMatrix)
        {
            Gizmos.color = Color.black;
            Gizmos.DrawLine(
            localToWorldMatrix.MultiplyPoint3x4(StraightTrackInfo.Range.x * StraightTrackInfo.Track),
            localToWorldMatrix.MultiplyPoint3x4(StraightTrackInfo.Range.y * StraightTrackInfo.Track));
        }

        private float _slidingBlockPosition = 0;
        private BorderState _borderState = BorderState.None;
        private float _lastIncrement = 0;
        public readonly StraightTrack StraightTrackInfo;
        #endregion
        #region interface
        /// <summary>
        /// InitialDirection is Track turned by the current local-to-world matrix, which keeps its
        /// scale but not its translation; LocalPosition is in local space.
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
                case TrajectoryInfoType.InitialLocalDirection:
                    vector3 = StraightTrackInfo.Track;
                    break;
                case TrajectoryInfoType.InitialDirection:
                    vector3 = Local2World().MultiplyVector(StraightTrackInfo.Track);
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
                    vector2 = StraightTrackInfo.Range;
                    break;
            }
            return true;
        }
        /// <summary>
        /// Only Increment, the last applied distance change, is provided; there is no Radius on a
        /// straight track.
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
            }
            return true;
        }
        /// <summary>
        /// No rotation key is supported; every type returns false with an all-zero quaternion.
        /// </summary>
        public bool GetQuaternion(TrajectoryInfoType type, out Quaternion quaternion)
        {
            quaternion = default;
            switch (type)
            {
                default: return false;
            }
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
        /// Holds no matrix: returns false with a default matrix for every type.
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


    } // class TrajectoryStraight : ITrajectory
} // namespace VLabInteractModifier.TrajectorySystem
