// Stands in for Unity (UnityEngine): the engine's components and assets that the game's scripts
// use, and PlayerPrefs. Unity can't run here; this is a plain replacement.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionZ = 8,
        FreezeRotation = 112
    }

    /// <summary>A body for the plain physics step in Engine.Frame.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        [NonSerialized] internal bool m_landed;

        /// <summary>Bodies never sleep in the plain physics.</summary>
        public void WakeUp()
        {
        }

        /// <summary>The plain physics has no forces: a dropped body already rests on the floor.</summary>
        public void AddRelativeForce(Vector3 force)
        {
        }
    }

    public class BoxCollider : Behaviour
    {
    }

    public class Collision
    {
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { m_bools[name] = value; }
    }

    public class ParticleSystem : Component
    {
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return Engine.Find<Camera>(); } }

        /// <summary>No projection in the plain stand-in: screen and world points are the same.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, List<Object>> s_assets = new Dictionary<string, List<Object>>();

        /// <summary>Puts an asset into a Resources folder, as the build would.</summary>
        public static void Add(string path, Object asset)
        {
            if (!s_assets.ContainsKey(path))
                s_assets[path] = new List<Object>();
            s_assets[path].Add(asset);
        }

        public static Object[] LoadAll(string path)
        {
            return s_assets.ContainsKey(path) ? s_assets[path].ToArray() : new Object[0];
        }
    }

    /// <summary>Saved values, kept as "key=value" lines in a file so that they outlive a run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();
        static string s_file;

        internal static void Load(string file)
        {
            s_file = file;
            s_values.Clear();
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                    if (line.Contains('='))
                        s_values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
        }

        public static bool HasKey(string key) { return s_values.ContainsKey(key); }

        public static string GetString(string key) { return HasKey(key) ? s_values[key] : ""; }
        public static int GetInt(string key) { return HasKey(key) ? int.Parse(s_values[key]) : 0; }
        public static float GetFloat(string key) { return HasKey(key) ? float.Parse(s_values[key], CultureInfo.InvariantCulture) : 0; }

        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static void SetString(string key, string value)
        {
            s_values[key] = value;
            var lines = new List<string>();
            foreach (var pair in s_values)
                lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(s_file, lines);
        }
    }
}
