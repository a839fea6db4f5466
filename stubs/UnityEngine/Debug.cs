// Stand-in for the engine's logging and debug drawing (Debug, Gizmos, Color, Color32), its
// UnityEvent and its Assertions namespace. There is no renderer: each log or line is written to the
// console as one line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);

        public static void DrawLine(Vector3 start, Vector3 end, Color color) =>
            Console.WriteLine($"DrawLine {start} {end} {color}");
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) => Debug.DrawLine(from, to, color);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        /// <summary>
        /// Unity's Color.yellow is RGBA(1, 0.92, 0.016, 1), but this stub gives pure (1, 1, 0), so
        /// logged yellow values differ from Unity's.
        /// </summary>
        public static Color yellow => new Color(1, 1, 0);

        public static implicit operator Color32(Color c) =>
            new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        private static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> _listeners = new List<Action>();

        public void AddListener(Action call) => _listeners.Add(call);

        public void Invoke() => _listeners.ForEach(call => call());
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Present so that src/'s using of this namespace resolves; src/ calls none of it.</summary>
    public static class Assert
    {
    }
}
