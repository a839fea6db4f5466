/*
 * Lets one optional adjust object override the position or rotation in a TsfmData. It returns a
 * copy of the input when inactive, when no adjust is set, or when the adjust returns false. Each
 * result holds the new value and its change from the previous value, which is found by undoing the
 * input's delta.
 */
using UnityEngine;
using VLabBaseInteraction;

namespace VLabInteractModifier {
    public class CommonCalculator {
        protected bool isActive = true;
        private ITransformAdjust _adjust;

        public TsfmData PositionCalculator(TsfmData input) {
            if (isActive) {
                if (_adjust != null) {
                    Vector3 resultPosition;
                    // ReSharper disable once InvertIf
                    if (_adjust.AdjustPosition(null, out resultPosition)) {
                        // The previous position is current minus delta; e.g. current (5,0,0),
                        // delta (1,0,0) and an adjusted (7,0,0) give a delta of (3,0,0).
                        return new TsfmData(resultPosition,
                            resultPosition - (input.CurrentWorldPosition - input.DeltaMovement));
                    }
                }
            }
            return new TsfmData(input);
        }

        public TsfmData RotationCalculator(TsfmData input) {
            if (isActive) {
                if (_adjust != null) {
                    Quaternion resultRotation;
                    // ReSharper disable once InvertIf
                    if (_adjust.AdjustRotation(null, out resultRotation)) {
                        // The previous rotation is current times inverse delta, and the new delta
                        // is measured from it.
                        return new TsfmData(resultRotation,
                            Quaternion.Inverse(input.CurrentWorldRotation * Quaternion.Inverse(input.DeltaRotation)) *
                            resultRotation);
                    }
                }
            }
            return new TsfmData(input);
        }

        public virtual void SetActive(bool b) {
            isActive = b;
        }

        public void SetTransformAdjust(ITransformAdjust adjust) {
            _adjust = adjust;
        }
    }
}
