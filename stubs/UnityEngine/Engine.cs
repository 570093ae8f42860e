// Stand-in for Unity's player loop and its static services: Time, Random, Debug, Input, Screen and
// PlayerPrefs. EngineLoop is the host's handle: it runs frames and resets the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>What the host calls in place of Unity's player loop.</summary>
    public static class EngineLoop
    {
        /// <summary>One frame: time advances, Start where due, Update, LateUpdate, then physics,
        /// then the destroys asked for during the frame.</summary>
        public static void Frame(float step)
        {
            Time.Advance(step);
            var behaviours = Scene.Behaviours.ToArray();
            foreach (var b in behaviours.Where(b => Scene.IsLive(b) && !b.started))
            {
                b.started = true;
                Scene.Send(b, "Start");
            }
            foreach (var b in behaviours.Where(b => Scene.IsLive(b) && b.started)) Scene.Send(b, "Update");
            foreach (var b in behaviours.Where(b => Scene.IsLive(b) && b.started)) Scene.Send(b, "LateUpdate");
            Physics.Simulate();
            Scene.FlushDestroys();
        }

        /// <summary>A clean engine: no objects, time at zero, sticks centred, assets reloaded.</summary>
        public static void Reset()
        {
            Scene.Clear();
            Time.Reset();
            Input.Axes.Clear();
            Resources.Cache.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = 0;
            timeScale = 1;
        }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed) => _random = new System.Random(seed);

        /// <summary>The maximum is excluded; an empty range gives min.</summary>
        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);

        public static float Range(float min, float max) => min + (float) _random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
        public static void LogException(Exception exception) => Console.WriteLine("[Exception] " + exception);

        /// <summary>Lines are drawn in the editor's scene view only, which the stand-in has not.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var value) ? value : 0;

        /// <summary>The host holds the stick: the value stays until it is set again.</summary>
        public static void SetAxis(string axisName, float value) => Axes[axisName] = Math.Clamp(value, -1, 1);
    }

    /// <summary>A portrait phone screen without a notch.</summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>Kept in a file in the working directory, so the next run sees what this one saved.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, object> _values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (!File.Exists(FileName)) return _values;
                foreach (var line in File.ReadAllLines(FileName))
                {
                    var parts = line.Split('\t');
                    var value = Uri.UnescapeDataString(parts[2]);
                    _values[Uri.UnescapeDataString(parts[0])] = parts[1] == "int" ? int.Parse(value) : (object) value;
                }
                return _values;
            }
        }

        private static void Save()
        {
            File.WriteAllLines(FileName, Values.Select(pair => string.Join("\t", Uri.EscapeDataString(pair.Key),
                pair.Value is int ? "int" : "string", Uri.EscapeDataString(pair.Value.ToString()))));
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            Save();
        }

        public static void DeleteAll()
        {
            _values = new Dictionary<string, object>();
            File.Delete(FileName);
        }
    }
}
