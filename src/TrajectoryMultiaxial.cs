/*
 * Keeps a sliding block on one of several straight axes described by a MultiaxialTrack. The block
 * starts with no axis (_currentTrackIndex -1, position 0). The first nonzero Slide or SlideTo
 * picks the axis the given vector points along most. From then on the block moves as a signed
 * scalar along that axis, clamped to its range by CheckBorder. When Slide brings the position back
 * to about zero, the axis is released so a later movement may choose another, and CheckBorder
 * raises OnSlide after updating the border state and last increment.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using VLabInteractModifier.TrajectorySystem;

namespace VLabInteractModifier
{
    public class TrajectoryMultiaxial : ITrajectory, ITrajectoryInfoContainer
    {
        public readonly MultiaxialTrack MultiaxialTrack;

        /// <summary>
        /// Returns the axis with the largest positive dot product; because maxProj starts at 0, an
        /// axis wins only with a dot above 0, else index 0 is returned. E.g. axes x and y: (0.2,
        /// 0.9, 0) picks 1, while (0, -1, 0) has no positive dot and returns 0.
        /// </summary>
        public static int GetAxisIndex(MultiaxialTrack multiaxisTrack, Vector3 axis)
        {
            var axisIndex = 0;
            var maxProj = 0f;
            for (int i = 0; i < multiaxisTrack.StraightTracks.Length; i++)
            {
                var vec = multiaxisTrack.StraightTracks[i];

                var proj = Vector3.Dot(axis, vec.Track);

                if (maxProj < proj)
                {
                    maxProj = proj;

                    axisIndex = i;
                }
            }

            return axisIndex;
        }

        /// <summary>
        /// Signed distance along the active axis, in units of its Track vector, since
        /// GetBlockPosition multiplies the two.
        /// </summary>
        private float _slidingBlockPosition;
        /// <summary>
        /// -1 means no axis is selected; GetString reports it as "-1".
        /// </summary>
        private int _currentTrackIndex = -1;
        private BorderState _borderState;
        /// <summary>
        /// Actual movement applied by the last CheckBorder, after clamping.
        /// </summary>
        private float _lastIncrement = 0;

        public TrajectoryMultiaxial(MultiaxialTrack info, Func<Matrix4x4> local2World, Func<Matrix4x4> world2Local)
        {
            Local2World = local2World;
            World2Local = world2Local;
            MultiaxialTrack = info;

            // With no axis yet, this zeroes the state and fires OnSlide.
            CheckBorder(_slidingBlockPosition);
        }

        public void SlideTo(Vector3 target)
        {
            // 当前轨道搜索无效时
            if (_currentTrackIndex == -1
                || Mathf.Approximately(_slidingBlockPosition, 0))
            {
                if (target == Vector3.zero)
                {
                    _currentTrackIndex = -1;

                    CheckBorder(0);
                    return;
                }

                _currentTrackIndex = GetAxisIndex(MultiaxialTrack, target);

                _slidingBlockPosition = 0;

                var vector = Vector3.Project(target, MultiaxialTrack.StraightTracks[_currentTrackIndex].Track);

                float distance;

                // Project loses the sign, so the dot product restores it: moving against the axis
                // gives a negative distance.
                if (Vector3.Dot(target, MultiaxialTrack.StraightTracks[_currentTrackIndex].Track) > 0)
                {
                    distance = vector.magnitude;
                }
                else
                {
                    distance = -vector.magnitude;
                }

                var candidatePosition = _slidingBlockPosition + distance;
                CheckBorder(candidatePosition);
            }
            else
            {
                CheckBorder(target.x);
            }
        }

        public Vector3 GetBlockPosition()
        {
            if (_currentTrackIndex == -1) return Vector3.zero;

            return _slidingBlockPosition * MultiaxialTrack.StraightTracks[_currentTrackIndex].Track;
        }

        public TrackInfo TrackInfo => MultiaxialTrack;

        public UnityEvent OnSlide { get; } = new UnityEvent();

        public BorderState BorderSate => _borderState;

        /// <summary>
        /// Incremental value in last slide. 
        /// </summary>
        public float LastIncrement => _lastIncrement;

        #region Data Control

        public void Slide(Vector3 increment)
        {
            // Without an active axis the increment is read as a local 3D vector; with one, only
            // increment.x is used as a scalar step along it.
            if (_currentTrackIndex == -1)
            {
                if (increment == Vector3.zero)
                {
                    _currentTrackIndex = -1;

                    CheckBorder(0);
                }
                else
                {
                    // E.g. axes x with range (-1,1) and y with range (0,2), increment (0.1, 0.5,
                    // 0): y wins, the projection length is 0.5 and the block ends at 0.5 on y.
                    _currentTrackIndex = GetAxisIndex(MultiaxialTrack, Vector3.Normalize(increment));

                    _slidingBlockPosition = 0;

                    var vector = Vector3.Project(increment, MultiaxialTrack.StraightTracks[_currentTrackIndex].Track);


                    Debug.Log("increment : " + increment.x + " " + increment.y + " " + increment.z);
                    Debug.Log("track : " + MultiaxialTrack.StraightTracks[_currentTrackIndex].Track.x + " " + MultiaxialTrack.StraightTracks[_currentTrackIndex].Track.y + " " + MultiaxialTrack.StraightTracks[_currentTrackIndex].Track.z);
                    Debug.Log("move : " + vector.x + " " + vector.y + " " + vector.z);


                    float distance;

                    if (Vector3.Dot(increment, MultiaxialTrack.StraightTracks[_currentTrackIndex].Track) > 0)
                    {
                        distance = vector.magnitude;
                    }
                    else
                    {
                        distance = -vector.magnitude;
                    }

                    var candidatePosition = _slidingBlockPosition + distance;
                    CheckBorder(candidatePosition);
                }
            }
            else
            {
                var candidatePosition = _slidingBlockPosition + increment.x;
                CheckBorder(candidatePosition);
            }

            // Returning to about zero releases the axis; e.g. at 0.5 on y, Slide((-0.5,0,0))
            // reaches 0, and the next nonzero slide picks an axis afresh.
            if (Mathf.Approximately(_slidingBlockPosition, 0))
            {
                _currentTrackIndex = -1;
            }
        }

        /// <summary>
        /// Clamps target into the active axis's Range, with equality counting as a border; e.g.
        /// range (0,2), position 1.8, target 2.5 gives position 2, _lastIncrement 0.2 and Ceiling.
        /// With no axis everything resets to zero.
        /// </summary>
        public void CheckBorder(float target)
        {
            if (_currentTrackIndex != -1)
            {
                // 检查上下界
                if (target <= MultiaxialTrack.StraightTracks[_currentTrackIndex].Range.x)
                {
                    _lastIncrement = MultiaxialTrack.StraightTracks[_currentTrackIndex].Range.x - _slidingBlockPosition;
                    _slidingBlockPosition = MultiaxialTrack.StraightTracks[_currentTrackIndex].Range.x;
                    _borderState = BorderState.Floor;
                }
                else if (target >= MultiaxialTrack.StraightTracks[_currentTrackIndex].Range.y)
                {
                    _lastIncrement = MultiaxialTrack.StraightTracks[_currentTrackIndex].Range.y - _slidingBlockPosition;
                    _slidingBlockPosition = MultiaxialTrack.StraightTracks[_currentTrackIndex].Range.y;
                    _borderState = BorderState.Ceiling;
                }
                else
                {
                    _lastIncrement = target - _slidingBlockPosition;
                    _slidingBlockPosition = target;
                    _borderState = BorderState.None;
                }
            }
            else
            {
                _lastIncrement = 0;
                _slidingBlockPosition = 0;
                _borderState = BorderState.None;
            }

            if (OnSlide != null)
                OnSlide.Invoke();
        }

        #endregion

        private Func<Matrix4x4> Local2World { get; }
        private Func<Matrix4x4> World2Local { get; }

        /// <summary>
        /// Normalizing maps Range.x to 0 and Range.y to 1, e.g. range (-1,1) at 0.5 gives 0.75;
        /// with no axis both forms return 0.
        /// </summary>
        public float GetSlidingBlockPosition(bool isNormalized)
        {
            if (_currentTrackIndex == -1) return 0;

            if (isNormalized)
            {
                return (_slidingBlockPosition - MultiaxialTrack.StraightTracks[_currentTrackIndex].Range.x) /
                       (MultiaxialTrack.StraightTracks[_currentTrackIndex].Range.y -
                        MultiaxialTrack.StraightTracks[_currentTrackIndex].Range.x);
            }

            return _slidingBlockPosition;
        }

        /// <summary>
        /// Draws only the active axis between its range ends, in world space; Gizmos calls take
        /// effect only while Unity is drawing gizmos.
        /// </summary>
        public void DrawTrack(Matrix4x4 localToWorldMatrix)
        {
            if (_currentTrackIndex == -1) return;

            Gizmos.color = Color.black;

            Gizmos.DrawLine(
                localToWorldMatrix.MultiplyPoint3x4(MultiaxialTrack.StraightTracks[_currentTrackIndex].Range.x *
                                                    MultiaxialTrack.StraightTracks[_currentTrackIndex].Track),
                localToWorldMatrix.MultiplyPoint3x4(MultiaxialTrack.StraightTracks[_currentTrackIndex].Range.y *
                                                    MultiaxialTrack.StraightTracks[_currentTrackIndex].Track));
        }

        #region 数据接口

        /// <summary>
        /// Answers LocalPosition, InitialLocalDirection and InitialDirection; directions are zero
        /// while no axis is active, and InitialDirection goes to world space through
        /// MultiplyVector, which ignores translation.
        /// </summary>
        public bool GetVector3(TrajectoryInfoType type, out Vector3 vector3)
        {
            vector3 = default;

            switch (type)
            {
                case TrajectoryInfoType.LocalPosition:
                    vector3 = GetBlockPosition();
                    break;
                case TrajectoryInfoType.InitialLocalDirection:
                    if (_currentTrackIndex == -1)
                    {
                        vector3 = Vector3.zero;
                    }
                    else
                    {
                        vector3 = MultiaxialTrack.StraightTracks[_currentTrackIndex].Track;
                    }

                    break;
                case TrajectoryInfoType.InitialDirection:
                    if (_currentTrackIndex == -1)
                    {
                        vector3 = Vector3.zero;
                    }
                    else
                    {
                        vector3 = Local2World().MultiplyVector(MultiaxialTrack.StraightTracks[_currentTrackIndex].Track);
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        public bool GetVector2(TrajectoryInfoType type, out Vector2 vector2)
        {
            vector2 = default;

            // Range of the active axis, or zero while none is active.
            if (type == TrajectoryInfoType.Range)
            {
                if (_currentTrackIndex == -1)
                {
                    vector2 = Vector3.zero;
                }
                else
                {
                    vector2 = MultiaxialTrack.StraightTracks[_currentTrackIndex].Range;
                }


                return true;
            }

            return false;
        }

        public bool GetFloat(TrajectoryInfoType type, out float f)
        {
            f = 0;

            // Only Increment is served here; TrajectorySystem answers Progress through
            // GetSlidingBlockPosition.
            if (type == TrajectoryInfoType.Increment)
            {
                f = LastIncrement;

                return true;
            }

            return false;
        }

        /// <summary>
        /// No rotation data exists for this track, so this always returns false with a default
        /// value.
        /// </summary>
        public bool GetQuaternion(TrajectoryInfoType type, out Quaternion quaternion)
        {
            quaternion = default;

            return false;
        }

        /// <summary>
        /// TrackIndex gives the active axis as text, "-1" when none, which MultiaxialDragCalculator
        /// checks to decide how to slide.
        /// </summary>
        public bool GetString(TrajectoryInfoType type, out string s)
        {
            s = null;

            switch (type)
            {
                case TrajectoryInfoType.TrackType:
                    s = TrackInfo.TrackType;
                    break;
                case TrajectoryInfoType.BorderState:
                    s = _borderState.ToString();
                    break;
                case TrajectoryInfoType.TrackIndex:
                    s = _currentTrackIndex.ToString();
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Matrices are served by TrajectorySystem; this always returns false.
        /// </summary>
        public bool GetMatrix4x4(TrajectoryInfoType type, out Matrix4x4 mat)
        {
            mat = default;

            return false;
        }

        #endregion
    }
}
