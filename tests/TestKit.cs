/*
 * Shared helpers for the tests: building transforms, comparing vectors, floats and rotations
 * within a tolerance, reading progress and border state from a trajectory container, and capturing
 * console output. FixedAdjust is an ITransformAdjust whose answers come from its public fields.
 */
using System;
using System.IO;
using UnityEngine;
using VLabInteractModifier;
using VLabInteractModifier.TrajectorySystem;
using Xunit;

// Tests that read the console must not share it with others.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VLabInteractModifier.Tests
{
    internal static class TestKit
    {
        public static Transform Make(string name, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            Transform t = new GameObject(name).transform;
            // position and rotation are world values; the local ones follow from the parent.
            t.parent = parent;
            t.position = position;
            t.rotation = rotation;
            return t;
        }

        public static void Near(Vector3 expected, Vector3 actual)
        {
            // Passes when the two points lie within 0.001 of each other.
            Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");
        }

        public static void Near(float expected, float actual)
        {
            // xUnit rounds both values to three decimal places before comparing.
            Assert.Equal(expected, actual, 3);
        }

        /// <summary>q and -q are the same rotation.</summary>
        public static void SameRotation(Quaternion expected, Quaternion actual)
        {
            // The absolute dot product near 1 accepts either sign; the message shows where each
            // rotation sends forward and up.
            Assert.True(Math.Abs(Quaternion.Dot(expected, actual)) > 0.99999f,
                $"expected {expected * Vector3.forward}/{expected * Vector3.up}, got {actual * Vector3.forward}/{actual * Vector3.up}");
        }

        public static float Progress(ITrajectoryInfoContainer container)
        {
            container.GetFloat(TrajectoryInfoType.Progress, out float progress);
            return progress;
        }

        public static string Border(ITrajectoryInfoContainer container)
        {
            container.GetString(TrajectoryInfoType.BorderState, out string border);
            return border;
        }

        public static string[] ConsoleLines(Action action)
        {
            // Console.Out is swapped for a StringWriter, and the finally block puts the previous
            // writer back even when action throws.
            TextWriter original = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            // Lines are split on the platform newline with blank ones dropped, so a trailing
            // newline adds no empty entry.
            return writer.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    /// <summary>A caller's adjust: answers with a fixed value when Answers is set, and records SetAdjustActive.</summary>
    internal class FixedAdjust : ITransformAdjust
    {
        /// <summary>
        /// When Answers is false, both Adjust methods still set their out values but return false.
        /// </summary>
        public bool Answers = true;
        public Vector3 Position;
        public Quaternion Rotation = Quaternion.identity;
        /// <summary>
        /// Stays null until SetAdjustActive is called, so a test can tell no call from a call with
        /// false.
        /// </summary>
        public bool? Active;

        public bool AdjustPosition(ITrajectoryInfoContainer infoContainer, out Vector3 position)
        {
            position = Position;
            return Answers;
        }

        public bool AdjustRotation(ITrajectoryInfoContainer infoContainer, out Quaternion rotation)
        {
            rotation = Rotation;
            return Answers;
        }

        public void SetAdjustActive(bool b)
        {
            Active = b;
        }

        public bool IsBothAdjust()
        {
            return false;
        }
    }
}
