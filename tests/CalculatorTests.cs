/*
 * Drives each calculator kind with hand samples placed in a frame's local space, then checks the
 * block it returns and the progress its trajectory reports. Drag and DragRound set the hand's
 * world position before building the sample, so the hand's transform and the sample agree on the
 * point. Calls keep the order the calculators need: adjusts and starting slides first, then
 * ParameterInitialization, then samples, with ParameterReset before a new grab.
 */
using System;
using UnityEngine;
using VLabBaseInteraction;
using VLabInteractModifier.TrajectorySystem;
using Xunit;
using static VLabInteractModifier.Tests.TestKit;

namespace VLabInteractModifier.Tests
{
    public class CalculatorTests
    {
        /// <summary>
        /// The frame sits one unit along world z with no turn, so frame point (x, y, z) is world
        /// (x, y, z + 1), as the expected positions below show.
        /// </summary>
        private readonly Transform _frame = Make("frame", new Vector3(0, 0, 1), Quaternion.identity);
        private readonly Transform _hand = Make("hand", Vector3.zero, Quaternion.identity);

        /// <summary>Puts the hand at a point of the frame and hands the sample to the calculator.</summary>
        private TsfmData Drag(ITransformCalculator calculator, float x, float y = 0, float z = 0)
        {
            _hand.position = _frame.TransformPoint(new Vector3(x, y, z));
            return calculator.Calculator(new TsfmData(_hand.position, Vector3.zero, _hand));
        }

        /// <summary>Puts the hand at an angle (degrees) about the frame's up, from its forward.</summary>
        private TsfmData DragRound(ITransformCalculator calculator, float degrees)
        {
            // Turning forward about up gives (sin a, 0, cos a): 30° gives (0.5, 0, 0.866), and the
            // 0.3 height keeps the hand off the circle's plane.
            Vector3 local = Quaternion.AngleAxis(degrees, Vector3.up) * Vector3.forward;
            return Drag(calculator, local.x, 0.3f, local.z);
        }

        private static StraightTrack Straight => new StraightTrack(Vector3.right, new Vector2(0, 1));

        private static CircleTrack Quarter => new CircleTrack(1, new Vector2(0, Mathf.PI / 2), Vector3.up, Vector3.forward, 0.01f);

        /// <summary>
        /// Circle progress comes in radians, so the quarter track's π/2 ceiling reads 90 here.
        /// </summary>
        private static float Degrees(ITransformCalculator calculator) => Progress(calculator.GetTrajectorySystem()) * Mathf.Rad2Deg;

        [Fact]
        public void StraightDrag_KeepsTheGrabOffset_AndStopsAtTheEnd()
        {
            var calculator = new StraightDragCalculator(_frame, Straight);
            // The block starts 0.2 along the track before the grab.
            calculator.GetTrajectorySystem().SlideTo(new Vector3(0.2f, 0, 0));
            calculator.ParameterInitialization();

            // The first sample only grabs: the block stays at 0.2, the 0.3 between hand and block
            // is kept, and the hand's 0.4 height is dropped.
            TsfmData grab = Drag(calculator, 0.5f, 0.4f);
            TsfmData moved = Drag(calculator, 0.8f, -0.3f);

            Near(new Vector3(0.2f, 0, 1), grab.CurrentWorldPosition);
            Near(new Vector3(0.5f, 0, 1), moved.CurrentWorldPosition);
            Near(new Vector3(0.3f, 0, 0), moved.DeltaMovement);
            // Past the end, progress clamps to 1, but the grab offset survives, so a hand at 1.1
            // gives 1.1 − 0.3 = 0.8.
            Drag(calculator, 3);
            Near(1, Progress(calculator.GetTrajectorySystem()));
            Drag(calculator, 1.1f);
            Near(0.8f, Progress(calculator.GetTrajectorySystem()));
        }

