/*
 * Checks the part-motion calculators: AxisRotateCalculatecs and DragAxisRotateCaculate turning a
 * part about one axis within limits, and PartSliderCalculate moving a point along one local axis
 * within limits. The rotation cases all work under one tilted parent, _parent, and read each
 * result back as a rotation local to it. Twist and DragRound build the input TsfmData as a caller
 * would, apply the calculator's output, and return or check the part's local turn. Each Fact
 * compares against angles and positions worked out by hand.
 */
using UnityEngine;
using VLabBaseInteraction;
using Xunit;
using static VLabInteractModifier.Tests.TestKit;

namespace VLabInteractModifier.Tests
{
    public class PartTests
    {
        /// <summary>
        /// The parent is tilted on two axes and set off the origin, so a result taken in the world
        /// frame instead of this local one would fail the checks.
        /// </summary>
        private readonly Transform _parent =
            Make("parent", new Vector3(1, 0, 0), Quaternion.AngleAxis(90, Vector3.up) * Quaternion.AngleAxis(30, Vector3.forward));

        /// <summary>The part's local turn after a frame that turned it by delta from the local angle from.</summary>
        private Quaternion Twist(float from, Quaternion delta, float min, float max)
        {
            // before is the world rotation of a part already turned from degrees about its local
            // up; the calculator gets before * delta with delta, and the result is turned back
            // into the parent's frame.
            Quaternion before = _parent.rotation * Quaternion.AngleAxis(from, Vector3.up);
            TsfmData output = AxisRotateCalculatecs.CalculateRotateOffset(
                new TsfmData(before * delta, delta), AxisRotateCalculatecs.ParseRotateAxis(1), min, max, _parent);
            return Quaternion.Inverse(_parent.rotation) * output.CurrentWorldRotation;
        }

        [Fact]
        public void AxisRotate_KeepsOnlyTheTwistAboutTheAxis_WithinTheLimits()
        {
            // delta mixes 10 degrees about up with 30 about right; only the 10 about up may
            // remain.
            Quaternion delta = Quaternion.AngleAxis(10, Vector3.up) * Quaternion.AngleAxis(30, Vector3.right);

            SameRotation(Quaternion.AngleAxis(10, Vector3.up), Twist(0, delta, -30, 30));
            // Process is where the turn sits in the limits: (10 - -30) / (30 - -30) = 40 / 60 =
            // 2/3.
            Near(2f / 3f, AxisRotateCalculatecs.Process);
            // From 25, the 10-degree twist would reach 35, so it stops at the upper limit 30, and
            // Process is (30 + 30) / 60 = 1.
            SameRotation(Quaternion.AngleAxis(30, Vector3.up), Twist(25, delta, -30, 30));
            Near(1, AxisRotateCalculatecs.Process);
        }

        [Fact]
        public void AxisRotate_WithANegativeLimit_TurnsBothWaysFromEitherSide()
        {
            // 10 + 5 = 15 and -10 - 5 = -15 lie inside the limits; -28 - 5 = -33 stops at -30, so
            // the negative lower limit clamps as the upper one does.
            SameRotation(Quaternion.AngleAxis(15, Vector3.up), Twist(10, Quaternion.AngleAxis(5, Vector3.up), -30, 30));
            SameRotation(Quaternion.AngleAxis(-15, Vector3.up), Twist(-10, Quaternion.AngleAxis(-5, Vector3.up), -30, 30));
            SameRotation(Quaternion.AngleAxis(-30, Vector3.up), Twist(-28, Quaternion.AngleAxis(-5, Vector3.up), -30, 30));
        }

        /// <summary>
        /// Puts the driver round the part's axis at an angle from start, applies the result as the
        /// caller does, and checks the part's turn.
        /// </summary>
        private void DragRound(Transform part, int rotateType, Vector3 start, float degrees, float expected)
        {
            Vector3 axis = DragAxisRotateCaculate.ParseRotateAxis(rotateType);
            // The driver sits at twice start, turned degrees about the axis, plus half a unit
            // along the axis, all in the parent's frame, so only its angle round the axis may
            // count and the offset along it must not.
            Transform driver = Make("driver", part.position + _parent.rotation * (Quaternion.AngleAxis(degrees, axis) * start * 2 + axis * 0.5f), Quaternion.identity);
            var input = new TsfmData(part.rotation, Quaternion.identity) { DriverTsfm = driver };
            // The result is written back to the part, so a later call on the same part starts from
            // this turn.
            part.rotation = DragAxisRotateCaculate.CalculateRotateOffset(input, axis, -45, 45, part).CurrentWorldRotation;
            SameRotation(Quaternion.AngleAxis(expected, axis), part.localRotation);
        }

