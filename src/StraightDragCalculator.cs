/*
 * Drags a block along a straight track by keeping the gap between driver and block fixed. Init
 * runs on the first call after ParameterInitialization and stores the driver's signed coordinate
 * along the track direction minus the block's progress. Each later Calculator call slides by the
 * change in that gap and returns the adjusted world position with the delta from the position read
 * before sliding. ParameterInitialization and ParameterReset switch position adjustment on and off
 * on the trigger or manipulated object.
 */
using UnityEngine;
using VLabInteractModifier;
using VLabInteractModifier.TrajectorySystem;
using VLabBaseInteraction;

namespace VLabInteractModifier
{
    public class StraightDragCalculator : BaseCalculator
    {
        private float _offset;

        private float _totalCache;

        private bool _isInit;

        public StraightDragCalculator(Transform referenceCoordinateSystem, TrackInfo trackInfo) : base(
            referenceCoordinateSystem, trackInfo)
        {
        }

        public StraightDragCalculator(System.Func<Vector3> position, System.Func<Quaternion> rotation,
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

            // 保存驱动前的坐标
            trajectorySystem.GetVector3(TrajectoryInfoType.Position, out var oldPos);

            // 驱动滑块
            // 驱动量 + 偏差量 = 位移
            trajectorySystem.GetVector3(TrajectoryInfoType.InitialLocalDirection, out var localDir);

            trajectorySystem.GetMatrix4x4(TrajectoryInfoType.WorldToLocal, out var worldToLocal);

            trajectorySystem.GetFloat(TrajectoryInfoType.Progress, out var progress);

            var inputOffset = 0f;

            // Vector3.Project yields only a length along localDir, so the dot product's sign
            // restores direction: a driver behind the origin gives a negative coordinate.
            var proj = Vector3.Project(worldToLocal.MultiplyPoint3x4(input.DriverTsfm.position), localDir);

            if (Vector3.Dot(proj, localDir) > 0)
            {
                inputOffset = proj.magnitude;
            }
            else
            {
                inputOffset = -proj.magnitude;
            }

            inputOffset -= progress;
            // The slide is driver coordinate minus progress minus _offset, so the requested block
            // coordinate is the driver coordinate less _offset wherever the block sits; e.g.
            // _offset 0.1, driver 0.9, progress 0.5 slides 0.3.
            trajectorySystem.Slide(new Vector3(inputOffset - _offset, 0, 0));

            // 获取坐标
            Vector3 newPos;
            // 调整未完成的坐标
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

        public override void ParameterInitialization()
        {
            var control = triggerObj ?? manipulatedObj;
            if (control != null)
            {
                control.SetAdjustActive(true);
            }

            // Makes the next Calculator call recapture the gap, so its first slide is zero.
            _isInit = false;
        }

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

            _isInit = true;
        }

        public override void ParameterReset()
        {
            // 获取调整对象
            var control = triggerObj ?? manipulatedObj;
            if (control != null)
            {
                control.SetAdjustActive(false);
            }

            _totalCache = 0;
        }
        #endregion
    }
}
