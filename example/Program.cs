using System;
using UnityEngine;
using VLabBaseInteraction;
using VLabInteractModifier;
using VLabInteractModifier.TrajectorySystem;

// A block on a straight track of length 1 along the frame's x axis follows the hand and stops at
// the end of the track.
class Program
{
    static void Main()
    {
        Transform frame = new GameObject("Frame").transform;
        frame.position = new Vector3(2, 0, 0);
        Transform hand = new GameObject("Hand").transform;

        var calculator = new StraightDragCalculator(frame, new StraightTrack(Vector3.right, new Vector2(0, 1)));
        calculator.ParameterInitialization();

        foreach (float x in new[] { 2f, 2.25f, 2.5f, 2.75f, 3f, 3.25f, 3.5f })
        {
            hand.position = new Vector3(x, 0.1f, 0);
            TsfmData block = calculator.Calculator(new TsfmData(hand.position, Vector3.zero, hand));
            calculator.GetTrajectorySystem().GetFloat(TrajectoryInfoType.Progress, out float progress);
            Console.WriteLine($"hand {hand.position} -> block {block.CurrentWorldPosition}, progress {progress:F2}");
        }
    }
}
