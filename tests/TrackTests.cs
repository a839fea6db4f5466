/*
 * Drives TrajectorySystem through its straight, circle and multiaxial tracks and checks what its
 * Get methods report. Each test builds a track and a frame transform, calls Init, then moves with
 * Slide, which adds to the current value, or SlideTo, which sets it, and reads position, rotation,
 * progress, border and track index back by TrajectoryInfoType. Later tests cover following a moved
 * frame, onValueChange counts, ChangeTrack, Release, Init from getters, and the Debug drawing
 * captured from the console.
 */
using System;
using System.Linq;
using UnityEngine;
using VLabInteractModifier.TrajectorySystem;
using Xunit;
using static VLabInteractModifier.Tests.TestKit;

namespace VLabInteractModifier.Tests
{
    public class TrackTests
    {
        // Turned a quarter about up, the frame's forward is the world's right.
        private static readonly Quaternion QuarterAboutUp = Quaternion.AngleAxis(90, Vector3.up);

        /// <summary>
        /// The system is bound to the frame transform, so later moves of that transform show in its
        /// results.
        /// </summary>
        private static TrajectorySystem.TrajectorySystem System(TrackInfo track, Transform frame)
        {
            var system = new TrajectorySystem.TrajectorySystem();
            system.Init(track, frame);
            return system;
        }

        [Fact]
        public void StraightTrack_SlidesAlongItsDirectionInTheFrame()
        {
            Transform frame = Make("frame", new Vector3(1, 0, 0), QuarterAboutUp);
            // Range 0..2 along the track's forward, which the frame turns to world right.
            var system = System(new StraightTrack(Vector3.forward, new Vector2(0, 2)), frame);

            // The x of the slide is taken as the distance along the track even though its
            // direction is forward: from the frame at (1, 0, 0) that gives (1.5, 0, 0), progress
            // 0.5 and normalized 0.5 / 2 = 0.25.
            system.Slide(new Vector3(0.5f, 0, 0));

            system.GetVector3(TrajectoryInfoType.Position, out Vector3 position);
            system.GetFloat(TrajectoryInfoType.ProgressNormalize, out float normalized);
            system.GetFloat(TrajectoryInfoType.Increment, out float increment);
            Near(new Vector3(1.5f, 0, 0), position);
            Near(0.5f, Progress(system));
            Near(0.25f, normalized);
            Near(0.5f, increment);
            Assert.Equal("None", Border(system));
        }

        [Fact]
        public void Tracks_ClampAtFloorAndCeiling_AndReportTheAppliedIncrement()
        {
            Transform frame = Make("frame", Vector3.zero, Quaternion.identity);
            // The three kinds share the range -1..1, so one set of numbers fits all of them.
            var tracks = new TrackInfo[]
            {
                new StraightTrack(Vector3.right, new Vector2(-1, 1)),
                new CircleTrack(1, new Vector2(-1, 1), Vector3.up, Vector3.forward, 0.01f),
                new MultiaxialTrack(new[] { Vector3.right }, new[] { new Vector2(-1, 1) }),
            };
            foreach (TrackInfo track in tracks)
            {
                var system = System(track, frame);
                system.Slide(new Vector3(0.5f, 0, 0));

                // From 0.5, a further 2 would reach 2.5; progress stops at 1, and Increment
                // reports only the 0.5 actually applied.
                system.Slide(new Vector3(2, 0, 0));
                system.GetFloat(TrajectoryInfoType.Increment, out float increment);
                Assert.Equal("Ceiling", Border(system));
                Near(1, Progress(system));
                Near(0.5f, increment);

                // From 1, -5 would reach -4; progress stops at -1, and the applied increment is
                // -2.
                system.Slide(new Vector3(-5, 0, 0));
                system.GetFloat(TrajectoryInfoType.Increment, out increment);
                Assert.Equal("Floor", Border(system));
                Near(-1, Progress(system));
                Near(-2, increment);
            }
        }

