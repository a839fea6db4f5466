/*
 * Checks the helpers around the calculators: modifiers that record their settings by property
 * name, child lookup by path, the twist of a rotation about an axis, angle range checks and vector
 * comparisons, and small geometric builders. Each test checks results against values worked out by
 * hand.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VLabInteractModifier.TrajectorySystem;
using Xunit;
using static VLabInteractModifier.Tests.TestKit;

namespace VLabInteractModifier.Tests
{
    public class HelperTests
    {
        [Fact]
        public void Modifiers_RecordTheirSettings_AndASecondSetOverwrites()
        {
            // Each set writes the value under the property's name with the property's type, so the
            // later set leaves -40f in place of -30.
            var axis = new AxisModifier(data => data) { MinAngle = -30, MaxAngle = 30, RotateType = 1, RotateMode = 2, RotateOffset = 5 };
            axis.MinAngle = -40;
            var slider = new PartSliderModifier(data => data) { MinValue = 0, MaxValue = 1, SliderType = 2, SwitchMode = 1 };
            slider.MaxValue = 2;
            var plane = new PlaneModifier(data => data) { SetMovePlane = 1, SetMovePlanePos = Vector3.up, SetClimbEnable = true };
            plane.SetMovePlane = 2;

            Assert.Equal(new Dictionary<string, object>
                { ["MinAngle"] = -40f, ["MaxAngle"] = 30f, ["RotateType"] = 1, ["RotateMode"] = 2, ["RotateOffset"] = 5f }, axis.ModifierDatas);
            Assert.Equal(new Dictionary<string, object>
                { ["MinValue"] = 0f, ["MaxValue"] = 2f, ["SliderType"] = 2, ["SwitchMode"] = 1 }, slider.ModifierDatas);
            Assert.Equal(new Dictionary<string, object>
                { ["SetMovePlane"] = 2, ["SetMovePlanePos"] = Vector3.up, ["SetClimbEnable"] = true }, plane.ModifierDatas);
        }

        [Fact]
        public void PlaneModifier_NullRemovesTheKey_AndIsNeverStored()
        {
            // Setting null records nothing, and setting null after a value removes its key.
            var plane = new PlaneModifier(data => data) { SetMovePlaneNormal = Vector3.up, AddClimbIgnoreObject = null };
            Assert.True(plane.ModifierDatas.ContainsKey("SetMovePlaneNormal"));

            plane.SetMovePlaneNormal = null;

            Assert.Empty(plane.ModifierDatas);
        }

        [Fact]
        public void FindHelp_FindsChildrenByPath()
        {
            Transform root = Make("root", Vector3.zero, Quaternion.identity);
            Transform arm = Make("arm", Vector3.zero, Quaternion.identity, root);
            Transform hand = Make("hand", Vector3.zero, Quaternion.identity, arm);
            Transform[] found = null;
            List<Transform> list = null;

            // The array gets one slot per path, with null where a path has no match, as arm/leg
            // has none.
            FindHelp.FindChildren(root, ref found, "arm/hand", "arm/leg");
            FindHelp.FindChildren(root, ref list, "arm");

            Assert.Same(hand, FindHelp.FindChild(root, "arm/hand"));
            Assert.Same(hand.gameObject, FindHelp.FindChildGameObject(root, "arm/hand"));
            Assert.Equal(new[] { hand, null }, found);
            Assert.Equal(new[] { arm }, list);
        }

        [Fact]
        public void FindHelp_NullParentsAndEmptyPaths()
        {
            Transform root = Make("root", Vector3.zero, Quaternion.identity);
            Transform child = root;
            Transform[] kept = { root };

            // An empty path finds no child, so the ref overload leaves child as it was and the
            // plain one returns null.
            FindHelp.FindChild(root, ref child, "");
            // With no paths the array is left untouched.
            FindHelp.FindChildren(root, ref kept);

            Assert.Null(FindHelp.FindChild(root, ""));
            Assert.Null(FindHelp.FindChild(null, "arm"));
            Assert.Null(FindHelp.FindChildGameObject(null, ""));
            Assert.Null(FindHelp.FindChildGameObject(root, "missing"));
            // FindChildGameObject takes an empty path as the parent itself, unlike FindChild.
            Assert.Same(root.gameObject, FindHelp.FindChildGameObject(root, ""));
            Assert.Same(root, child);
            Assert.Equal(new[] { root }, kept);
        }

        [Fact]
        public void FindHelp_TwistComponent_IsTheTurnAboutTheAxis_ReportedAboutPlusAxis()
        {
            Quaternion swing = Quaternion.AngleAxis(30, Vector3.right);

            // The −40° turn about up survives, and the 30° swing about x is dropped.
            Quaternion twist = FindHelp.GetRotationComponentAboutAxis(Quaternion.AngleAxis(-40, Vector3.up) * swing, Vector3.up);
            twist.ToAngleAxis(out float angle, out Vector3 axis);

            // ToAngleAxis reports the −40° twist as 320° about +up, which is the same turn.
            Near(320, angle);
            Near(Vector3.up, axis);
            SameRotation(Quaternion.identity, FindHelp.GetRotationComponentAboutAxis(swing, Vector3.up));
        }

        [Fact]
        public void InteractHelp_ComparesAnglesAndVectors()
        {
            // The second argument is the previous angle; 350 read as −10 lies inside −30..30 and
            // comes back as −10.
            Near(-10, InteractHelp.AngleCheck(350, 10, -30, 30));
            Near(20, InteractHelp.AngleCheck(20, 10, -30, 30));
            // Results fall in (−180, 180]: 270 becomes −90 and 180 stays.
            Near(-90, InteractHelp.ConvertTo180Range(270));
            Near(180, InteractHelp.ConvertTo180Range(180));
            // Vector3Equals allows a 0.005 gap that Vector3Equals2 doesn't.
            Assert.True(InteractHelp.Vector3Equals(Vector3.up, new Vector3(0.005f, 1, 0)));
            Assert.False(InteractHelp.Vector3Equals2(Vector3.up, new Vector3(0.005f, 1, 0)));
            Assert.True(InteractHelp.IsInfinityCheck(float.NegativeInfinity));
            Assert.False(InteractHelp.IsInfinityCheck(float.MaxValue));
        }

        [Fact]
        public void AngleCheck_OutOfRangeSnapsToTheLimitNearestThePreviousAngle_AndAZeroSpanWraps()
        {
            // 50 from 25 snaps to 30; 100 from −25 snaps to −30, the limit nearer the previous
            // angle, not 30.
            Near(30, InteractHelp.AngleCheck(50, 25, -30, 30));
            Near(-30, InteractHelp.AngleCheck(100, -25, -30, 30));
            Near(300, InteractHelp.AngleCheck(10, 290, 0, 300));
            // 10 from 290 snaps to 300, beside the previous angle; with a zero span, 370 wraps
            // onto the single allowed angle 10.
            Near(10, InteractHelp.AngleCheck(370, 0, 10, 10));
        }

        [Fact]
        public void MathUtils_BuildsFrames_IntersectsCircles_AndDrawsThem()
        {
            // Forward is the second vector with its part along up removed, so (0, 1, 1) gives (0,
            // 0, 1).
            Assert.True(InteractiveMathUtils.BuildLeftHandedCoordinateSystem(Vector3.up, new Vector3(0, 1, 1),
                out Vector3 up, out Vector3 forward, out Vector3 right));
            Assert.False(InteractiveMathUtils.BuildLeftHandedCoordinateSystem(Vector3.up, Vector3.down, out _, out Vector3 none, out _));
            // The line through (−2, 7, 0.5) along x meets the radius-1 circle at x = ±√(1 − 0.5²)
            // ≈ ±0.866 and keeps y 7; at z 1.5 it misses.
            Assert.True(InteractiveMathUtils.CircleIntersectsVector(new Vector3(-2, 7, 0.5f), Vector3.right, 1, out Vector3 far, out Vector3 near));
            Assert.False(InteractiveMathUtils.CircleIntersectsVector(new Vector3(-2, 0, 1.5f), Vector3.right, 1, out _, out _));
            // A radius-2 circle in four segments, lifted to y 1; the first segment starts at (2,
            // 1, 0) and the last ends there, closing the loop.
            string[] lines = ConsoleLines(() => InteractiveMathUtils.DrawCircle(2, Color.red, Matrix4x4.TRS(Vector3.up, Quaternion.identity, Vector3.one), 4));

            Near(Vector3.up, up);
            Near(Vector3.forward, forward);
            Near(Vector3.right, right);
            Assert.Equal(Vector3.zero, none);
            Near(new Vector3(0.866f, 7, 0.5f), far);
            Near(new Vector3(-0.866f, 7, 0.5f), near);
            Assert.Equal(4, lines.Length);
            Assert.StartsWith("DrawLine (2.00, 1.00, 0.00) ", lines[0]);
            Assert.EndsWith(" (2.00, 1.00, 0.00) RGBA(1.000, 0.000, 0.000, 1.000)", lines.Last());
        }
    }
}
