// Stand-in for the interaction layer's TsfmData, written from its callers in src/: one sample of a
// transform, its current world values and the change from the previous sample.
using UnityEngine;

namespace VLabBaseInteraction
{
    public class TsfmData
    {
        public Vector3 CurrentWorldPosition;
        /// <summary>Current position less the previous one.</summary>
        public Vector3 DeltaMovement;
        public Quaternion CurrentWorldRotation = Quaternion.identity;
        /// <summary>Previous rotation is CurrentWorldRotation * Inverse(DeltaRotation).</summary>
        public Quaternion DeltaRotation = Quaternion.identity;
        /// <summary>The hand (driver) that produced the sample; the caller sets it.</summary>
        public Transform DriverTsfm;

        public TsfmData(TsfmData other)
        {
            CurrentWorldPosition = other.CurrentWorldPosition;
            DeltaMovement = other.DeltaMovement;
            CurrentWorldRotation = other.CurrentWorldRotation;
            DeltaRotation = other.DeltaRotation;
            DriverTsfm = other.DriverTsfm;
        }

        public TsfmData(Quaternion currentWorldRotation, Quaternion deltaRotation)
        {
            CurrentWorldRotation = currentWorldRotation;
            DeltaRotation = deltaRotation;
        }

        public TsfmData(Vector3 currentWorldPosition, Vector3 deltaMovement, Transform driverTsfm = null)
        {
            CurrentWorldPosition = currentWorldPosition;
            DeltaMovement = deltaMovement;
            DriverTsfm = driverTsfm;
        }

        /// <summary>Sets the position and measures the delta from the previous one.</summary>
        public void ModifyCurrentPos(Vector3 position)
        {
            DeltaMovement = position - (CurrentWorldPosition - DeltaMovement);
            CurrentWorldPosition = position;
        }

        /// <summary>Sets the rotation and measures the delta from the previous one.</summary>
        public void ModifyCurrentRot(Quaternion rotation)
        {
            DeltaRotation = Quaternion.Inverse(CurrentWorldRotation * Quaternion.Inverse(DeltaRotation)) * rotation;
            CurrentWorldRotation = rotation;
        }
    }
}