        [Fact]
        public void CircleTrack_TurnsTheBlockByAnAngleAboutItsAxis()
        {
            // The frame sits one unit up, turned a quarter about forward, which sends local right
            // to world up and local up to world -x.
            Transform frame = Make("frame", new Vector3(0, 1, 0), Quaternion.AngleAxis(90, Vector3.forward));
            var system = System(new CircleTrack(2, new Vector2(-Mathf.PI, Mathf.PI), Vector3.up, Vector3.forward, 0.01f), frame);
            int slides = 0;
            // For a CircleTrack, SlideTrack is a TrajectoryCircle; its OnSlide is given a new
            // event before the listener is added.
            var circle = (TrajectoryCircle)system.SlideTrack;
            circle.OnSlide = new UnityEngine.Events.UnityEvent();
            circle.OnSlide.AddListener(() => slides++);

            // The x is taken as an angle in radians: a quarter turn about the track's up.
            system.SlideTo(new Vector3(Mathf.PI / 2, 0, 0));

            system.GetQuaternion(TrajectoryInfoType.LocalRotation, out Quaternion local);
            system.GetQuaternion(TrajectoryInfoType.Rotation, out Quaternion rotation);
            system.GetVector3(TrajectoryInfoType.LocalPosition, out Vector3 localPosition);
            system.GetVector3(TrajectoryInfoType.Position, out Vector3 position);
            system.GetVector3(TrajectoryInfoType.Axis, out Vector3 axis);
            system.GetFloat(TrajectoryInfoType.Radius, out float radius);
            // The local position (2, 0, 0) lies at radius 2; the frame carries it to (0, 1, 0) +
            // (0, 2, 0) = (0, 3, 0), and the track's up axis becomes world -x.
            SameRotation(QuarterAboutUp, local);
            Near(new Vector3(0, 1, 0), rotation * Vector3.forward);
            Near(new Vector3(2, 0, 0), localPosition);
            Near(new Vector3(0, 3, 0), position);
            Near(new Vector3(-1, 0, 0), axis);
            Near(2, radius);
            // A single SlideTo raises OnSlide once.
            Assert.Equal(1, slides);
        }

        [Fact]
        public void MultiaxialTrack_FirstMovePicksTheAxis_AndBackAtZeroItIsFree()
        {
            // Right has range -1..1, up has 0..2.
            var track = new MultiaxialTrack(new[] { Vector3.right, Vector3.up }, new[] { new Vector2(-1, 1), new Vector2(0, 2) });
            var system = System(track, Make("frame", Vector3.zero, Quaternion.identity));
            int slides = 0;
            system.SlideTrack.OnSlide.AddListener(() => slides++);

            // From zero no axis is held; this move picks up, index 1, goes 0.5 along it, and drops
            // the 0.1 along right.
            system.Slide(new Vector3(0.1f, 0.5f, 0));
            system.GetString(TrajectoryInfoType.TrackIndex, out string index);
            system.GetVector3(TrajectoryInfoType.Position, out Vector3 position);
            Assert.Equal("1", index);
            Near(new Vector3(0, 0.5f, 0), position);

            // With up held, the move advances by its x: 0.5 + 0.3 = 0.8, and the 5s in y and z are
            // not used.
            system.Slide(new Vector3(0.3f, 5, 5));
            system.GetVector3(TrajectoryInfoType.Position, out position);
            Near(new Vector3(0, 0.8f, 0), position);

            // 0.8 - 0.8 brings the point back to zero, which frees it, so the index reads -1.
            system.Slide(new Vector3(-0.8f, 0, 0));
            system.GetString(TrajectoryInfoType.TrackIndex, out index);
            Assert.Equal("-1", index);

            // Free again, a move along right picks index 0.
            system.Slide(new Vector3(-0.5f, 0, 0));
            system.GetString(TrajectoryInfoType.TrackIndex, out index);
            system.GetVector3(TrajectoryInfoType.Position, out position);
            Assert.Equal("0", index);
            Near(new Vector3(-0.5f, 0, 0), position);
            // Each of the four Slide calls raised OnSlide once.
            Assert.Equal(4, slides);
        }

        [Fact]
        public void MultiaxialTrack_SlideTo_PicksAnAxisOnlyFromZero_AndAZeroTargetLeavesItFree()
        {
            var track = new MultiaxialTrack(new[] { Vector3.right, Vector3.up }, new[] { new Vector2(-1, 1), new Vector2(-1, 1) });
            var system = System(track, Make("frame", Vector3.zero, Quaternion.identity));

            // SlideTo zero leaves no axis held; the free state reports a zero upper range and a
            // zero direction.
            system.SlideTo(Vector3.zero);
            system.GetString(TrajectoryInfoType.TrackIndex, out string index);
            system.GetVector2(TrajectoryInfoType.Range, out Vector2 range);
            system.GetVector3(TrajectoryInfoType.InitialLocalDirection, out Vector3 direction);
            Assert.Equal("-1", index);
            Assert.Equal(0, range.y);
            Assert.Equal(Vector3.zero, direction);

            // The first SlideTo picks up; the second starts from 0.4, not zero, so it stays on up
            // and takes its x, 0.7, as the target along it.
            system.SlideTo(new Vector3(0, 0.4f, 0));
            system.SlideTo(new Vector3(0.7f, 0, 0));
            system.GetVector3(TrajectoryInfoType.Position, out Vector3 position);
            Near(new Vector3(0, 0.7f, 0), position);

            // Going back to zero frees the axis, so the same target 0.7 now picks right.
            system.SlideTo(Vector3.zero);
            system.SlideTo(new Vector3(0.7f, 0, 0));
            system.GetString(TrajectoryInfoType.TrackIndex, out index);
            system.GetVector3(TrajectoryInfoType.Position, out position);
            Assert.Equal("0", index);
            Near(new Vector3(0.7f, 0, 0), position);
        }