        [Fact]
        public void DragAxisRotate_TurnsThePartTowardTheDriver_WithinTheLimits()
        {
            Transform part = Make("part", new Vector3(1, 2, 3), _parent.rotation, _parent);

            // The same part is reused in order, and each expected value is the clamp of the
            // driver's angle alone: after 60 gives 45, 30 gives 30 and not 45 plus more, so the
            // turn follows the driver rather than adding up.
            foreach (float degrees in new float[] { 20, 40, 60, 30, 0, -20, -40, -60 })
            {
                DragRound(part, 1, -Vector3.right, degrees, System.Math.Clamp(degrees, -45, 45));
            }
        }

        [Fact]
        public void DragAxisRotate_AboutRightAndForward_StopsAtTheLowerLimit()
        {
            // For types 2 and 0 the driver starts along up; at -20 the part follows it, and at -60
            // it stops at the lower limit -45.
            foreach (int rotateType in new[] { 2, 0 })
            {
                // Each type gets a new part whose local turn starts at zero.
                Transform part = Make("part", new Vector3(1, 2, 3), _parent.rotation, _parent);
                DragRound(part, rotateType, Vector3.up, -20, -20);
                DragRound(part, rotateType, Vector3.up, -60, -45);
            }
        }

        [Fact]
        public void PartSlider_SlidesAlongOneLocalAxis_WithinTheLimits()
        {
            // Turned a quarter about up, the slider's local x points along world -z, local y along
            // up and local z along world +x.
            Transform trans = Make("slider", new Vector3(1, 0, 0), Quaternion.AngleAxis(90, Vector3.up));
            // before is local (0.2, 0, 0), which is world (1, 0, -0.2).
            Vector3 before = trans.TransformPoint(new Vector3(0.2f, 0, 0));
            // The world delta (0.3, 0.5, -0.5) is local (0.5, 0.5, 0.3) in this frame.
            var input = new TsfmData(before + new Vector3(0.3f, 0.5f, -0.5f), new Vector3(0.3f, 0.5f, -0.5f));

            // Type 0 keeps only local x: 0.2 + 0.5 = 0.7, within 0..1, giving world (1, 0, -0.7)
            // and a delta of 0.5 along world -z.
            TsfmData slid = PartSliderCalculate.CalculateSliderPosition(trans, input, 0, 0, 1);
            Near(new Vector3(1, 0, -0.7f), slid.CurrentWorldPosition);
            Near(new Vector3(0, 0, -0.5f), slid.DeltaMovement);
            // Moving 2 along world -z would reach local x 2.2, which clamps to 1; the limits apply
            // to the local coordinate, not to the size of the step.
            var far = new TsfmData(before + new Vector3(0, 0, -2), new Vector3(0, 0, -2));
            Near(new Vector3(1, 0, -1), PartSliderCalculate.CalculateSliderPosition(trans, far, 0, 0, 1).CurrentWorldPosition);
        }

        [Fact]
        public void PartSlider_OtherAxesClampTheirOwnComponent_AndAnUnknownTypeKeepsThePositionBefore()
        {
            Transform trans = Make("slider", new Vector3(1, 0, 0), Quaternion.AngleAxis(90, Vector3.up));
            Vector3 before = trans.TransformPoint(new Vector3(0.2f, 0, 0));
            var input = new TsfmData(before + new Vector3(0.3f, 0.5f, -0.5f), new Vector3(0.3f, 0.5f, -0.5f));

            // Type 1 keeps local y: 0 + 0.5 clamps to the 0.4 limit, while x stays at 0.2.
            Near(new Vector3(1, 0.4f, -0.2f), PartSliderCalculate.CalculateSliderPosition(trans, input, 1, 0, 0.4f).CurrentWorldPosition);
            // Type 2 keeps local z: 0 + 0.3 = 0.3, so the point moves 0.3 along world x.
            Near(new Vector3(1.3f, 0, -0.2f), PartSliderCalculate.CalculateSliderPosition(trans, input, 2, 0, 1).CurrentWorldPosition);
            // Type 5 moves nothing.
            Near(before, PartSliderCalculate.CalculateSliderPosition(trans, input, 5, 0, 1).CurrentWorldPosition);
        }
    }
}