        [Fact]
        public void StraightIncrementalDrag_MovesByFrameIncrements_AndGrabbingNeverMovesTheBlock()
        {
            var calculator = new StraightIncrementalDragCalculator(_frame, Straight);
            calculator.ParameterInitialization();
            // Moves follow hand increments clamped at the ends, so overshoot is lost: the step to
            // 1.5 stops the block at 1, and the step back by 0.6 leaves 1 − 0.6 = 0.4.
            foreach (float x in new[] { 0.2f, 0.4f, 0.7f, 1.5f, 0.9f })
            {
                Drag(calculator, x);
            }
            Near(0.4f, Progress(calculator.GetTrajectorySystem()));

            // After a reset, a new grab with the hand far off at x 5 leaves the block where it
            // was, and only later increments move it.
            calculator.ParameterReset();
            _hand.position = new Vector3(5, 0, 1);
            calculator.ParameterInitialization();
            TsfmData regrab = Drag(calculator, 5);

            Near(new Vector3(0.4f, 0, 1), regrab.CurrentWorldPosition);
            Near(Vector3.zero, regrab.DeltaMovement);
            Near(new Vector3(0.1f, 0, 0), Drag(calculator, 5.1f).DeltaMovement);
        }

        [Fact]
        public void MultiaxialDrag_FollowsTheHandOnTheAxisItPicks_AndPicksAgainAtZero()
        {
            var track = new MultiaxialTrack(new[] { Vector3.right, Vector3.forward }, new[] { new Vector2(0, 1), new Vector2(0, 1) });
            var calculator = new MultiaxialDragCalculator(_frame, track);
            calculator.ParameterInitialization();

            // The first sample leans to x (0.3 against 0.05), and the block follows that component
            // alone.
            Near(new Vector3(0.3f, 0, 1), Drag(calculator, 0.3f, 0, 0.05f).CurrentWorldPosition);
            TsfmData moved = Drag(calculator, 0.6f, 0, 0.2f);
            Near(new Vector3(0.6f, 0, 1), moved.CurrentWorldPosition);
            Near(new Vector3(0.3f, 0, 0), moved.DeltaMovement);

            // Bringing the hand to 0 on the picked axis clears the pick, reported as track index
            // "-1".
            Drag(calculator, 0, 0, 0.1f);
            calculator.GetTrajectorySystem().GetString(TrajectoryInfoType.TrackIndex, out string index);
            Assert.Equal("-1", index);
            // With no pick, the next sample leans to z (0.4 against 0.05), so the block moves
            // along z alone, to world z 1.4.
            Near(new Vector3(0, 0, 1.4f), Drag(calculator, 0.05f, 0, 0.4f).CurrentWorldPosition);
        }

        [Fact]
        public void CircleDrag_FollowsTheHandRound_AndAtTheCeilingLetsOnlyMovementBackThrough()
        {
            var calculator = new CircleDragCalculator(_frame, Quarter);
            calculator.ParameterInitialization();

            // The block turns with the hand about up, and since it starts unturned the delta
            // equals the whole 30°.
            TsfmData turned = DragRound(calculator, 30);
            SameRotation(Quaternion.AngleAxis(30, Vector3.up), turned.CurrentWorldRotation);
            SameRotation(Quaternion.AngleAxis(30, Vector3.up), turned.DeltaRotation);

            // 120° clamps at the 90° ceiling.
            DragRound(calculator, 120);
            Near(90, Degrees(calculator));
            // From the ceiling, 130° and 100° both lie beyond it and leave the block at 90°; only
            // 60°, back inside the range, moves it.
            DragRound(calculator, 130);
            DragRound(calculator, 100);
            Near(90, Degrees(calculator));
            DragRound(calculator, 60);
            Near(60, Degrees(calculator));
        }

