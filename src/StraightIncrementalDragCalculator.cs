/*
 * Moves a block along a straight track by the call-to-call change in the driver's signed
 * coordinate along the track direction, not toward an absolute target. _lastPos holds the previous
 * coordinate and ParameterInitialization clears it. Each Calculator call slides by the difference,
 * adds it to _totalCache and returns the adjusted world position with the delta from the position
 * read before sliding.
 */
using UnityEngine;
using VLabInteractModifier;
using VLabInteractModifier.TrajectorySystem;
using VLabBaseInteraction;

namespace VLabInteractModifier
{
    public class StraightIncrementalDragCalculator : BaseCalculator
    {
        private float? _lastPos; // 为空则代表需要初始化

        /// <summary>
        /// Running sum of slid increments since the last ParameterReset.
        /// </summary>
        private float _totalCache;

        public StraightIncrementalDragCalculator(Transform referenceCoordinateSystem, TrackInfo trackInfo) : base(
            referenceCoordinateSystem, trackInfo)
        {
        }

        public StraightIncrementalDragCalculator(System.Func<Vector3> position, System.Func<Quaternion> rotation,
            System.Func<Vector3> scale, TrackInfo trackInfo)
            : base(position, rotation, scale, trackInfo)
        {
        }

        public override TsfmData Calculator(TsfmData input)
        {
            if (!isActive) return new TsfmData(input);

            trajectorySystem.GetVector3(TrajectoryInfoType.Position, out var oldPos);

            trajectorySystem.GetVector3(TrajectoryInfoType.InitialLocalDirection, out var localDir);

            trajectorySystem.GetMatrix4x4(TrajectoryInfoType.WorldToLocal, out var worldToLocal);

            trajectorySystem.GetFloat(TrajectoryInfoType.Progress, out var progress);

            float nowPos = 0;

            var proj = Vector3.Project(worldToLocal.MultiplyPoint3x4(input.DriverTsfm.position), localDir);
            if (Vector3.Dot(proj, localDir) > 0)
            {
                nowPos = proj.magnitude;
            }
            else
            {
                nowPos = -proj.magnitude;
            }

            if (_lastPos == null)
            {
                _lastPos = nowPos;
            }

            // Progress is not consulted, so the slide depends only on driver motion; e.g. _lastPos
            // 0.3 and nowPos 0.45 slide 0.15 wherever the block currently is.
            var offset = nowPos - _lastPos.Value;
            _lastPos = nowPos;

            _totalCache += offset;
            trajectorySystem.Slide(new Vector3(offset, 0, 0));

            Vector3 newPos;

            // The trigger object takes precedence; if no adjustment is made, the trajectory's
            // world position is returned unchanged.
            var control = triggerObj ?? manipulatedObj;
            if (control != null)
            {
                if (!control.AdjustPosition(trajectorySystem, out newPos))
                {
                    trajectorySystem.GetVector3(TrajectoryInfoType.Position, out newPos);
                }
            }
            else
            {
                trajectorySystem.GetVector3(TrajectoryInfoType.Position, out newPos);
            }

            return new TsfmData(newPos, newPos - oldPos, null);
        }

        #region 参数操控

        /// <summary>
        /// Clears _lastPos, so the first frame of a new drag has zero increment and grabbing never
        /// moves the block.
        /// </summary>
        public override void ParameterInitialization()
        {
            _lastPos = null;
            var control = triggerObj ?? manipulatedObj;
            // _lastPos is cleared above even when there is no object to enable adjustment on.
            if (control == null) return;

            control.SetAdjustActive(true);
        }

        public override void ParameterReset()
        {
            var control = triggerObj ?? manipulatedObj;
            // Undoes the adjustment enabled in ParameterInitialization and restarts the running
            // sum.
            if (control != null)
            {
                control.SetAdjustActive(false);
            }

            _totalCache = 0;
        }

        #endregion
    }
}
