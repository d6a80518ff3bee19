// Stands in for Unity (UnityEngine): the value types, the static helpers and the input that the
// game's scripts use. Unity can't run here; this is a plain replacement.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        /// <summary>
        /// Trailing zeros are dropped here, so zero prints as (0, 0, 0); Unity prints each part
        /// with a fixed number of decimals.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Abs(float f) { return Math.Abs(f); }
    }

    public static class Random
    {
        static readonly System.Random s_random = new System.Random();

        /// <summary>An int from min up to max, max left out.</summary>
        public static int Range(int min, int max) { return s_random.Next(min, max); }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.FrameTime; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public enum Space { World, Self }

    public enum KeyCode { Escape }

    public enum RuntimePlatform { Android }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public static class Application
    {
        /// <summary>The player stands in for the game's phone build.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>Set by Quit: the player ends.</summary>
        public static bool quitRequested;

        /// <summary>
        /// Only sets quitRequested here; Unity's Quit closes the application.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    /// <summary>The mouse and keys of this frame, as the player feeds them.</summary>
    public static class Input
    {
        static bool s_down;
        static bool s_up;
        static readonly List<KeyCode> s_keys = new List<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 ever reports a press or release here, unlike Unity, which also tracks the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }
        public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }

        public static void PressMouse(Vector3 position)
        {
            mousePosition = position;
            s_down = true;
        }

        public static void ReleaseMouse(Vector3 position)
        {
            mousePosition = position;
            s_up = true;
        }

        public static void PressKey(KeyCode key) { s_keys.Add(key); }

        internal static void EndFrame()
        {
            s_down = false;
            s_up = false;
            s_keys.Clear();
        }
    }
}
