/*
 * Limits a position change to one local axis of a Transform and clamps that axis's local
 * coordinate to min..max. It keeps only the chosen component of the movement, measured in the
 * Transform's local directions, and adds it to the previous world position. The result is
 * converted into a local point, clamped on that axis and converted back into a copy of the input.
 */
using UnityEngine;
using VLabBaseInteraction;

namespace VLabInteractModifier {
    public class PartSliderCalculate {
        public static TsfmData CalculateSliderPosition(Transform trans, TsfmData input, int slideType, float min,
            float max) {
            // The previous world position, found by undoing this frame's movement.
            Vector3 currentInDeltaToLocal = input.CurrentWorldPosition - input.DeltaMovement;
            Vector3 newMovementInDeltaToLocal = Vector3.zero;


            // slideType 0, 1 and 2 pick x, y and z; any other value gives no movement and no
            // clamp, so the previous position is returned.
            switch (slideType) {
                case 0:
                    newMovementInDeltaToLocal =
                        new Vector3(trans.InverseTransformDirection(input.DeltaMovement).x, 0, 0);
                    break;
                case 1:
                    newMovementInDeltaToLocal =
                        new Vector3(0, trans.InverseTransformDirection(input.DeltaMovement).y, 0);
                    break;
                case 2:
                    newMovementInDeltaToLocal =
                        new Vector3(0, 0, trans.InverseTransformDirection(input.DeltaMovement).z);
                    break;
            }

            Vector3 newPositionInDeltaToLocal =
                currentInDeltaToLocal + trans.TransformDirection(newMovementInDeltaToLocal);
            Vector3 deltaToLocal = trans.InverseTransformPoint(newPositionInDeltaToLocal);

            // The clamp works in the Transform's local coordinates, e.g. min 0, max 1 and local x
            // 1.3 give 1.
            switch (slideType) {
                case 0:
                    AdjustX(ref deltaToLocal, min, max);
                    break;
                case 1:
                    AdjustY(ref deltaToLocal, min, max);
                    break;
                case 2:
                    AdjustZ(ref deltaToLocal, min, max);
                    break;
            }

            Vector3 resultPosition = trans.TransformPoint(deltaToLocal);
            TsfmData tsfmData = new TsfmData(input);
            tsfmData.ModifyCurrentPos(resultPosition);
            return tsfmData;
        }

        /// <summary>
        /// The min check runs first, so if min is greater than max, a value below min is set to
        /// min.
        /// </summary>
        private static void AdjustX(ref Vector3 deltaToLocal, float min, float max) {
            if (deltaToLocal.x < min) {
                deltaToLocal.x = min;
            } else if (deltaToLocal.x > max) {
                deltaToLocal.x = max;
            }
        }

        private static void AdjustY(ref Vector3 deltaToLocal, float min, float max) {
            if (deltaToLocal.y < min) {
                deltaToLocal.y = min;
            } else if (deltaToLocal.y > max) {
                deltaToLocal.y = max;
            }
        }

        private static void AdjustZ(ref Vector3 deltaToLocal, float min, float max) {
            if (deltaToLocal.z < min) {
                deltaToLocal.z = min;
            } else if (deltaToLocal.z > max) {
                deltaToLocal.z = max;
            }
        }
    }
}