        [Fact]
        public void TrackSystem_FollowsItsFrame_RaisesOnValueChange_AndChangesTrack()
        {
            Transform frame = Make("frame", Vector3.zero, Quaternion.identity);
            var system = System(new StraightTrack(Vector3.right, new Vector2(0, 2)), frame);
            int changes = 0;
            system.onValueChange += container => changes++;

            system.Slide(new Vector3(1, 0, 0));
            // The frame is moved and scaled after the slide with no further call, yet the position
            // follows: 1 along right, doubled and raised by 5, is (2, 5, 0), and WorldToLocal maps
            // it back to (1, 0, 0).
            frame.position = new Vector3(0, 5, 0);
            frame.localScale = new Vector3(2, 2, 2);
            system.GetVector3(TrajectoryInfoType.Position, out Vector3 position);
            system.GetMatrix4x4(TrajectoryInfoType.WorldToLocal, out Matrix4x4 worldToLocal);
            system.GetVector3(TrajectoryInfoType.CoordinateSystemScale, out Vector3 scale);
            Near(new Vector3(2, 5, 0), position);
            Near(new Vector3(1, 0, 0), worldToLocal.MultiplyPoint(new Vector3(2, 5, 0)));
            Near(new Vector3(2, 2, 2), scale);

            // Slide, SlideTo and ChangeTrack each raise onValueChange, giving 3, while moving the
            // frame raises none; ChangeTrack starts the new track at progress 0.
            system.SlideTo(new Vector3(0.5f, 0, 0));
            system.ChangeTrack(new CircleTrack());
            system.GetString(TrajectoryInfoType.TrackType, out string type);
            Assert.Equal("CircleTrack", type);
            Near(0, Progress(system));
            Assert.Equal(3, changes);

            // After Release, a Slide raises no more changes.
            system.Release();
            system.Slide(new Vector3(0.1f, 0, 0));
            Assert.Equal(3, changes);
        }

        [Fact]
        public void TrackSystem_InitFromGetters_NullGettersGiveTheWorldFrame()
        {
            var system = new TrajectorySystem.TrajectorySystem();
            int changes = 0;
            system.onValueChange += container => changes++;
            // The only getter given returns the rotation; with the other two null, the frame stays
            // at the origin with no scaling.
            system.Init(new StraightTrack(Vector3.up, new Vector2(0, 1)), null, () => QuarterAboutUp, null);

            system.SlideTo(new Vector3(0.5f, 0, 0));
            system.GetMatrix4x4(TrajectoryInfoType.LocalToWorld, out Matrix4x4 localToWorld);
            system.GetQuaternion(TrajectoryInfoType.CoordinateSystemRotation, out Quaternion rotation);
            // A quarter about up leaves up where it is and sends right to (0, 0, -1).
            Near(new Vector3(0, 0.5f, 0), localToWorld.MultiplyPoint(new Vector3(0, 0.5f, 0)));
            Near(new Vector3(0, 0, -1), localToWorld.MultiplyVector(Vector3.right));
            Near(Vector3.zero, system.Position);
            SameRotation(QuarterAboutUp, rotation);
            // The count of 2 comes from Init and SlideTo, so Init itself raises onValueChange.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void Debug_DrawsTheCurrentTrack()
        {
            Transform frame = Make("frame", new Vector3(0, 1, 0), Quaternion.identity);
            var straight = System(new StraightTrack(Vector3.right, new Vector2(-1, 2)), frame);
            var circle = System(new CircleTrack(), frame);
            var multiaxial = System(new MultiaxialTrack(new[] { Vector3.right }, new[] { new Vector2(0, 1) }), frame);

            // The straight track from -1 to 2 along right, lifted to y 1 by the frame, is drawn as
            // one black line from (-1, 1, 0) to (2, 1, 0).
            Assert.Equal(new[] { "DrawLine (-1.00, 1.00, 0.00) (2.00, 1.00, 0.00) RGBA(0.000, 0.000, 0.000, 1.000)" },
                ConsoleLines(straight.Debug));
            // The default circle track is drawn as 66 lines.
            Assert.Equal(66, ConsoleLines(circle.Debug).Count(line => line.StartsWith("DrawLine")));
            // The multiaxial track prints nothing.
            Assert.Empty(ConsoleLines(multiaxial.Debug));
        }
    }
}