        [Fact]
        public void CircleDrag_AtTheFloor_LetsOnlyMovementBackThrough_AndIgnoresALargeJump()
        {
            var calculator = new CircleDragCalculator(_frame, Quarter);
            calculator.ParameterInitialization();

            // Below the floor, −20° and −10° leave the block at 0°; 20° lies inside and is
            // followed.
            DragRound(calculator, -20);
            DragRound(calculator, -10);
            Near(0, Degrees(calculator));
            DragRound(calculator, 20);
            Near(20, Degrees(calculator));

            // After the hand swings to 100° and straight back to 20°, the block ends at 90°, not
            // at 20°.
            DragRound(calculator, 100);
            DragRound(calculator, 20);
            Near(90, Degrees(calculator));
        }

        [Fact]
        public void CircleRotation_TurnsByTheTwistOfTheHand_AndMovesBackAtOnceFromABorder()
        {
            // The range runs from −π/4 to π/4, so the borders read ±45°.
            var track = new CircleTrack(1, new Vector2(-Mathf.PI / 4, Mathf.PI / 4), Vector3.up, Vector3.forward, 0.01f);
            var calculator = new CircleRotationCalculator(_frame, track);
            // The tilt about x is swing, not twist about up, and must not turn the block.
            Quaternion tilt = Quaternion.AngleAxis(20, Vector3.right);
            calculator.ParameterInitialization();

            // The first rotation sample sets the reference and turns nothing.
            calculator.Calculator(new TsfmData(Quaternion.AngleAxis(10, Vector3.up) * tilt, Quaternion.identity));
            Near(0, Degrees(calculator));
            // Going from 10° to 40° twists the hand 30° about up, which the block follows, while
            // the tilt cancels out.
            TsfmData turned = calculator.Calculator(new TsfmData(Quaternion.AngleAxis(40, Vector3.up) * tilt, Quaternion.identity));
            SameRotation(Quaternion.AngleAxis(30, Vector3.up), turned.CurrentWorldRotation);
            SameRotation(Quaternion.AngleAxis(30, Vector3.up), turned.DeltaRotation);

            // Going from 40° to 70° would take the block to 60°, past the 45° border, so it stops
            // at 45°.
            calculator.Calculator(new TsfmData(Quaternion.AngleAxis(70, Vector3.up), Quaternion.identity));
            Near(45, Degrees(calculator));
            // Turning back 10° moves it off the border at once, to 35°, with no dead zone for the
            // 15° overshoot.
            calculator.Calculator(new TsfmData(Quaternion.AngleAxis(60, Vector3.up), Quaternion.identity));
            Near(35, Degrees(calculator));
        }

        [Fact]
        public void DefaultCalculator_PassesTheInputThrough_AsDoesAnInactiveCalculator()
        {
            var input = new TsfmData(new Vector3(1, 2, 3), new Vector3(0, 1, 0), _hand);
            TsfmData passed = new DefaultCalculator(null, () => Quaternion.identity, null, Straight).Calculator(input);
            var inactive = new StraightDragCalculator(_frame, Straight);
            inactive.SetActive(false);
            _hand.position = new Vector3(0.5f, 0, 1);
            TsfmData unchanged = inactive.Calculator(input);

            // The default calculator returns a new TsfmData with the same values and driver; the
            // inactive one also leaves them as given, and its progress stays 0 even with the hand
            // on the track.
            Assert.NotSame(input, passed);
            foreach (TsfmData output in new[] { passed, unchanged })
            {
                Assert.Equal(input.CurrentWorldPosition, output.CurrentWorldPosition);
                Assert.Equal(input.DeltaMovement, output.DeltaMovement);
                Assert.Same(_hand, output.DriverTsfm);
            }
            Near(0, Progress(inactive.GetTrajectorySystem()));
        }

