/*
 * Contract for deriving a rotation and a position from trajectory data, each through an out
 * parameter with a bool result, plus an on/off switch.
 */
using UnityEngine;
using VLabInteractModifier.TrajectorySystem;

namespace VLabInteractModifier
{
    public interface ITransformAdjust
    {
        bool AdjustRotation(ITrajectoryInfoContainer infoContainer, out Quaternion rotation);
        bool AdjustPosition(ITrajectoryInfoContainer infoContainer, out Vector3 position);
        void SetAdjustActive(bool b);
        bool IsBothAdjust();
    } // interface ITransformAdjust
} // namespace VLabInteractModifier
