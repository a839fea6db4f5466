/*
 * Declares the keyed query interface that trajectories and trajectory systems share, the keys it
 * accepts, the border states a clamped slide can report, and the trajectory and system contracts
 * built on that query.
 */
using System;
using System.Security.Permissions;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

using Object = UnityEngine.Object;

namespace VLabInteractModifier.TrajectorySystem
{
    /// <summary>
    /// In the trajectories shown, a getter returns false with a default out value for any key it
    /// does not support, so callers must check the result before using the value.
    /// </summary>
    public interface ITrajectoryInfoContainer
    {
        bool GetVector3(TrajectoryInfoType type, out Vector3 vector3);
        bool GetVector2(TrajectoryInfoType type, out Vector2 vector2);
        bool GetFloat(TrajectoryInfoType type, out float f);
        bool GetQuaternion(TrajectoryInfoType type, out Quaternion quaternion);
        bool GetString(TrajectoryInfoType type, out string s);
        bool GetMatrix4x4(TrajectoryInfoType type, out Matrix4x4 mat);

    } // interface ITrajectoryInfoContainer
    /// <summary>
    /// Keys for the getters; each trajectory answers only a subset, as listed in its switch
    /// statements.
    /// </summary>
    public enum TrajectoryInfoType
    {
        LocalAxis,
        Axis,
        InitialDirection,
        InitialLocalDirection,
        Position,
        LocalPosition,
        InputLocalPosition,
        InputPosition,
        InputStartLocalDirection,
        InputStartDirection,
        CoordinateSystemPosition,
        CoordinateSystemScale,
        InPointLocal,
        InPoint,
        CoordinateSystemRotation,
        RotaryCoordinateSystemRotation,
        Rotation,
        LocalRotation,
        RotaryCoordinateSystemOffset,
        Increment,
        ProgressNormalize,
        Progress,
        Radius,
        TotalIncrement,
        Range,
        BorderState,
        PlaneOrientation,
        TrackType,
        LocalToWorld,
        WorldToLocal,
        TrackIndex,

    }
    /// <summary>
    /// Set by trajectory clamping: Floor when the target is at or below the lower range bound,
    /// Ceiling when it is at or above the upper bound, None in between.
    /// </summary>
    public enum BorderState
    {
        None,
        Floor,
        Ceiling
    } // enum BorderState
    /// <summary>
    /// A single track with one sliding position; in the trajectories shown, Slide adds to it,
    /// SlideTo sets it, and both clamp it into the track range and raise OnSlide.
    /// </summary>
    public interface ITrajectory : ITrajectoryInfoContainer
    {
        float GetSlidingBlockPosition(bool isNormalized);
        Vector3 GetBlockPosition();
        TrackInfo TrackInfo { get; }
        void SlideTo(Vector3 target);
        void Slide(Vector3 increment);
        UnityEvent OnSlide { get; }
        BorderState BorderSate { get; }
        void DrawTrack(Matrix4x4 localToWorldMatrix);

    } // interface ITrajectory
    public interface ITrajectorySystem : ITrajectoryInfoContainer// 轨迹系统
    {
        void Init(TrackInfo trackInfo, Transform coordinateSystem);
        void Init(TrackInfo trackInfo, Func<Vector3> position, Func<Quaternion> rotation, Func<Vector3> scale);
        void SlideTo(Vector3 position);
        void Slide(Vector3 distance);
        event Action<ITrajectoryInfoContainer> onValueChange;
        ITrajectory SlideTrack { get;}
        void ChangeTrack(TrackInfo track);
        Vector3 Position { get; }
        Matrix4x4 WorldToLocalMatrix { get; }
        Matrix4x4 LocalToWorldMatrix { get; }
        void Debug();
        void Release();

    } // interface ITrajectorySystem
} // namespace VLabInteractModifier.TrajectorySystem