        [Fact]
        public void Adjusts_TriggerObjectFirst_ThenManipulatedObject_ElseTheTracksOwnValue()
        {
            var calculators = new Func<ITransformCalculator>[]
            {
                () => new StraightDragCalculator(_frame, Straight),
                () => new StraightIncrementalDragCalculator(_frame, Straight),
                () => new MultiaxialDragCalculator(_frame, new MultiaxialTrack(new[] { Vector3.right }, new[] { new Vector2(0, 1) })),
                () => new CircleDragCalculator(_frame, Quarter),
                () => new CircleRotationCalculator(_frame, Quarter),
            };
            Quaternion manipulatedRotation = Quaternion.AngleAxis(10, Vector3.up);
            Quaternion triggerRotation = Quaternion.AngleAxis(20, Vector3.up);
            foreach (Func<ITransformCalculator> make in calculators)
            {
                // Fresh adjusts for each calculator keep Answers and Active from one pass out of
                // the next.
                var manipulated = new FixedAdjust { Position = new Vector3(1, 1, 1), Rotation = manipulatedRotation };
                var trigger = new FixedAdjust { Position = new Vector3(2, 2, 2), Rotation = triggerRotation };
                ITransformCalculator calculator = make();
                bool byRotation = calculator is CircleDragCalculator || calculator is CircleRotationCalculator;
                Action<Vector3, Quaternion> expect = (position, rotation) =>
                {
                    TsfmData output = Drag(calculator, 0.5f);
                    if (byRotation) SameRotation(rotation, output.CurrentWorldRotation);
                    else Near(position, output.CurrentWorldPosition);
                };

                // With both adjusts answering, the trigger object's values win.
                calculator.SetTransformAdjust(manipulated, trigger);
                calculator.ParameterInitialization();
                expect(new Vector3(2, 2, 2), triggerRotation);
                // A trigger that doesn't answer makes the output the trajectory's own value from
                // before the drag, not the manipulated object's.
                trigger.Answers = false;
                calculator.GetTrajectorySystem().GetVector3(TrajectoryInfoType.Position, out Vector3 own);
                calculator.GetTrajectorySystem().GetQuaternion(TrajectoryInfoType.Rotation, out Quaternion ownRotation);
                expect(own, ownRotation);
                calculator.SetTransformAdjust(manipulated, null);
                expect(new Vector3(1, 1, 1), manipulatedRotation);
                calculator.ParameterReset();

                // After ParameterReset, the trigger adjust reports Active and the manipulated one
                // doesn't; the multiaxial calculator is left out of this check.
                if (!(calculator is MultiaxialDragCalculator))
                {
                    Assert.True(trigger.Active);
                    Assert.False(manipulated.Active);
                }
            }
        }

        [Fact]
        public void CommonCalculator_OverridesThroughItsAdjust_WithAConsistentDelta()
        {
            var calculator = new CommonCalculator();
            var adjust = new FixedAdjust { Position = new Vector3(3, 0, 0), Rotation = Quaternion.AngleAxis(90, Vector3.up) };
            var moved = new TsfmData(new Vector3(1, 0, 0), new Vector3(1, 0, 0));
            var turned = new TsfmData(Quaternion.AngleAxis(50, Vector3.up), Quaternion.AngleAxis(20, Vector3.up));
            calculator.SetTransformAdjust(adjust);

            // Position 1 with a delta of 1 means the previous position was 0, so overriding to 3
            // gives a delta of 3 − 0 = 3 along x.
            Near(new Vector3(3, 0, 0), calculator.PositionCalculator(moved).DeltaMovement);
            // Current 50° with a 20° delta means the previous was 30°, so overriding to 90° gives
            // a 60° delta.
            TsfmData rotated = calculator.RotationCalculator(turned);
            SameRotation(Quaternion.AngleAxis(90, Vector3.up), rotated.CurrentWorldRotation);
            SameRotation(Quaternion.AngleAxis(60, Vector3.up), rotated.DeltaRotation);

            adjust.Answers = false;
            Assert.Equal(moved.CurrentWorldPosition, calculator.PositionCalculator(moved).CurrentWorldPosition);
            adjust.Answers = true;
            // An inactive calculator passes the rotation through even though its adjust answers.
            calculator.SetActive(false);
            SameRotation(turned.CurrentWorldRotation, calculator.RotationCalculator(turned).CurrentWorldRotation);
        }
    }
}
