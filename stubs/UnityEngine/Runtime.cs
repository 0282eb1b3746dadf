// Stand-in for Unity's UnityEngine: maths, time, input, the screen, saved preferences, logging and
// the few plain types that the game's scripts use. Not Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float SqrMagnitude(Vector3 v) => v.x * v.x + v.y * v.y + v.z * v.z;
        public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt(SqrMagnitude(a - b));

        /// <summary>Moves at most maxDistanceDelta towards the target and never past it.</summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            if (distance <= maxDistanceDelta || distance == 0f)
            {
                return target;
            }
            return current + (target - current) * (maxDistanceDelta / distance);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public static float Log10(float f) => MathF.Log10(f);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime => Engine.Step * timeScale;
    }

    public enum KeyCode
    {
        None, Space, Return, Escape,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        /// <summary>True in the one frame after the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key) => Engine.pressed.Contains(key);
    }

    public class Collider : Component
    {
    }

    /// <summary>A blank placeholder: the stand-in draws nothing.</summary>
    public class Sprite : Object
    {
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to the console, whereas Unity's Debug.Log writes to its own log and Console
        /// window.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public struct Resolution
    {
        public int width;
        public int height;

        public override string ToString() => width + " x " + height;
    }

    /// <summary>A stand-in display with a short list of sizes.</summary>
    public static class Screen
    {
        public static Resolution[] resolutions => new[] { Size(1280, 720), Size(1600, 900), Size(1920, 1080) };
        public static Resolution currentResolution { get; private set; } = Size(1920, 1080);
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = Size(width, height);
            fullScreen = fullscreen;
        }

        private static Resolution Size(int width, int height) => new Resolution { width = width, height = height };
    }

    /// <summary>
    /// Kept in a small file, so a value saved in one run is read in the next; PLAYERPREFS_FILE
    /// points it at another file.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ??
            System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "td-playerprefs.txt");

        public static float GetFloat(string key, float defaultValue)
        {
            return Read().TryGetValue(key, out float value) ? value : defaultValue;
        }

        /// <summary>
        /// Rewrites the whole file on every call, so each value is on disk at once; Unity keeps
        /// PlayerPrefs changes in memory until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        public static void SetFloat(string key, float value)
        {
            Dictionary<string, float> values = Read();
            values[key] = value;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
            File.WriteAllLines(Path, values.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));
        }

        private static Dictionary<string, float> Read()
        {
            if (!File.Exists(Path))
            {
                return new Dictionary<string, float>();
            }
            return File.ReadAllLines(Path).Select(line => line.Split('=', 2))
                .ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture));
        }
    }
}
