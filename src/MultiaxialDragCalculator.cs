/*
 * Turns a driver's world position into block motion on a multi-axis track, once per Calculator
 * call. On the first call after ParameterInitialization, Init records the gap between the driver's
 * coordinate along the active axis and the block's progress. Each later call reads the trajectory
 * state, slides the block and returns its adjusted world position plus the delta since the call
 * began. While the trajectory reports track index "-1", the driver's local position itself goes to
 * Slide; otherwise only the change in the gap is slid.
 */
using UnityEngine;
using VLabInteractModifier;
using VLabInteractModifier.TrajectorySystem;
using VLabBaseInteraction;

namespace VLabInteractModifier
{
    public class MultiaxialDragCalculator : BaseCalculator
    {
        /// <summary>
        /// Gap between the driver's signed coordinate along the active axis and the block's
        /// progress, captured by Init and held fixed for the rest of the drag.
        /// </summary>
        private float _offset;

        private bool _isInit;
        private Vector3 _lastPos;

        public MultiaxialDragCalculator(Transform referenceCoordinateSystem, TrackInfo trackInfo) : base(
            referenceCoordinateSystem, trackInfo)
        {
        }

        public MultiaxialDragCalculator(System.Func<Vector3> position, System.Func<Quaternion> rotation,
            System.Func<Vector3> scale, TrackInfo trackInfo)
            : base(position, rotation, scale, trackInfo)
        {
        }

        public override TsfmData Calculator(TsfmData input)
        {
            if (!isActive) return new TsfmData(input);

            if (!_isInit)
            {
                Init(input);
            }

            // Read before sliding so the returned delta covers only this call's movement.
            trajectorySystem.GetVector3(TrajectoryInfoType.Position, out var oldPos);

            trajectorySystem.GetString(TrajectoryInfoType.TrackIndex, out var trackIndex);

            trajectorySystem.GetFloat(TrajectoryInfoType.Progress, out var progress);

            Vector3 newPos;

            // Track index "-1" means no axis is chosen yet, so the whole local driver position is
            // handed to Slide to pick an axis from.
            if (trackIndex.Equals("-1"))
            {
                trajectorySystem.GetMatrix4x4(TrajectoryInfoType.WorldToLocal, out var worldToLocal);

                trajectorySystem.Slide(worldToLocal.MultiplyPoint(input.DriverTsfm.position));
            }
            else
            {
                trajectorySystem.GetVector3(TrajectoryInfoType.InitialLocalDirection, out var localDir);
                
                trajectorySystem.GetMatrix4x4(TrajectoryInfoType.WorldToLocal, out var worldToLocal);
                
                var inputOffset = 0f;
            
                var proj = Vector3.Project(worldToLocal.MultiplyPoint3x4(input.DriverTsfm.position), localDir);
            
                if (Vector3.Dot(proj, localDir) > 0)
                {
                    inputOffset = proj.magnitude;
                }
                else
                {
                    inputOffset = -proj.magnitude;
                }

                // Subtracting progress and then _offset gives the move that restores the recorded
                // gap; e.g. _offset 0.2, driver at 1.0, block at 0.5: inputOffset 0.5, slide 0.3,
                // block ends at 0.8.
                inputOffset -= progress;

                trajectorySystem.Slide(new Vector3(inputOffset - _offset, 0, 0));
            }

            // The trigger object takes precedence over the manipulated object; if the chosen one
            // makes no adjustment, the trajectory's world position is used as is.
            if (triggerObj != null)
            {
                if (!triggerObj.AdjustPosition(trajectorySystem, out newPos))
                {
                    trajectorySystem.GetVector3(TrajectoryInfoType.Position, out newPos);
                }
            }
            else if (manipulatedObj != null)
            {
                if (!manipulatedObj.AdjustPosition(trajectorySystem, out newPos))
                {
                    trajectorySystem.GetVector3(TrajectoryInfoType.Position, out newPos);
                }
            }
            else
            {
                trajectorySystem.GetVector3(TrajectoryInfoType.Position, out newPos);
            }

            _lastPos = input.DriverTsfm.position;

            return new TsfmData(newPos, newPos - oldPos, null);
        }

        #region 计算工具

        private void Init(TsfmData input)
        {
            trajectorySystem.GetVector3(TrajectoryInfoType.InitialLocalDirection, out var localDir);

            trajectorySystem.GetMatrix4x4(TrajectoryInfoType.WorldToLocal, out var worldToLocal);

            trajectorySystem.GetFloat(TrajectoryInfoType.Progress, out var progress);
            
            // 根据input的传入，首先记录起始偏移值
            var proj = Vector3.Project(worldToLocal.MultiplyPoint3x4(input.DriverTsfm.position), localDir);

            if (Vector3.Dot(proj, localDir) > 0)
            {
                _offset = proj.magnitude;
            }
            else
            {
                _offset = -proj.magnitude;
            }

            _offset -= progress;

            _lastPos = input.DriverTsfm.position;

            _isInit = true;
        }
        #endregion

        #region 参数操控

        public override void ParameterInitialization()
        {
            // Forces Init to re-record the gap on the next Calculator call, so the first slide
            // along an active axis is zero.
            _isInit = false;
        }

        public override void ParameterReset()
        {
        }

        #endregion
    }
}
