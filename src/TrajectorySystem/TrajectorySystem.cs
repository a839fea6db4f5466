/*
 * Wraps one trajectory built by TrackFactory and gives it a coordinate frame from position,
 * rotation and scale getters called on every matrix access, so the frame follows a moving object.
 * Init must run before Slide, SlideTo or any query, since they all use _trajectory. Frame queries
 * are answered here and the rest go to the trajectory. Init, Slide, SlideTo and ChangeTrack raise
 * onValueChange afterward.
 */
using System;
using UnityEngine;

namespace VLabInteractModifier.TrajectorySystem
{
    public class TrajectorySystem : ITrajectorySystem, ITrajectoryInfoContainer
    {
        /// <summary>
        /// Raised after each state change with this system as argument; Release drops all handlers.
        /// </summary>
        public event Action<ITrajectoryInfoContainer> onValueChange;

        //Coordinate system
        private Func<Vector3> _positionGetter;
        private Func<Quaternion> _rotationGetter;
        private Func<Vector3> _scaleGetter;
        public Vector3 Position => _positionGetter();

        /// <summary>
        /// Rebuilt from the getters each time, so it reflects the current frame; world-to-local is
        /// the inverse of local-to-world.
        /// </summary>
        public Matrix4x4 WorldToLocalMatrix => Matrix4x4
            .TRS(_positionGetter(), _rotationGetter(), _scaleGetter()).inverse;

        public Matrix4x4 LocalToWorldMatrix => Matrix4x4
            .TRS(_positionGetter(), _rotationGetter(), _scaleGetter());

        public void Init(TrackInfo trackInfo, Transform coordinateSystem)
        {
            // The lambdas capture the Transform, so its live position, rotation and lossy scale
            // are read at each use.
            Init(trackInfo,
                () => { return coordinateSystem.position; },
                () => { return coordinateSystem.rotation; },
                () => { return coordinateSystem.lossyScale; });
        }

        public void Init(
            TrackInfo trackInfo,
            Func<Vector3> position,
            Func<Quaternion> rotation,
            Func<Vector3> scale)
        {
            // Missing getters fall back to the origin, no rotation and unit scale.
            _positionGetter = position == null ? (() => Vector3.zero) : position;
            _rotationGetter = rotation == null ? (() => Quaternion.identity) : rotation;
            _scaleGetter = scale == null ? (() => Vector3.one) : scale;

            // The trajectory receives the matrices as delegates, not values, so it too sees the
            // frame as it is at call time.
            _trajectory = TrackFactory.BuildTrajectory(trackInfo,
                () => LocalToWorldMatrix,
                () => WorldToLocalMatrix);

            onValueChange?.Invoke(this);
        }

        public void SlideTo(Vector3 position)
        {
            _trajectory.SlideTo(position);
            onValueChange?.Invoke(this);
        }

        public void Slide(Vector3 distance)
        {
            _trajectory.Slide(distance);
            onValueChange?.Invoke(this);
        }

        private ITrajectory _trajectory;

        public ITrajectory SlideTrack => _trajectory;

        public void ChangeTrack(TrackInfo track)
        {
            // Builds a new trajectory object with the same frame delegates.
            _trajectory = TrackFactory.BuildTrajectory(track, () => LocalToWorldMatrix, () => WorldToLocalMatrix);
            onValueChange?.Invoke(this);
        }

        public void Release()
        {
            onValueChange = null;
        }

        #region Data

        public bool GetVector3(TrajectoryInfoType type, out Vector3 vector3)
        {
            vector3 = default;

            switch (type)
            {
                case TrajectoryInfoType.Position:
                    // The block position is local to the frame, so it is mapped to world space
                    // here.
                    vector3 = LocalToWorldMatrix.MultiplyPoint3x4(_trajectory.GetBlockPosition());

                    break;
                case TrajectoryInfoType.CoordinateSystemPosition:
                    vector3 = Position;

                    break;
                case TrajectoryInfoType.CoordinateSystemScale:
                    vector3 = _scaleGetter();

                    break;
                default:
                    return (_trajectory.GetVector3(type, out vector3));
            }

            return true;
        }

        public bool GetVector2(TrajectoryInfoType type, out Vector2 vector2)
        {
            return _trajectory.GetVector2(type, out vector2);
        }

        public bool GetFloat(TrajectoryInfoType type, out float f)
        {
            f = 0;

            switch (type)
            {
                // Both progress values come from GetSlidingBlockPosition, raw or normalized
                // against the range.
                case TrajectoryInfoType.ProgressNormalize:
                    f = _trajectory.GetSlidingBlockPosition(true);

                    break;
                case TrajectoryInfoType.Progress:
                    f = _trajectory.GetSlidingBlockPosition(false);

                    break;
                default:
                    return (_trajectory.GetFloat(type, out f));
            }

            return true;
        }

        public bool GetQuaternion(TrajectoryInfoType type, out Quaternion quaternion)
        {
            quaternion = default;

            if (type == TrajectoryInfoType.CoordinateSystemRotation)
            {
                quaternion = _rotationGetter();
                return true;
            }

            return _trajectory.GetQuaternion(type, out quaternion);
        }

        public bool GetString(TrajectoryInfoType type, out string s)
        {
            s = null;
            return _trajectory.GetString(type, out s);
        }

        public bool GetMatrix4x4(TrajectoryInfoType type, out Matrix4x4 mat)
        {
            mat = default;

            switch (type)
            {
                // The frame matrices are answered here; any other type is passed on to the
                // trajectory.
                case TrajectoryInfoType.LocalToWorld:
                    mat = LocalToWorldMatrix;
                    return true;
                case TrajectoryInfoType.WorldToLocal:
                    mat = WorldToLocalMatrix;
                    return true;
                default:
                    return _trajectory.GetMatrix4x4(type, out mat);
            }
        }


        #endregion

        #region debug

        /// <summary>
        /// Uses Gizmos through DrawTrack, so it has effect only during gizmo drawing.
        /// </summary>
        public void Debug()
        {
            _trajectory.DrawTrack(LocalToWorldMatrix);
        }

        #endregion
    }
}
